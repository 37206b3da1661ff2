/*
 * Builds the tickets screen in code. InitializeComponent registers the named components, fills a
 * page-level resource dictionary with ticket cell templates and a selector that wraps them, sets
 * the tab bar's look, and then adds two tabs built by CreateTicketsPage. Bindings without an
 * explicit source resolve against the binding context the tabs inherit, while the refresh command
 * binds to this page itself. StaticResource searches the page dictionary before the application's,
 * so the templates must exist before any tab is built.
 */
using System.Collections.Generic;
using Dralenix.App.Controls;
using Dralenix.App.Resources;
using Dralenix.App.TemplateSelectors;
using Dralenix.PassengerApp.Views.Components;
using Dralenix.PassengerApp.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dralenix.PassengerApp.Views.Tickets
{
    public partial class MyTicketsTabbedPage : CustomTabbedPage
    {
        /// <summary>
        /// Hides the base CurrentPage property. InitializeComponent sets this field to this page,
        /// not to the selected tab.
        /// </summary>
        new MyTicketsTabbedPage CurrentPage;
        MenuComponent Menu;
        ModalComponent Modal;
        /// <summary>
        /// Each tab gets its own MenuComponent, because a view can sit under only one parent at a
        /// time.
        /// </summary>
        MenuComponent Menu2;

        /// <summary>
        /// Resources is replaced by a new dictionary before the templates are added.
        /// CreateTicketsPage runs last because it resolves "ticketDataTemplateSelector",
        /// "ListHeaderTemplate" and "ColorPrimary" from it.
        /// </summary>
        private void InitializeComponent()
        {
            var menu = new MenuComponent();
            var modal = new ModalComponent();
            var menu2 = new MenuComponent();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterScopedName(nameScope, "CurrentPage", this);
            RegisterScopedName(nameScope, "Menu", menu);
            RegisterScopedName(nameScope, "Modal", modal);
            RegisterScopedName(nameScope, "Menu2", menu2);
            CurrentPage = this;
            Menu = menu;
            Modal = modal;
            Menu2 = menu2;

            var resources = new ResourceDictionary();
            Resources = resources;

            var ticketTemplateActive = new DataTemplate();
            ((IDataTemplate)ticketTemplateActive).LoadTemplate = new TicketTemplateLoader
            {
                parentValues = new object[] { ticketTemplateActive, resources, this },
                root = this
            }.LoadDataTemplate;
            resources.Add("TicketTemplateActive", ticketTemplateActive);

            var ticketTemplatePurchased = new DataTemplate();
            ((IDataTemplate)ticketTemplatePurchased).LoadTemplate = CreateTicketCell;
            resources.Add("TicketTemplatePurchased", ticketTemplatePurchased);

            var ticketTemplatePending = new DataTemplate();
            ((IDataTemplate)ticketTemplatePending).LoadTemplate = new PendingTicketTemplate
            {
                parentValues = new object[] { ticketTemplatePending, resources, this },
                root = this
            }.LoadDataTemplate;
            resources.Add("TicketTemplatePending", ticketTemplatePending);

            var ticketTemplatePaused = new DataTemplate();
            ((IDataTemplate)ticketTemplatePaused).LoadTemplate = new PausedTicketTemplate
            {
                parentValues = new object[] { ticketTemplatePaused, resources, this },
                root = this
            }.LoadDataTemplate;
            resources.Add("TicketTemplatePaused", ticketTemplatePaused);

            var ticketTemplateExpired = new DataTemplate();
            ((IDataTemplate)ticketTemplateExpired).LoadTemplate = new ExpiredTicketTemplate
            {
                parentValues = new object[] { ticketTemplateExpired, resources, this },
                root = this
            }.LoadDataTemplate;
            resources.Add("TicketTemplateExpired", ticketTemplateExpired);

            var ticketTemplateUnknown = CreateUnknownTicketTemplate();
            resources.Add("TicketTemplateUnknown", ticketTemplateUnknown);

            var listHeaderTemplate = CreateTicketHeaderTemplate();
            resources.Add("ListHeaderTemplate", listHeaderTemplate);

            var ticketDataTemplateSelector = new TicketDataTemplateSelector
            {
                ActiveTemplate = ticketTemplateActive,
                InactiveTemplate = ticketTemplatePurchased,
                PendingTemplate = ticketTemplatePending,
                PausedTemplate = ticketTemplatePaused,
                ExpiredTemplate = ticketTemplateExpired,
                UnknownTemplate = ticketTemplateUnknown
            };
            resources.Add("ticketDataTemplateSelector", ticketDataTemplateSelector);

            EmulateAndroid = true;
            IsTop = true;
            SelectedTabColor = (Color)StaticResource("ColorPrimary");
            BarBackgroundColor = Color.White;
            Title = AppResources.MyTicketsTitle;

            Children.Add(CreateTicketsPage(
                AppResources.Purchased,
                "ic_ticket_24_primary",
                "ItemsActiveAndPurchasedEmpty",
                AppResources.NoPurchasedTicketsRefresh,
                "ItemsActiveAndPurchased",
                menu,
                modal));

            Children.Add(CreateTicketsPage(
                AppResources.Expired,
                "ic_warning_24_primary",
                "ItemsExpiredEmpty",
                AppResources.NoExpiredTickets,
                "ItemsExpired",
                menu2,
                null));
        }

        /// <summary>
        /// A null modal leaves that overlay out of the tab. The Expired tab passes null, so only
        /// the Purchased tab shows the modal.
        /// </summary>
        private ContentPage CreateTicketsPage(string title, string iosIcon, string emptyPath, string emptyText, string itemsPath, MenuComponent menu, ModalComponent modal)
        {
            var page = new ContentPage();
            // The fixed title string is the binding source, so the converter produces the
            // upper-cased tab title.
            page.SetBinding(Page.TitleProperty, new Binding(".",
                converter: (IValueConverter)StaticResource("stringToUpperCaseStringConverter"),
                source: title));
            // The tab icon is set only on iOS; other platforms get null.
            page.SetValue(Page.IconProperty, Device.RuntimePlatform == Device.iOS ? (FileImageSource)iosIcon : null);

            // The rows are the cache indicator, the list or empty state, and the buy button.
            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var cacheTemplate = new IsCacheTemplate();
            Grid.SetRow(cacheTemplate, 0);
            contentGrid.Children.Add(cacheTemplate);

            var emptyGrid = new Grid();
            Grid.SetRow(emptyGrid, 1);
            // The empty state shares row 1 with the list and shows only while the bound flag is
            // true.
            emptyGrid.SetBinding(VisualElement.IsVisibleProperty, emptyPath);

            var emptyStack = new StackLayout
            {
                Spacing = 20,
                Margin = new Thickness(20),
                VerticalOptions = LayoutOptions.Center
            };
            emptyStack.Children.Add(new Image
            {
                Source = "emptystate_ticket",
                WidthRequest = 72,
                HeightRequest = 72
            });
            emptyStack.Children.Add(new Label
            {
                Text = emptyText,
                StyleClass = new List<string> { "NoItems" }
            });
            emptyGrid.Children.Add(emptyStack);
            contentGrid.Children.Add(emptyGrid);

            var listView = new ListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true
            };
            Grid.SetRow(listView, 1);
            // The list spans rows 1 and 2, so the buy button in row 2 sits on top of the list's
            // lower part.
            Grid.SetRowSpan(listView, 2);
            listView.SetBinding(ListView.ItemsSourceProperty, itemsPath);
            listView.SelectionMode = ListViewSelectionMode.None;
            listView.ItemTemplate = (DataTemplate)StaticResource("ticketDataTemplateSelector");
            listView.SeparatorVisibility = SeparatorVisibility.None;
            // Grouping is on, so the bound items must be a collection of groups, each headed by
            // ListHeaderTemplate.
            listView.IsGroupingEnabled = true;
            listView.GroupHeaderTemplate = (DataTemplate)StaticResource("ListHeaderTemplate");
            listView.IsPullToRefreshEnabled = true;
            listView.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
            listView.RefreshControlColor = (Color)StaticResource("ColorPrimary");
            // The source is this page, so refreshing runs the page's command whatever the binding
            // context is.
            listView.SetBinding(ListView.RefreshCommandProperty, new Binding("GetTickets_Command", source: this));
            contentGrid.Children.Add(listView);

            var buyButton = new Button
            {
                Margin = new Thickness(20),
                Text = "BUY TICKETS",
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 200
            };
            Grid.SetRow(buyButton, 2);
            buyButton.Clicked += Buy_clicked;
            // The button icon comes from the converter applied to the literal "fas, plus" with the
            // parameter "White".
            buyButton.SetBinding(Button.ImageSourceProperty, new Binding(".",
                converter: (IValueConverter)StaticResource("FontAwesomeConverter"),
                converterParameter: "White",
                source: "fas, plus"));
            contentGrid.Children.Add(buyButton);

            // Later children draw on top, so the menu, the loading overlay and then the modal
            // cover the content.
            var pageGrid = new Grid();
            pageGrid.Children.Add(contentGrid);
            pageGrid.Children.Add(menu);
            pageGrid.Children.Add(new LoadingTemplate());
            if (modal != null)
                pageGrid.Children.Add(modal);

            page.Content = pageGrid;
            return page;
        }

        /// <summary>
        /// A key missing from both dictionaries is not handled here; it falls through to the
        /// application indexer.
        /// </summary>
        private object StaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static void RegisterScopedName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // An existing StyleId is kept; only an unset one takes the scoped name.
            if (element.StyleId == null)
                element.StyleId = name;
        }
    }
}
