/*
 * Starts the Xamarin.Forms app with one page that hosts the hybrid web view. The lifecycle
 * overrides do nothing.
 */
using Xamarin.Forms;

namespace GarlaNix.PCL
{
    public class App : Application
    {
        public App ()
        {           
            MainPage = new HybridWebViewPage();
        }

        protected override void OnStart ()
        {
        }

        protected override void OnSleep ()
        {
        }

        protected override void OnResume ()
        {
        }
    }
}
