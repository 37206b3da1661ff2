using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp
{
    /// <summary>
    /// The app's colours, company colours and styles as dictionaries of their own, so that a key is
    /// found by Application.Current.Resources[key] as well as by {StaticResource}; a dictionary
    /// merged from a Source answers only the latter.
    /// </summary>
    public partial class RD_DefaultVars : ResourceDictionary
    {
        public RD_DefaultVars()
        {
            InitializeComponent();
        }
    }

    public partial class RD_CompanyVars : ResourceDictionary
    {
        public RD_CompanyVars()
        {
            InitializeComponent();
        }
    }

    public partial class RD_Styles : ResourceDictionary
    {
        public RD_Styles()
        {
            InitializeComponent();
        }
    }
}
