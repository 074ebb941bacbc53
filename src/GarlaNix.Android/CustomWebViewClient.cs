/*
 * Android WebView client that relays page-start and page-finish events to a HybridWebViewRenderer
 * it holds only weakly. It also turns mailto links into an Android send intent instead of letting
 * the WebView load them.
 */
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using System;

namespace GarlaNix.Droid
{
    public class CustomWebViewClient : WebViewClient
    {
        /// <summary>
        /// Weak reference, so the client does not keep the renderer alive; each callback checks for
        /// a live target and does nothing if it is gone.
        /// </summary>
        protected readonly WeakReference<HybridWebViewRenderer> WebHybrid;

        public CustomWebViewClient(HybridWebViewRenderer webHybrid)
        {
            WebHybrid = new WeakReference<HybridWebViewRenderer>(webHybrid);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            if (WebHybrid != null && WebHybrid.TryGetTarget(out var webViewRenderer))
            {
                webViewRenderer.OnPageFinished();
            }
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (url.ToLower().StartsWith("mailto:"))
            {
                url = url.Replace("mailto:", "");
                Intent email = new Intent(Intent.ActionSend);
                email.SetType("application/octet-stream");
                email.PutExtra(Intent.ExtraEmail, new String[] { url.Split('?')[0] });
                view.Context.StartActivity(email);
                return true;
            }
            // False lets the WebView load every other URL itself.
            return false;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            if (WebHybrid != null && WebHybrid.TryGetTarget(out var webViewRenderer))
            {
                webViewRenderer.OnNavigating();
            }
        }
    }
}
