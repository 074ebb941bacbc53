/*
 * Launcher activity that starts the Xamarin.Forms app in portrait and routes the hardware back
 * button into the web view.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;

namespace GarlaNix.Droid
{
    [Activity(Label = "GarlaNix", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Remote debugging of WebView content is turned on only on KitKat and later, where
            // this API exists.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                global::Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
            }
            base.OnCreate(bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new GarlaNix.PCL.App());
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        public override void OnBackPressed()
        {
            // The base class is not called, so back never closes the activity here; the renderer's
            // GoBack subscription moves the WebView back instead.
            MessagingCenter.Send(this, "GoBack");
        }
    }
}
