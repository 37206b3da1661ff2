#pragma warning disable 1591

namespace Dralenix.PassengerApp.Droid {
    
    
    /// <summary>
    ///  The resource generator.
    ///  Auto-generated class.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource {
        
        /// <summary>
        ///  This resource was generated from the following pattern: "res/drawable/*.png".
        ///  Auto-generated class.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
        public partial class Drawable {
            
            // aapt resource value: 0x7F080000
            public const int busstop_16_primary = 2131230720;
            
            // aapt resource value: 0x7F080001
            public const int busstop_32_primary = 2131230721;
            
            // aapt resource value: 0x7F080002
            public const int ic_bus_48_colour = 2131230722;
            
            // aapt resource value: 0x7F080003
            public const int ic_mticket_48_colour = 2131230723;
            
            // aapt resource value: 0x7F080004
            public const int noti = 2131230724;
            
            // aapt resource value: 0x7F080005
            public const int pin_bus_e = 2131230725;
            
            // aapt resource value: 0x7F080006
            public const int pin_bus_n = 2131230726;
            
            // aapt resource value: 0x7F080007
            public const int pin_bus_ne = 2131230727;
            
            // aapt resource value: 0x7F080008
            public const int pin_bus_nw = 2131230728;
            
            // aapt resource value: 0x7F080009
            public const int pin_bus_s = 2131230729;
            
            // aapt resource value: 0x7F08000A
            public const int pin_bus_se = 2131230730;
            
            // aapt resource value: 0x7F08000B
            public const int pin_bus_stationary = 2131230731;
            
            // aapt resource value: 0x7F08000C
            public const int pin_bus_sw = 2131230732;
            
            // aapt resource value: 0x7F08000D
            public const int pin_bus_w = 2131230733;
            
            // aapt resource value: 0x7F08000E
            public const int tooltip_end = 2131230734;
            
            // aapt resource value: 0x7F08000F
            public const int tooltip_start = 2131230735;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        /// <summary>
        ///  This resource was generated from the following pattern: "res/values/styles.xml".
        ///  Auto-generated class.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
        public partial class Style {
            
            // aapt resource value: 0x7F130000
            public const int MainTheme = 2131951616;
            
            // aapt resource value: 0x7F130001
            public const int splashscreen = 2131951617;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        /// <summary>
        ///  This resource was generated from the following pattern: "design_time/res/values/attrs_design_time.xml".
        ///  Auto-generated class.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
        public partial class Styleable {
            
            private Styleable() {
            }
        }
        
        /// <summary>
        ///  This resource was generated from the following pattern: "res/values/xml*.xml".
        ///  Auto-generated class.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
        public partial class Xml {
            
            // aapt resource value: 0x7F110000
            public const int file_paths = 2131820544;
            
            // aapt resource value: 0x7F110001
            public const int image_share_filepaths = 2131820545;
            
            // aapt resource value: 0x7F110002
            public const int standalone_badge = 2131820546;
            
            // aapt resource value: 0x7F110003
            public const int standalone_badge_gravity_bottom_end = 2131820547;
            
            // aapt resource value: 0x7F110004
            public const int standalone_badge_gravity_bottom_start = 2131820548;
            
            // aapt resource value: 0x7F110005
            public const int standalone_badge_gravity_top_start = 2131820549;
            
            // aapt resource value: 0x7F110006
            public const int standalone_badge_offset = 2131820550;
            
            // aapt resource value: 0x7F110007
            public const int xamarin_essentials_fileprovider_file_paths = 2131820551;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
