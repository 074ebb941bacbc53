/*
 * Xamarin.Forms renderer that backs HybridWebView with a native Android WebView. The constructor
 * subscribes to MessagingCenter messages that load a site page, an external link or go back.
 * OnElementChanged builds and configures the WebView once, attaches the JavaScript bridge and
 * client, then loads the element's Uri. CustomWebViewClient calls back into OnPageFinished and
 * OnNavigating, which forward those events to the element. Scripts run by loading javascript:
 * URLs.
 */
using Android.Webkit;
using GarlaNix.PCL;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(GarlaNix.Droid.HybridWebViewRenderer))]

namespace GarlaNix.Droid
{
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, global::Android.Webkit.WebView>
    {
        public HybridWebViewRenderer(Android.Content.Context context) : base(context)
        {
            MessagingCenter.Subscribe<HybridWebView, string>(this, "NavigateToPage", (sender, page) =>
                Control.LoadUrl($"http://garlanix.com/{page}")
            );
            MessagingCenter.Subscribe<HybridWebView>(this, "GoBack", sender =>
               Control.GoBack()
           );
            MessagingCenter.Subscribe<HybridWebView, string>(this, "NavigateToSite", (sender, site) =>
                Control.LoadUrl(site)
            );
            MessagingCenter.Subscribe<HybridWebView, string>(this, "LaunchGiving", (sender, link) =>
                Control.LoadUrl(link)
            );
            // GoBack is also accepted from MainActivity, which sends it when the hardware back
            // button is pressed.
            MessagingCenter.Subscribe<MainActivity>(this, "GoBack", sender =>
                Control.GoBack()
            );
        }

        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);

            // The native view is built only on the first element change; later changes reuse it.
            if (Control == null)
            {
                var webView = new Android.Webkit.WebView(Context);
                webView.AddJavascriptInterface(new Xamarin(this), "Xamarin");
                webView.SetWebViewClient(GetWebViewClient());
                webView.SetWebChromeClient(new WebChromeClient());
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                webView.Settings.SetSupportZoom(false);
                SetNativeControl(webView);
            }
            if (e.OldElement != null)
            {
                // The bridge is removed and the old element cleaned up before a new element is
                // wired in.
                Control.RemoveJavascriptInterface("Xamarin");
                e.OldElement.Cleanup();
            }
            if (e.NewElement != null)
            {
                // Script requests may come from any thread, so injection is marshalled to the main
                // thread, where the WebView has to be used.
                e.NewElement.JavaScriptLoadRequested = (sender, script) => Device.BeginInvokeOnMainThread(() => InjectJS(script));
                Control.LoadUrl($"{Element.Uri}");
            }
        }

        public void InjectJS(string script)
        {
            if (Control != null)
            {
                Control.LoadUrl($"javascript: {script}");
            }
        }

        /// <summary>
        /// Optional static factory; when set, it supplies the client for every renderer in place of
        /// the default CustomWebViewClient.
        /// </summary>
        public static Func<HybridWebViewRenderer, CustomWebViewClient> GetWebViewClientDelegate;

        protected virtual CustomWebViewClient GetWebViewClient()
        {
            var clientDelegate = GetWebViewClientDelegate;
            return clientDelegate == null ? new CustomWebViewClient(this) : clientDelegate.Invoke(this);
        }

        public void OnPageFinished()
        {
            if (Element == null)
                return;

            // On pages whose URL contains "giving", a jQuery click handler sends the logo back to
            // the site's home page.
            if (Control.Url.Contains("giving"))
            {
                Inject("$('.org-logo').click(function(){window.location.href='http://garlanix.com/'});");
            }
            Element.OnLoadFinished(this, EventArgs.Empty);
        }

        public void OnNavigating()
        {
            // Reports the WebView's current URL to the element as a Uri.
            Element.OnNavigating(new Uri(Control.Url));
        }

        void Inject(string script)
        {
                if (Control != null)
                {
                    Control.LoadUrl($"javascript: {script}");
                }
        }
    }
}
