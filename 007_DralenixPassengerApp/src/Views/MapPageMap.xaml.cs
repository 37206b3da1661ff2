using Dralenix.PassengerApp.Map;
using Dralenix.PassengerApp.Support;
using Dralenix.PassengerApp.Utils;
using Dralenix.PassengerApp.ViewModels;
using Dralenix.App.Controls;
using Dralenix.App.Controls.MapPopup;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Dralenix.PassengerApp.Views
{
    public partial class MapPageMap
    {
        public Dralenix.PassengerApp.Views.Components.ModalComponent ExternalModal { get; set; }

        public MapPageMap ()
        {
            //We need to initialize HasLoaded to true so that the map will be shown at all times while this page
            //is available (even if it is placed in an inactive tab inside the MasterDetailPage (Android)
            this.HasLoaded = true;
            InitializeComponent ();
            BindingContext = new MapPageMapViewModel(this);

            MapState.Init(Map); //Initialize map (Load map style, ...)
            PopupMap.Init();

#if __IOS__
            _iosMapRenderer = Xamarin.Forms.Platform.iOS.Platform.CreateRenderer(Map);
        }

        private readonly Xamarin.Forms.Platform.iOS.IVisualElementRenderer _iosMapRenderer;
#elif __ANDROID__
        }
#else
        }
#endif
    }
}
