/*
 * Builds FontImageSource icons for bindings. FontAwesomeConverter parses a two-part spec into a
 * font family and a glyph. BoolToFontAwesomeConverter picks one of two specs by a bool and hands
 * it, with an optional colour, to a new FontAwesomeConverter. Both paths read the colour through
 * ToColor, and neither converts back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Dralenix.App.Converters
{
    /// <summary>
    /// Turns a Font Awesome icon spec such as "fas, star" or "far bell" (style, then icon name)
    /// into a glyph image; the parameter is its colour (a Color or a colour name), white if none.
    /// Styles: fas solid, fa and far regular, fab brands; the app's resources may name each
    /// style's font file under the family key.
    /// </summary>
    public class FontAwesomeConverter : IValueConverter
    {
        /// <summary>
        /// The family names double as resource keys: Convert looks each one up in the application
        /// resources and keeps the name itself when no resource is found.
        /// </summary>
        public const string SolidFontFamily = "FontAwesomeSolid";
        public const string RegularFontFamily = "FontAwesomeRegular";
        public const string BrandsFontFamily = "FontAwesomeBrands";

        /// <summary>
        /// The Font Awesome 5 code point of each icon the app names.
        /// </summary>
        static readonly Dictionary<string, string> Glyphs = new Dictionary<string, string>
        {
            { "angle-right", "\uf105" }, { "apple", "\uf179" }, { "arrow", "\uf061" }, { "arrow-alt-circle-left", "\uf359" },
            { "arrow-right", "\uf061" }, { "ban", "\uf05e" }, { "bell", "\uf0f3" }, { "bell-slash", "\uf1f6" },
            { "broom", "\uf51a" }, { "bullhorn", "\uf0a1" }, { "bus", "\uf207" }, { "bus-alt", "\uf55e" },
            { "calendar-alt", "\uf073" }, { "cart-plus", "\uf217" }, { "chair", "\uf6c0" }, { "check", "\uf00c" },
            { "check-circle", "\uf058" }, { "chevronDown", "\uf078" }, { "chevronUp", "\uf077" }, { "cogs", "\uf085" }, { "copy", "\uf0c5" },
            { "credit-card", "\uf09d" }, { "dot-circle", "\uf192" }, { "download", "\uf019" }, { "ellipsis-v", "\uf142" },
            { "exchange-alt", "\uf362" }, { "exclamation-triangle", "\uf071" }, { "eye", "\uf06e" }, { "eye-slash", "\uf070" },
            { "filter", "\uf0b0" }, { "frown", "\uf119" }, { "gift", "\uf06b" }, { "google", "\uf1a0" },
            { "home", "\uf015" }, { "id-card", "\uf2c2" }, { "id-card-alt", "\uf47f" }, { "info-circle", "\uf05a" },
            { "key", "\uf084" }, { "life-ring", "\uf1cd" }, { "list-ul", "\uf0ca" }, { "long-arrow-alt-right", "\uf30b" },
            { "map-marked", "\uf59f" }, { "map-pin", "\uf276" }, { "plus", "\uf067" }, { "pound-sign", "\uf154" },
            { "qrcode", "\uf029" }, { "redo-alt", "\uf2f9" }, { "route", "\uf4d7" }, { "satellite-dish", "\uf7c0" },
            { "search", "\uf002" }, { "shopping-basket", "\uf291" }, { "sign-in-alt", "\uf2f6" }, { "sign-out-alt", "\uf2f5" },
            { "smile", "\uf118" }, { "star", "\uf005" }, { "stopwatch", "\uf2f2" }, { "suitcase", "\uf0f2" },
            { "sync-alt", "\uf2f1" }, { "ticket-alt", "\uf3ff" }, { "times", "\uf00d" }, { "times-circle", "\uf057" },
            { "trash", "\uf1f8" }, { "trash-alt", "\uf2ed" }, { "twitter", "\uf099" }, { "usb", "\uf287" },
            { "user-circle", "\uf2bd" }, { "user-friends", "\uf500" }, { "user-plus", "\uf234" }, { "user-slash", "\uf506" },
            { "volume-up", "\uf028" }, { "walking", "\uf554" }, { "wheelchair", "\uf193" }, { "wifi", "\uf1eb" },
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Commas and spaces both separate, and empty pieces are dropped, so "fas, star" splits
            // into ["fas", "star"]. A value that is not a string gives null parts.
            var parts = (value as string)?.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // With fewer than two parts there is no icon: the binding gets null instead of an
            // image.
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            // Any style other than fas or fab, including fa, far or a typo, falls to the regular
            // family.
            var family = parts[0] == "fas" ? SolidFontFamily : parts[0] == "fab" ? BrandsFontFamily : RegularFontFamily;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(family, out var font))
            {
                // A resource may be an OnPlatform<string>, which converts implicitly to the
                // running platform's string. A resource that is neither that nor a string leaves
                // the key name as the family.
                family = font is OnPlatform<string> onPlatform ? onPlatform : font as string ?? family;
            }
            // Size is fixed at 20. An icon name missing from Glyphs draws a question mark instead
            // of failing, so a misspelt name is visible on screen.
            return new FontImageSource
            {
                FontFamily = family,
                Glyph = Glyphs.TryGetValue(parts[1], out var glyph) ? glyph : "?",
                Color = ToColor(parameter),
                Size = 20
            };
        }

        internal static Color ToColor(object parameter)
        {
            if (parameter is Color color)
            {
                return color;
            }
            // A colour name or hex text such as "White" or "#FF0000" goes through the Forms colour
            // type converter. Text it cannot parse is not caught here.
            if (parameter is string name && !string.IsNullOrEmpty(name))
            {
                return (Color)new ColorTypeConverter().ConvertFromInvariantString(name);
            }
            // Null, an empty string or any other type gives white.
            return Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Picks one of two icons by a bool; the parameter is "icon when true+icon when false+colour",
    /// e.g. "fas star+fa star+White".
    /// </summary>
    public class BoolToFontAwesomeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a string with at least two '+'-separated parts. For example,
            // "fas star+fa star+White" gives ["fas star", "fa star", "White"].
            var parts = ((string)parameter).Split('+');
            // Anything but a true bool, null included, picks the second icon.
            var icon = value is bool b && b ? parts[0] : parts[1];
            // With no third part the colour is null, which ToColor turns into white.
            return new FontAwesomeConverter().Convert(icon, targetType, parts.Length > 2 ? parts[2] : null, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
