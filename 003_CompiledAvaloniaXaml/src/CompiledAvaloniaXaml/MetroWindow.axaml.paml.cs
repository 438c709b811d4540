using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CompiledAvaloniaXaml
{
#pragma warning disable 1591, 0169
    internal partial class BaseDarkTheme
    {
        class StrokedPanelBuilderOne
        {
#pragma warning disable 618, 612
            /// <summary>
            /// Builds a panel holding one horizontal line, 1 unit high and 10 wide, stroked in the
            /// theme foreground brush. Each call returns a new panel, so one instance is never
            /// shared between two buttons.
            /// </summary>
            public static object Build(global::System.IServiceProvider sp)
            {
    // The context carries the service provider, the namespace table and the base URI. Relative
    // resource lookups made while the tree is built resolve against that URI.
    var __context = new XamlIlContext.Context<global::Avalonia.Styling.Styles>(sp, new object[] {BaseDarkTheme.EmptyXmlNamespaceProvider.Singleton
}, @"avares://AvalonStudio.Shell/Controls/MetroWindow.paml");
    // With a null provider the root object is left unset and building still goes ahead.
    if (sp != null)
    {
var service = sp.GetService(typeof(global::Avalonia.Markup.Xaml.IRootObjectProvider))
    as global::Avalonia.Markup.Xaml.IRootObjectProvider;
// The cast assumes the root is a Styles. Any other root type throws an InvalidCastException here.
if (service != null)
    __context.RootObject = (global::Avalonia.Styling.Styles) service.RootObject;
    }
    // The panel is made the intermediate root before any child is created, so the extensions
    // resolved below can reach it.
    __context.IntermediateRoot = new global::Avalonia.Controls.Panel();
    var obj = (global::Avalonia.Controls.Panel)__context.IntermediateRoot;
((global::System.ComponentModel.ISupportInitialize)(obj)).BeginInit();
    var obj2 = (global::Avalonia.Controls.Panel)(obj);
    // Every PushParent in this method is matched by a PopParent in reverse order. The parent stack
    // must be empty again when the panel is returned.
    __context.PushParent((obj2));
    (obj2).Margin = global::Avalonia.Thickness.Parse("14 4");
    var obj3 = (global::Avalonia.Controls.Panel)(obj2);
    var obj4 = (global::Avalonia.Controls.Panel)(obj3);
    // The path is added to Children before its properties are set. It is inside BeginInit, so
    // property changes are batched until EndInit.
    var obj5 = new global::Avalonia.Controls.Shapes.Path();
((global::System.ComponentModel.ISupportInitialize)(obj5)).BeginInit();
((global::Avalonia.Controls.Controls) obj4.Children).Add((global::Avalonia.Controls.Control)obj5);
    var obj6 = (global::Avalonia.Controls.Shapes.Path)(obj5);
    __context.PushParent((obj6));
    (obj6).Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            (obj6).UseLayoutRounding = true;
            (obj6).StrokeThickness = 1;
            (obj6).Height = 1;
            (obj6).Width = 10;
            (obj6).VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
            (obj6).Data = global::Avalonia.Media.Geometry.Parse("M 0.24804727 246.43977 H 4.1341142 v 0.0118");
            var obj7 = (global::Avalonia.Controls.Shapes.Path)(obj6);
                var property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
// The target property is set only while ProvideValue runs, so the dynamic resource extension knows
// it is producing a value for Stroke. It is cleared straight afterwards so that no later extension
// sees a stale target.
__context.ProvideTargetProperty = property;
var obj8 = bindingExtension.ProvideValue((global::System.IServiceProvider)__context);
__context.ProvideTargetProperty = null;
                // A dynamic resource binding means the stroke follows a later change of
                // "ThemeForegroundBrush", such as a theme switch. If the key is missing, Stroke
                // stays unset and the glyph is not drawn.
                global::Avalonia.AvaloniaObjectExtensions.Bind((global::Avalonia.AvaloniaObject)(obj7), (global::Avalonia.AvaloniaProperty)property, (global::Avalonia.Data.IBinding)obj8, null);

    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj5)).EndInit();
    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj)).EndInit();
    return obj;
            }
