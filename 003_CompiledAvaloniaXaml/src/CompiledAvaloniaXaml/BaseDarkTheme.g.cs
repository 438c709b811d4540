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
            var _rv = new Styles();
            PopulateGlobalStyles(serviceProvider, _rv);
            return _rv;
        }
        public static void PopulateGlobalStyles(IServiceProvider serviceProvider, Styles styles)
        {
            var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[]{ (object)DefaultXmlNamespaceProvider.Singleton, }, "avares://AvalonStudio.Shell/Styles/GlobalStyles.xaml");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            context.PushParent(styles);

            var hyperlinkStyle = new Style();
            context.PushParent(hyperlinkStyle);
            hyperlinkStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "hyperlink");
            hyperlinkStyle.Setters.Add(new Setter() {Property = TemplatedControl.TemplateProperty, Value = new ControlTemplate() {Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(GlobalStylesBuilder.Build, (IServiceProvider)context)}});
            var foregroundSetter = new Setter();
            context.PushParent(foregroundSetter);
            foregroundSetter.Property = TemplatedControl.ForegroundProperty;
            foregroundSetter.Value = (IBrush)(new BrushConverter().ConvertFrom((ITypeDescriptorContext)context, CultureInfo.InvariantCulture, "#007ACC"));
            context.PopParent();
            hyperlinkStyle.Setters.Add(foregroundSetter);
            hyperlinkStyle.Setters.Add(new Setter() {Property = Visual.OpacityProperty, Value = 0.75d});
            var transitions = new Transitions();
            transitions.Add((ITransition)new DoubleTransition() {Property = Visual.OpacityProperty, Duration = TimeSpan.Parse("0:0:0.1", CultureInfo.InvariantCulture)});
            hyperlinkStyle.Setters.Add(new Setter() {Property = Animatable.TransitionsProperty, Value = transitions});
            context.PopParent();
            styles.Add((IStyle)hyperlinkStyle);

            var textBoxStyle = new Style() {Selector = Selectors.OfType(null, typeof(TextBox))};
            textBoxStyle.Setters.Add(new Setter() {Property = TemplatedControl.BorderThicknessProperty, Value = Thickness.Parse("1")});
            styles.Add((IStyle)textBoxStyle);

            var checkBoxStyle = new Style() {Selector = Selectors.OfType(null, typeof(CheckBox))};
            checkBoxStyle.Setters.Add(new Setter() {Property = TemplatedControl.BorderThicknessProperty, Value = Thickness.Parse("1")});
            styles.Add((IStyle)checkBoxStyle);

            var listBoxStyle = new Style() {Selector = Selectors.OfType(null, typeof(ListBox))};
            listBoxStyle.Setters.Add(new Setter() {Property = TemplatedControl.BorderThicknessProperty, Value = Thickness.Parse("1")});
            styles.Add((IStyle)listBoxStyle);

            var hyperlinkHoverStyle = new Style() {Selector = Selectors.Class(Selectors.Class(Selectors.OfType(null, typeof(Button)), ":pointerover"), "hyperlink")};
            hyperlinkHoverStyle.Setters.Add(new Setter() {Property = Visual.OpacityProperty, Value = 1d});
            styles.Add((IStyle)hyperlinkHoverStyle);

            var heading1Style = new Style() {Selector = Selectors.Class(Selectors.OfType(null, typeof(TextBlock)), "h1")};
            heading1Style.Setters.Add(new Setter() {Property = TextBlock.FontSizeProperty, Value = 22d});
            styles.Add((IStyle)heading1Style);

            var heading2Style = new Style() {Selector = Selectors.Class(Selectors.OfType(null, typeof(TextBlock)), "h2")};
            heading2Style.Setters.Add(new Setter() {Property = TextBlock.FontSizeProperty, Value = 18d});
            styles.Add((IStyle)heading2Style);

            var heading3Style = new Style() {Selector = Selectors.Class(Selectors.OfType(null, typeof(Button)), "h3")};
            heading3Style.Setters.Add(new Setter() {Property = TemplatedControl.FontSizeProperty, Value = 14d});
            styles.Add((IStyle)heading3Style);

            context.PopParent();
            if ((object)styles is StyledElement element) { NameScope.SetNameScope(element, context.AvaloniaNameScope); }
            context.AvaloniaNameScope.Complete();
        }
        public static Styles CreateGlobalStylesAlt(IServiceProvider serviceProvider)
        {
            var _rv = new Styles();
            PopulateGlobalStyles(serviceProvider, _rv);
            return _rv;
        }
        public static void PopulateDarkAccentTheme(IServiceProvider serviceProvider, Avalonia.Styling.Style style)
        {
            var context = new XamlIlContext.Context<Avalonia.Styling.Style>(serviceProvider, new object[]{ (object)DarkAccentHelper.Singleton, }, "avares://AvalonStudio.Shell/Themes/Accents/DarkAccent.xaml");
            context.RootObject = style;
            context.IntermediateRoot = style;
            ((IDictionary<object,object>)(object)style.Resources).Add("ApplicationBackgroundBrush", SolidColorBrush.Parse("#EEEEF2"));
            ((IDictionary<object,object>)(object)style.Resources).Add("ApplicationBorderBrush", SolidColorBrush.Parse("#CDCFDC"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentBaseColorBrush", SolidColorBrush.Parse("#FFE51400"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentBaseColorInverseNeutralBrush", SolidColorBrush.Parse("#FFFDFDFD"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentBaseColorInverseNeutralBrushFaded", SolidColorBrush.Parse("#99FDFDFD"));
            ((IDictionary<object,object>)(object)style.Resources).Add("HighlightColorBrush", SolidColorBrush.Parse("#FF2D2D30"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentColor", SolidColorBrush.Parse("#CC3A3A45"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentColor2", SolidColorBrush.Parse("#993A3A45"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentColor3", SolidColorBrush.Parse("#663A3A45"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentColor4", SolidColorBrush.Parse("#333A3A45"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentColorLight", SolidColorBrush.Parse("#CC666675"));
            ((IDictionary<object,object>)(object)style.Resources).Add("AccentColorLight2", SolidColorBrush.Parse("#99666675"));
            if ((object)style is StyledElement element) { NameScope.SetNameScope(element, context.AvaloniaNameScope); }
            context.AvaloniaNameScope.Complete();
        }
        public static Avalonia.Styling.Style CreateDarkAccentTheme(IServiceProvider serviceProvider)
        {
            var _rv = new Avalonia.Styling.Style();
            PopulateDarkAccentTheme(serviceProvider, _rv);
            return _rv;
        }
    }
}
