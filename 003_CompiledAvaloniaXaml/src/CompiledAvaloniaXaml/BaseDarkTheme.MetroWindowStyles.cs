/*
 * Builds in C# the style trees for the MetroWindow resources. The window styles give MetroWindow
 * its brushes, font size, template, caption button glyphs and border, and respond to the
 * :maximised pseudo-class that MetroWindow sets. The controls theme restyles buttons, and the
 * theme entry point includes the window styles by URI. Each Populate method opens a XamlIlContext
 * tied to one avares resource URI, makes the caller's Styles its root, and builds styles and
 * setters. While doing so it keeps the context's parent stack balanced by pairing a PushParent and
 * a PopParent around every object that reads the context. Each Create method just makes a new
 * container and hands it to the matching Populate, and the nested XmlNamespaceProvider maps XML
 * prefixes to CLR namespace and assembly pairs and publishes one shared instance.
 */
#pragma warning disable 1591
#pragma warning disable 169
#pragma warning disable 414
#pragma warning disable 649
#pragma warning disable 1573
namespace CompiledAvaloniaXaml {
    using System;
    using System.Collections.Generic;
    using Avalonia.Markup.Xaml;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Markup.Xaml.Templates;
    using Avalonia.Media;
    using Avalonia.Styling;
    
    
    internal partial class BaseDarkTheme {
        
        /// <summary>
        /// Returns a new Style filled by PopulateResources. The Create methods below follow the
        /// same create-then-populate pattern, so a caller that already owns a container calls the
        /// Populate form instead.
        /// </summary>
        public static Avalonia.Styling.Style CreateResources(System.IServiceProvider serviceProvider) {
            Avalonia.Styling.Style style = new Avalonia.Styling.Style();
            PopulateResources(serviceProvider, style);
            return style;
        }
        
        /// <summary>
        /// Fills the caller's Styles in this order: the base MetroWindow style, the content styles
        /// for the minimise, restore, maximised restore and close buttons, and then the two
        /// BorderThickness styles. The URI given to the context is the same one
        /// PopulateMetroWindowTheme includes.
        /// </summary>
        public static void PopulateMetroWindowStyles(System.IServiceProvider serviceProvider, Avalonia.Styling.Styles styles) {
            // The context carries the service provider, a namespace info provider and the base
            // URI. It is also the service provider handed to the DynamicResourceExtension
            // instances and converters below.
            XamlIlContext.Context<Avalonia.Styling.Styles> context = new XamlIlContext.Context<Avalonia.Styling.Styles>(serviceProvider, new object[] {
                BaseDarkTheme.EmptyXmlNamespaceProvider.Singleton}, "avares://AvalonStudio.Shell/Controls/MetroWindow.paml");
            // Root and intermediate root both point at the Styles being filled. Pushing them first
            // puts them at the bottom of the parent stack, and the PopParent after the last style
            // removes them again.
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);
            
            // The base window style is pushed because its setters call markup extensions that read
            // the parent stack through the context.
            Avalonia.Styling.Style windowStyle = new Avalonia.Styling.Style();
            context.PushParent(windowStyle);
            // OfType(null, MetroWindow) is the plain selector MetroWindow with nothing before it.
            // It matches controls whose style key is MetroWindow, which is what
            // MetroWindow.StyleKeyOverride reports.
            windowStyle.Selector = Avalonia.Styling.Selectors.OfType(null, typeof(AvalonStudio.Shell.Controls.MetroWindow));
            
