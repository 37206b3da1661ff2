using System.Windows.Input;
using RiseToolkit.GoogleServices.Entities;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels.Travel
{
    /// <summary>
    /// One route of the journey planner, leg by leg; a step's operator opens its website.
    /// </summary>
    public class JourneyPlannerResultsDetailViewModel : BaseViewModelExtendable
    {
        public Route Route { get; set; }

        public ICommand AgencyLinkCommand => new Command<string>(async (url) =>
        {
            if (!string.IsNullOrEmpty(url))
            {
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
            }
        });
    }
}
