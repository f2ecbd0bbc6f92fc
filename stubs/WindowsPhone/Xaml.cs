// Stand-in for the phone SDK's XAML reader: builds a page or the app from its XAML, with one-way bindings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    internal static class Xaml
    {
        public const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] presentationNamespaces = { "System.Windows.Controls", "System.Windows", "System.Windows.Media" };

        public static void Load(object component, XElement root)
        {
            Apply(component, root, component, component as FrameworkElement);
        }

        // Makes one element: its type from the XML namespace, then its attributes and content.
        public static object Create(XElement element, object component, FrameworkElement parent)
        {
            if (element.Name.LocalName == "DataTemplate")
                return new DataTemplate { Content = element, Component = component };
            object value = Activator.CreateInstance(FindType(element.Name, component));
            FrameworkElement frameworkElement = value as FrameworkElement;
            if (frameworkElement != null)
                frameworkElement.Parent = parent;
            Apply(value, element, component, frameworkElement ?? parent);
            return value;
        }

        private static Type FindType(XName name, object component)
        {
            string ns = name.NamespaceName;
            string[] candidates = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : presentationNamespaces;
            foreach (string candidate in candidates)
            {
                Type type = typeof(Application).Assembly.GetType(candidate + "." + name.LocalName)
                    ?? component.GetType().Assembly.GetType(candidate + "." + name.LocalName);
                if (type != null)
                    return type;
            }
            throw new InvalidOperationException("Unknown XAML element " + name);
        }

        private static void Apply(object target, XElement element, object component, FrameworkElement context)
        {
            XAttribute name = element.Attribute(XName.Get("Name", XamlNamespace));
            if (name != null)
                ((FrameworkElement)target).Name = name.Value;
            foreach (XAttribute attribute in element.Attributes())
            {
                // Namespaced and attached attributes (x:Class, Grid.Row, SystemTray.IsVisible) only lay out the page.
                if (attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains("."))
                    SetMember(target, attribute.Name.LocalName, attribute.Value, component, context);
            }
            foreach (XElement child in element.Elements())
            {
                string local = child.Name.LocalName;
                if (!local.Contains("."))
                {
                    object value = Create(child, component, context);
                    if (target is ApplicationBar)
                        ((ApplicationBar)target).Buttons.Add(value);
                    else
                        ((FrameworkElement)target).Children.Add((FrameworkElement)value);
                    continue;
                }
                // A property element: a dictionary or list is filled, anything else is set.
                PropertyInfo property = target.GetType().GetProperty(local.Substring(local.IndexOf('.') + 1));
                // An unknown property element is skipped here; the phone's XAML reader fails the
                // load with a XamlParseException instead.
                if (property == null)
                    continue;
                object current = property.GetValue(target);
                foreach (XElement item in child.Elements())
                {
                    object value = Create(item, component, context);
                    if (current is IDictionary)
                        ((IDictionary)current)[item.Attribute(XName.Get("Key", XamlNamespace)).Value] = value;
                    else if (current is IList)
                        ((IList)current).Add(value);
                    else
                        property.SetValue(target, value);
                }
            }
        }

        private static void SetMember(object target, string name, string text, object component, FrameworkElement context)
        {
            EventInfo eventInfo = target.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                MethodInfo handler = component.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (handler == null)
                    throw new InvalidOperationException(component.GetType().Name + " has no handler " + text + " for " + name);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, component, handler));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name);
            // An attribute naming no public writable property is dropped silently here, where the
            // phone's XAML reader throws a XamlParseException.
            if (property == null || !property.CanWrite)
                return;
            // Only bindings, static resources, strings, enums and primitives are set; any other
            // type written as text, such as a Thickness, Uri or brush, keeps its default, where
            // the phone's reader converts it with the type's converter.
            Type type = property.PropertyType;
            if (text.StartsWith("{Binding"))
            {
                BindingExpression binding = new BindingExpression((FrameworkElement)target, property, text, context);
                ((FrameworkElement)target).Bindings.Add(binding);
                binding.Update();
            }
            else if (text.StartsWith("{StaticResource"))
            {
                object value = FindResource(context, ParseExtension(text)[""]);
                // A key found in no Resources up the parent chain leaves the property unset here;
                // on the phone a missing StaticResource fails the load.
                if (value != null)
                    property.SetValue(target, value);
            }
            else if (type == typeof(string) || type == typeof(object))
                property.SetValue(target, text);
            else if (type.IsEnum)
                property.SetValue(target, Enum.Parse(type, text));
            else if (type.IsPrimitive)
                property.SetValue(target, Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
        }

        private static object FindResource(FrameworkElement context, string key)
        {
            for (FrameworkElement element = context; element != null; element = element.Parent)
                if (element.Resources.ContainsKey(key))
                    return element.Resources[key];
            return null;
        }

        // "{Binding Name, Converter={StaticResource X}}": the positional part under "", the others by name.
        private static Dictionary<string, string> ParseExtension(string text)
        {
            Dictionary<string, string> parts = new Dictionary<string, string>();
            string body = text.Substring(1, text.Length - 2);
            int depth = 0, start = 0;
            for (int i = 0; i <= body.Length; i++)
            {
                if (i < body.Length && body[i] == '{')
                    depth++;
                else if (i < body.Length && body[i] == '}')
                    depth--;
                else if (i == body.Length || (body[i] == ',' && depth == 0))
                {
                    string part = body.Substring(start, i - start).Trim();
                    if (start == 0)
                        parts[""] = part.Contains(" ") ? part.Substring(part.IndexOf(' ') + 1).Trim() : "";
                    else
                        parts[part.Substring(0, part.IndexOf('=')).Trim()] = part.Substring(part.IndexOf('=') + 1).Trim();
                    start = i + 1;
                }
            }
            return parts;
        }

        // One way: from the inherited DataContext, or from the element ElementName names.
        internal class BindingExpression
        {
            private readonly FrameworkElement target;
            private readonly PropertyInfo property;
            private readonly string path, elementName;
            private readonly IValueConverter converter;
            private readonly object converterParameter;
            private INotifyPropertyChanged source;

            public BindingExpression(FrameworkElement target, PropertyInfo property, string text, FrameworkElement context)
            {
                this.target = target;
                this.property = property;
                Dictionary<string, string> parts = ParseExtension(text);
                string value;
                path = parts.TryGetValue("Path", out value) ? value : parts[""];
                parts.TryGetValue("ElementName", out elementName);
                parts.TryGetValue("ConverterParameter", out value);
                converterParameter = value;
                if (parts.TryGetValue("Converter", out value))
                    converter = (IValueConverter)FindResource(context, ParseExtension(value)[""]);
            }

            public void Update()
            {
                object from = target.DataContext;
                if (elementName != null)
                {
                    FrameworkElement root = target;
                    while (root.Parent != null)
                        root = root.Parent;
                    from = root.FindName(elementName);
                }
                if (from != source)
                {
                    if (source != null)
                        source.PropertyChanged -= SourceChanged;
                    source = from as INotifyPropertyChanged;
                    if (source != null)
                        source.PropertyChanged += SourceChanged;
                }
                PropertyInfo sourceProperty = from == null ? null : from.GetType().GetProperty(path);
                if (from == null || (path != "" && sourceProperty == null))
                    return;
                object value = path == "" ? from : sourceProperty.GetValue(from);
                if (converter != null)
                    value = converter.Convert(value, property.PropertyType, converterParameter, CultureInfo.CurrentCulture);
                if (value != null && property.PropertyType == typeof(string))
                    value = value.ToString();
                if (property.PropertyType.IsInstanceOfType(value) || (value == null && !property.PropertyType.IsValueType))
                    property.SetValue(target, value);
            }

            private void SourceChanged(object sender, PropertyChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == path)
                    Update();
            }
        }
    }
}
