/*
 * A Frame-based view with a bindable string Service. When a binding changes Service, the change
 * callback writes the new value back through the setter, which raises PropertyChanged for the
 * component's own XAML bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceComponent : Frame
    {

        /// <summary>
        /// Defaults to an empty string, and values flow one way, from the source to this view.
        /// </summary>
        public static readonly BindableProperty ServiceProperty = BindableProperty.Create("Service", typeof(string), typeof(ServiceComponent), "", propertyChanged: OnServicePropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public string Service
        {
            get { return (string)GetValue(ServiceProperty); }
            set
            {
                SetValue(ServiceProperty, value);
                OnPropertyChanged("Service");
            }
        }



        public static async void OnServicePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var comp = (ServiceComponent)bindable;
            string name = (string)newValue;
            comp.Service = name;

        }


        public ServiceComponent()
        {
            InitializeComponent();
            // Makes the component its own binding context, so its XAML resolves Service on itself.
            BindingContext = this;
        }

    }
}
