/*
 * Bridges a web page and native code. The page sends JSON messages, and MessageReceived passes
 * each one to a registered callback or native function. A native function's result goes back to
 * the page as injected JavaScript, which is handed to whichever handler is attached to
 * JavaScriptLoadRequested. Navigation requests and load notifications are broadcast through
 * MessagingCenter under string keys, so other code can react to them. Cleanup detaches the script
 * handler and empties both registries.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GarlaNix.PCL
{
    public class HybridWebView : View
    {
        /// <summary>
        /// MessageReceived checks callbacks first, so a callback here hides a native function with
        /// the same name.
        /// </summary>
        private readonly Dictionary<string, Action<string>> RegisteredActions;
        /// <summary>
        /// Native functions whose returned array becomes the argument list of a JavaScript
        /// callback.
        /// </summary>
        private readonly Dictionary<string, Func<string, object[]>> RegisteredFunctions;
        private Action<string> action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof(string),
            declaringType: typeof(HybridWebView),
            defaultValue: default(string));

        internal EventHandler<string> JavaScriptLoadRequested;

        /// <summary>
        /// Lets only one injection run at a time, since native function results are injected from
        /// thread-pool tasks.
        /// </summary>
        readonly object injectLock = new object();

        public HybridWebView()
        {
            RegisteredActions = new Dictionary<string, Action<string>>();
            RegisteredFunctions = new Dictionary<string, Func<string, object[]>>();
        }

        public void RegisterCallback(string name, Action<string> action)
        {
            // Dictionary.Add throws if the name is already registered, so remove the old entry
            // before registering again.
            RegisteredActions.Add(name, action);
        }

        public bool RemoveCallback(string name)
        {
           return RegisteredActions.Remove(name);
        }

        public void RegisterNativeFunction(string name, Func<string, object[]> func)
        {
            RegisteredFunctions.Add(name, func);
        }

        public bool RemoveNativeFunction(string name)
        {
            return RegisteredFunctions.Remove(name);
        }

        internal bool TryGetFunc(string name, out Func<string, object[]> func)
        {
            return RegisteredFunctions.TryGetValue(name, out func);
        }

        public void RemoveAllFunctions()
        {
            RegisteredFunctions.Clear();
        }

        internal bool TryGetAction(string name, out Action<string> action)
        {
            return RegisteredActions.TryGetValue(name, out action);
        }

        public void RemoveAllCallbacks()
        {
            RegisteredActions.Clear();
        }

        public void MessageReceived(string message)
        {
            // JSON keys a, d and c map to Message through its DataMember names. A JSON null
            // deserializes to null and is ignored below, while malformed JSON throws.
            var m = JsonConvert.DeserializeObject<Message>(message);

            if (m?.Action == null)
            {
                return;
            }

            if (TryGetAction(m.Action, out var action))
            {
                // Data is handed over through ToString, so a JSON string arrives as its text and
                // an object or array arrives as JSON text.
                action.Invoke(m.Data.ToString());
            }
            else if (TryGetFunc(m.Action, out var func))
            {
                // Runs the native function off the calling thread, then calls back into the page.
                Task.Run(() =>
                {
                    var data = func.Invoke(m.Data.ToString());
                    // The callback id is serialized to JSON to form the index. For example,
                    // callback "7" gives NativeFuncs["7"](...), and the returned array expands
                    // into the call's arguments.
                    CallJsFunction($"NativeFuncs[{JsonConvert.SerializeObject(m.Callback)}]", data);
                });
            }
        }

        public void CallJsFunction(string funcName, params object[] parameters)
        {
            // Builds funcName(args); with each argument serialized to JSON. For example, ("f", 1,
            // "x") yields f(1, "x"); and no parameters yields f();.
            var sb = new StringBuilder();
            sb.Append(funcName);
            sb.Append("(");
            for (var i = 0; i < parameters.Length; i++)
            {
                sb.Append(JsonConvert.SerializeObject(parameters[i]));
                if (i < parameters.Length - 1)
                {
                    sb.Append(", ");
                }
            }
            sb.Append(");");

            InjectJavaScript(sb.ToString());
        }

        public void InjectJavaScript(string script)
        {
            lock (injectLock)
            {
                // With no subscriber, the script is dropped.
                JavaScriptLoadRequested?.Invoke(this, script);
            }
        }
        

        /// <summary>
        /// Wire format of messages from the page. The DataMember names keep the JSON keys to single
        /// letters.
        /// </summary>
        [DataContract]
        private class Message
        {
            [DataMember(Name = "a")]
            public string Action { get; set; }
            [DataMember(Name = "d")]
            public Object Data { get; set; }
            [DataMember(Name = "c")]
            public string Callback { get; set; }

        }

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        /// <summary>
        /// Navigating and LoadFinished keep their handlers; only script injection and the
        /// registries are reset.
        /// </summary>
        public void Cleanup()
        {
            action = null;
            JavaScriptLoadRequested = null;

            RemoveAllCallbacks();
            RemoveAllFunctions();
        }


        public void NavigateToPage(string page)
        {
            // These methods only publish a MessagingCenter message under a fixed key; subscribers
            // to that key do the actual work.
            MessagingCenter.Send<HybridWebView, string>(this, "NavigateToPage", page);
        }

        public void LaunchGiving(string link)
        {
            MessagingCenter.Send<HybridWebView, string>(this, "LaunchGiving", link);
        }

        public void NavigateToSite(string site)
        {
            MessagingCenter.Send<HybridWebView, string>(this, "NavigateToSite", site);
        }

        public void GoBack()
        {
            MessagingCenter.Send<HybridWebView>(this, "GoBack");
        }

        public EventHandler<EventArgs<Uri>> Navigating;

        public void OnLoadFinished(object sender, EventArgs e)
        {
            // Publishes the message before raising the event, so both channels fire for each
            // finished load.
            MessagingCenter.Send<HybridWebView>(this, "LoadFinished");
            LoadFinished?.Invoke(this, e);
        }

        public void OnNavigating(Uri uri)
        {
            // Uses the message key LoadStarted, while the event raised next is Navigating.
            MessagingCenter.Send<HybridWebView>(this, "LoadStarted");
            Navigating?.Invoke(this, new EventArgs<Uri>(uri));
        }

        public EventHandler LoadFinished;
    }
}