#pragma warning restore 618, 612
        }
        class StrokedPanelBuilderTwo
        {
#pragma warning disable 618, 612
            /// <summary>
            /// Builds a 10×10 square outline. The margin makes the whole panel 38×18.
            /// </summary>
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
    var obj = (global::Avalonia.Controls.Panel)__context.IntermediateRoot;
((global::System.ComponentModel.ISupportInitialize)(obj)).BeginInit();
    var obj2 = (global::Avalonia.Controls.Panel)(obj);
    __context.PushParent((obj2));
    (obj2).Margin = global::Avalonia.Thickness.Parse("14 4");
            (obj2).Height = 10;
            (obj2).Width = 10;
            var obj3 = (global::Avalonia.Controls.Panel)(obj2);
    var obj4 = (global::Avalonia.Controls.Panel)(obj3);
    var obj5 = new global::Avalonia.Controls.Shapes.Path();
((global::System.ComponentModel.ISupportInitialize)(obj5)).BeginInit();
((global::Avalonia.Controls.Controls) obj4.Children).Add((global::Avalonia.Controls.Control)obj5);
    var obj6 = (global::Avalonia.Controls.Shapes.Path)(obj5);
    __context.PushParent((obj6));
    (obj6).Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            (obj6).UseLayoutRounding = true;
            (obj6).StrokeThickness = 1;
            (obj6).Height = 10;
            (obj6).Width = 10;
            var obj7 = (global::Avalonia.Controls.Shapes.Path)(obj6);
                var property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
__context.ProvideTargetProperty = property;
var obj8 = bindingExtension.ProvideValue((global::System.IServiceProvider)__context);
__context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind((global::Avalonia.AvaloniaObject)(obj7), (global::Avalonia.AvaloniaProperty)property, (global::Avalonia.Data.IBinding)obj8, null);
(obj6).Data = global::Avalonia.Media.Geometry.Parse("m 0.314401 24.49792 h 3.7561387 v 3.74432 H 0.326212 Z");
    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj5)).EndInit();
    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj)).EndInit();
    return obj;
            }
#pragma warning restore 618, 612
        }
        class StrokedPanelBuilderThree
        {
#pragma warning disable 618, 612
            /// <summary>
            /// Builds two overlapping squares in a single stroked path, 10×10 inside the same 38×18
            /// footprint as the square.
            /// </summary>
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
    var obj = (global::Avalonia.Controls.Panel)__context.IntermediateRoot;
((global::System.ComponentModel.ISupportInitialize)(obj)).BeginInit();
    var obj2 = (global::Avalonia.Controls.Panel)(obj);
    __context.PushParent((obj2));
    (obj2).Margin = global::Avalonia.Thickness.Parse("14 4");
            (obj2).Height = 10;
            (obj2).Width = 10;
            var obj3 = (global::Avalonia.Controls.Panel)(obj2);
    var obj4 = (global::Avalonia.Controls.Panel)(obj3);
    var obj5 = new global::Avalonia.Controls.Shapes.Path();
((global::System.ComponentModel.ISupportInitialize)(obj5)).BeginInit();
((global::Avalonia.Controls.Controls) obj4.Children).Add((global::Avalonia.Controls.Control)obj5);
    var obj6 = (global::Avalonia.Controls.Shapes.Path)(obj5);
    __context.PushParent((obj6));
    (obj6).Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            (obj6).UseLayoutRounding = true;
            (obj6).StrokeThickness = 1;
            (obj6).Height = 10;
            (obj6).Width = 10;
            var obj7 = (global::Avalonia.Controls.Shapes.Path)(obj6);
                var property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
__context.ProvideTargetProperty = property;
var obj8 = bindingExtension.ProvideValue((global::System.IServiceProvider)__context);
__context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind((global::Avalonia.AvaloniaObject)(obj7), (global::Avalonia.AvaloniaProperty)property, (global::Avalonia.Data.IBinding)obj8, null);
(obj6).Data = global::Avalonia.Media.Geometry.Parse("m 34.257253 227.69552 -2.43068 0 0 8.78359 8.76149 0 0 -2.54116 2.58536 0 0 -8.72835 -8.81674 0 -0.0651 0 0 2.49233 6.35172 0 0 6.19922 -0.11756 -0.0315");
    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj5)).EndInit();
    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj)).EndInit();
    return obj;
            }
