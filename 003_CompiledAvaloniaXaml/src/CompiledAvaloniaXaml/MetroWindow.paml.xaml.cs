/*
 * Builds, in plain C#, the Avalonia style trees for a themed `MetroWindow` and its caption
 * buttons. Each `Populate*` method appends styles to a caller-supplied `Styles` collection, and
 * the matching `Create*` method wraps it with a fresh collection. A `XamlIlContext` carries state
 * through each build: every object is pushed as parent before it is configured and popped
 * afterwards, so the parent stack mirrors the nesting. Dynamic resources and deferred template
 * factories read that context while the styles are built. Each method finishes by attaching and
 * completing the context's name scope.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using AvalonStudio.Shell.Controls;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CompiledAvaloniaXaml {
    internal partial class AvaloniaStyleLoader {
        /// <summary>
        /// Returns the same new `Style` instance that was passed to `eg`, so any setters or
        /// selector placed on it there are visible to the caller.
        /// </summary>
        public static Style CreateResources(IServiceProvider serviceProvider) {
            Style style = new Style();
            eg(serviceProvider, style);
            return style;
        }

        /// <summary>
        /// Appends styles to `styles` without clearing it first. Calling this twice on one
        /// collection therefore adds every style twice.
        /// </summary>
        public static void PopulateMetroWindowStyles(IServiceProvider serviceProvider, Styles styles) {
            // The object array seeds the context with `MetroWindowResourceProvider.Singleton`. The
            // `resm:` string names the source document that this context reports while values are
            // provided.
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[]{ MetroWindowResourceProvider.Singleton }, "resm:AvalonStudio.Shell.Controls.MetroWindow.paml?assembly=AvalonStudio.Shell");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            // The root is pushed first and popped near the end, so all the intermediate pushes
            // below must stay balanced. An unmatched push or pop would leave the wrong parent
            // visible to later markup extensions.
            context.PushParent(styles);

            Style windowStyle = new Style();
            context.PushParent(windowStyle);
            // A null base selector plus `OfType` gives the plain type selector `MetroWindow`. It
            // matches that exact type.
            windowStyle.Selector = Selectors.OfType((Selector)null, typeof(MetroWindow));

            Setter backgroundSetter = new Setter();
            context.PushParent(backgroundSetter);
            backgroundSetter.Property = TemplatedControl.BackgroundProperty;
            // `ProvideValue` resolves the resource key at runtime rather than now, so the window
            // background follows later changes to the resource dictionaries.
            var backgroundResource = new DynamicResourceExtension("ThemeBackgroundBrush");
            // The extension is told it is providing the setter's `Value`. The target is reset to
            // null straight after, so no later object sees a stale target property.
            context.ProvideTargetProperty = "Value";
            var backgroundBinding = backgroundResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            backgroundSetter.Value = backgroundBinding;
            context.PopParent();
            windowStyle.Setters.Add(backgroundSetter);

            // Border brush and font size follow the same push, set target, provide, reset, pop
            // sequence as the background setter above. Only the dependency property and the
            // resource key differ.
            Setter borderBrushSetter = new Setter();
            context.PushParent(borderBrushSetter);
            borderBrushSetter.Property = TemplatedControl.BorderBrushProperty;
            var borderBrushResource = new DynamicResourceExtension("AvalonBorderBrush");
            context.ProvideTargetProperty = "Value";
            var borderBrushBinding = borderBrushResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            borderBrushSetter.Value = borderBrushBinding;
            context.PopParent();
            windowStyle.Setters.Add(borderBrushSetter);

            Setter fontSizeSetter = new Setter();
            context.PushParent(fontSizeSetter);
            fontSizeSetter.Property = TemplatedControl.FontSizeProperty;
            var fontSizeResource = new DynamicResourceExtension("FontSizeNormal");
            context.ProvideTargetProperty = "Value";
            var fontSizeBinding = fontSizeResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            fontSizeSetter.Value = fontSizeBinding;
            context.PopParent();
            windowStyle.Setters.Add(fontSizeSetter);

            Setter templateSetter = new Setter();
            context.PushParent(templateSetter);
            templateSetter.Property = TemplatedControl.TemplateProperty;
            // The template is pushed as parent while its content factory is created, so the
            // factory captures a context whose parent is this template.
            ControlTemplate windowTemplate = new ControlTemplate();
            context.PushParent(windowTemplate);
            // Wraps `MetroWindowXamlBuilder.Build` in a deferred factory, so the window's visual
            // tree is built from the captured context when the template is applied, not while the
            // styles are loaded.
            windowTemplate.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(new Func<IServiceProvider, object>(MetroWindowXamlBuilder.Build), context);
            context.PopParent();
            templateSetter.Value = windowTemplate;
            context.PopParent();
            windowStyle.Setters.Add(templateSetter);

            // Pops the window style before it is added to `styles`, returning the parent stack to
            // the root alone for the next style.
            context.PopParent();
            styles.Add(windowStyle);

            Style minimiseButtonStyle = new Style();
            context.PushParent(minimiseButtonStyle);
            // The nested selector reads as `MetroWindow /template/ Button#minimiseButton`. It
            // matches only a `Button` named `minimiseButton` inside a `MetroWindow`'s template. A
            // button of that name outside the template is not matched.
            minimiseButtonStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.OfType((Selector)null, typeof(MetroWindow))), typeof(Button)), "minimiseButton");
            Setter minimiseContentSetter = new Setter();
            context.PushParent(minimiseContentSetter);
            minimiseContentSetter.Property = ContentControl.ContentProperty;
            Template minimiseContent = new Template();
            context.PushParent(minimiseContent);
            // The content is a `Template`, not a single control, so each matching button gets its
            // own content tree from `MinimiseButtonContent.Build`. One control instance is not
            // shared between buttons.
            minimiseContent.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(new Func<IServiceProvider, object>(MinimiseButtonContent.Build), context);
            context.PopParent();
            minimiseContentSetter.Value = minimiseContent;
            context.PopParent();
            minimiseButtonStyle.Setters.Add(minimiseContentSetter);
            context.PopParent();
            styles.Add(minimiseButtonStyle);

            Style restoreButtonStyle = new Style();
            context.PushParent(restoreButtonStyle);
            // This matches the restore button in every `MetroWindow` template, maximised or not,
            // and supplies the normal-state content.
            restoreButtonStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.OfType((Selector)null, typeof(MetroWindow))), typeof(Button)), "restoreButton");
            Setter restoreContentSetter = new Setter();
            context.PushParent(restoreContentSetter);
            restoreContentSetter.Property = ContentControl.ContentProperty;
            Template restoreContent = new Template();
            context.PushParent(restoreContent);
            restoreContent.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(new Func<IServiceProvider, object>(RestoreButtonNormalContent.Build), context);
            context.PopParent();
            restoreContentSetter.Value = restoreContent;
            context.PopParent();
            restoreButtonStyle.Setters.Add(restoreContentSetter);
            context.PopParent();
            styles.Add(restoreButtonStyle);

            Style maximisedRestoreButtonStyle = new Style();
            context.PushParent(maximisedRestoreButtonStyle);
            // Inserts `:maximised` on the window part, giving `MetroWindow:maximised /template/
            // Button#restoreButton`. This style applies only while the window carries that
            // pseudo-class and swaps in the maximised-state content.
            maximisedRestoreButtonStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType((Selector)null, typeof(MetroWindow)), ":maximised")), typeof(Button)), "restoreButton");
            Setter maximisedRestoreContentSetter = new Setter();
            context.PushParent(maximisedRestoreContentSetter);
            maximisedRestoreContentSetter.Property = ContentControl.ContentProperty;
            Template maximisedRestoreContent = new Template();
            context.PushParent(maximisedRestoreContent);
            maximisedRestoreContent.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(new Func<IServiceProvider, object>(RestoreButtonMaximisedContent.Build), context);
            context.PopParent();
            maximisedRestoreContentSetter.Value = maximisedRestoreContent;
            context.PopParent();
            maximisedRestoreButtonStyle.Setters.Add(maximisedRestoreContentSetter);
            context.PopParent();
            styles.Add(maximisedRestoreButtonStyle);

            Style closeButtonStyle = new Style();
            context.PushParent(closeButtonStyle);
            // The close button uses the same template-scoped selector shape as the minimise
            // button, keyed on the name `closeButton`.
            closeButtonStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.OfType((Selector)null, typeof(MetroWindow))), typeof(Button)), "closeButton");
            Setter closeContentSetter = new Setter();
            context.PushParent(closeContentSetter);
            closeContentSetter.Property = ContentControl.ContentProperty;
            Template closeContent = new Template();
            context.PushParent(closeContent);
            closeContent.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(new Func<IServiceProvider, object>(CloseButtonContent.Build), context);
            context.PopParent();
            closeContentSetter.Value = closeContent;
            context.PopParent();
            closeButtonStyle.Setters.Add(closeContentSetter);
            context.PopParent();
            styles.Add(closeButtonStyle);

            // These two setters hold constant `Thickness` values that need no service provider.
            // So, unlike the resource-backed setters, they are built without pushing the context.
            Style maximisedWindowStyle = new Style(){Selector = Selectors.Class(Selectors.OfType((Selector)null, typeof(MetroWindow)), ":maximised")};
            // Removes the window border only while the `:maximised` pseudo-class is present.
            maximisedWindowStyle.Setters.Add(new Setter(){Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(0)});
            styles.Add(maximisedWindowStyle);

            Style windowBorderStyle = new Style(){Selector = Selectors.OfType((Selector)null, typeof(MetroWindow))};
            // `Thickness(1)` puts a one-unit border on all four sides of every `MetroWindow`.
            windowBorderStyle.Setters.Add(new Setter(){Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(1)});
            styles.Add(windowBorderStyle);

            context.PopParent();
            // The name scope is attached only when the root object is a `StyledElement`.
            // `Complete` runs either way.
            if ((object)styles is StyledElement element) {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            // Marks the scope as complete, which ends registration of named elements for this
            // build.
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Convenience wrapper: it allocates an empty collection, so the result holds exactly the
        /// styles that `PopulateMetroWindowStyles` adds.
        /// </summary>
        public static Styles CreateMetroWindowStyles(IServiceProvider serviceProvider) {
            Styles styles = new Styles();
            PopulateMetroWindowStyles(serviceProvider, styles);
            return styles;
        }

        public static void PopulateControlsTheme(IServiceProvider serviceProvider, Styles styles) {
            // This build uses `DefaultXmlNamespaceProvider2.Singleton` as its seed object and
            // reports the controls-theme document as its source.
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[]{ DefaultXmlNamespaceProvider2.Singleton }, "resm:AvalonStudio.Shell.Controls.MetroWindowControlsTheme.paml?assembly=AvalonStudio.Shell");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);

            Style buttonStyle = new Style();
            context.PushParent(buttonStyle);
            buttonStyle.Selector = Selectors.OfType((Selector)null, typeof(Button));
            // Zero border thickness, a transparent background and semi-bold weight apply to every
            // `Button`, not only those inside a `MetroWindow`.
            buttonStyle.Setters.Add(new Setter(){Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(0)});
            Setter buttonBackgroundSetter = new Setter();
            context.PushParent(buttonBackgroundSetter);
            buttonBackgroundSetter.Property = TemplatedControl.BackgroundProperty;
            // The string `Transparent` is parsed by `BrushConverter` under the invariant culture
            // into a brush. The cast requires the converter's result to be an `IBrush`.
            buttonBackgroundSetter.Value = (IBrush)new BrushConverter().ConvertFrom(context, CultureInfo.InvariantCulture, "Transparent");
            context.PopParent();
            buttonStyle.Setters.Add(buttonBackgroundSetter);
            buttonStyle.Setters.Add(new Setter(){Property = TemplatedControl.FontWeightProperty, Value = FontWeight.SemiBold});
            context.PopParent();
            styles.Add(buttonStyle);

            Style pointerOverStyle = new Style();
            context.PushParent(pointerOverStyle);
            // Reads as `Button:pointerover /template/ ContentPresenter`. The hover background goes
            // on the presenter inside the button's template, not on the button itself.
            pointerOverStyle.Selector = Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType((Selector)null, typeof(Button)), ":pointerover")), typeof(ContentPresenter));
            Setter pointerOverBackgroundSetter = new Setter();
            context.PushParent(pointerOverBackgroundSetter);
            pointerOverBackgroundSetter.Property = ContentPresenter.BackgroundProperty;
            // The hover colour is looked up dynamically, so it tracks the current value of
            // `ApplicationAccentBrushLow`.
            var pointerOverResource = new DynamicResourceExtension("ApplicationAccentBrushLow");
            context.ProvideTargetProperty = "Value";
            var pointerOverBinding = pointerOverResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            pointerOverBackgroundSetter.Value = pointerOverBinding;
            context.PopParent();
            pointerOverStyle.Setters.Add(pointerOverBackgroundSetter);
            pointerOverStyle.Setters.Add(new Setter(){Property = ContentPresenter.BorderThicknessProperty, Value = new Thickness(0)});
            context.PopParent();
            styles.Add(pointerOverStyle);

            Style pressedStyle = new Style();
            context.PushParent(pressedStyle);
            // Same template-scoped shape as the hover style, but keyed on `:pressed`. It draws the
            // pressed background from `HighlightColorBrush`.
            pressedStyle.Selector = Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType((Selector)null, typeof(Button)), ":pressed")), typeof(ContentPresenter));
            Setter pressedBackgroundSetter = new Setter();
            context.PushParent(pressedBackgroundSetter);
            pressedBackgroundSetter.Property = ContentPresenter.BackgroundProperty;
            var pressedResource = new DynamicResourceExtension("HighlightColorBrush");
            context.ProvideTargetProperty = "Value";
            var pressedBinding = pressedResource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            pressedBackgroundSetter.Value = pressedBinding;
            context.PopParent();
            pressedStyle.Setters.Add(pressedBackgroundSetter);
            // Zero presenter border thickness is set again in the pressed state, matching the
            // hover style.
            pressedStyle.Setters.Add(new Setter(){Property = ContentPresenter.BorderThicknessProperty, Value = new Thickness(0)});
            context.PopParent();
            styles.Add(pressedStyle);

            context.PopParent();
            if ((object)styles is StyledElement element) {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }

        public static Styles CreateControlsTheme(IServiceProvider serviceProvider) {
            Styles styles = new Styles();
            PopulateControlsTheme(serviceProvider, styles);
            return styles;
        }

        public static void PopulateMetroWindowTheme(IServiceProvider serviceProvider, Styles styles) {
            // This context is seeded with `EmptyXmlNamespaceProvider2.Singleton`. The only thing
            // it builds is an include.
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[]{ EmptyXmlNamespaceProvider2.Singleton }, "resm:AvalonStudio.Shell.Controls.MetroWindowTheme.paml?assembly=AvalonStudio.Shell");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);

            // `StyleInclude` takes the context as its service provider.
            StyleInclude windowStylesInclude = new StyleInclude(context);
            context.PushParent(windowStylesInclude);
            windowStylesInclude.Source = new Uri("avares://AvalonStudio.Shell/Controls/MetroWindow.paml");
            context.PopParent();
            styles.Add(windowStylesInclude);

            context.PopParent();
            if ((object)styles is StyledElement element) {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Allocates a new collection whose single entry is the `StyleInclude` built by
        /// `PopulateMetroWindowTheme`.
        /// </summary>
        public static Styles CreateMetroWindowTheme(IServiceProvider serviceProvider) {
            Styles styles = new Styles();
            PopulateMetroWindowTheme(serviceProvider, styles);
            return styles;
        }

        public partial class DefaultXmlNamespaceProvider : IAvaloniaXamlIlXmlNamespaceInfoProvider {
            /// <summary>
            /// Backing store for `XmlNamespaces`. It maps a namespace key to a list of namespace
            /// infos, and it is null until something assigns it.
            /// </summary>
            internal IReadOnlyDictionary<string, IReadOnlyList<AvaloniaXamlIlXmlNamespaceInfo>> _services;
            /// <summary>
            /// Shared static instance. Nothing in this class assigns it, so it stays null until set
            /// from elsewhere.
            /// </summary>
            public static IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton;
            /// <summary>
            /// Returns the `_services` field directly with no copy, so callers see the same
            /// dictionary instance.
            /// </summary>
            public virtual IReadOnlyDictionary<string, IReadOnlyList<AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces { get {return _services;} }
        }
    }
}
