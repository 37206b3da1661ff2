// Stand-in of Xamarin.Forms' Android activity: LoadApplication sets and starts the application and
// follows the activity's lifecycle (start, sleep, resume, back button) as the real one does.
using Android.OS;
using AndroidX.AppCompat.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Xamarin.Forms.Application application;
        bool started;
        bool stopped;
        bool shown;

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            this.application = application;
            Xamarin.Forms.Application.SetCurrentApplication(application);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null)
                return;
            if (!started)
                application.SendStart();
            else if (stopped)
                application.SendResume();
            started = true;
            stopped = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The pages appear once the activity's window is shown, as their renderers attach.
            if (application != null && !shown)
                Screen.Watch(application);
            shown = application != null;
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (application == null)
                return;
            stopped = true;
            application.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (Screen.BackPressed(application))
                return;
            base.OnBackPressed();
        }
    }
}
