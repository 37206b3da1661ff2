/*
 * A ScrollView whose only content is one StackLayout, which BindableLayout fills with one view per
 * item of ItemsSource, each built from ItemTemplate. The three bindable properties forward their
 * new values to that inner layout in their change callbacks, so they can be set in either order.
 * ListOrientation turns the stack and the scroll direction together.
 */
using System.Collections;
using Xamarin.Forms;

namespace Dralenix.App.Controls
{
    /// <summary>
    /// A scrolling row (or column) of items, each drawn with ItemTemplate.
    /// </summary>
    public class HVScrollGridView : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HVScrollGridView),
                propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(((HVScrollGridView)b).items, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(HVScrollGridView),
                propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(((HVScrollGridView)b).items, (DataTemplate)n));

        public static readonly BindableProperty ListOrientationProperty =
            BindableProperty.Create(nameof(ListOrientation), typeof(StackOrientation), typeof(HVScrollGridView), StackOrientation.Vertical,
                propertyChanged: (b, o, n) => ((HVScrollGridView)b).Orient((StackOrientation)n));

        /// <summary>
        /// The same layout instance is kept for the life of the control, so the BindableLayout
        /// settings stay attached to it; items are spaced 5 apart.
        /// </summary>
        readonly StackLayout items = new StackLayout { Spacing = 5 };

        public HVScrollGridView()
        {
            Content = items;
            // The property's default is Vertical, and a change callback does not fire for a value
            // that stays at its default, so the constructor applies it directly.
            Orient(StackOrientation.Vertical);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public StackOrientation ListOrientation
        {
            get => (StackOrientation)GetValue(ListOrientationProperty);
            set => SetValue(ListOrientationProperty, value);
        }

        void Orient(StackOrientation orientation)
        {
            items.Orientation = orientation;
            Orientation = orientation == StackOrientation.Horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
        }
    }
}
