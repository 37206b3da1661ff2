/*
 * Holds view-model data for a bus stop screen: a journey pattern tagged with its bus service, a
 * tabbed model pairing a service with outbound and inbound widgets, and a class marking an item's
 * place in a list as start, middle or end.
 */
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Humanizer;
namespace Dralenix.App.ViewModels.Travel
{
    public class JourneyPatternWithServiceDirection : JourneyPattern
    {
        public JourneyPatternWithServiceDirection(BusServiceItemViewModel service, JourneyPattern x, bool useLocalities = false) : base(x, useLocalities)
        {
            BusServiceItem = service;
        }

        public BusServiceItemViewModel BusServiceItem { get; set; }
    }

    public class BusStopTabbedViewModel : IsSavedViewModel
    {
        public bool CanBookService { get; set; } = false;
        public BusServiceItemViewModel Service { get; set; }
        public ServiceWidgetViewModel Outbound { get; set; }
        public ServiceWidgetViewModel Inbound { get; set; }
    }

    public class BusStopViewType
    {
        public BusStopViewType()
        {

        }

        /// <summary>
        /// Classifies the item at position among count items, e.g. count 3 gives position 0 start,
        /// 1 middle, 2 end; a lone item is both start and end, and a count of zero or a position at
        /// or past the last index falls through to end.
        /// </summary>
        public BusStopViewType(int count, int position)
        {
            if(count == 1 && position == 0)
            {
                this.IsStart = true;
                this.IsEnd = true;
                return;
            }

            if(count > 1 && position == 0)
            {
                this.IsStart = true;
                return;
            }

            if (count > 1 && position < count - 1)
            {
                this.IsMiddle = true;
                return;
            }

            this.IsEnd = true;
        }


        public bool IsStart { get; set; }
        public bool IsEnd { get; set; }
        public bool IsMiddle { get; set; }
    }
}
