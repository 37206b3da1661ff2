/*
 * Base page that exposes the view model's busy flag and resets the app-wide navigation stack.
 * Navigation goes through the App's MainPage, which must be a NavigationPage, rather than through
 * this page's own Navigation.
 */
using System;
using System.Threading.Tasks;
using Dralenix.App.ViewModels;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Views
{
    public class BaseContentPage : ContentPage
    {
        /// <summary>
        /// From the ViewModel it extends from BaseViewModelExtendable
        /// </summary>
        public bool IsBusyCustom
        {
            get
            {
                // BindingContext must be a BaseViewModelExtendable or null; null reads as false
                // here and ignores writes below.
                return ((BaseViewModelExtendable)BindingContext)?.IsBusy == true;
            }
            set
            {
                var vm = (BaseViewModelExtendable)BindingContext;

                if (vm != null)
                {
                    vm.IsBusy = value;
                }
            }
        }

        private NavigationPage _currentNavigationPage => ((App)Xamarin.Forms.Application.Current).MainPage as NavigationPage;

        public async Task NavigateToRoot(Page page)
        {
            // The new page goes under the current root and everything above it is popped, so it
            // ends as the only page: stack [A, B] becomes [P, A, B], then [P].
            var root = _currentNavigationPage.Navigation.NavigationStack[0];
            _currentNavigationPage.Navigation.InsertPageBefore(page, root);
            await PopToRootAsync();
        }


        public async Task PopToRootAsync()
        {
            // User PopModalAsync until there aren't any more modals.
            while (_currentNavigationPage.Navigation.ModalStack.Count > 0)
                await _currentNavigationPage.Navigation.PopModalAsync(false);

            // Then, PopAsync until you get to the true Root
            while (_currentNavigationPage.CurrentPage != _currentNavigationPage.Navigation.NavigationStack[0])
                await _currentNavigationPage.PopAsync(false);
        }
    }
}
