/*
 * A self-contained survey overlay, bound to itself, animates its question into place when created.
 * Choosing an answer records it, slides the question away and then fades in a comments panel.
 * Submitting swaps the comments for a thank-you panel, and dismiss or done hides all three.
 * ShowModal follows whichever panel was last shown or hidden.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyComponent : Grid
    {
        public SurveyComponent()
        {
            InitializeComponent();
            // Binding to itself lets the XAML reach ShowModal and SelectedCommand without a
            // separate view model.
            BindingContext = this;
            ShowModal = false;
            // Constructors cannot await, so the 2000 ms bounce runs in the background.
            ShowQuestion();
        }
        async Task ShowQuestion()
        {
            await SurveyQuestion.TranslateTo(0,0,2000,Easing.BounceOut);
        }

        async Task HideQuestion()
        {
            await SurveyQuestion.TranslateTo(0,300,1000,Easing.CubicOut);
        }

        async Task DisplayComments(bool v)
        {
            ShowModal = v;
            await Comments.FadeTo(v ? 1 : 0, 500, Easing.CubicInOut);
            // Visibility changes only after the 500 ms fade completes.
            Comments.IsVisible = v;
        }

        async Task DisplayThankyou(bool v)
        {
            ShowModal = v;
            // Not awaited, so the slide runs alongside the equally long fade.
            Thankyou.TranslateTo(0, v ? -100 : 100, 500, Easing.CubicInOut);
            await Thankyou.FadeTo(v ? 1 : 0, 500, Easing.CubicInOut);
            Thankyou.IsVisible = v;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        public bool Answer { get; set; }
        public string AnswerComments { get; set; }
        public bool _ShowModal { get; set; }
        public bool ShowModal
        {
            get
            {
                return _ShowModal;
            }
            set
            {
                _ShowModal = value;
                // Only this setter raises a change notification; setting _ShowModal directly
                // updates no bindings.
                OnPropertyChanged(nameof(ShowModal));
            }
        }

        void Dismissed_Tapped(System.Object sender, System.EventArgs e)
        {
            HideQuestion();
            DisplayComments(false);
            DisplayThankyou(false);
        }

        void SubmitSurvey(System.Object sender, System.EventArgs e)
        {
            DisplayComments(false);
            DisplayThankyou(true);
        }
        /// <summary>
        /// Each read of the property builds a new Command.
        /// </summary>
        public ICommand SelectedCommand => new Command<bool>(async (bool r) => await SelectedCommandAsync(r));
        public async Task SelectedCommandAsync(bool answer)
        {
            Answer = answer;
            await HideQuestion();
            // Comments appear only after the 1000 ms slide-out finishes.
            DisplayComments(true);
        }

        void Done_Clicked(System.Object sender, System.EventArgs e)
        {
            HideQuestion();
            DisplayComments(false);
            DisplayThankyou(false);
        }
    }
}
