/*
 * Exposes shared namespace-info providers to the XAML builders of BaseDarkTheme: each static class
 * forwards its Singleton to one instance held on another type, and the empty provider creates its
 * instance once, in a static constructor, around a dictionary that starts with no entries.
 */
using Avalonia.Markup.Xaml.XamlIl.Runtime;

namespace CompiledAvaloniaXaml
{
    internal partial class BaseDarkTheme
    {
        // The builders name these providers; they stand for the tables declared in BaseDarkTheme.MetroWindowStyles.cs and MetroWindow.axaml.paml.cs.
        public static class EmptyXmlNamespaceProvider
        {
            public static IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton => EmptyXmlNamespaceProvider2.Singleton;
        }

        public static class DefaultXmlNamespaceProvider
        {
            public static IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton => DefaultXmlNamespaceProvider2.Singleton;
        }

        public static class DarkAccentHelper
        {
            /// <summary>
            /// Forwards to XmlNamespaceProvider rather than to a second class of its own name,
            /// unlike the two classes above.
            /// </summary>
            public static IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton => XmlNamespaceProvider.Singleton;
        }

        public partial class EmptyXmlNamespaceProvider2
        {
            public EmptyXmlNamespaceProvider2() => _services = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IReadOnlyList<AvaloniaXamlIlXmlNamespaceInfo>>();

            static EmptyXmlNamespaceProvider2() => Singleton = new EmptyXmlNamespaceProvider2();
        }
    }
}
