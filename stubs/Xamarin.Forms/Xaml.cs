// Stand-in for Xamarin.Forms' XAML loader: builds a page's views from its embedded .xaml at run time.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static TXaml LoadFromXaml<TXaml>(this TXaml page, Type callingType) where TXaml : Page
        {
            using (var stream = callingType.Assembly.GetManifestResourceStream(callingType.FullName + ".xaml"))
            {
                Fill(page, XElement.Load(stream), page);
            }
            return page;
        }

        static void Fill(object target, XElement element, Page page)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName.Split('.');
                if (attribute.Name.NamespaceName == X)
                {
                    if (name[0] == "Name")
                    {
                        page.names[attribute.Value] = target;
                    }
                }
                else if (name.Length == 2)
                {
                    var setter = typeof(Page).Assembly.GetType("Xamarin.Forms." + name[0]).GetMethod("Set" + name[1]);
                    setter.Invoke(null, new[] { target, Convert(attribute.Value, setter.GetParameters()[1].ParameterType) });
                }
                else if (target.GetType().GetEvent(name[0]) is EventInfo handled)
                {
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, page, attribute.Value));
                }
                else
                {
                    var property = target.GetType().GetProperty(name[0]);
                    // This stub converts attribute text literally, so it does not understand
                    // markup extensions such as bindings, unlike the Xamarin.Forms XAML loader.
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
            }
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName.Split('.');
                if (name.Length == 2)
                {
                    var items = (IList)target.GetType().GetProperty(name[1]).GetValue(target);
                    foreach (var item in child.Elements())
                    {
                        items.Add(Create(item, page));
                    }
                }
                else if (target is Layout layout)
                {
                    layout.Children.Add((View)Create(child, page));
                }
                else
                {
                    ((ContentPage)target).Content = (View)Create(child, page);
                }
            }
        }

        static object Create(XElement element, Page page)
        {
            var ns = element.Name.NamespaceName;
            var type = ns.StartsWith("clr-namespace:")
                ? page.GetType().Assembly.GetType(ns.Substring(14).Split(';')[0] + "." + element.Name.LocalName)
                : typeof(Page).Assembly.GetType("Xamarin.Forms." + element.Name.LocalName);
            var instance = Activator.CreateInstance(type);
            Fill(instance, element, page);
            return instance;
        }

        static object Convert(string value, Type type)
        {
            // Here only a lone * becomes Star; the Xamarin.Forms grid length converter also reads
            // values such as 2* and plain numbers.
            return type.IsEnum
                ? Enum.Parse(type, value == "*" ? "Star" : value)
                : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
