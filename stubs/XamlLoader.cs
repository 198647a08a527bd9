// Stand-in of the phone's XAML loading (Application.LoadComponent): builds the tree of stand-in
// elements from the embedded .xaml, registers x:Name, wires event attributes to the page's (or
// App's) methods, sets plain values, resolves {StaticResource} and {Binding}. Not the real parser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces = { "System.Windows.Controls", "System.Windows" };

        internal static void Load(object component, Uri resourceLocator)
        {
            XElement root = Read(component.GetType().Assembly, resourceLocator);
            if (root == null)
                throw new IOException("No embedded XAML for " + resourceLocator);
            Fill(component, root, component, component as FrameworkElement);
        }

        /// <summary>
        /// Reads the .xaml that "/X.xaml" or "/Assembly;component/X.xaml" names; null when the
        /// assembly holds none.
        /// </summary>
        internal static XElement Read(Assembly assembly, Uri uri)
        {
            string name = uri.OriginalString.Split('?')[0];
            int component = name.IndexOf(";component/");
            if (component >= 0)
                name = name.Substring(component + ";component/".Length);
            Stream stream = assembly.GetManifestResourceStream(name.TrimStart('/'));
            if (stream == null)
                return null;
            using (stream)
            {
                return XDocument.Load(stream).Root;
            }
        }

        /// <summary>
        /// Creates the element; events go to eventTarget's methods, names into scope (none for
        /// the content of a template).
        /// </summary>
        internal static object Create(XElement element, object eventTarget, FrameworkElement scope)
        {
            Type type = ResolveType(element.Name, eventTarget);
            if (type == null)
                throw new InvalidOperationException("The type " + element.Name + " was not found");
            object created = Activator.CreateInstance(type);
            Fill(created, element, eventTarget, scope);
            return created;
        }

        private static void Fill(object target, XElement element, object eventTarget, FrameworkElement scope)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                    continue;
                if (attribute.Name == X + "Name")
                {
                    if (scope != null)
                        scope.RegisterName(attribute.Value, target);
                }
                else if (attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains("."))
                {
                    SetMember(target, attribute.Name.LocalName, attribute.Value, eventTarget);
                }
            }
            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot > 0)
                    SetPropertyElement(target, child, dot, eventTarget, scope);
                else
                    ((FrameworkElement)target).AddChild(Create(child, eventTarget, scope));
            }
        }

        private static void SetMember(object target, string name, string value, object eventTarget)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property != null && property.CanWrite)
            {
                if (value.StartsWith("{"))
                    SetMarkupExtension(target, property, value);
                else
                    property.SetValue(target, ConvertValue(value, property.PropertyType), null);
                return;
            }
            // An attribute matching no property or event is ignored here, whereas the phone's
            // parser throws a XamlParseException for an unknown member.
            EventInfo eventInfo = target.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                MethodInfo handler = eventTarget.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, eventTarget, handler));
            }
            // Anything else (Margin, Style, FontSize...) is passed over.
        }

        private static void SetPropertyElement(object target, XElement child, int dot, object eventTarget, FrameworkElement scope)
        {
            string name = child.Name.LocalName.Substring(dot + 1);
            List<XElement> values = child.Elements().ToList();
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property != null)
            {
                object current = property.GetValue(target, null);
                if (property.PropertyType == typeof(DataTemplate))
                    property.SetValue(target, new DataTemplate(values[0].Elements().First(), eventTarget), null);
                else if (current is IDictionary)
                    foreach (XElement value in values)
                        ((IDictionary)current).Add((string)value.Attribute(X + "Key"), Create(value, eventTarget, scope));
                else if (current is IList)
                    foreach (XElement value in values)
                        ((IList)current).Add(Create(value, eventTarget, scope));
                else
                    property.SetValue(target, Create(values[0], eventTarget, scope), null);
                return;
            }
            // An attached property such as ContextMenuService.ContextMenu is set through its owner;
            // one that the stand-in does not have (Grid.RowDefinitions...) is passed over.
            Type owner = ResolveType(child.Name.Namespace + child.Name.LocalName.Substring(0, dot), eventTarget);
            MethodInfo setter = owner != null ? owner.GetMethod("Set" + name, BindingFlags.Static | BindingFlags.Public) : null;
            if (setter != null && owner != target.GetType())
                setter.Invoke(null, new object[] { target, Create(values[0], eventTarget, scope) });
        }

        private static Type ResolveType(XName name, object eventTarget)
        {
            Assembly standIn = typeof(XamlLoader).Assembly;
            if (name.NamespaceName == Presentation)
            {
                return PresentationNamespaces.Select(ns => standIn.GetType(ns + "." + name.LocalName))
                    .FirstOrDefault(type => type != null);
            }
            // clr-namespace:Namespace;assembly=Name: the stand-in holds every library's types.
            string clrNamespace = name.NamespaceName.Split(';')[0].Replace("clr-namespace:", "");
            string fullName = clrNamespace + "." + name.LocalName;
            return standIn.GetType(fullName) ?? eventTarget.GetType().Assembly.GetType(fullName);
        }

        /// <summary>
        /// Only enums are converted; any other non-string property receives the raw text, and
        /// PropertyInfo.SetValue then throws ArgumentException, where the phone's parser converts
        /// numbers, booleans, brushes and the like through type converters.
        /// </summary>
        private static object ConvertValue(string value, Type type)
        {
            // The plain values that the app's XAML sets are texts, contents and visibilities.
            return type.IsEnum ? Enum.Parse(type, value) : value;
        }

        /// <summary>
        /// {StaticResource Key}, {Binding Path} and {Binding Path, Source={StaticResource Key}}.
        /// </summary>
        private static void SetMarkupExtension(object target, PropertyInfo property, string value)
        {
            string inner = value.Substring(1, value.Length - 2).Trim();
            int space = inner.IndexOf(' ');
            string kind = space < 0 ? inner : inner.Substring(0, space);
            string arguments = space < 0 ? "" : inner.Substring(space + 1).Trim();
            if (kind == "StaticResource")
            {
                property.SetValue(target, StaticResource(arguments), null);
                return;
            }
            string path = "";
            object source = null;
            // Only Path and Source are read; other binding settings such as Mode, Converter or
            // ElementName are ignored, so every binding is one-way, and any markup extension other
            // than StaticResource is handled as a Binding.
            foreach (string argument in SplitArguments(arguments))
            {
                int equals = argument.IndexOf('=');
                if (equals < 0)
                    path = argument;
                else if (argument.Substring(0, equals).Trim() == "Path")
                    path = argument.Substring(equals + 1).Trim();
                else if (argument.Substring(0, equals).Trim() == "Source")
                    source = StaticResource(argument.Substring(equals + 1).Trim().TrimStart('{').TrimEnd('}').Replace("StaticResource", "").Trim());
            }
            BindingExpression binding = new BindingExpression((FrameworkElement)target, property, path, source);
            ((FrameworkElement)target).Bindings.Add(binding);
            binding.Refresh();
        }

        private static IEnumerable<string> SplitArguments(string arguments)
        {
            int depth = 0;
            int start = 0;
            for (int i = 0; i < arguments.Length; i++)
            {
                if (arguments[i] == '{')
                    depth++;
                else if (arguments[i] == '}')
                    depth--;
                else if (arguments[i] == ',' && depth == 0)
                {
                    yield return arguments.Substring(start, i - start).Trim();
                    start = i + 1;
                }
            }
            if (start < arguments.Length)
                yield return arguments.Substring(start).Trim();
        }

        /// <summary>
        /// App.xaml's resources, into which the phone merges its theme; a missing key throws, as on
        /// the phone.
        /// </summary>
        private static object StaticResource(string key)
        {
            object found;
            // Only Application.Current.Resources is searched, while the phone first looks through
            // the Resources of the element and its ancestors.
            if (!Application.Current.Resources.TryGetValue(key, out found))
                throw new InvalidOperationException("Cannot find a Resource with the Name/Key " + key);
            return found;
        }
    }

    /// <summary>
    /// A binding of one element's property to a path on its DataContext or on a given source; it
    /// follows PropertyChanged of every object along the path.
    /// </summary>
    internal sealed class BindingExpression
    {
        private FrameworkElement target;
        private PropertyInfo property;
        private string[] path;
        private object source;
        private List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();

        internal BindingExpression(FrameworkElement target, PropertyInfo property, string path, object source)
        {
            this.target = target;
            this.property = property;
            this.path = path.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            this.source = source;
        }

        internal void Refresh()
        {
            foreach (INotifyPropertyChanged notifier in watched)
                notifier.PropertyChanged -= Source_PropertyChanged;
            watched.Clear();
            object value = source ?? target.DataContext;
            foreach (string step in path)
            {
                if (value == null)
                    break;
                if (value is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)value).PropertyChanged += Source_PropertyChanged;
                    watched.Add((INotifyPropertyChanged)value);
                }
                PropertyInfo stepProperty = value.GetType().GetProperty(step);
                value = stepProperty != null ? stepProperty.GetValue(value, null) : null;
            }
            // A null result or a missing step sets the property to null, with no FallbackValue or
            // TargetNullValue as the phone's Binding offers.
            if (value != null && property.PropertyType == typeof(string))
                value = value.ToString();
            property.SetValue(target, value, null);
        }

        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh();
        }
    }
}
