/*
 * Builds the ticket page's whole visual tree in code, binding each control to view-model
 * properties by name, and layers the bus pass flyout, menu, loading overlay and terms modal over
 * the content in one grid.
 */
using System.Collections.Generic;
using Dralenix.App.Effects;
using Dralenix.PassengerApp.Views.Components;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public partial class TicketsPage : ContentPage
    {
        TicketsPage CurrentPage;
        SearchBar Searchbar;
        MenuComponent Menu;
        StackLayout Modal;

        /// <summary>
        /// A ticket card, reaching the page through its name scope.
        /// </summary>
        private object LoadTicketTemplate() => new TicketCardTemplate { parentValues = new object[] { this }, root = this }.LoadDataTemplate();

        /// <summary>
        /// CurrentPage is assigned before the flyout binding is created, since that binding
        /// captures it as its source.
        /// </summary>
        private void InitializeComponent()
        {
            //page resources
            var ticketTemplate = new DataTemplate(LoadTicketTemplate);
            Resources = new ResourceDictionary();
            Resources.Add("TicketTemplate", ticketTemplate);
            Title = "Buy Tickets";

            CurrentPage = this;
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("CurrentPage", this);
            Searchbar = new SearchBar();
            Menu = new MenuComponent();
            Modal = new StackLayout();

            //toolbar
            var fontAwesome = (IValueConverter)FindStaticResource("FontAwesomeConverter");

            var cartItem = new ToolbarItem
            {
                Name = "Cart",
                Order = ToolbarItemOrder.Primary,
                Text = "Cart",
                Priority = 0
            };
            cartItem.SetBinding(MenuItem.IconImageSourceProperty, new Binding(".", converter: fontAwesome, converterParameter: "White", source: "fas, shopping-basket"));
            cartItem.Activated += ToCart_Clicked;
            cartItem.SetBinding(Element.ClassIdProperty, "Id");
            ToolbarItems.Add(cartItem);

            var searchItem = new ToolbarItem { Text = "Search" };
            searchItem.SetBinding(MenuItem.IconImageSourceProperty, new Binding(".", converter: fontAwesome, converterParameter: "White", source: "fas, search"));
            searchItem.Clicked += ShowHideSearchClicked;
            ToolbarItems.Add(searchItem);

            var content = new StackLayout { Spacing = 0 };

            //split fares
            var splitFaresBar = new StackLayout
            {
                BackgroundColor = (Color)FindStaticResource("ColorNavBar"),
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(10)
            };
            splitFaresBar.SetBinding(VisualElement.IsVisibleProperty, "CanSplitFares");
            var splitFaresRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            splitFaresRow.Children.Add(new Label
            {
                Text = "Show all fares",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                StyleClass = new List<string> { "Bold" }
            });
            var splitFaresSwitch = new Switch();
            splitFaresSwitch.SetBinding(Switch.IsToggledProperty, "HasSplitFares");
            splitFaresRow.Children.Add(splitFaresSwitch);
            splitFaresBar.Children.Add(splitFaresRow);
            content.Children.Add(splitFaresBar);

            //search
            var searchBarHolder = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = (Color)FindStaticResource("ColorNavBar")
            };
            Searchbar.SetBinding(SearchBar.SearchCommandProperty, "SearchCommand");
            Searchbar.SetBinding(SearchBar.SearchCommandParameterProperty, "SearchString");
            Searchbar.SetBinding(SearchBar.TextProperty, "SearchString", BindingMode.TwoWay);
            Searchbar.Placeholder = "Search for a ticket name...";
            Searchbar.HeightRequest = 60;
            Searchbar.Effects.Add(new SearchBarRemoveCancelEffect());
            Searchbar.Effects.Add(new SearchBarWhiteBarEffect());
            Searchbar.Effects.Add(new SearchBarRemoveIconEffect());
            searchBarHolder.Children.Add(Searchbar);
            content.Children.Add(searchBarHolder);

            //filter tag
            var filterTag = new Grid
            {
                Padding = new Thickness(15),
                BackgroundColor = (Color)FindStaticResource("ColorHighlight")
            };
            var hideWhenAll = new DataTrigger(typeof(Grid)) { Binding = new Binding("FilterText"), Value = "All" };
            hideWhenAll.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            filterTag.Triggers.Add(hideWhenAll);
            filterTag.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filterTag.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var filterLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            filterLabel.SetBinding(Label.TextProperty, "FilterText");
            Grid.SetColumn(filterLabel, 0);
            var filterTap = new TapGestureRecognizer();
            filterTap.Tapped += Filter_Clicked;
            filterLabel.GestureRecognizers.Add(filterTap);
            filterTag.Children.Add(filterLabel);

            var clearTagImage = new Image();
            clearTagImage.SetBinding(Image.SourceProperty, new Binding(".", converter: fontAwesome, converterParameter: "White", source: "fas, times"));
            Grid.SetColumn(clearTagImage, 1);
            var clearTagTap = new TapGestureRecognizer();
            clearTagTap.Tapped += ClearTag_Tapped;
            clearTagImage.GestureRecognizers.Add(clearTagTap);
            filterTag.Children.Add(clearTagImage);
            content.Children.Add(filterTag);

            //ticket list
            var ticketList = new ListView
            {
                Margin = new Thickness(0, 15, 0, 0),
                IsVisible = false,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = ticketTemplate,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                RefreshControlColor = (Color)FindStaticResource("ColorPrimary")
            };
            ticketList.SetBinding(ListView.ItemsSourceProperty, "FilteredItems");
            ticketList.ItemSelected += Ticket_Selected;
            ticketList.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
            ticketList.SetBinding(ListView.RefreshCommandProperty, "GetTickets_Command");

            var showWhenNotEmpty = new DataTrigger(typeof(ListView))
            {
                Binding = new Binding("FilteredItems", converter: (IValueConverter)FindStaticResource("NotEmptyListToBoolConverter")),
                Value = "True"
            };
            showWhenNotEmpty.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            ticketList.Triggers.Add(showWhenNotEmpty);

            var hideWhenLoading = new DataTrigger(typeof(ListView)) { Binding = new Binding("IsLoading"), Value = "True" };
            hideWhenLoading.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            ticketList.Triggers.Add(hideWhenLoading);
            content.Children.Add(ticketList);

            //empty state
            var emptyState = new Grid();
            emptyState.SetBinding(VisualElement.IsVisibleProperty, new Binding("FilteredItems", converter: (IValueConverter)FindStaticResource("EmptyListToBoolConverter")));
            var emptyStateLayout = new StackLayout
            {
                Spacing = 20,
                Margin = new Thickness(30),
                VerticalOptions = LayoutOptions.Center
            };
            emptyStateLayout.Children.Add(new Image
            {
                Source = "emptystate_ticket",
                WidthRequest = 72,
                HeightRequest = 72
            });

            var noItemsLabel = new Label
            {
                Text = "No tickets found",
                StyleClass = new List<string> { "NoItems" }
            };
            var noMatchTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("SearchString", converter: (IValueConverter)FindStaticResource("NullToBoolConverter")),
                Value = "True"
            };
            noMatchTrigger.Setters.Add(new Setter
            {
                Property = Label.TextProperty,
                Value = new Binding("SearchString", stringFormat: "No match found for \"{0}\"")
            });
            noItemsLabel.Triggers.Add(noMatchTrigger);
            emptyStateLayout.Children.Add(noItemsLabel);

            var clearSearchButton = new Button { Text = "Clear search" };
            clearSearchButton.SetBinding(Button.CommandProperty, "SearchCommand");
            clearSearchButton.CommandParameter = "";
            clearSearchButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("SearchString", converter: (IValueConverter)FindStaticResource("NullToBoolConverter")));
            emptyStateLayout.Children.Add(clearSearchButton);
            emptyState.Children.Add(emptyStateLayout);
            content.Children.Add(emptyState);

            var root = new Grid();
            root.Children.Add(content);

            //bus pass prompt
            var busPassFlyout = new BottomFlyoutComponent();
            busPassFlyout.SetValue(BottomFlyoutComponent.MessageProperty, "Go online to configure your bus pass");
            busPassFlyout.SetValue(BottomFlyoutComponent.BtnTextProperty, "BUY A BUS PASS ONLINE");
            busPassFlyout.BackgroundColor = (Color)FindStaticResource("ColorPrimary");
            busPassFlyout.SetBinding(BottomFlyoutComponent.ShowProperty, "HasBuspass");
            busPassFlyout.SetBinding(BottomFlyoutComponent.CommandProperty, new Binding("GoToBusPassCommand", source: CurrentPage));
            root.Children.Add(busPassFlyout);
            root.Children.Add(Menu);
            root.Children.Add(new LoadingTemplate());

            //terms modal
            Modal.BackgroundColor = new Color(0, 0, 0, 0.8);
            Modal.IsVisible = false;
            var showTermsTrigger = new DataTrigger(typeof(StackLayout)) { Binding = new Binding("ShowTerms"), Value = "True" };
            showTermsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            Modal.Triggers.Add(showTermsTrigger);

            var termsLayout = new StackLayout { Spacing = 15 };
            termsLayout.Children.Add(new Label
            {
                Text = "Terms and Conditions",
                StyleClass = new List<string> { "ModalHeading" }
            });
            var termsLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                StyleClass = new List<string> { "TicketTerms" }
            };
            termsLabel.SetBinding(Label.TextProperty, "Terms");
            termsLayout.Children.Add(termsLabel);
            var okButton = new Button { Text = "OK" };
            okButton.SetBinding(Button.CommandProperty, "HideTermsCommand");
            termsLayout.Children.Add(okButton);

            var termsFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(40),
                Content = termsLayout
            };
            Modal.Children.Add(new ScrollView { Content = termsFrame });
            root.Children.Add(Modal);

            Content = root;
        }

        private object FindStaticResource(string key)
        {
            // Page resources take precedence; any other key falls through to the application
            // dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
