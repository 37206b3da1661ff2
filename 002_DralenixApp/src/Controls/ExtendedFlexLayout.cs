/*
 * Extends FlexLayout with a bindable items source and template, so a bound collection becomes the
 * layout's child views. Setting ItemsSource clears the children and then adds one view per item,
 * in enumeration order. Each view comes from the selector's template when a selector is set, and
 * from ItemTemplate otherwise. Each view gets its item as its binding context.
 */
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dralenix.App.Controls
{
    public class ExtendedFlexLayout : FlexLayout
    {
        public static readonly BindableProperty ItemTemplateSelectorProperty =
            BindableProperty.Create(nameof(ItemTemplateSelector), typeof(DataTemplateSelector),
                typeof(ExtendedFlexLayout), default(DataTemplateSelector));

        /// <summary>
        /// Only a change of this property's value triggers a rebuild.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(ExtendedFlexLayout), default(IEnumerable<object>),
            propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate),
            typeof(DataTemplate), typeof(ExtendedFlexLayout), default(DataTemplate));

        public DataTemplateSelector ItemTemplateSelector
        {
            get => (DataTemplateSelector) GetValue(ItemTemplateSelectorProperty);
            set => SetValue(ItemTemplateSelectorProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate) GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldVal, object newVal)
        {
            var newCollection = newVal as IEnumerable;
            var layout = (ExtendedFlexLayout) bindable;
            // Old children are removed first, so a null or non-enumerable new value leaves the
            // layout empty.
            layout.Children.Clear();

            if (newCollection != null)
                foreach (var item in newCollection)
                    layout.Children.Add(layout.CreateChildView(item));
        }

        View CreateChildView(object item)
        {
            // A selector takes precedence over ItemTemplate and is called with a null container.
            var dt = ItemTemplateSelector != null
                ? ItemTemplateSelector.SelectTemplate(item, null)
                : ItemTemplate;

            // A value set on the template is applied to the view it creates, so each child binds
            // to its own item.
            dt.SetValue(BindingContextProperty, item);
            return (View) dt.CreateContent();
        }
    }
}
