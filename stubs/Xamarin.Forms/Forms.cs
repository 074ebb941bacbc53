// Stand-in for Xamarin.Forms (core): bindable properties, pages and views, MessagingCenter and Device.
// Nothing is rendered: an animation sets its end value at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("Mono.Android")]

namespace Xamarin.Forms
{
    public enum BindingMode { OneWay }

    public class BindableProperty
    {
        internal object defaultValue;
        internal Action<BindableObject, object, object> propertyChanged;

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, object validateValue = null,
            Action<BindableObject, object, object> propertyChanged = null)
        {
            // This stub keeps only the default value and the change callback; Xamarin.Forms also
            // uses the name, return type, binding mode and validator.
            return new BindableProperty { defaultValue = defaultValue, propertyChanged = propertyChanged };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode, object validateValue, Action<BindableObject, object, object> propertyChanged)
        {
            return Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged);
        }
    }

    public class BindableObject
    {
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();

        public object BindingContext { get; set; }

        public object GetValue(BindableProperty property) => values.TryGetValue(property, out var value) ? value : property.defaultValue;

        public void SetValue(BindableProperty property, object value)
        {
            var oldValue = GetValue(property);
            values[property] = value;
            if (!Equals(oldValue, value))
            {
                property.propertyChanged?.Invoke(this, oldValue, value);
            }
        }
    }

    public class Element : BindableObject
    {
        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        public IEnumerable<Element> Descendants() => LogicalChildren.SelectMany(child => child.Descendants().Prepend(child));
    }

    public class Application
    {
        public Application() => Current = this;

        public static Application Current { get; private set; }

        public Page MainPage { get; set; }

        protected virtual void OnStart() { }

        protected virtual void OnSleep() { }

        protected virtual void OnResume() { }
    }

    public class Page : Element
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public T FindByName<T>(string name) => names.TryGetValue(name, out var element) ? (T)element : default;

        public T On<T>() where T : new() => new T();
    }

    public class ContentPage : Page
    {
        public View Content { get; set; }

        internal override IEnumerable<Element> LogicalChildren => new Element[] { Content };
    }

    public enum LayoutOptions { FillAndExpand, CenterAndExpand }

    public class View : Element
    {
        public double Opacity { get; set; } = 1;

        public bool InputTransparent { get; set; }

        public LayoutOptions HorizontalOptions { get; set; }

        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();

        /// <summary>
        /// This stub sets the opacity at once and returns false; Xamarin.Forms animates over length
        /// milliseconds.
        /// </summary>
        public Task<bool> FadeTo(double opacity, uint length = 250, Easing easing = null)
        {
            Opacity = opacity;
            return Task.FromResult(false);
        }

        /// <summary>
        /// This stub does nothing; Xamarin.Forms stops the view's running animations.
        /// </summary>
        public void CancelAnimations() { }
    }

    public class Layout : View
    {
        public IList<View> Children { get; } = new List<View>();

        internal override IEnumerable<Element> LogicalChildren => Children;
    }

    public class Grid : Layout
    {
        public static readonly BindableProperty RowProperty = BindableProperty.Create("Row", typeof(int), typeof(Grid), 0);

        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();

        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
    }

    public enum GridLength { Auto, Star }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public enum StackOrientation { Vertical, Horizontal }

    public class StackLayout : Layout
    {
        public StackOrientation Orientation { get; set; }
    }

    public class Frame : View { }

    public class Image : View { }

    public class ProgressBar : View
    {
        public double Progress { get; set; }

        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            Progress = value;
            return Task.FromResult(false);
        }
    }

    public class Easing
    {
        public static readonly Easing SinOut = new Easing();
    }

    public class TapGestureRecognizer
    {
        public event EventHandler Tapped;

        public void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type viewType, Type rendererType)
        {
            ViewType = viewType;
            RendererType = rendererType;
        }

        public Type ViewType { get; }

        public Type RendererType { get; }
    }

    public static class MessagingCenter
    {
        static readonly List<(string message, Delegate callback)> subscriptions = new List<(string, Delegate)>();

        /// <summary>
        /// This stub ignores the subscriber and matches callbacks only by message and delegate
        /// type; Xamarin.Forms also filters by sender.
        /// </summary>
        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback) => subscriptions.Add((message, callback));

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback) => subscriptions.Add((message, callback));

        public static void Send<TSender>(TSender sender, string message)
        {
            foreach (var callback in Callbacks<Action<TSender>>(message))
            {
                callback(sender);
            }
        }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args)
        {
            foreach (var callback in Callbacks<Action<TSender, TArgs>>(message))
            {
                callback(sender, args);
            }
        }

        static List<TCallback> Callbacks<TCallback>(string message) => subscriptions.Where(s => s.message == message).Select(s => s.callback).OfType<TCallback>().ToList();

        internal static void Clear() => subscriptions.Clear();
    }

    public static class Device
    {
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // In this stub, the callback runs on a thread-pool timer; Xamarin.Forms runs it on the
            // main thread.
            timer = new Timer(_ =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }, null, interval, interval);
        }

        /// <summary>
        /// This stub runs the action at once on the calling thread; Xamarin.Forms queues it to the
        /// main thread.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action) => action();
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public class iOS { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static class Page
    {
        public static void SetUseSafeArea(iOS config, bool value) { }
    }
}
