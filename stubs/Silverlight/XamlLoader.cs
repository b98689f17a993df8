// Stand-in for the XAML compiler's InitializeComponent and Silverlight's XAML parser: loads the
// class's embedded .xaml and builds it onto the instance. Elements are found by their xmlns (an
// XmlnsDefinitionAttribute on the assembly that holds their types, or clr-namespace:), attributes
// set properties, x:Name names the element, Type.Property elements set properties, other children
// are content, and {Binding Path} binds a property to the inherited DataContext.
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XmlnsDefinitionAttribute : Attribute
    {
        public XmlnsDefinitionAttribute(string xmlNamespace, string clrNamespace)
        {
            XmlNamespace = xmlNamespace;
            ClrNamespace = clrNamespace;
        }

        public string XmlNamespace { get; private set; }

        public string ClrNamespace { get; private set; }
    }
}

namespace System.Windows
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Markup;
    using System.Xml.Linq;

    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static void Load(object component)
        {
            var type = component.GetType();
            var bound = new List<FrameworkElement>();
            using (var stream = type.Assembly.GetManifestResourceStream(type.FullName + ".xaml"))
            {
                Build(component, XElement.Load(stream), type.Assembly, bound);
            }
            foreach (var element in bound)
            {
                element.UpdateBindings();
            }
        }

        private static void Build(object target, XElement xml, Assembly home, List<FrameworkElement> bound)
        {
            foreach (var attribute in xml.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != X + "Class"))
            {
                var name = attribute.Name == X + "Name" ? "Name" : attribute.Name.LocalName;
                var property = target.GetType().GetProperty(name);
                // Only the text after "{Binding " is taken as the path, so named parts such as
                // Path= or Mode= are not parsed. No other markup extension is recognized either,
                // unlike in Silverlight's parser.
                if (attribute.Value.StartsWith("{Binding "))
                {
                    ((FrameworkElement)target).SetBinding(property, attribute.Value.Substring(9).TrimEnd('}').Trim());
                    bound.Add((FrameworkElement)target);
                }
                else
                {
                    // Values go through Convert.ChangeType rather than XAML type converters, so an
                    // enum or brush value fails here although Silverlight accepts it. An unknown
                    // attribute gives a null property and so a NullReferenceException.
                    property.SetValue(target, property.PropertyType == typeof(object) ? attribute.Value : Convert.ChangeType(attribute.Value, property.PropertyType));
                }
            }
            foreach (var child in xml.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    var property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                    property.SetValue(target, Create(child.Elements().Single(), home, bound));
                }
                else
                {
                    ((FrameworkElement)target).AddChild((FrameworkElement)Create(child, home, bound));
                }
            }
        }

        private static object Create(XElement xml, Assembly home, List<FrameworkElement> bound)
        {
            var instance = Activator.CreateInstance(FindType(xml.Name, home));
            Build(instance, xml, home, bound);
            return instance;
        }

        private static Type FindType(XName name, Assembly home)
        {
            var xmlns = name.NamespaceName;
            var assemblies = new[] { home }.Concat(home.GetReferencedAssemblies().Select(Assembly.Load));
            foreach (var assembly in assemblies)
            {
                var namespaces = xmlns.StartsWith("clr-namespace:")
                    ? new[] { xmlns.Substring(14).Split(';')[0] }
                    : assembly.GetCustomAttributes<XmlnsDefinitionAttribute>().Where(d => d.XmlNamespace == xmlns).Select(d => d.ClrNamespace);
                var type = namespaces.Select(n => assembly.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
                if (type != null)
                {
                    return type;
                }
            }
            throw new InvalidOperationException("No type for the XAML element " + name + ".");
        }
    }
}
