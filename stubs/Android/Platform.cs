// Stand-in for Xamarin.Forms.Platform.Android: the activity that loads the app, making the renderer registered for each
// view of its page, and the renderers' base class.
using Android.Content;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// This stub does nothing; Xamarin.Forms sets up its Android platform here.
        /// </summary>
        public static void Init(Context activity, Bundle bundle) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// This stub makes renderers only for views whose type has an ExportRenderer attribute in
        /// this assembly, and shows nothing. Xamarin.Forms gives other views default renderers and
        /// puts the page on screen.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            var exports = GetType().Assembly.GetCustomAttributes<ExportRendererAttribute>().ToList();
            foreach (var view in application.MainPage.Descendants().OfType<View>())
            {
                var export = exports.FirstOrDefault(e => e.ViewType == view.GetType());
                if (export != null)
                {
                    ((IVisualElementRenderer)Activator.CreateInstance(export.RendererType, this)).SetElement(view);
                }
            }
        }
    }

    public interface IVisualElementRenderer
    {
        global::Android.Views.View View { get; }

        void SetElement(View element);
    }

    public static class Platform
    {
        internal static readonly Dictionary<View, IVisualElementRenderer> renderers = new Dictionary<View, IVisualElementRenderer>();

        public static IVisualElementRenderer GetRenderer(View element) => renderers.GetValueOrDefault(element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) => Context = context;

        protected Context Context { get; }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        global::Android.Views.View IVisualElementRenderer.View => Control;

        public void SetElement(View element)
        {
            var oldElement = Element;
            Element = (TView)element;
            Platform.renderers[element] = this;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected void SetNativeControl(TNativeView control) => Control = control;

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }
    }
}
