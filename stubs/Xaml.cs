// Stand-in for the Windows Phone framework's XAML reader: creates the elements of a XAML file the app
// carries, registers x:Name'd ones for FindName, adds x:Key'd ones to the Resources of the element that
// holds them and connects event attributes to the x:Class object's methods. Property values, {Binding}
// and {StaticResource} are left unevaluated; the elements inside a DataTemplate are not created.
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>
        /// The x:Class of a page's XAML.
        /// </summary>
        internal static Type ClassOf(Stream xaml)
        {
            string name = XDocument.Load(xaml).Root.Attribute(X + "Class").Value;
            return Find(name) ?? throw new TypeLoadException("The x:Class '" + name + "' was not found.");
        }

        internal static void Load(object root, Stream xaml)
        {
            XElement element = XDocument.Load(xaml).Root;
            Connect(root, root, element);
            AddChildren(root, root, element);
        }

        private static object Create(object root, XElement element)
        {
            object created = Activator.CreateInstance(TypeOf(element));
            Connect(root, created, element);
            if (!(created is DataTemplate))
            {
                AddChildren(root, created, element);
            }
            return created;
        }

        private static void AddChildren(object root, object owner, XElement element)
        {
            foreach (XElement child in element.Elements())
            {
                string[] property = child.Name.LocalName.Split('.');
                if (property.Length == 1)
                {
                    // The created element is not added to the owner's children or content, so no
                    // element tree is built. It stays reachable only through FindName or the event
                    // handlers wired to it, unlike the framework, which nests it under its parent.
                    Create(root, child);
                    continue;
                }

                // A property element: its children go into that property of the owner
                PropertyInfo info = owner.GetType().GetProperty(property[1]);
                foreach (XElement valueElement in child.Elements())
                {
                    object value = Create(root, valueElement);
                    object target = info.GetValue(owner);
                    if (target is IDictionary dictionary)
                    {
                        dictionary.Add(valueElement.Attribute(X + "Key").Value, value);
                    }
                    else if (target is IList list)
                    {
                        list.Add(value);
                    }
                    else
                    {
                        info.SetValue(owner, value);
                    }
                }
            }
        }

        private static void Connect(object root, object target, XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name" && root is FrameworkElement scope)
                {
                    scope.Names[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace == XNamespace.None && target.GetType().GetEvent(attribute.Name.LocalName) is EventInfo handled)
                {
                    MethodInfo handler = root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?? throw new MissingMethodException(root.GetType().FullName, attribute.Value);
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, root, handler));
                }
            }
        }

        private static Type TypeOf(XElement element)
        {
            string ns = element.Name.NamespaceName;
            string name = element.Name.LocalName;
            Type type;
            if (ns == Presentation)
            {
                Assembly framework = typeof(Xaml).Assembly;
                // Elements in the presentation namespace are found only among this assembly's
                // System.Windows and System.Windows.Controls types. Any other type gives a
                // TypeLoadException, whereas the framework maps further namespaces there.
                type = framework.GetType("System.Windows." + name) ?? framework.GetType("System.Windows.Controls." + name);
            }
            else
            {
                // clr-namespace:NS;assembly=A, from the loaded assemblies whatever A says
                string clr = ns.Split(';')[0].Substring("clr-namespace:".Length) + "." + name;
                type = Find(clr);
            }
            return type ?? throw new TypeLoadException("Unknown XAML element '" + element.Name + "'.");
        }

        private static Type Find(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }
    }
}
