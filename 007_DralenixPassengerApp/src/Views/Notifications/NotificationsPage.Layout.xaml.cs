/*
 * Builds the notifications page in code: item templates feed a selector that renders the bound
 * list, with an empty-state overlay, modal and loading layer stacked above.
 */
using System;

using System.Collections.Generic;


using Dralenix.App;




using Dralenix.App.Resources;

using Dralenix.App.Services;

using Dralenix.App.TemplateSelectors;



using Dralenix.PassengerApp.Views.Components;

using Dralenix.PassengerApp.Views.Templates;


using Xamarin.Forms;


namespace Dralenix.PassengerApp.Views.Notifications
{
    public partial class NotificationsPage : ContentPage
    {
        /// <summary>
        /// Later grid children draw on top, so Modal and LoadingTemplate cover the list. Items,
        /// IsBusy and GetItemsCommand bind to the page's BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            CurrentPage = this;
            Modal = new ModalComponent();

            var resources = new ResourceDictionary();
            Resources = resources;

            var busScanOnTemplate = new DataTemplate(LoadBusScanOnTemplate);
            resources.Add("BusScanOnTemplate", busScanOnTemplate);
            var busScanOffTemplate = new DataTemplate(LoadBusScanOffTemplate);
            resources.Add("BusScanOffTemplate", busScanOffTemplate);
            var bookingTemplate = new DataTemplate(LoadBookingTemplate);
            resources.Add("BookingTemplate", bookingTemplate);
            var ticketTemplate = new DataTemplate(LoadTicketTemplate);
            resources.Add("TicketTemplate", ticketTemplate);
            var genericContactTemplate = new DataTemplate(LoadGenericContactTemplate);
            resources.Add("GenericContactTemplate", genericContactTemplate);
            var bookACoachContactTemplate = new DataTemplate(LoadBookACoachContactTemplate);
            resources.Add("BookACoachContactTemplate", bookACoachContactTemplate);
            var serviceUpdateTemplate = new DataTemplate(LoadServiceUpdateTemplate);
            resources.Add("ServiceUpdateTemplate", serviceUpdateTemplate);
            var regionUpdateTemplate = new DataTemplate(LoadRegionUpdateTemplate);
            resources.Add("RegionUpdateTemplate", regionUpdateTemplate);
            var journeyStartedTemplate = new DataTemplate(LoadJourneyStartedTemplate);
            resources.Add("JourneyStartedTemplate", journeyStartedTemplate);
            var generalTemplate = new DataTemplate(LoadGeneralTemplate);
            resources.Add("GeneralTemplate", generalTemplate);
            var unknownTemplate = new DataTemplate(LoadUnknownTemplate);
            resources.Add("UnknownTemplate", unknownTemplate);

            var notificationTemplateSelector = new NotificationTemplateSelector
            {
                BusScanOnTemplate = busScanOnTemplate,
                BusScanOffTemplate = busScanOffTemplate,
                BookingTemplate = bookingTemplate,
                JourneyStartedTemplate = journeyStartedTemplate,
                ServiceUpdateTemplate = serviceUpdateTemplate,
                RegionTemplate = regionUpdateTemplate,
                TicketTemplate = ticketTemplate,
                GenericContactTemplate = genericContactTemplate,
                BookACoachContactTemplate = bookACoachContactTemplate,
                GeneralTemplate = generalTemplate,
                UnknownTemplate = unknownTemplate
            };
            resources.Add("NotificationTemplateSelector", notificationTemplateSelector);
            resources.Add("AffectedServicesTemplate", new DataTemplate(LoadAffectedServicesTemplate));

            Title = "Recent notifications";

            var appResources = Application.Current.Resources;

            var rootGrid = new Grid();

            rootGrid.Children.Add(new Image
            {
                Source = "bg_map",
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.EndAndExpand
            });

            var contentGrid = new Grid();

            var listView = new ListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.Single
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "Items");
            listView.ItemSelected += ListView_ItemSelected;
            listView.ItemTemplate = notificationTemplateSelector;
            listView.SetBinding(ListView.SeparatorVisibilityProperty, "Items",
                converter: (IValueConverter)appResources["ListToSeparatorVisibilityConverter"]);
            listView.IsPullToRefreshEnabled = true;
            listView.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
            listView.RefreshControlColor = (Color)appResources["ColorPrimary"];
            listView.SetBinding(ListView.RefreshCommandProperty, "GetItemsCommand");
            contentGrid.Children.Add(listView);

            var emptyStateGrid = new Grid();
            emptyStateGrid.SetBinding(VisualElement.IsVisibleProperty, "Items",
                converter: (IValueConverter)appResources["EmptyListToBoolConverter"]);
            emptyStateGrid.InputTransparent = true;
            emptyStateGrid.CascadeInputTransparent = false;

            var emptyStateStack = new StackLayout
            {
                Spacing = 15,
                Margin = new Thickness(20),
                VerticalOptions = LayoutOptions.Center
            };
            emptyStateStack.Children.Add(new Image
            {
                Source = "emptystate_notifications",
                WidthRequest = 72,
                HeightRequest = 72
            });
            emptyStateStack.Children.Add(new Label
            {
                Text = AppResources.NoNotifications,
                StyleClass = new List<string> { "NoItems" }
            });
            emptyStateStack.Children.Add(new Label
            {
                Text = AppResources.NoNotificationWarning,
                StyleClass = new List<string> { "Paragraph", "Center" },
                Margin = new Thickness(30, 0)
            });
            emptyStateGrid.Children.Add(emptyStateStack);
            contentGrid.Children.Add(emptyStateGrid);

            rootGrid.Children.Add(contentGrid);
            rootGrid.Children.Add(Modal);
            rootGrid.Children.Add(new LoadingTemplate());

            Content = rootGrid;
        }
    }
}
