/*
 * Builds the vehicle status view in code, as two framed cards stacked in one StackLayout: a live
 * status card and a vehicle details card. InitializeComponent registers three ControlTemplates as
 * resources and places them in ContentViews whose visibility follows the matching Vehicle
 * property. Most visibility and text choices are made by bindings and triggers, so the view
 * updates as the binding context changes. The static helpers look resources up in
 * Application.Current.Resources, so the application resources must be loaded before this component
 * is built.
 */
using System;
using Dralenix.App.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    public partial class VehicleStatusComponent : Grid
    {
        VehicleStatusComponent CurrentPage => this;

        private object LoadBusynessTemplate() => LoadDataTemplate();

        private object LoadLastCleanedTemplate() => CreateLastCleanedTemplate().CreateContent();

        /// <summary>
        /// The timing status of the vehicle: an icon, the minutes late and a word for the status.
        /// </summary>
        private object LoadTimingStatusTemplate()
        {
            var layout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 3 };
            // The layout's BindingContext is Vehicle.TimingStatus from this component, so the
            // relative "Minutes" and "Status" paths below resolve against that object.
            layout.SetBinding(BindingContextProperty, new Binding("Vehicle.TimingStatus", source: CurrentPage));

            var icon = new Image { WidthRequest = 16, HeightRequest = 16 };
            var minutes = new Label { StyleClass = new[] { "Small" }, LineBreakMode = LineBreakMode.NoWrap, VerticalTextAlignment = TextAlignment.Center, IsVisible = false };
            minutes.SetBinding(Label.TextProperty, new Binding("Minutes", stringFormat: "{0} mins"));
            var text = new Label { StyleClass = new[] { "Small" }, LineBreakMode = LineBreakMode.NoWrap, VerticalTextAlignment = TextAlignment.Center };

            // Each tuple gives a Status value, its icon glyph, a colour resource key and the word
            // to show. "Early" shares the check icon and "On time" text with "OnTime".
            foreach (var (status, glyph, colour, word) in new[] { ("NotAvailable", "fas, ban", "ColorGrey", "Unavailable"), ("OnTime", "fas, check", "ColorSuccess", "On time"), ("Late", "fas, exclamation-triangle", "ColorDanger", "late"), ("Early", "fas, check", "ColorSuccess", "On time") })
            {
                var iconTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("Status"), Value = status };
                iconTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = IconBinding(glyph, colour) });
                icon.Triggers.Add(iconTrigger);

                var textTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Status"), Value = status };
                textTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = word });
                // NotAvailable gets no colour setter, so its text keeps the colour from its style
                // classes.
                if (status != "NotAvailable")
                {
                    textTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource<Color>(colour) });
                }
                text.Triggers.Add(textTrigger);
            }

            // The minutes label starts hidden and is shown, in the danger colour, only while
            // Status is "Late".
            var lateTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Status"), Value = "Late" };
            lateTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            lateTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource<Color>("ColorDanger") });
            minutes.Triggers.Add(lateTrigger);

            // Both conditions must hold. With Minutes 1 and Status "Late", the text uses
            // AppResources.MinsStringFormat instead of "{0} mins".
            var oneMinuteTrigger = new MultiTrigger(typeof(Label));
            oneMinuteTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Minutes"), Value = 1 });
            oneMinuteTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Status"), Value = "Late" });
            oneMinuteTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("Minutes", stringFormat: AppResources.MinsStringFormat) });
            minutes.Triggers.Add(oneMinuteTrigger);

            layout.Children.Add(icon);
            layout.Children.Add(minutes);
            layout.Children.Add(text);
            return layout;
        }

        /// <summary>
        /// The status frame's visibility is bound to HasLiveInfo, but a multi-trigger hides it when
        /// TimingStatus, LastCleaned and Occupancy all convert to false. Tapping the status grid
        /// calls RefreshTap. The spinner follows IsLoading, and a translucent overlay follows
        /// IsTimeToRefresh, drawn over the card because it is added last to the grid. In the
        /// details card, the size row is visible when the Vehicle.Size binding resolves, and its
        /// triggers set text only for "SingleDecker" or "DoubleDecker".
        /// </summary>
        private void InitializeComponent()
        {
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("CurrentPage", this);
            var nullToBoolConverter = GetResource<IValueConverter>("NullToBoolConverter");

            var timingStatus = new ControlTemplate(LoadTimingStatusTemplate);
            var busyness = new ControlTemplate(LoadBusynessTemplate);
            var lastCleaned = new ControlTemplate(LoadLastCleanedTemplate);

            Resources = new ResourceDictionary
            {
                { "TimingStatus", timingStatus },
                { "Busyness", busyness },
                { "LastCleaned", lastCleaned }
            };
            SetBinding(IsVisibleProperty, new Binding("Vehicle", converter: nullToBoolConverter) { FallbackValue = false });

            // Live status card
            var statusFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 5f,
                IsClippedToBounds = true,
                BackgroundColor = GetResource<Color>("ColorBackground")
            };
            statusFrame.SetBinding(IsVisibleProperty, new Binding("HasLiveInfo"));

            var noStatusTrigger = new MultiTrigger(typeof(Frame));
            noStatusTrigger.Conditions.Add(new BindingCondition { Binding = HasValue("Vehicle.TimingStatus"), Value = false });
            noStatusTrigger.Conditions.Add(new BindingCondition { Binding = HasValue("Vehicle.LastCleaned"), Value = false });
            noStatusTrigger.Conditions.Add(new BindingCondition { Binding = HasValue("Vehicle.Occupancy"), Value = false });
            noStatusTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            statusFrame.Triggers.Add(noStatusTrigger);

            var refreshTap = new TapGestureRecognizer();
            refreshTap.Tapped += RefreshTap;

            var statusGrid = new Grid();
            statusGrid.GestureRecognizers.Add(refreshTap);

            var statusFlex = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Start,
                AlignContent = FlexAlignContent.Start,
                Resources = new ResourceDictionary
                {
                    new Style(typeof(ContentView))
                    {
                        Setters =
                        {
                            new Setter { Property = MarginProperty, Value = new Thickness(0, 5, 15, 5) }
                        }
                    }
                }
            };

            var timingStatusView = new ContentView { ControlTemplate = timingStatus };
            timingStatusView.SetBinding(IsVisibleProperty, HasValue("Vehicle.TimingStatus"));
            statusFlex.Children.Add(timingStatusView);

            var lastCleanedView = new ContentView { ControlTemplate = lastCleaned };
            lastCleanedView.SetBinding(IsVisibleProperty, HasValue("Vehicle.LastCleaned"));
            statusFlex.Children.Add(lastCleanedView);

            var busynessView = new ContentView { ControlTemplate = busyness };
            busynessView.SetBinding(IsVisibleProperty, HasValue("Vehicle.Occupancy"));
            statusFlex.Children.Add(busynessView);

            statusGrid.Children.Add(new StackLayout
            {
                Margin = new Thickness(15),
                Spacing = 10,
                Children =
                {
                    new Label { Text = AppResources.VehicleStatus, StyleClass = new[] { "Bold" } },
                    statusFlex
                }
            });

            var loadingIndicator = new ActivityIndicator
            {
                Color = GetResource<Color>("ColorTextMuted"),
                IsEnabled = true,
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(IsVisibleProperty, "IsLoading");
            statusGrid.Children.Add(loadingIndicator);

            var refreshOverlay = new Grid
            {
                BackgroundColor = Color.FromHex("#E6F2F2F2"),
                Padding = new Thickness(10)
            };
            refreshOverlay.SetBinding(IsVisibleProperty, "IsTimeToRefresh");

            var refreshIcon = CreateIcon("fas, sync-alt", "ColorGrey", 24);
            refreshIcon.HorizontalOptions = LayoutOptions.Center;

            refreshOverlay.Children.Add(new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    refreshIcon,
                    new Label
                    {
                        Text = AppResources.TapToRefresh,
                        StyleClass = new[] { "Center", "Small" },
                        LineBreakMode = LineBreakMode.NoWrap,
                        LineHeight = 1
                    }
                }
            });
            statusGrid.Children.Add(refreshOverlay);

            statusFrame.Content = statusGrid;

            // Vehicle details card
            var detailsFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 5f,
                IsClippedToBounds = true,
                BackgroundColor = GetResource<Color>("ColorBackground")
            };

            var detailsFlex = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Start,
                AlignContent = FlexAlignContent.Start,
                Resources = new ResourceDictionary
                {
                    new Style(typeof(StackLayout))
                    {
                        Setters =
                        {
                            new Setter { Property = StackLayout.SpacingProperty, Value = 5d },
                            new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal },
                            new Setter { Property = MarginProperty, Value = new Thickness(0, 5, 15, 5) }
                        }
                    }
                }
            };

            var refLabel = new Label
            {
                StyleClass = new[] { "ListText", "Small" },
                LineBreakMode = LineBreakMode.NoWrap,
                MinimumWidthRequest = 999
            };
            refLabel.SetBinding(Label.TextProperty, new Binding("Vehicle.Ref", stringFormat: "#{0}"));

            var refRow = new StackLayout
            {
                Children =
                {
                    CreateIcon("fas, bus", "ColorPrimary", 16),
                    refLabel
                }
            };
            refRow.SetBinding(IsVisibleProperty, new Binding("Vehicle.Ref", converter: nullToBoolConverter));
            detailsFlex.Children.Add(refRow);

            detailsFlex.Children.Add(CreateFeatureRow("Vehicle.Features.HasWifi", "fas, wifi", AppResources.FreeWiFi));
            detailsFlex.Children.Add(CreateFeatureRow("Vehicle.Features.HasUSBChargingPort", "fab, usb", AppResources.USBCharge));
            detailsFlex.Children.Add(CreateFeatureRow("Vehicle.Accessibility.WheelchairRamp", "fas, wheelchair", AppResources.Accessible));
            detailsFlex.Children.Add(CreateFeatureRow("Vehicle.Features.HasAudioAnnouncements", "fas, volume-up", AppResources.AudioVisualSystem));

            var sizeIcon = new Image { WidthRequest = 16, HeightRequest = 16 };
            sizeIcon.Triggers.Add(SizeTrigger(typeof(Image), "SingleDecker", Image.SourceProperty, IconBinding("fas, bus-alt", "ColorPrimary")));
            sizeIcon.Triggers.Add(SizeTrigger(typeof(Image), "DoubleDecker", Image.SourceProperty, IconBinding("fas, bus-alt", "ColorPrimary")));

            var sizeLabel = new Label
            {
                StyleClass = new[] { "ListText", "Small" },
                LineBreakMode = LineBreakMode.NoWrap
            };
            sizeLabel.Triggers.Add(SizeTrigger(typeof(Label), "SingleDecker", Label.TextProperty, "Single Decker"));
            sizeLabel.Triggers.Add(SizeTrigger(typeof(Label), "DoubleDecker", Label.TextProperty, "Double Decker"));

            var sizeRow = new StackLayout { Children = { sizeIcon, sizeLabel } };
            sizeRow.SetBinding(IsVisibleProperty, new Binding("Vehicle.Size") { FallbackValue = false });
            detailsFlex.Children.Add(sizeRow);

            detailsFrame.Content = new StackLayout
            {
                Margin = new Thickness(15),
                Spacing = 10,
                Children =
                {
                    new Label { Text = AppResources.VehicleDetails, StyleClass = new[] { "Bold" } },
                    detailsFlex
                }
            };

            Children.Add(new StackLayout
            {
                Spacing = 10,
                Children = { statusFrame, detailsFrame }
            });
        }

        private static T GetResource<T>(string key)
        {
            // The cast throws if the stored resource is not of type T.
            return (T)Application.Current.Resources[key];
        }

        private static Binding HasValue(string path)
        {
            // FallbackValue false makes the result false when the path cannot be resolved, for
            // example when Vehicle is null.
            return new Binding(path, converter: GetResource<IValueConverter>("NullToBoolConverter")) { FallbackValue = false };
        }

        private static Binding IconBinding(string icon, string colorKey)
        {
            // The path "." on a string source passes the glyph itself, such as "fas, bus", to
            // FontAwesomeConverter, with the resolved colour resource as the parameter.
            return new Binding(".",
                converter: GetResource<IValueConverter>("FontAwesomeConverter"),
                converterParameter: GetResource<object>(colorKey),
                source: icon);
        }

        private static Image CreateIcon(string icon, string colorKey, double size)
        {
            var image = new Image { WidthRequest = size, HeightRequest = size };
            image.SetBinding(Image.SourceProperty, IconBinding(icon, colorKey));
            return image;
        }

        private static StackLayout CreateFeatureRow(string visiblePath, string icon, string text)
        {
            var row = new StackLayout
            {
                Children =
                {
                    CreateIcon(icon, "ColorPrimary", 16),
                    new Label
                    {
                        Text = text,
                        StyleClass = new[] { "ListText", "Small" },
                        LineBreakMode = LineBreakMode.NoWrap
                    }
                }
            };
            // The feature path is bound straight to IsVisible with no converter, so it should
            // yield a bool. An unresolved path falls back to hidden.
            row.SetBinding(IsVisibleProperty, new Binding(visiblePath) { FallbackValue = false });
            return row;
        }

        private static DataTrigger SizeTrigger(Type targetType, string size, BindableProperty property, object value)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding("Vehicle.Size"),
                Value = size
            };
            trigger.Setters.Add(new Setter { Property = property, Value = value });
            return trigger;
        }
    }
}
