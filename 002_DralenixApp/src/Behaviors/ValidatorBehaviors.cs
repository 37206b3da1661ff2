using Dralenix.App.Services.Helpers;
using Xamarin.Forms;

namespace Dralenix.App.Behaviors
{
    /// <summary>
    /// Checks an entry's text as it changes; IsValid tells the form. An entry not yet typed in
    /// counts as valid, so no warning shows on an empty form.
    /// </summary>
    public abstract class ValidatorBehavior : Behavior<Entry>
    {
        static readonly BindablePropertyKey IsValidPropertyKey =
            BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(ValidatorBehavior), true);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(IsValidPropertyKey, value);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += OnTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsValid = Validate(e.NewTextValue);
        }

        protected abstract bool Validate(string text);
    }

    public class EmailValidatorBehavior : ValidatorBehavior
    {
        protected override bool Validate(string text) => StringHelper.IsEmailValid(text);
    }

    public class RequiredValidatorBehavior : ValidatorBehavior
    {
        protected override bool Validate(string text) => !string.IsNullOrWhiteSpace(text);
    }

    /// <summary>
    /// Valid when the text is the same as that of CompareToEntry (a confirmation field).
    /// </summary>
    public class IsEqualValidatorBehavior : ValidatorBehavior
    {
        public static readonly BindableProperty CompareToEntryProperty =
            BindableProperty.Create(nameof(CompareToEntry), typeof(Entry), typeof(IsEqualValidatorBehavior));

        public Entry CompareToEntry
        {
            get => (Entry)GetValue(CompareToEntryProperty);
            set => SetValue(CompareToEntryProperty, value);
        }

        protected override bool Validate(string text) => text == CompareToEntry?.Text;
    }
}
