/*
 * Builds the journey planner page in code: origin and destination search bars with a swap button,
 * date and time pickers, two preference rows, a search button, and an autocomplete overlay sharing
 * the options' grid row. Most controls bind to properties and commands on the binding context. The
 * handlers for search text, focus, result selection and the button are attached here. GetResource
 * checks the page's own dictionary, which InitializeComponent creates first, then the
 * application's.
 */
using Dralenix.App.Effects;
using Dralenix.PassengerApp.Views.Components;
using Dralenix.PassengerApp.Views.Templates;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Travel
{
    public partial class JourneyPlanner : ContentPage
    {
        SearchBar Origin;
        SearchBar Destination;
        WordOfTheDayComponent wordOfTheDay;
        /// <summary>
        /// Starts with TranslationY 1000, so the overlay is pushed down out of view though it
        /// occupies the same cell as the options.
        /// </summary>
        Grid FilteredResults;
        MenuComponent Menu;

        /// <summary>
        /// Resources are replaced and the template added before any GetResource call, so the list
        /// can find AutocompleteResultsTemplate locally.
        /// </summary>
        private void InitializeComponent()
        {
            var autocompleteResultsTemplate = new DataTemplate(CreateDescriptionCell);
            Resources = new ResourceDictionary();
            Resources.Add("AutocompleteResultsTemplate", autocompleteResultsTemplate);
            Title = "Plan your journey";

            var pageGrid = new Grid();
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Navigation bar with origin and destination search
            var navBarGrid = new Grid { RowSpacing = 5, ColumnSpacing = 15 };
            navBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            navBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            navBarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var fromLabel = new Label
            {
                Text = "From",
                HorizontalTextAlignment = TextAlignment.End,
                StyleClass = new List<string> { "NavbarText" }
            };
            navBarGrid.Children.Add(fromLabel, 0, 0);

            var toLabel = new Label
            {
                Text = "to",
                HorizontalTextAlignment = TextAlignment.End,
                StyleClass = new List<string> { "NavbarText" }
            };
            navBarGrid.Children.Add(toLabel, 0, 1);

            var originGrid = new Grid();
            Origin = CreateSearchBar("Origin...", "OriginText");
            originGrid.Children.Add(Origin);
            navBarGrid.Children.Add(originGrid, 1, 0);

            var destinationGrid = new Grid();
            Destination = CreateSearchBar("Destination...", "DestinationText");
            destinationGrid.Children.Add(Destination);
            navBarGrid.Children.Add(destinationGrid, 1, 1);

            navBarGrid.Children.Add(new BoxView(), 2, 0);

            var navBarLayout = new AbsoluteLayout();
            navBarLayout.Children.Add(navBarGrid);

            var switchButton = new ImageButton
            {
                BackgroundColor = GetResource<Color>("ColorHighlight"),
                CornerRadius = 18,
                Padding = new Thickness(6),
                Rotation = 90
            };
            switchButton.SetBinding(ImageButton.SourceProperty, new Binding(".",
                converter: GetResource<IValueConverter>("FontAwesomeConverter"),
                converterParameter: "White",
                source: "fas, exchange-alt"));
            switchButton.SetBinding(ImageButton.CommandProperty, "SwitchOriginAndDestinationCommand");
            AbsoluteLayout.SetLayoutBounds(switchButton, new Rectangle(1, 0.5, 36, 36));
            AbsoluteLayout.SetLayoutFlags(switchButton, AbsoluteLayoutFlags.PositionProportional);
            navBarLayout.Children.Add(switchButton);

            var navBarFrame = new Frame
            {
                HasShadow = false,
                BackgroundColor = GetResource<Color>("ColorNavBar"),
                CornerRadius = 0,
                Content = navBarLayout
            };
            pageGrid.Children.Add(navBarFrame, 0, 0);

            // Journey options
            var optionsStack = new StackLayout { BackgroundColor = Color.White, Spacing = 0 };

            wordOfTheDay = new WordOfTheDayComponent();
            optionsStack.Children.Add(wordOfTheDay);

            var dateTimeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                HorizontalOptions = LayoutOptions.Center
            };

            var datePicker = new DatePicker
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.End,
                Format = "d",
                TextColor = GetResource<Color>("ColorPrimary"),
                FontSize = 35
            };
            datePicker.SetBinding(DatePicker.DateProperty, "Date", BindingMode.TwoWay);
            datePicker.SetBinding(DatePicker.MinimumDateProperty, "MinDate");
            dateTimeStack.Children.Add(datePicker);

            var timePicker = new TimePicker
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                Format = "t",
                TextColor = GetResource<Color>("ColorPrimary"),
                FontSize = 35
            };
            timePicker.SetBinding(TimePicker.TimeProperty, "Time");
            dateTimeStack.Children.Add(timePicker);

            var dateTimeContainer = new StackLayout { Margin = new Thickness(15) };
            dateTimeContainer.Children.Add(dateTimeStack);
            optionsStack.Children.Add(dateTimeContainer);

            optionsStack.Children.Add(CreateSeparator());

            var departArrivalGrid = new Grid();
            AddPreferenceColumns(departArrivalGrid);

            var departLabel = CreateToggleLabel("Depart after", "SetDepartArrivalValueCommand", 0d, "DepartArrivalValue", "0", "1");
            departLabel.HorizontalTextAlignment = TextAlignment.End;
            departLabel.Padding = new Thickness(15);
            departArrivalGrid.Children.Add(departLabel, 0, 0);

            departArrivalGrid.Children.Add(CreatePreferenceSlider("DepartArrivalValue"), 1, 0);

            var arriveLabel = CreateToggleLabel("Arrive before", "SetDepartArrivalValueCommand", 1d, "DepartArrivalValue", "1", "0");
            arriveLabel.Padding = new Thickness(15);
            departArrivalGrid.Children.Add(arriveLabel, 2, 0);

            optionsStack.Children.Add(departArrivalGrid);

            optionsStack.Children.Add(CreateSeparator());

            var routingPreferenceGrid = new Grid { Margin = new Thickness(15), ColumnSpacing = 15 };
            AddPreferenceColumns(routingPreferenceGrid);

            var fewerTransfersLabel = CreateToggleLabel("Prefer fewer transfers", "SetTransitRoutingPreferenceValueCommand", 0d, "TransitRoutingPreferenceValue", "0", "1");
            fewerTransfersLabel.HorizontalTextAlignment = TextAlignment.End;
            routingPreferenceGrid.Children.Add(fewerTransfersLabel, 0, 0);

            routingPreferenceGrid.Children.Add(CreatePreferenceSlider("TransitRoutingPreferenceValue"), 1, 0);

            var lessWalkingLabel = CreateToggleLabel("Prefer less walking", "SetTransitRoutingPreferenceValueCommand", 1d, "TransitRoutingPreferenceValue", "1", "0");
            routingPreferenceGrid.Children.Add(lessWalkingLabel, 2, 0);

            optionsStack.Children.Add(routingPreferenceGrid);

            optionsStack.Children.Add(CreateSeparator());

            var searchStack = new StackLayout { Margin = new Thickness(15) };
            var searchButton = new Button { Text = "SEARCH FOR ROUTES" };
            searchButton.Clicked += Button_Clicked;
            searchStack.Children.Add(searchButton);

            var contentStack = new StackLayout();
            contentStack.Children.Add(optionsStack);
            contentStack.Children.Add(searchStack);
            pageGrid.Children.Add(contentStack, 0, 1);

            // Autocomplete results
            FilteredResults = new Grid { TranslationY = 1000 };

            var resultsStack = new StackLayout { BackgroundColor = GetResource<Color>("ColorNavBar") };

            var poweredByImage = new Image
            {
                Source = "powered_by_google_on_non_white",
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End
            };
            poweredByImage.SetBinding(IsVisibleProperty, new Binding("FilteredItems",
                converter: GetResource<IValueConverter>("NotEmptyListToBoolConverter")));
            resultsStack.Children.Add(poweredByImage);

            var resultsList = new ListView
            {
                BackgroundColor = Color.Transparent,
                SeparatorColor = Color.FromHex("#1AFFFFFF"),
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.Start,
                HasUnevenRows = true,
                ItemTemplate = GetResource<DataTemplate>("AutocompleteResultsTemplate")
            };
            resultsList.SetBinding(ListView.ItemsSourceProperty, "FilteredItems");
            resultsList.ItemSelected += ListView_ItemSelected;
            resultsStack.Children.Add(resultsList);

            FilteredResults.Children.Add(resultsStack);

            var noItemsLabel = new Label
            {
                Text = "Start typing to search",
                StyleClass = new List<string> { "NoItems" },
                TextColor = Color.White
            };
            noItemsLabel.SetBinding(IsVisibleProperty, new Binding("FilteredItems",
                converter: GetResource<IValueConverter>("EmptyListToBoolConverter")));
            FilteredResults.Children.Add(noItemsLabel);

            var autocompleteStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(40)
            };
            autocompleteStack.SetBinding(IsVisibleProperty, "IsAutocompleting");
            autocompleteStack.Children.Add(new ActivityIndicator
            {
                Color = Color.White,
                WidthRequest = 50,
                IsEnabled = true,
                IsRunning = true
            });
            FilteredResults.Children.Add(autocompleteStack);

            pageGrid.Children.Add(FilteredResults, 0, 1);

            var rootGrid = new Grid();
            rootGrid.Children.Add(pageGrid);

            Menu = new MenuComponent();
            rootGrid.Children.Add(Menu);
            rootGrid.Children.Add(new LoadingTemplate());

            Content = rootGrid;
        }

        private SearchBar CreateSearchBar(string placeholder, string textPath)
        {
            var searchBar = new SearchBar { Placeholder = placeholder };
            searchBar.TextChanged += SearchBar_TextChanged;
            searchBar.SetBinding(SearchBar.TextProperty, textPath);
            searchBar.Focused += FocusedEvent;
            searchBar.Unfocused += UnfocusedEvent;
            searchBar.Effects.Add(new SearchBarRemoveCancelEffect());
            searchBar.Effects.Add(new SearchBarWhiteBarEffect());
            searchBar.Effects.Add(new SearchBarRemoveIconEffect());
            return searchBar;
        }

        private static void AddPreferenceColumns(Grid grid)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        }

        /// <summary>
        /// Tapping sends commandParameter to the bound command; for example "Depart after" sends 0
        /// and gets medium font and primary colour when the bound value matches "0", regular font
        /// when it matches "1".
        /// </summary>
        private Label CreateToggleLabel(string text, string commandPath, double commandParameter, string valuePath, string selectedValue, string unselectedValue)
        {
            var label = new Label { Text = text, VerticalTextAlignment = TextAlignment.Center };

            var tapGesture = new TapGestureRecognizer { CommandParameter = commandParameter };
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            label.GestureRecognizers.Add(tapGesture);

            var selectedTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding(valuePath), Value = selectedValue };
            selectedTrigger.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetResource<object>("FontDefaultMedium") });
            selectedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource<object>("ColorPrimary") });
            label.Triggers.Add(selectedTrigger);

            var unselectedTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding(valuePath), Value = unselectedValue };
            unselectedTrigger.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetResource<object>("FontDefaultRegular") });
            label.Triggers.Add(unselectedTrigger);

            return label;
        }

        /// <summary>
        /// InputTransparent blocks dragging, so the slider only shows the bound value, which the
        /// toggle labels' commands change.
        /// </summary>
        private Slider CreatePreferenceSlider(string valuePath)
        {
            var slider = new Slider
            {
                ThumbColor = GetResource<Color>("ColorPrimary"),
                MinimumTrackColor = GetResource<Color>("ColorSeperator"),
                MaximumTrackColor = GetResource<Color>("ColorSeperator"),
                InputTransparent = true
            };
            slider.SetBinding(Slider.ValueProperty, valuePath);
            return slider;
        }

        private BoxView CreateSeparator()
        {
            return new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = GetResource<Color>("ColorSeperator")
            };
        }

        /// <summary>
        /// The cast throws if the stored value is not a T.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }
}