#pragma warning restore 618, 612
        }
        class DoublePathPanelBuilder
        {
#pragma warning disable 618, 612
            /// <summary>
            /// Builds a cross from two separate diagonal paths in one 10×10 box. Both use a thinner
            /// 0.75 stroke, and each binds the foreground brush on its own.
            /// </summary>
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
    var obj = (global::Avalonia.Controls.Panel)__context.IntermediateRoot;
((global::System.ComponentModel.ISupportInitialize)(obj)).BeginInit();
    var obj2 = (global::Avalonia.Controls.Panel)(obj);
    __context.PushParent((obj2));
    (obj2).Margin = global::Avalonia.Thickness.Parse("14 4");
            var obj3 = (global::Avalonia.Controls.Panel)(obj2);
    var obj4 = (global::Avalonia.Controls.Panel)(obj3);
    // Both diagonals are added to the same panel, so they overlap rather than stack. The obj5 and
    // obj10 aliases refer to that one panel.
    var obj5 = (global::Avalonia.Controls.Panel)(obj4);
    var obj6 = new global::Avalonia.Controls.Shapes.Path();
((global::System.ComponentModel.ISupportInitialize)(obj6)).BeginInit();
((global::Avalonia.Controls.Controls) obj5.Children).Add((global::Avalonia.Controls.Control)obj6);
    var obj7 = (global::Avalonia.Controls.Shapes.Path)(obj6);
    __context.PushParent((obj7));
    (obj7).Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            (obj7).UseLayoutRounding = true;
            (obj7).StrokeThickness = 0.75;
            (obj7).Height = 10;
            (obj7).Width = 10;
            (obj7).Data = global::Avalonia.Media.Geometry.Parse("m 0.66221333 244.76984 3.14041897 3.24064");
            var obj8 = (global::Avalonia.Controls.Shapes.Path)(obj7);
                var property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
__context.ProvideTargetProperty = property;
var obj9 = bindingExtension.ProvideValue((global::System.IServiceProvider)__context);
__context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind((global::Avalonia.AvaloniaObject)(obj8), (global::Avalonia.AvaloniaProperty)property, (global::Avalonia.Data.IBinding)obj9, null);

    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj6)).EndInit();
var obj10 = (global::Avalonia.Controls.Panel)(obj4);
    var obj11 = new global::Avalonia.Controls.Shapes.Path();
((global::System.ComponentModel.ISupportInitialize)(obj11)).BeginInit();
((global::Avalonia.Controls.Controls) obj10.Children).Add((global::Avalonia.Controls.Control)obj11);
    var obj12 = (global::Avalonia.Controls.Shapes.Path)(obj11);
    __context.PushParent((obj12));
    (obj12).Stretch = global::Avalonia.Media.Stretch.UniformToFill;
            (obj12).UseLayoutRounding = true;
            (obj12).StrokeThickness = 0.75;
            (obj12).Height = 10;
            (obj12).Width = 10;
            (obj12).Data = global::Avalonia.Media.Geometry.Parse("m 3.8360394 244.76984 -3.20723507 3.24064");
            var obj13 = (global::Avalonia.Controls.Shapes.Path)(obj12);
                var property2 = global::Avalonia.Controls.Shapes.Shape.StrokeProperty;
                var bindingExtension2 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("ThemeForegroundBrush");
// A separate property and extension instance are used for the second path. The target-property
// set-and-clear pattern must stay paired for each ProvideValue call.
__context.ProvideTargetProperty = property2;
var obj14 = bindingExtension2.ProvideValue((global::System.IServiceProvider)__context);
__context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind((global::Avalonia.AvaloniaObject)(obj13), (global::Avalonia.AvaloniaProperty)property2, (global::Avalonia.Data.IBinding)obj14, null);

    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj11)).EndInit();
    __context.PopParent();
((global::System.ComponentModel.ISupportInitialize)(obj)).EndInit();
    return obj;
            }
