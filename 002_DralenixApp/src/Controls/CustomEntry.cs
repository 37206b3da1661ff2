/*
 * Declares a text entry with four optional, two-way input flags: auto-complete, all capitals, all
 * lowercase and spell check. Each is a nullable bool defaulting to null, so an unset flag can be
 * told apart from an explicit false. Nothing here reads them.
 */
using Xamarin.Forms;

namespace Dralenix.App.Controls
{
    public class CustomEntry : Entry
    {

        /// <summary>
        /// All four follow one pattern: the registered name matches the CLR property, with a null
        /// default and two-way binding.
        /// </summary>
        public static readonly BindableProperty AutoCompleteProperty =
            BindableProperty.Create(
                "AutoComplete", typeof(bool?), typeof(CustomEntry), null, BindingMode.TwoWay
            );
        public bool? AutoComplete
        {
            get => (bool?)GetValue(AutoCompleteProperty);
            set => SetValue(AutoCompleteProperty, value);
        }

        public static readonly BindableProperty AllCapsProperty =
            BindableProperty.Create(
                "AllCaps", typeof(bool?), typeof(CustomEntry), null, BindingMode.TwoWay
            );
        public bool? AllCaps
        {
            get => (bool?)GetValue(AllCapsProperty);
            set => SetValue(AllCapsProperty, value);
        }

        public static readonly BindableProperty AllLowercaseProperty =
            BindableProperty.Create(
                "AllLowercase", typeof(bool?), typeof(CustomEntry), null, BindingMode.TwoWay
            );
        public bool? AllLowercase
        {
            get => (bool?)GetValue(AllLowercaseProperty);
            set => SetValue(AllLowercaseProperty, value);
        }

        public static readonly BindableProperty SpellCheckProperty =
            BindableProperty.Create(
                "SpellCheck", typeof(bool?), typeof(CustomEntry), null, BindingMode.TwoWay
            );
        public bool? SpellCheck
        {
            get => (bool?)GetValue(SpellCheckProperty);
            set => SetValue(SpellCheckProperty, value);
        }

        /// <summary>
        /// Each instance starts with the text keyboard. A Keyboard value set in XAML or code
        /// replaces it, because that runs after the constructor.
        /// </summary>
        public CustomEntry()
        {
            Keyboard = Keyboard.Text;
        }
    }
}
