/*
 * Builds small vector icons for a window's title bar, each as a Panel holding stroked Path shapes.
 * Each Path's stroke follows the ThemeForegroundBrush dynamic resource, so the icon recolours when
 * that resource changes. Each of the four nested builder classes has a static Build that creates a
 * XAML runtime context and takes the root object from the service provider when one is offered.
 * Build then constructs the panel and its paths inside matching BeginInit/EndInit and
 * PushParent/PopParent pairs and returns the new panel. Two namespace-info provider classes expose
 * a table that maps CLR namespaces to assemblies, and one of them fills that table and publishes a
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CompiledAvaloniaXaml
{
#pragma warning disable 1591, 0169
    internal partial class BaseDarkTheme
    {
        /// <summary>
        /// Makes a panel with one path 10 wide and 1 high; the panel sets no size of its own, so it
        /// sizes to the path plus its margin.
        /// </summary>
        class MinimisePanelBuilder
        {
#pragma warning disable 618, 612
            /// <summary>
            /// Each call builds a fresh tree and caches nothing; sp may be null, in which case only
            /// the root-object lookup is skipped.
            /// </summary>
            public static object Build(global::System.IServiceProvider sp)
            {
    // The context carries the service provider, a namespace provider and an avares URI naming the
    // source document, and later serves as the service provider for markup extensions.
    var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] {BaseDarkTheme.EmptyXmlNamespaceProvider.Singleton
}, @"avares://AvalonStudio.Shell/Controls/MetroWindow.paml");
    // With no provider, RootObject stays unset and the tree is still built the same way.
    if (sp != null)
    {
var service = sp.GetService(typeof(global::Avalonia.Markup.Xaml.IRootObjectProvider))
    as global::Avalonia.Markup.Xaml.IRootObjectProvider;
// The explicit cast throws InvalidCastException if the provider's root object is not a Styles
// instance.
if (service != null)
    __context.RootObject = (global::Avalonia.Styling.Styles) service.RootObject;
    }
    // Recording the panel as the intermediate root before any children exist lets extensions
    // evaluated below reach it through the context.
    __context.IntermediateRoot = new global::Avalonia.Controls.Panel();
    var panel = (global::Avalonia.Controls.Panel)__context.IntermediateRoot;
// BeginInit here is matched by EndInit just before the return, after the child's own EndInit, so
// the inits nest with the panel outermost.
panel.BeginInit();
    // The parent stack must reflect where the current element sits, because
    // DynamicResourceExtension.ProvideValue is handed this context while the path is on top of the
    // stack.
    __context.PushParent(panel);
    // A two-value Thickness is horizontal then vertical, so 14 on left and right and 4 on top and
    // bottom; with the 10 by 1 path the panel's outer size is 38 by 9.
    panel.Margin = global::Avalonia.Thickness.Parse("14 4");
    var path = new global::Avalonia.Controls.Shapes.Path();
path.BeginInit();
// The path joins the panel's children before its own properties are set, and its PushParent
// follows so the stack stays panel then path.
panel.Children.Add(path);
    __context.PushParent(path);
    // UniformToFill scales the geometry evenly until the box is covered, so the drawn size comes
    // from Width and Height rather than from the raw path coordinates.
    path.Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            path.UseLayoutRounding = true;
            path.StrokeThickness = 1;
            path.Height = 1;
            path.Width = 10;
            path.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
            // The path runs a horizontal line from x 0.248 to 4.134 at y 246.44, then a 0.0118
            // vertical step, which gives the geometry a non-zero height; the large y value does
            // not place the shape, since stretching maps the geometry's bounds into the box.
            path.Data = global::Avalonia.Media.Geometry.Parse("M 0.24804727 246.43977 H 4.1341142 v 0.0118");
                var property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
// The target property is set only for the ProvideValue call and cleared right after, so a later
// extension never sees a stale target.
__context.ProvideTargetProperty = property;
var strokeBinding = bindingExtension.ProvideValue(__context);
__context.ProvideTargetProperty = null;
                // A null anchor is passed, and the bound value keeps Stroke in step with the
                // resource.
                global::Avalonia.AvaloniaObjectExtensions.Bind(path, property, strokeBinding, null);

    // Pops and EndInit calls run in reverse order of their pushes: path first, then panel.
    __context.PopParent();
path.EndInit();
    __context.PopParent();
panel.EndInit();
    // The result is typed as object, so callers must cast it to Panel or Control.
    return panel;
            }
#pragma warning restore 618, 612
        }
        /// <summary>
        /// Same context setup and tree shape as MinimisePanelBuilder, but the panel is fixed at 10
        /// by 10 and the path draws a closed outline.
        /// </summary>
        class RestorePanelBuilder
        {
#pragma warning disable 618, 612
            public static object Build(global::System.IServiceProvider sp)
            {
    var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] {BaseDarkTheme.EmptyXmlNamespaceProvider.Singleton
}, @"avares://AvalonStudio.Shell/Controls/MetroWindow.paml");
    if (sp != null)
    {
var service = sp.GetService(typeof(global::Avalonia.Markup.Xaml.IRootObjectProvider))
    as global::Avalonia.Markup.Xaml.IRootObjectProvider;
if (service != null)
    __context.RootObject = (global::Avalonia.Styling.Styles) service.RootObject;
    }
    __context.IntermediateRoot = new global::Avalonia.Controls.Panel();
    var panel = (global::Avalonia.Controls.Panel)__context.IntermediateRoot;
panel.BeginInit();
    __context.PushParent(panel);
    panel.Margin = global::Avalonia.Thickness.Parse("14 4");
            // With the 14 and 4 margins, a fixed 10 by 10 panel takes 38 by 18 overall.
            panel.Height = 10;
            panel.Width = 10;
    var path = new global::Avalonia.Controls.Shapes.Path();
path.BeginInit();
panel.Children.Add(path);
    __context.PushParent(path);
    path.Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            path.UseLayoutRounding = true;
            path.StrokeThickness = 1;
            path.Height = 10;
            path.Width = 10;
                var property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
__context.ProvideTargetProperty = property;
var strokeBinding = bindingExtension.ProvideValue(__context);
__context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind(path, property, strokeBinding, null);
// Data is assigned after the stroke binding here, still before EndInit; the closed outline spans
// about 3.76 by 3.74 units, so stretching it to 10 by 10 keeps it close to square.
path.Data = global::Avalonia.Media.Geometry.Parse("m 0.314401 24.49792 h 3.7561387 v 3.74432 H 0.326212 Z");
    __context.PopParent();
path.EndInit();
    __context.PopParent();
panel.EndInit();
    return panel;
            }
#pragma warning restore 618, 612
        }
        /// <summary>
        /// Same structure as RestorePanelBuilder, differing only in the geometry of the single
        /// path.
        /// </summary>
        class MaximisedRestorePanelBuilder
        {
#pragma warning disable 618, 612
            public static object Build(global::System.IServiceProvider sp)
            {
    var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] {BaseDarkTheme.EmptyXmlNamespaceProvider.Singleton
}, @"avares://AvalonStudio.Shell/Controls/MetroWindow.paml");
    if (sp != null)
    {
var service = sp.GetService(typeof(global::Avalonia.Markup.Xaml.IRootObjectProvider))
    as global::Avalonia.Markup.Xaml.IRootObjectProvider;
if (service != null)
    __context.RootObject = (global::Avalonia.Styling.Styles) service.RootObject;
    }
    __context.IntermediateRoot = new global::Avalonia.Controls.Panel();
    var panel = (global::Avalonia.Controls.Panel)__context.IntermediateRoot;
panel.BeginInit();
    __context.PushParent(panel);
    panel.Margin = global::Avalonia.Thickness.Parse("14 4");
            panel.Height = 10;
            panel.Width = 10;
    var path = new global::Avalonia.Controls.Shapes.Path();
path.BeginInit();
panel.Children.Add(path);
    __context.PushParent(path);
    path.Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            path.UseLayoutRounding = true;
            path.StrokeThickness = 1;
            path.Height = 10;
            path.Width = 10;
                var property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
__context.ProvideTargetProperty = property;
var strokeBinding = bindingExtension.ProvideValue(__context);
__context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind(path, property, strokeBinding, null);
// After the first m point, each coordinate pair is a relative line segment. Traced through, the
// outline runs from x 31.83 to 43.18 and from y 225.21 to 236.48, about 11.35 by 11.27 units,
// before being stretched into the 10 by 10 box.
path.Data = global::Avalonia.Media.Geometry.Parse("m 34.257253 227.69552 -2.43068 0 0 8.78359 8.76149 0 0 -2.54116 2.58536 0 0 -8.72835 -8.81674 0 -0.0651 0 0 2.49233 6.35172 0 0 6.19922 -0.11756 -0.0315");
    __context.PopParent();
path.EndInit();
    __context.PopParent();
panel.EndInit();
    return panel;
            }
#pragma warning restore 618, 612
        }
        /// <summary>
        /// Builds a panel with two separate paths sharing one panel, each with its own stroke
        /// binding.
        /// </summary>
        class DoublePathPanelBuilder
        {
#pragma warning disable 618, 612
            public static object Build(global::System.IServiceProvider sp)
            {
    var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] {BaseDarkTheme.EmptyXmlNamespaceProvider.Singleton
}, @"avares://AvalonStudio.Shell/Controls/MetroWindow.paml");
    if (sp != null)
    {
var service = sp.GetService(typeof(global::Avalonia.Markup.Xaml.IRootObjectProvider))
    as global::Avalonia.Markup.Xaml.IRootObjectProvider;
if (service != null)
    __context.RootObject = (global::Avalonia.Styling.Styles) service.RootObject;
    }
    __context.IntermediateRoot = new global::Avalonia.Controls.Panel();
    var panel = (global::Avalonia.Controls.Panel)__context.IntermediateRoot;
panel.BeginInit();
    __context.PushParent(panel);
    panel.Margin = global::Avalonia.Thickness.Parse("14 4");
    // Both diagonals are added to the same panel, so they overlap rather than stack.
    var firstDiagonal = new global::Avalonia.Controls.Shapes.Path();
firstDiagonal.BeginInit();
panel.Children.Add(firstDiagonal);
    __context.PushParent(firstDiagonal);
    firstDiagonal.Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            firstDiagonal.UseLayoutRounding = true;
            // Both diagonals use a 0.75 stroke instead of the 1 used by the other builders.
            firstDiagonal.StrokeThickness = 0.75;
            firstDiagonal.Height = 10;
            firstDiagonal.Width = 10;
            // This stroke starts at (0.66, 244.77) and moves by (3.14, 3.24), down and to the
            // right; the second one starts at x 3.84 on the same y and moves by (-3.21, 3.24), so
            // the two cross.
            firstDiagonal.Data = global::Avalonia.Media.Geometry.Parse("m 0.66221333 244.76984 3.14041897 3.24064");
                var property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
__context.ProvideTargetProperty = property;
var strokeBinding = bindingExtension.ProvideValue(__context);
__context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind(firstDiagonal, property, strokeBinding, null);

    __context.PopParent();
firstDiagonal.EndInit();
    var secondDiagonal = new global::Avalonia.Controls.Shapes.Path();
secondDiagonal.BeginInit();
panel.Children.Add(secondDiagonal);
    __context.PushParent(secondDiagonal);
    secondDiagonal.Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            secondDiagonal.UseLayoutRounding = true;
            secondDiagonal.StrokeThickness = 0.75;
            secondDiagonal.Height = 10;
            secondDiagonal.Width = 10;
            secondDiagonal.Data = global::Avalonia.Media.Geometry.Parse("m 3.8360394 244.76984 -3.20723507 3.24064");
                // A new extension instance and new locals are used, and the target property must
                // be set again because it was cleared after the first binding.
                var property2 = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
__context.ProvideTargetProperty = property2;
var strokeBinding2 = bindingExtension2.ProvideValue(__context);
__context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind(secondDiagonal, property2, strokeBinding2, null);

    __context.PopParent();
secondDiagonal.EndInit();
    __context.PopParent();
panel.EndInit();
    return panel;
            }
#pragma warning restore 618, 612
        }
        /// <summary>
        /// Provides a fixed table mapping one XML namespace key to an ordered list of CLR namespace
        /// and assembly pairs.
        /// </summary>
        public class DefaultXmlNamespaceProvider2 : global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            /// <summary>
            /// Holds the Dictionary built in the constructor, exposed only through read-only
            /// interfaces.
            /// </summary>
            internal IReadOnlyDictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> _services;
            /// <summary>
            /// Set by the static constructor; declared as the interface type, so callers see only
            /// XmlNamespaces.
            /// </summary>
            public static global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton;
            /// <summary>
            /// Returns the stored table as is, with no copy; the property is virtual, so a subclass
            /// can supply a different table.
            /// </summary>
            public virtual IReadOnlyDictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces => _services;
            public DefaultXmlNamespaceProvider2()
            {
                // The dictionary is stored in _services before it is filled, so the field already
                // refers to the table as entries are added.
                var __xmlns = new global::System.Collections.Generic.Dictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>>();
_services = __xmlns;

                // The list is built in a fixed order, and the entries keep that order in the
                // table.
                // Some CLR namespaces appear under more than one assembly. "Avalonia",
                // "Avalonia.Controls" and "Avalonia.Animation" each do, so a type is found
                // whichever of those assemblies defines it.
                var __xmlns_default = new global::System.Collections.Generic.List<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>();
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Animation", ClrAssemblyName = "Avalonia.Animation" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Animation.Easings", ClrAssemblyName = "Avalonia.Animation" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Animation.Animators", ClrAssemblyName = "Avalonia.Animation" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Data.Converters", ClrAssemblyName = "Avalonia.Base" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia", ClrAssemblyName = "Avalonia.Controls" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls", ClrAssemblyName = "Avalonia.Controls" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Embedding", ClrAssemblyName = "Avalonia.Controls" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Presenters", ClrAssemblyName = "Avalonia.Controls" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Primitives", ClrAssemblyName = "Avalonia.Controls" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Shapes", ClrAssemblyName = "Avalonia.Controls" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Templates", ClrAssemblyName = "Avalonia.Controls" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Notifications", ClrAssemblyName = "Avalonia.Controls" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Input", ClrAssemblyName = "Avalonia.Input" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Input.GestureRecognizers", ClrAssemblyName = "Avalonia.Input" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Layout", ClrAssemblyName = "Avalonia.Layout" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Data", ClrAssemblyName = "Avalonia.Markup" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Markup.Data", ClrAssemblyName = "Avalonia.Markup" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Markup.Xaml.MarkupExtensions", ClrAssemblyName = "Avalonia.Markup.Xaml" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Markup.Xaml.Styling", ClrAssemblyName = "Avalonia.Markup.Xaml" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Markup.Xaml.Templates", ClrAssemblyName = "Avalonia.Markup.Xaml" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls", ClrAssemblyName = "Avalonia.Styling" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.LogicalTree", ClrAssemblyName = "Avalonia.Styling" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Styling", ClrAssemblyName = "Avalonia.Styling" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Animation", ClrAssemblyName = "Avalonia.Visuals" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Media", ClrAssemblyName = "Avalonia.Visuals" });
__xmlns_default.Add(new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia", ClrAssemblyName = "Avalonia.Visuals" });
// The whole list goes under a single key, added after the list is complete; a second Add with the
// same key would throw ArgumentException.
__xmlns.Add("", __xmlns_default);
    }
            /// <summary>
            /// The static constructor runs once, before the first access to a static member, so
            /// Singleton is already assigned on its first read.
            /// </summary>
            static DefaultXmlNamespaceProvider2() => Singleton = new DefaultXmlNamespaceProvider2();
        }
        public partial class EmptyXmlNamespaceProvider2 : global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            /// <summary>
            /// This provider has the same field and property shape as DefaultXmlNamespaceProvider2,
            /// and XmlNamespaces returns _services exactly as it is.
            /// </summary>
            internal IReadOnlyDictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> _services;
            public static global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton;
            public virtual IReadOnlyDictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces => _services;
        }
    }
}