            Avalonia.Styling.Setter backgroundSetter = new Avalonia.Styling.Setter();
            context.PushParent(backgroundSetter);
            backgroundSetter.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
            // DynamicResourceExtension yields a binding rather than a fixed brush, so the
            // background follows the ThemeBackgroundBrush resource if it is replaced later. The
            // border brush and font size setters below work the same way with their own resource
            // keys.
            DynamicResourceExtension backgroundResource = new DynamicResourceExtension("ThemeBackgroundBrush");
            // ProvideTargetProperty is set to Value only while ProvideValue runs, so the extension
            // sees which setter member it fills. It is cleared straight afterwards so the name
            // does not carry over to the next object.
            context.ProvideTargetProperty = "Value";
            Avalonia.Data.IBinding backgroundBinding = backgroundResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            backgroundSetter.Value = backgroundBinding;
            // Each PopParent undoes the PushParent of its setter before the setter is added,
            // leaving the style on top of the stack for the next setter.
            context.PopParent();
            windowStyle.Setters.Add(backgroundSetter);
            
            Avalonia.Styling.Setter borderBrushSetter = new Avalonia.Styling.Setter();
            context.PushParent(borderBrushSetter);
            borderBrushSetter.Property = Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
            DynamicResourceExtension borderBrushResource = new DynamicResourceExtension("AvalonBorderBrush");
            context.ProvideTargetProperty = "Value";
            Avalonia.Data.IBinding borderBrushBinding = borderBrushResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            borderBrushSetter.Value = borderBrushBinding;
            context.PopParent();
            windowStyle.Setters.Add(borderBrushSetter);
            
            Avalonia.Styling.Setter fontSizeSetter = new Avalonia.Styling.Setter();
            context.PushParent(fontSizeSetter);
            fontSizeSetter.Property = Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty;
            DynamicResourceExtension fontSizeResource = new DynamicResourceExtension("FontSizeNormal");
            context.ProvideTargetProperty = "Value";
            Avalonia.Data.IBinding fontSizeBinding = fontSizeResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            fontSizeSetter.Value = fontSizeBinding;
            context.PopParent();
            windowStyle.Setters.Add(fontSizeSetter);
            
            Avalonia.Styling.Setter templateSetter = new Avalonia.Styling.Setter();
            context.PushParent(templateSetter);
            templateSetter.Property = Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            // The window template is a ControlTemplate that is itself pushed, so the deferred
            // factory below captures a context whose parent chain ends at the template.
            Avalonia.Markup.Xaml.Templates.ControlTemplate windowTemplate = new Avalonia.Markup.Xaml.Templates.ControlTemplate();
            context.PushParent(windowTemplate);
            // DeferredTransformationFactoryV1 wraps MetroWindowFactory.Build together with the
            // context, so the template's controls are produced when the template is applied rather
            // than here. The parts that MetroWindow.OnApplyTemplate finds by name, such as
            // titlebar and the grips, are looked up in the tree this factory builds.
            windowTemplate.Content = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(BaseDarkTheme.MetroWindowFactory.Build, context);
            context.PopParent();
            templateSetter.Value = windowTemplate;
            context.PopParent();
            windowStyle.Setters.Add(templateSetter);
            // This pop removes windowStyle, returning the stack to the Styles root before the next
            // style is pushed.
            context.PopParent();
            styles.Add(windowStyle);
            
