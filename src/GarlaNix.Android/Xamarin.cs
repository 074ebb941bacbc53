/*
 * Hands each message that page script sends through call to the renderer's current element. The
 * renderer is held weakly, so this object does not keep it alive, and messages are dropped once
 * the renderer is gone or has no element.
 */
using Android.Webkit;
using Java.Interop;
using System;

namespace GarlaNix.Droid
{
    public class Xamarin : Java.Lang.Object
    {
        protected readonly WeakReference<HybridWebViewRenderer> WebHybrid;

        public Xamarin(HybridWebViewRenderer webHybrid)
        {
            WebHybrid = new WeakReference<HybridWebViewRenderer>(webHybrid);
        }

        [JavascriptInterface]
        [Export("call")]
        public void Call(string message)
        {
            if (WebHybrid.TryGetTarget(out var webViewRenderer))
            {
                webViewRenderer.Element?.MessageReceived(message);
            }
        }
    }
}
