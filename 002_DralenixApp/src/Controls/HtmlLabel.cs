/*
 * A Label subtype that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace Dralenix.App.Controls
{
    public class HtmlLabel : Label
    {
    }
}
