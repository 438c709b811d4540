using System;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia.Animation;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia;
using System.Globalization;
namespace CompiledAvaloniaXaml
{
    internal partial class BaseDarkTheme {
        public static Styles CreateGlobalStyles(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateGlobalStyles(serviceProvider, styles);
            return styles;
        }
        public static void PopulateGlobalStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[]{ DefaultXmlNamespaceProvider.Singleton, }, "avares://AvalonStudio.Shell/Styles/GlobalStyles.xaml");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);

            var hyperlinkStyle = new Style();
            context.PushParent(hyperlinkStyle);
            hyperlinkStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "hyperlink");
            hyperlinkStyle.Setters.Add(new Setter() {Property = TemplatedControl.TemplateProperty, Value = new ControlTemplate() {Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(GlobalStylesBuilder.Build, context)}});
            var foregroundSetter = new Setter();
            context.PushParent(foregroundSetter);
            foregroundSetter.Property = TemplatedControl.ForegroundProperty;
            foregroundSetter.Value = (IBrush)(new BrushConverter().ConvertFrom(context, CultureInfo.InvariantCulture, "#007ACC"));
            context.PopParent();
            hyperlinkStyle.Setters.Add(foregroundSetter);
            hyperlinkStyle.Setters.Add(new Setter() {Property = Visual.OpacityProperty, Value = 0.75d});
            var transitions = new Transitions();
            transitions.Add(new DoubleTransition() {Property = Visual.OpacityProperty, Duration = TimeSpan.Parse("0:0:0.1", CultureInfo.InvariantCulture)});
            hyperlinkStyle.Setters.Add(new Setter() {Property = Animatable.TransitionsProperty, Value = transitions});
            context.PopParent();
            styles.Add(hyperlinkStyle);

            var textBoxStyle = new Style() {Selector = Selectors.OfType(null, typeof(TextBox))};
            textBoxStyle.Setters.Add(new Setter() {Property = TemplatedControl.BorderThicknessProperty, Value = Thickness.Parse("1")});
            styles.Add(textBoxStyle);

            var checkBoxStyle = new Style() {Selector = Selectors.OfType(null, typeof(CheckBox))};
            checkBoxStyle.Setters.Add(new Setter() {Property = TemplatedControl.BorderThicknessProperty, Value = Thickness.Parse("1")});
            styles.Add(checkBoxStyle);

            var listBoxStyle = new Style() {Selector = Selectors.OfType(null, typeof(ListBox))};
            listBoxStyle.Setters.Add(new Setter() {Property = TemplatedControl.BorderThicknessProperty, Value = Thickness.Parse("1")});
            styles.Add(listBoxStyle);

            var hyperlinkHoverStyle = new Style() {Selector = Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Button)), ":pointerover"), "hyperlink")};
            hyperlinkHoverStyle.Setters.Add(new Setter() {Property = Visual.OpacityProperty, Value = 1d});
            styles.Add(hyperlinkHoverStyle);

            var heading1Style = new Style() {Selector = Selectors.Class(Selectors.OfType(null, typeof(TextBlock)), "h1")};
            heading1Style.Setters.Add(new Setter() {Property = TextBlock.FontSizeProperty, Value = 22d});
            styles.Add(heading1Style);

            var heading2Style = new Style() {Selector = Selectors.Class(Selectors.OfType(null, typeof(TextBlock)), "h2")};
            heading2Style.Setters.Add(new Setter() {Property = TextBlock.FontSizeProperty, Value = 18d});
            styles.Add(heading2Style);

            var heading3Style = new Style() {Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "h3")};
            heading3Style.Setters.Add(new Setter() {Property = TemplatedControl.FontSizeProperty, Value = 14d});
            styles.Add(heading3Style);

            context.PopParent();
            if ((object)styles is StyledElement element) { NameScope.SetNameScope(element, context.AvaloniaNameScope); }
            context.AvaloniaNameScope.Complete();
        }
        public static Styles CreateGlobalStylesAlt(IServiceProvider serviceProvider)
        {
            var styles = new Styles();
            PopulateGlobalStyles(serviceProvider, styles);
            return styles;
        }
        public static void PopulateDarkAccentTheme(IServiceProvider serviceProvider, Avalonia.Styling.Style style)
        {
            var context = new XamlIlContext.Context<Avalonia.Styling.Style>(serviceProvider, new object[]{ DarkAccentHelper.Singleton, }, "avares://AvalonStudio.Shell/Themes/Accents/DarkAccent.xaml");
            context.RootObject = style;
            context.IntermediateRoot = style;
            style.Resources.Add("ApplicationBackgroundBrush", SolidColorBrush.Parse("#EEEEF2"));
            style.Resources.Add("ApplicationBorderBrush", SolidColorBrush.Parse("#CDCFDC"));
            style.Resources.Add("AccentBaseColorBrush", SolidColorBrush.Parse("#FFE51400"));
            style.Resources.Add("AccentBaseColorInverseNeutralBrush", SolidColorBrush.Parse("#FFFDFDFD"));
            style.Resources.Add("AccentBaseColorInverseNeutralBrushFaded", SolidColorBrush.Parse("#99FDFDFD"));
            style.Resources.Add("HighlightColorBrush", SolidColorBrush.Parse("#FF2D2D30"));
            style.Resources.Add("AccentColor", SolidColorBrush.Parse("#CC3A3A45"));
            style.Resources.Add("AccentColor2", SolidColorBrush.Parse("#993A3A45"));
            style.Resources.Add("AccentColor3", SolidColorBrush.Parse("#663A3A45"));
            style.Resources.Add("AccentColor4", SolidColorBrush.Parse("#333A3A45"));
            style.Resources.Add("AccentColorLight", SolidColorBrush.Parse("#CC666675"));
            style.Resources.Add("AccentColorLight2", SolidColorBrush.Parse("#99666675"));
            if ((object)style is StyledElement element) { NameScope.SetNameScope(element, context.AvaloniaNameScope); }
            context.AvaloniaNameScope.Complete();
        }
        public static Avalonia.Styling.Style CreateDarkAccentTheme(IServiceProvider serviceProvider)
        {
            var style = new Avalonia.Styling.Style();
            PopulateDarkAccentTheme(serviceProvider, style);
            return style;
        }
    }
}