            Avalonia.Styling.Style minimiseStyle = new Avalonia.Styling.Style();
            context.PushParent(minimiseStyle);
            // Read inside out, this selector is MetroWindow /template/ Button#minimiseButton: a
            // Button named minimiseButton inside a MetroWindow's template. That is the same name
            // MetroWindow wires to WindowState.Minimized.
            minimiseStyle.Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.OfType(null, typeof(AvalonStudio.Shell.Controls.MetroWindow))), typeof(Avalonia.Controls.Button)), "minimiseButton");
            Avalonia.Styling.Setter minimiseContentSetter = new Avalonia.Styling.Setter();
            context.PushParent(minimiseContentSetter);
            minimiseContentSetter.Property = Avalonia.Controls.ContentControl.ContentProperty;
            // The content is a Template rather than a control, so each matched button builds its
            // own glyph panel from MinimisePanelBuilder.Build instead of several buttons sharing
            // one control.
            Avalonia.Markup.Xaml.Templates.Template minimiseContent = new Avalonia.Markup.Xaml.Templates.Template();
            context.PushParent(minimiseContent);
            minimiseContent.Content = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(BaseDarkTheme.MinimisePanelBuilder.Build, context);
            context.PopParent();
            minimiseContentSetter.Value = minimiseContent;
            context.PopParent();
            minimiseStyle.Setters.Add(minimiseContentSetter);
            context.PopParent();
            styles.Add(minimiseStyle);
            
            Avalonia.Styling.Style restoreStyle = new Avalonia.Styling.Style();
            context.PushParent(restoreStyle);
            // Matches restoreButton whatever the window state. The next style targets the same
            // button only while the window has :maximised.
            restoreStyle.Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.OfType(null, typeof(AvalonStudio.Shell.Controls.MetroWindow))), typeof(Avalonia.Controls.Button)), "restoreButton");
            Avalonia.Styling.Setter restoreContentSetter = new Avalonia.Styling.Setter();
            context.PushParent(restoreContentSetter);
            restoreContentSetter.Property = Avalonia.Controls.ContentControl.ContentProperty;
            Avalonia.Markup.Xaml.Templates.Template restoreContent = new Avalonia.Markup.Xaml.Templates.Template();
            context.PushParent(restoreContent);
            restoreContent.Content = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(BaseDarkTheme.RestorePanelBuilder.Build, context);
            context.PopParent();
            restoreContentSetter.Value = restoreContent;
            context.PopParent();
            restoreStyle.Setters.Add(restoreContentSetter);
            context.PopParent();
            styles.Add(restoreStyle);
            
            Avalonia.Styling.Style maximisedRestoreStyle = new Avalonia.Styling.Style();
            context.PushParent(maximisedRestoreStyle);
            // The selector is MetroWindow:maximised /template/ Button#restoreButton. The Class
            // selector tests the :maximised pseudo-class, which MetroWindow.OnPropertyChanged sets
            // when WindowState is Maximized and clears otherwise. This glyph from
            // MaximisedRestorePanelBuilder therefore matches only while the window is maximised.
            maximisedRestoreStyle.Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType(null, typeof(AvalonStudio.Shell.Controls.MetroWindow)), ":maximised")), typeof(Avalonia.Controls.Button)), "restoreButton");
            Avalonia.Styling.Setter maximisedRestoreContentSetter = new Avalonia.Styling.Setter();
            context.PushParent(maximisedRestoreContentSetter);
            maximisedRestoreContentSetter.Property = Avalonia.Controls.ContentControl.ContentProperty;
            Avalonia.Markup.Xaml.Templates.Template maximisedRestoreContent = new Avalonia.Markup.Xaml.Templates.Template();
            context.PushParent(maximisedRestoreContent);
            maximisedRestoreContent.Content = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(BaseDarkTheme.MaximisedRestorePanelBuilder.Build, context);
            context.PopParent();
            maximisedRestoreContentSetter.Value = maximisedRestoreContent;
            context.PopParent();
            maximisedRestoreStyle.Setters.Add(maximisedRestoreContentSetter);
            context.PopParent();
            styles.Add(maximisedRestoreStyle);
            
            Avalonia.Styling.Style closeStyle = new Avalonia.Styling.Style();
            context.PushParent(closeStyle);
            // The close button uses the same template-part selector shape as the minimise and
            // restore buttons, keyed on closeButton, the name MetroWindow wires to Close.
            closeStyle.Selector = Avalonia.Styling.Selectors.Name(Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.OfType(null, typeof(AvalonStudio.Shell.Controls.MetroWindow))), typeof(Avalonia.Controls.Button)), "closeButton");
            Avalonia.Styling.Setter closeContentSetter = new Avalonia.Styling.Setter();
            context.PushParent(closeContentSetter);
            closeContentSetter.Property = Avalonia.Controls.ContentControl.ContentProperty;
            Avalonia.Markup.Xaml.Templates.Template closeContent = new Avalonia.Markup.Xaml.Templates.Template();
            context.PushParent(closeContent);
            // The close button's glyph comes from DoublePathPanelBuilder.Build, again wrapped so
            // that each button builds its own.
            closeContent.Content = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(BaseDarkTheme.DoublePathPanelBuilder.Build, context);
            context.PopParent();
            closeContentSetter.Value = closeContent;
            context.PopParent();
            closeStyle.Setters.Add(closeContentSetter);
            context.PopParent();
            styles.Add(closeStyle);
            
            // Styles that use no markup extension or converter are built with object initialisers
            // and never pushed, because nothing in them reads the context.
            Avalonia.Styling.Style maximisedStyle = new Avalonia.Styling.Style() {
                Selector = Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType(null, typeof(AvalonStudio.Shell.Controls.MetroWindow)), ":maximised"),
            };
            // Thickness.Parse with a single number gives that width on all four sides. Here 0 sets
            // no border for a window with :maximised.
            maximisedStyle.Setters.Add(new Avalonia.Styling.Setter() {
                Property = Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = Avalonia.Thickness.Parse("0"),
            });
            styles.Add(maximisedStyle);
            
            // Gives every MetroWindow a border one unit wide on all sides, drawn with the
            // AvalonBorderBrush resource set in the first style.
            Avalonia.Styling.Style borderStyle = new Avalonia.Styling.Style() {
                Selector = Avalonia.Styling.Selectors.OfType(null, typeof(AvalonStudio.Shell.Controls.MetroWindow)),
            };
            borderStyle.Setters.Add(new Avalonia.Styling.Setter() {
                Property = Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = Avalonia.Thickness.Parse("1"),
            });
            styles.Add(borderStyle);
            // Pops the Styles root pushed at the start, matching the first PushParent of this
            // method.
            context.PopParent();
            
            // The context's name scope is attached to the root only if the root is a
            // StyledElement. Either way, Complete is called afterwards to mark the scope complete.
            Avalonia.StyledElement rootElement = (object)styles as Avalonia.StyledElement;
            if (rootElement != null) {
                Avalonia.Controls.NameScope.SetNameScope(rootElement, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }
        
        /// <summary>
        /// Returns a new Styles holding the window styles built by PopulateMetroWindowStyles.
        /// </summary>
        public static Avalonia.Styling.Styles CreateMetroWindowStyles(System.IServiceProvider serviceProvider) {
            Avalonia.Styling.Styles styles = new Avalonia.Styling.Styles();
            PopulateMetroWindowStyles(serviceProvider, styles);
            return styles;
        }
        
        /// <summary>
        /// Fills the caller's Styles with a base Button look, then presenter backgrounds for the
        /// pointer-over and pressed states. The selectors name only Button, so they reach every
        /// Button in the scope these styles are added to, not just the caption buttons.
        /// </summary>
        public static void PopulateMetroWindowControlsTheme(System.IServiceProvider serviceProvider, Avalonia.Styling.Styles styles) {
            XamlIlContext.Context<Avalonia.Styling.Styles> context = new XamlIlContext.Context<Avalonia.Styling.Styles>(serviceProvider, new object[] {
                BaseDarkTheme.DefaultXmlNamespaceProvider2.Singleton}, "avares://AvalonStudio.Shell/Controls/MetroWindowControlsTheme.paml");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);
            
            Avalonia.Styling.Style buttonStyle = new Avalonia.Styling.Style();
            context.PushParent(buttonStyle);
            // Base look for a Button: no border, a Transparent background and SemiBold text, set
            // in that order.
            buttonStyle.Selector = Avalonia.Styling.Selectors.OfType(null, typeof(Avalonia.Controls.Button));
            buttonStyle.Setters.Add(new Avalonia.Styling.Setter() {
                Property = Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = Avalonia.Thickness.Parse("0"),
            });
            Avalonia.Styling.Setter buttonBackgroundSetter = new Avalonia.Styling.Setter();
            context.PushParent(buttonBackgroundSetter);
            buttonBackgroundSetter.Property = Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
            // BrushConverter turns the string Transparent into a brush. The invariant culture
            // keeps that parsing independent of the user's locale.
            Avalonia.Media.IBrush transparentBrush = (Avalonia.Media.IBrush)new Avalonia.Media.BrushConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "Transparent");
            buttonBackgroundSetter.Value = transparentBrush;
            context.PopParent();
            buttonStyle.Setters.Add(buttonBackgroundSetter);
            // FontWeight.SemiBold is a fixed value, so this setter is built inline without pushing
            // it.
            buttonStyle.Setters.Add(new Avalonia.Styling.Setter() {
                Property = Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty,
                Value = Avalonia.Media.FontWeight.SemiBold,
            });
            context.PopParent();
            styles.Add(buttonStyle);
            
            Avalonia.Styling.Style pointerOverStyle = new Avalonia.Styling.Style();
            context.PushParent(pointerOverStyle);
            // The selector is Button:pointerover /template/ ContentPresenter. The setter reaches
            // into each button's template and sets Background on the ContentPresenter there, not
            // on the Button, so the Transparent background above is left as it is.
            pointerOverStyle.Selector = Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType(null, typeof(Avalonia.Controls.Button)), ":pointerover")), typeof(Avalonia.Controls.Presenters.ContentPresenter));
            Avalonia.Styling.Setter pointerOverBackgroundSetter = new Avalonia.Styling.Setter();
            context.PushParent(pointerOverBackgroundSetter);
            pointerOverBackgroundSetter.Property = Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty;
            // ApplicationAccentBrushLow is looked up as a dynamic resource, using the same
            // ProvideTargetProperty steps as the window brushes.
            DynamicResourceExtension pointerOverResource = new DynamicResourceExtension("ApplicationAccentBrushLow");
            context.ProvideTargetProperty = "Value";
            Avalonia.Data.IBinding pointerOverBinding = pointerOverResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            pointerOverBackgroundSetter.Value = pointerOverBinding;
            context.PopParent();
            pointerOverStyle.Setters.Add(pointerOverBackgroundSetter);
            // The presenter's border thickness is also set to zero while the pointer is over the
            // button.
            pointerOverStyle.Setters.Add(new Avalonia.Styling.Setter() {
                Property = Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty,
                Value = Avalonia.Thickness.Parse("0"),
            });
            context.PopParent();
            styles.Add(pointerOverStyle);
            
            Avalonia.Styling.Style pressedStyle = new Avalonia.Styling.Style();
            context.PushParent(pressedStyle);
            // Same shape as the pointer-over style, but keyed on :pressed and using
            // HighlightColorBrush. While a button is pressed under the pointer, both selectors
            // match the same presenter.
            pressedStyle.Selector = Avalonia.Styling.Selectors.OfType(Avalonia.Styling.Selectors.Template(Avalonia.Styling.Selectors.Class(Avalonia.Styling.Selectors.OfType(null, typeof(Avalonia.Controls.Button)), ":pressed")), typeof(Avalonia.Controls.Presenters.ContentPresenter));
            Avalonia.Styling.Setter pressedBackgroundSetter = new Avalonia.Styling.Setter();
            context.PushParent(pressedBackgroundSetter);
            pressedBackgroundSetter.Property = Avalonia.Controls.Presenters.ContentPresenter.BackgroundProperty;
            DynamicResourceExtension pressedResource = new DynamicResourceExtension("HighlightColorBrush");
            context.ProvideTargetProperty = "Value";
            Avalonia.Data.IBinding pressedBinding = pressedResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            pressedBackgroundSetter.Value = pressedBinding;
            context.PopParent();
            pressedStyle.Setters.Add(pressedBackgroundSetter);
            pressedStyle.Setters.Add(new Avalonia.Styling.Setter() {
                Property = Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty,
                Value = Avalonia.Thickness.Parse("0"),
            });
            context.PopParent();
            styles.Add(pressedStyle);
            // Removes the Styles root, so every push in this method has been matched by a pop.
            context.PopParent();
            
            Avalonia.StyledElement rootElement = (object)styles as Avalonia.StyledElement;
            if (rootElement != null) {
                Avalonia.Controls.NameScope.SetNameScope(rootElement, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }
        
        /// <summary>
        /// Returns a new Styles holding the button styles built by
        /// PopulateMetroWindowControlsTheme.
        /// </summary>
        public static Avalonia.Styling.Styles CreateMetroWindowControlsTheme(System.IServiceProvider serviceProvider) {
            Avalonia.Styling.Styles styles = new Avalonia.Styling.Styles();
            PopulateMetroWindowControlsTheme(serviceProvider, styles);
            return styles;
        }
        
        /// <summary>
        /// Fills the caller's Styles with a single StyleInclude whose Source is the
        /// MetroWindow.paml URI. That is the same URI PopulateMetroWindowStyles passes to its
        /// context.
        /// </summary>
        public static void PopulateMetroWindowTheme(System.IServiceProvider serviceProvider, Avalonia.Styling.Styles styles) {
            XamlIlContext.Context<Avalonia.Styling.Styles> context = new XamlIlContext.Context<Avalonia.Styling.Styles>(serviceProvider, new object[] {
                BaseDarkTheme.EmptyXmlNamespaceProvider2.Singleton}, "avares://AvalonStudio.Shell/Controls/MetroWindowTheme.paml");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);
            
            // StyleInclude receives the context as its service provider when it is constructed,
            // before its Source is set.
            Avalonia.Markup.Xaml.Styling.StyleInclude windowStylesInclude = new Avalonia.Markup.Xaml.Styling.StyleInclude(context);
            context.PushParent(windowStylesInclude);
            // AvaloniaUriTypeConverter turns the avares string into a Uri, using the invariant
            // culture. An avares URI addresses a resource embedded in an assembly, here
            // AvalonStudio.Shell.
            windowStylesInclude.Source = (global::System.Uri)new global::Avalonia.Markup.Xaml.Converters.AvaloniaUriTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://AvalonStudio.Shell/Controls/MetroWindow.paml");
            context.PopParent();
            styles.Add(windowStylesInclude);
            context.PopParent();
            
            Avalonia.StyledElement rootElement = (object)styles as Avalonia.StyledElement;
            if (rootElement != null) {
                Avalonia.Controls.NameScope.SetNameScope(rootElement, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }
        
        /// <summary>
        /// Returns a new Styles holding the include built by PopulateMetroWindowTheme.
        /// </summary>
        public static Avalonia.Styling.Styles CreateMetroWindowTheme(System.IServiceProvider serviceProvider) {
            Avalonia.Styling.Styles styles = new Avalonia.Styling.Styles();
            PopulateMetroWindowTheme(serviceProvider, styles);
            return styles;
        }
        
        /// <summary>
        /// Answers XmlNamespaces with a dictionary from XML prefix to a list of CLR namespace and
        /// assembly pairs that the prefix stands for.
        /// </summary>
        public class XmlNamespaceProvider : Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider {
            
            /// <summary>
            /// Filled by the constructor; XmlNamespaces returns this same dictionary object rather
            /// than a copy.
            /// </summary>
            internal System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IReadOnlyList<Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> _services;
            
            /// <summary>
            /// Assigned by the static constructor, so it already holds an instance the first time
            /// any code reads it.
            /// </summary>
            public static Avalonia.Markup.Xaml.XamlIl.Runtime.IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton;
            
            /// <summary>
            /// Virtual, so a subclass can supply a different mapping in place of the constructed
            /// one.
            /// </summary>
            public virtual System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IReadOnlyList<Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces {
                get {
                    return this._services;
                }
            }
            
            /// <summary>
            /// The constructor builds one list of namespace and assembly pairs for the first key
            /// and a separate empty list for x.
            /// </summary>
            public XmlNamespaceProvider() {
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.IReadOnlyList<Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>> namespaces = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IReadOnlyList<Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>>();
                this._services = namespaces;
                System.Collections.Generic.List<Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo> infos = new System.Collections.Generic.List<Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>();
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Animation",
                    ClrAssemblyName = "Avalonia.Animation",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Animation.Easings",
                    ClrAssemblyName = "Avalonia.Animation",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Animation.Animators",
                    ClrAssemblyName = "Avalonia.Animation",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Data.Converters",
                    ClrAssemblyName = "Avalonia.Base",
                });
                // Each entry pairs one CLR namespace with one assembly. A namespace whose types
                // live in more than one assembly therefore appears once per assembly.
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia",
                    ClrAssemblyName = "Avalonia.Controls",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Controls",
                    ClrAssemblyName = "Avalonia.Controls",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Controls.Embedding",
                    ClrAssemblyName = "Avalonia.Controls",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Controls.Presenters",
                    ClrAssemblyName = "Avalonia.Controls",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Controls.Primitives",
                    ClrAssemblyName = "Avalonia.Controls",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Controls.Shapes",
                    ClrAssemblyName = "Avalonia.Controls",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Controls.Templates",
                    ClrAssemblyName = "Avalonia.Controls",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Controls.Notifications",
                    ClrAssemblyName = "Avalonia.Controls",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Input",
                    ClrAssemblyName = "Avalonia.Input",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Input.GestureRecognizers",
                    ClrAssemblyName = "Avalonia.Input",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Layout",
                    ClrAssemblyName = "Avalonia.Layout",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Data",
                    ClrAssemblyName = "Avalonia.Markup",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Markup.Data",
                    ClrAssemblyName = "Avalonia.Markup",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Markup.Xaml.MarkupExtensions",
                    ClrAssemblyName = "Avalonia.Markup.Xaml",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Markup.Xaml.Styling",
                    ClrAssemblyName = "Avalonia.Markup.Xaml",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Markup.Xaml.Templates",
                    ClrAssemblyName = "Avalonia.Markup.Xaml",
                });
                // Avalonia.Controls appears a second time, paired with Avalonia.Styling, so that
                // namespace is mapped to both Avalonia.Controls and Avalonia.Styling.
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Controls",
                    ClrAssemblyName = "Avalonia.Styling",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.LogicalTree",
                    ClrAssemblyName = "Avalonia.Styling",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Styling",
                    ClrAssemblyName = "Avalonia.Styling",
                });
                // Avalonia.Animation likewise appears again, now paired with Avalonia.Visuals as
                // well as the Avalonia.Animation assembly listed first.
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Animation",
                    ClrAssemblyName = "Avalonia.Visuals",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia.Media",
                    ClrAssemblyName = "Avalonia.Visuals",
                });
                infos.Add(new Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo() {
                    ClrNamespace = "Avalonia",
                    ClrAssemblyName = "Avalonia.Visuals",
                });
                // Every pair added above goes under this first key, stored as an IReadOnlyList.
                namespaces.Add("", infos);
                // infos is pointed at a new list first, so the x entry does not share or change
                // the list stored under the first key.
                infos = new System.Collections.Generic.List<Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo>();
                // Dictionary.Add throws on a duplicate key, so each prefix can be added only once
                // here.
                namespaces.Add("x", infos);
            }
            
            /// <summary>
            /// The runtime runs a static constructor once, before the type's first use, so
            /// Singleton is created a single time.
            /// </summary>
            static XmlNamespaceProvider() {
                BaseDarkTheme.XmlNamespaceProvider.Singleton = new BaseDarkTheme.XmlNamespaceProvider();
            }
        }
    }
}