#pragma warning restore 618, 612
        }
        /// <summary>
        /// Maps the default XML namespace to the library's CLR namespaces so that markup type names
        /// can be resolved.
        /// </summary>
        public class DefaultXmlNamespaceProvider2 : global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            internal IReadOnlyDictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> _services;
            /// <summary>
            /// The single instance is created once, by the static constructor.
            /// </summary>
            public static global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton;
            public virtual IReadOnlyDictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces => _services;
            public DefaultXmlNamespaceProvider2()
            {
                // Some CLR namespaces appear under more than one assembly. "Avalonia",
                // "Avalonia.Controls" and "Avalonia.Animation" each do, so a type is found
                // whichever of those assemblies defines it.
                var __xmlns_ns0 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Animation", ClrAssemblyName = "Avalonia.Animation" };
                var __xmlns_ns1 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Animation.Easings", ClrAssemblyName = "Avalonia.Animation" };
                var __xmlns_ns2 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Animation.Animators", ClrAssemblyName = "Avalonia.Animation" };
                var __xmlns_ns3 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Data.Converters", ClrAssemblyName = "Avalonia.Base" };
                var __xmlns_ns4 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia", ClrAssemblyName = "Avalonia.Controls" };
                var __xmlns_ns5 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls", ClrAssemblyName = "Avalonia.Controls" };
                var __xmlns_ns6 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Embedding", ClrAssemblyName = "Avalonia.Controls" };
                var __xmlns_ns7 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Presenters", ClrAssemblyName = "Avalonia.Controls" };
                var __xmlns_ns8 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Primitives", ClrAssemblyName = "Avalonia.Controls" };
                var __xmlns_ns9 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Shapes", ClrAssemblyName = "Avalonia.Controls" };
                var __xmlns_ns10 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Templates", ClrAssemblyName = "Avalonia.Controls" };
                var __xmlns_ns11 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls.Notifications", ClrAssemblyName = "Avalonia.Controls" };
                var __xmlns_ns12 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Input", ClrAssemblyName = "Avalonia.Input" };
                var __xmlns_ns13 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Input.GestureRecognizers", ClrAssemblyName = "Avalonia.Input" };
                var __xmlns_ns14 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Layout", ClrAssemblyName = "Avalonia.Layout" };
                var __xmlns_ns15 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Data", ClrAssemblyName = "Avalonia.Markup" };
                var __xmlns_ns16 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Markup.Data", ClrAssemblyName = "Avalonia.Markup" };
                var __xmlns_ns17 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Markup.Xaml.MarkupExtensions", ClrAssemblyName = "Avalonia.Markup.Xaml" };
                var __xmlns_ns18 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Markup.Xaml.Styling", ClrAssemblyName = "Avalonia.Markup.Xaml" };
                var __xmlns_ns19 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Markup.Xaml.Templates", ClrAssemblyName = "Avalonia.Markup.Xaml" };
                var __xmlns_ns20 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Controls", ClrAssemblyName = "Avalonia.Styling" };
                var __xmlns_ns21 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.LogicalTree", ClrAssemblyName = "Avalonia.Styling" };
                var __xmlns_ns22 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Styling", ClrAssemblyName = "Avalonia.Styling" };
                var __xmlns_ns23 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Animation", ClrAssemblyName = "Avalonia.Visuals" };
                var __xmlns_ns24 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia.Media", ClrAssemblyName = "Avalonia.Visuals" };
                var __xmlns_ns25 = new global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo { ClrNamespace = "Avalonia", ClrAssemblyName = "Avalonia.Visuals" };
                var __xmlns = new global::System.Collections.Generic.Dictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>>();
// The dictionary is stored before it is filled. The field refers to the same instance, so the
// entry added below is visible through XmlNamespaces.
_services = __xmlns;

                // The list is built in a fixed order, and the entries keep that order in the
                // table.
                var __xmlns_default = new global::System.Collections.Generic.List<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>();
__xmlns_default.Add(__xmlns_ns0);
__xmlns_default.Add(__xmlns_ns1);
__xmlns_default.Add(__xmlns_ns2);
__xmlns_default.Add(__xmlns_ns3);
__xmlns_default.Add(__xmlns_ns4);
__xmlns_default.Add(__xmlns_ns5);
__xmlns_default.Add(__xmlns_ns6);
__xmlns_default.Add(__xmlns_ns7);
__xmlns_default.Add(__xmlns_ns8);
__xmlns_default.Add(__xmlns_ns9);
__xmlns_default.Add(__xmlns_ns10);
__xmlns_default.Add(__xmlns_ns11);
__xmlns_default.Add(__xmlns_ns12);
__xmlns_default.Add(__xmlns_ns13);
__xmlns_default.Add(__xmlns_ns14);
__xmlns_default.Add(__xmlns_ns15);
__xmlns_default.Add(__xmlns_ns16);
__xmlns_default.Add(__xmlns_ns17);
__xmlns_default.Add(__xmlns_ns18);
__xmlns_default.Add(__xmlns_ns19);
__xmlns_default.Add(__xmlns_ns20);
__xmlns_default.Add(__xmlns_ns21);
__xmlns_default.Add(__xmlns_ns22);
__xmlns_default.Add(__xmlns_ns23);
__xmlns_default.Add(__xmlns_ns24);
__xmlns_default.Add(__xmlns_ns25);
// The empty-string key is the default namespace, meaning markup elements written without a prefix.
__xmlns.Add("", __xmlns_default);
    }
            /// <summary>
            /// The static constructor runs before the first access to the type, so Singleton is
            /// always set before it is read.
            /// </summary>
            static DefaultXmlNamespaceProvider2() => Singleton = new DefaultXmlNamespaceProvider2();
        }
        public partial class EmptyXmlNamespaceProvider2 : global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            internal IReadOnlyDictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> _services;
            public static global::Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton;
            public virtual IReadOnlyDictionary<string, IReadOnlyList<global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces => _services;
        }
    }
}
