/*
 * Builds the passenger notifications page. The constructor creates the view model, gives it two
 * commands that route to the handlers here, and then runs Init. Loading the page starts the view
 * model's data load, and the exception command reports errors to telemetry. Each list row is built
 * in code: a humanized date sits above a horizontal row holding an icon, the subject and message,
 * and a spacer.
 */
namespace Dralenix.PassengerApp.Views.Notifications
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Dralenix.App.Services;
    using Dralenix.PassengerApp.ViewModels;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage, ISCNExceptionCommandProvider
    {
        /// <summary>
        /// Shared by the constructor, which creates it, and OnLoadPage, which starts its data load.
        /// </summary>
        private readonly NotificationsViewModel vm;

        public NotificationsPage()
        {
            BindingContext = vm = new NotificationsViewModel()
            {
                LoadPageCommand = this.CreateSCNExceptionCommand(this.OnLoadPage),
                CreateExceptionCommand = this.CreateSCNExceptionCommand<Exception>(this.OnCreateException),
            };

            this.Init();
        }

        private async Task OnLoadPage()
        {
            // The TryExecute result is discarded, so OnLoadPage finishes without waiting for the
            // data load to complete.
            _ = this.vm.LoadDataCommand.TryExecute();
        }

        private async Task OnCreateException(Exception ex)
        {
            // A null exception is replaced with a new NullReferenceException, so telemetry always
            // receives an exception object tagged "NotificationsPage".
            _ = await ServicesManager.Current
                .Telemetry
                .TrackError("NotificationsPage", ex ?? new NullReferenceException());
        }

        private DataTemplate CreateNotificationItemTemplate()
        {
            // The template calls CreateNotificationCell every time the list needs a new cell, so
            // each row gets its own view tree.
            return new DataTemplate(this.CreateNotificationCell);
        }

        private object CreateNotificationCell()
        {
            var dateLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, -10),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                StyleClass = new List<string> { "Small", "Muted", "NoWrap" },
            };
            // Date binds to the item itself. If no converter is found, the binding runs with a
            // null converter and shows the unconverted value.
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: this.FindHumanizeConverter()));

            var icon = new Image
            {
                Source = "ic_bus_48_colour",
                WidthRequest = 48,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };

            var subjectLabel = new Label
            {
                StyleClass = new List<string> { "ListTitle" },
            };
            subjectLabel.SetBinding(Label.TextProperty, "Subject");

            var messageLabel = new Label
            {
                StyleClass = new List<string> { "ListText" },
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            messageLabel.SetBinding(Label.TextProperty, "Message");

            var textLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 2,
            };
            // Rebinding to Content means Subject and Message are read from the item's Content
            // property, not from the item itself as Date is.
            textLayout.SetBinding(BindableObject.BindingContextProperty, "Content");
            textLayout.Children.Add(subjectLabel);
            textLayout.Children.Add(messageLabel);

            // This keeps 75 units free at the end of the row, so the expanding text column stops
            // short of the right edge.
            var spacer = new BoxView
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 75,
            };

            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
            };
            rowLayout.Children.Add(icon);
            rowLayout.Children.Add(textLayout);
            rowLayout.Children.Add(spacer);

            var rootLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(15),
                Spacing = 0,
            };
            rootLayout.Children.Add(dateLabel);
            rootLayout.Children.Add(rowLayout);

            return new ViewCell
            {
                View = rootLayout,
            };
        }

        private IValueConverter FindHumanizeConverter()
        {
            // Page resources are checked before application resources, so a page-level
            // HumanizeConverter overrides the app-wide one. A resource that is not an
            // IValueConverter turns into null through the cast.
            if (this.Resources != null && this.Resources.TryGetValue("HumanizeConverter", out var value))
            {
                return value as IValueConverter;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue("HumanizeConverter", out value))
            {
                return value as IValueConverter;
            }

            return null;
        }
    }
}
