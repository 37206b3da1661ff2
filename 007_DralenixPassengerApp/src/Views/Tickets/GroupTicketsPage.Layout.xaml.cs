/*
 * Builds the group tickets page in code: a pull-to-refresh ticket list with an empty-state panel
 * over it, a bus-pass flyout, and menu, modal and loading overlays stacked in one root grid.
 */
using System.Collections.Generic;
using Dralenix.App.Models.Companies;
using Dralenix.App.Resources;
using Dralenix.PassengerApp.Services.Users;
using Dralenix.PassengerApp.ViewModels.Passengers;
using Dralenix.PassengerApp.ViewModels.Tickets;
using Dralenix.PassengerApp.Views.Components;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Tickets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupTicketsPage : ContentPage
    {
        private GroupTicketsPage CurrentPage;
        private ModalComponent Modal;

        public GroupTicketsPage()
        {
            InitializeComponent();

            Title = AppResources.MenuGroupTickets;
        }

        /// <summary>
        /// Root grid children overlap in insertion order, so the loading template draws on top; the
        /// flyout command binds to the page itself, not to the binding context.
        /// </summary>
        private void InitializeComponent()
        {
            CurrentPage = this;

            Resources = new ResourceDictionary();
            Resources.Add("GroupTemplate", new DataTemplate(LoadGroupTemplate));

            var background = new Image
            {
                Source = "bg_map",
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var list = new ListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = (DataTemplate)Resources["GroupTemplate"],
                SeparatorVisibility = SeparatorVisibility.None,
                IsPullToRefreshEnabled = true,
                RefreshControlColor = (Color)Application.Current.Resources["ColorPrimary"]
            };
            list.SetBinding(ListView.ItemsSourceProperty, "Items");
            list.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
            list.SetBinding(ListView.RefreshCommandProperty, "GetGroupTickets_Command");

            var emptyState = new Grid
            {
                InputTransparent = true,
                CascadeInputTransparent = false
            };
            emptyState.SetBinding(IsVisibleProperty, new Binding("Items",
                converter: (IValueConverter)Application.Current.Resources["EmptyListToBoolConverter"]));

            var emptyStack = new StackLayout
            {
                Spacing = 15d,
                Margin = new Thickness(20d),
                VerticalOptions = LayoutOptions.Center
            };
            emptyStack.Children.Add(new Image
            {
                Source = "emptystate_notifications",
                WidthRequest = 72d,
                HeightRequest = 72d
            });
            emptyStack.Children.Add(new Label
            {
                Text = AppResources.GroupNoGroups,
                StyleClass = new List<string> { "NoItems" }
            });
            emptyStack.Children.Add(new Label
            {
                Text = AppResources.GroupNoGroupsText,
                StyleClass = new List<string> { "Paragraph", "Center" },
                Margin = new Thickness(30d, 0d)
            });
            emptyStack.Children.Add(new Label
            {
                Text = AppResources.PullToRefresh,
                StyleClass = new List<string> { "Paragraph", "Center" },
                Margin = new Thickness(30d, 0d)
            });
            emptyState.Children.Add(emptyStack);

            var content = new Grid();
            content.Children.Add(list);
            content.Children.Add(emptyState);

            var flyout = new BottomFlyoutComponent();
            flyout.SetValue(BottomFlyoutComponent.MessageProperty, "Go online to configure your bus pass");
            flyout.SetValue(BottomFlyoutComponent.BtnTextProperty, "BUY A BUS PASS ONLINE");
            flyout.BackgroundColor = (Color)Application.Current.Resources["ColorPrimary"];
            flyout.SetBinding(BottomFlyoutComponent.ShowProperty, "HasBuspass");
            flyout.SetBinding(BottomFlyoutComponent.CommandProperty, new Binding("GoToBusPassCommand", source: CurrentPage));

            Modal = new ModalComponent();

            var root = new Grid();
            root.Children.Add(background);
            root.Children.Add(content);
            root.Children.Add(flyout);
            root.Children.Add(new MenuComponent());
            root.Children.Add(Modal);
            root.Children.Add(new LoadingTemplate());

            Content = root;
        }
    }
}
