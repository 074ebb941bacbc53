// Stand-in for Mono.Android: the Android classes that GarlaNix.Droid uses. The WebView keeps its page, history, scripts
// run in the page and JavaScript interfaces; its phone's side finishes a page, follows a link and runs a page's call.
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Java.Interop;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public class Object { }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) => Name = name;

        public string Name { get; }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { Kitkat = 19, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This stub always reports API level 28, whatever the device; Android reports the
            /// level of the device it is running on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }
}

namespace Android.Graphics
{
    public class Bitmap { }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public List<Intent> StartedActivities { get; } = new List<Intent>();

        /// <summary>
        /// This stub only records the intent; Android starts the matching activity.
        /// </summary>
        public void StartActivity(Intent intent) => StartedActivities.Add(intent);
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        readonly Dictionary<string, string[]> extras = new Dictionary<string, string[]>();

        public Intent(string action) => Action = action;

        public string Action { get; }

        public string Type { get; private set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            extras[name] = value;
            return this;
        }

        /// <summary>
        /// In this stub, a name that was never put throws KeyNotFoundException, unlike Android,
        /// which returns null.
        /// </summary>
        public string[] GetStringArrayExtra(string name) => extras[name];
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 1, ScreenSize = 2 }

    public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        // The launch of an app: a new process (so no earlier subscriptions), its launcher activity made, created and resumed.
        public static Activity Launch(Assembly app)
        {
            Xamarin.Forms.MessagingCenter.Clear();
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(launcher);
            activity.OnCreate(null);
            activity.OnResume();
            return activity;
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        public virtual void OnBackPressed() { }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) => Context = context;

        public Context Context { get; }
    }
}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute { }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }

        public bool DomStorageEnabled { get; set; }

        public bool SupportZoom { get; private set; } = true;

        public void SetSupportZoom(bool support) => SupportZoom = support;
    }

    public class WebChromeClient : Java.Lang.Object { }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    public class WebView : Android.Views.View
    {
        readonly List<string> history = new List<string>();

        public WebView(Context context) : base(context) { }

        public string Url { get; private set; }

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; }

        public WebChromeClient WebChromeClient { get; private set; }

        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();

        public ConcurrentQueue<string> Scripts { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// This stub does nothing; Android turns on remote debugging of WebView contents.
        /// </summary>
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => JavascriptInterfaces[name] = obj;

        public void RemoveJavascriptInterface(string name) => JavascriptInterfaces.Remove(name);

        public void LoadUrl(string url)
        {
            // This stub only queues a javascript: URL and never runs it; Android runs it in the
            // current page.
            if (url.StartsWith("javascript:"))
            {
                Scripts.Enqueue(url.Substring("javascript:".Length).Trim());
                return;
            }
            history.Add(url);
            Start(url);
        }

        public void GoBack()
        {
            if (history.Count > 1)
            {
                history.RemoveAt(history.Count - 1);
                Start(history[history.Count - 1]);
            }
        }

        void Start(string url)
        {
            Url = url;
            WebViewClient?.OnPageStarted(this, url, null);
        }

        public void FinishLoading() => WebViewClient?.OnPageFinished(this, Url);

        public void FollowLink(string url)
        {
            if (WebViewClient?.ShouldOverrideUrlLoading(this, url) != true)
            {
                LoadUrl(url);
            }
        }

        public void CallFromScript(string name, string method, string argument)
        {
            if (JavascriptInterfaces.TryGetValue(name, out var target))
            {
                target.GetType().GetMethods()
                    .Single(m => m.IsDefined(typeof(JavascriptInterfaceAttribute)) && m.GetCustomAttribute<ExportAttribute>()?.Name == method)
                    .Invoke(target, new object[] { argument });
            }
        }
    }
}
