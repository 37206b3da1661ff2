// Stand-in of Lottie.Forms (Com.Airbnb.Xamarin.Forms.Lottie, not served): an AnimationView that
// draws nothing; playing it finishes at once and raises OnFinishedAnimation. What shows beside it while
// it plays (the texts of its layout) is printed, as the platform prints alerts, since it is gone at once.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Lottie.Forms
{
    public enum AnimationSource { AssetOrBundle, Url, EmbeddedResource, Json, Stream }

    public enum RepeatMode { Restart, Reverse, Infinite }

    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(object), typeof(AnimationView));

        public object Animation { get => GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
        public AnimationSource AnimationSource { get; set; }
        public bool AutoPlay { get; set; }
        public RepeatMode RepeatMode { get; set; }
        public bool IsAnimating { get; private set; }

        public event EventHandler OnFinishedAnimation;

        public void PlayAnimation()
        {
            IsAnimating = true;
            var texts = (Parent as Layout<View>)?.Children.OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrWhiteSpace(l.Text)).Select(l => l.Text.Trim()).ToList();
            if (texts?.Count > 0)
                Console.WriteLine("[shown] " + string.Join(": ", texts));
            IsAnimating = false;
            OnFinishedAnimation?.Invoke(this, EventArgs.Empty);
        }
    }
}
