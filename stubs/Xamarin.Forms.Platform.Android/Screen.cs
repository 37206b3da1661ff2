// Stand-in of the Android platform's page handling: it finds the page on screen (modal stack,
// navigation stack, flyout, tabs), tells pages they appear and disappear as the renderers do, and
// marks them as shown so their alerts go out. Not a part of the real library's public surface.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using System.Reflection;

namespace Xamarin.Forms.Platform.Android
{
    public static class Screen
    {
        static readonly PropertyInfo isPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        static List<Page> shown = new List<Page>();

        /// <summary>The page a user sees: the top modal page, else the main page, down through its navigation stack, flyout and tabs.</summary>
        public static Page VisiblePage(Xamarin.Forms.Application application) => OnScreen(application).LastOrDefault();

        /// <summary>The pages on screen, outermost first: the top modal page, else the main page, and the pages inside it.</summary>
        static List<Page> OnScreen(Xamarin.Forms.Application application)
        {
            var page = application?.MainPage;
            return page == null ? new List<Page>() : Pages(page.Navigation.ModalStack.LastOrDefault() ?? page);
        }

        public static Page Inner(Page page) => Pages(page).Last();

        /// <summary>The page and the pages shown inside it, outermost first: navigation stack, flyout and tabs.</summary>
        static List<Page> Pages(Page page)
        {
            var pages = new List<Page>();
            while (page != null)
            {
                pages.Add(page);
                if (page is NavigationPage navigation && navigation.CurrentPage != null)
                    page = navigation.CurrentPage;
                else if (page is FlyoutPage flyout && flyout.Detail != null)
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
#pragma warning disable CS0618
                else if (page is MasterDetailPage masterDetail && masterDetail.Detail != null)
                    page = masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail;
#pragma warning restore CS0618
                else if (page is TabbedPage tabbed && tabbed.CurrentPage != null)
                    page = tabbed.CurrentPage;
                else if (page is CarouselPage carousel && carousel.CurrentPage != null)
                    page = carousel.CurrentPage;
                else
                    page = null;
            }
            return pages;
        }

        /// <summary>Sends Disappearing to the pages no longer on screen and Appearing to those now on it
        /// (a navigation or tabbed page and the page inside it alike), as the renderers do.</summary>
        public static void Refresh()
        {
            var pages = OnScreen(Xamarin.Forms.Application.Current);
            var page = pages.LastOrDefault();
            if (pages.SequenceEqual(shown))
                return;
            var before = shown;
            shown = pages;
            foreach (var gone in before.Except(pages))
                ((IPageController)gone).SendDisappearing();
            for (Element e = page; e != null; e = e.Parent)
                if (e is VisualElement v)
                    isPlatformEnabled.SetValue(v, true);
            foreach (var come in pages.Except(before))
                ((IPageController)come).SendAppearing();
        }

        /// <summary>Watches the application's pages so each change of the page on screen is followed by Refresh.</summary>
        internal static void Watch(Xamarin.Forms.Application application)
        {
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) { DropModals(application); Changed(); } };
            application.ModalPushed += (s, e) => Changed();
            application.ModalPopped += (s, e) => Changed();
            application.DescendantAdded += (s, e) => { Follow(e.Element); Changed(); };
            application.DescendantRemoved += (s, e) => Changed();
            Changed();
        }

        /// <summary>A new main page is shown alone, as the platform's SetPage starts its navigation afresh: no modal page stays over it.</summary>
        static void DropModals(Xamarin.Forms.Application application)
        {
            var navigation = application.MainPage?.Navigation;
            while (navigation?.ModalStack.Count > 0)
                navigation.PopModalAsync(false);
        }

        static void Follow(Element element)
        {
            if (element is Page page && (page is NavigationPage || page is MultiPage<Page> || page is FlyoutPage || page is MasterDetailPage))
                page.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "CurrentPage" || e.PropertyName == "Detail" || e.PropertyName == "IsPresented")
                        Changed();
                };
        }

        static void Changed() => AndroidDevice.Post(Refresh);

        /// <summary>The device's back button: the top modal page, else the main page, handles it; false when the app should close.</summary>
        public static bool BackPressed(Xamarin.Forms.Application application)
        {
            var page = application?.MainPage;
            if (page == null)
                return false;
            var modal = page.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    page.Navigation.PopModalAsync();
                return true;
            }
            return page.SendBackButtonPressed();
        }
    }
}
