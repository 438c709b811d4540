/*
 * Builds a dark theme's resources in code by filling a style's resource dictionary with font
 * families, colors, brushes and layout sizes. Colors are stored as fixed values, but each brush is
 * bound to a color by key through a helper, so replacing a color entry recolors every brush that
 * names it. Callers pass in the style whose dictionary is filled.
 */
namespace CompiledAvaloniaXaml {
    using System;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Media;
    using Avalonia.Styling;
    
    
    internal partial class BaseDarkTheme {
        
        /// <summary>
        /// Uses Add rather than the indexer, so a key already present makes the dictionary throw;
        /// running this twice on the same style fails at the first entry instead of overwriting it.
        /// </summary>
        public static void PopulateResources(System.IServiceProvider serviceProvider, Avalonia.Styling.Style style) {
            IResourceDictionary resources = style.Resources;

            // The comma-separated string is a fallback list: the embedded font from the assets URI
            // is tried first, then the platform default font.
            resources.Add("UiFont", FontFamily.Parse("avares://AvalonStudio.Shell/Assets#Ubuntu, $Default"));
            resources.Add("EditorFont", FontFamily.Parse("avares://AvalonStudio.Shell/Assets#DejaVu Sans Mono"));

            // The four accent colors share one RGB value and differ only in the leading alpha byte
            // (CC, 99, 66, 33), so each step is more transparent than the last.
            resources.Add("ThemeAccentColor", Color.Parse("#CC007ACC"));
            resources.Add("ThemeAccentColor2", Color.Parse("#99007ACC"));
            resources.Add("ThemeAccentColor3", Color.Parse("#66007ACC"));
            resources.Add("ThemeAccentColor4", Color.Parse("#33007ACC"));
            resources.Add("ThemeBackgroundColor", Color.Parse("#FF2D2D30"));
            resources.Add("ThemeBorderLowColor", Color.Parse("#FF505050"));
            resources.Add("ThemeBorderMidColor", Color.Parse("#FF808080"));
            resources.Add("ThemeBorderHighColor", Color.Parse("#FFA0A0A0"));
            resources.Add("ThemeControlLowColor", Color.Parse("#FF282828"));
            resources.Add("ThemeControlMidColor", Color.Parse("#FF505050"));
            resources.Add("ThemeControlMidHighColor", Color.Parse("#FF686868"));
            resources.Add("ThemeControlHighColor", Color.Parse("#FF808080"));
            resources.Add("ThemeControlVeryHighColor", Color.Parse("#FFEFEBEF"));
            resources.Add("ThemeControlHighlightLowColor", Color.Parse("#FFA8A8A8"));
            resources.Add("ThemeControlHighlightMidColor", Color.Parse("#FF828282"));
            resources.Add("ThemeControlHighlightHighColor", Color.Parse("#FF505050"));
            resources.Add("ThemeForegroundColor", Color.Parse("#FFDEDEDE"));
            resources.Add("ThemeForegroundLowColor", Color.Parse("#FF808080"));
            resources.Add("HighlightColor", Color.Parse("#FF119EDA"));
            resources.Add("ErrorColor", Color.Parse("#FFFF0000"));
            resources.Add("ErrorLowColor", Color.Parse("#10FF0000"));

            // Each brush gets its color from the named key rather than a copied value; the editor
            // background, editor accent background and theme background brushes all follow
            // ThemeBackgroundColor, so changing that one entry changes all three.
            resources.Add("EditorBackgroundBrush", CreateDynamicBrush(style, "ThemeBackgroundColor"));
            resources.Add("EditorBackgroundAccentBrush", CreateDynamicBrush(style, "ThemeBackgroundColor"));
            resources.Add("EditorForegroundBrush", CreateDynamicBrush(style, "ThemeForegroundColor"));
            resources.Add("ThemeBackgroundBrush", CreateDynamicBrush(style, "ThemeBackgroundColor"));
            resources.Add("ThemeBorderLowBrush", CreateDynamicBrush(style, "ThemeBorderLowColor"));
            resources.Add("ThemeBorderMidBrush", CreateDynamicBrush(style, "ThemeBorderMidColor"));
            resources.Add("ThemeBorderHighBrush", CreateDynamicBrush(style, "ThemeBorderHighColor"));
            resources.Add("ThemeControlLowBrush", CreateDynamicBrush(style, "ThemeControlLowColor"));
            resources.Add("ThemeControlMidBrush", CreateDynamicBrush(style, "ThemeControlMidColor"));
            resources.Add("ThemeControlMidHighBrush", CreateDynamicBrush(style, "ThemeControlMidHighColor"));
            resources.Add("ThemeControlHighBrush", CreateDynamicBrush(style, "ThemeControlHighColor"));
            resources.Add("ThemeControlVeryHighBrush", CreateDynamicBrush(style, "ThemeControlVeryHighColor"));
            resources.Add("ThemeControlHighlightLowBrush", CreateDynamicBrush(style, "ThemeControlHighlightLowColor"));
            resources.Add("ThemeControlHighlightMidBrush", CreateDynamicBrush(style, "ThemeControlHighlightMidColor"));
            resources.Add("ThemeControlHighlightHighBrush", CreateDynamicBrush(style, "ThemeControlHighlightHighColor"));
            resources.Add("ThemeForegroundBrush", CreateDynamicBrush(style, "ThemeForegroundColor"));
            resources.Add("ThemeForegroundLowBrush", CreateDynamicBrush(style, "ThemeForegroundLowColor"));
            resources.Add("HighlightBrush", CreateDynamicBrush(style, "HighlightColor"));
            resources.Add("ThemeAccentBrush", CreateDynamicBrush(style, "ThemeAccentColor"));
            resources.Add("ThemeAccentBrush2", CreateDynamicBrush(style, "ThemeAccentColor2"));
            resources.Add("ThemeAccentBrush3", CreateDynamicBrush(style, "ThemeAccentColor3"));
            resources.Add("ThemeAccentBrush4", CreateDynamicBrush(style, "ThemeAccentColor4"));
            resources.Add("ErrorBrush", CreateDynamicBrush(style, "ErrorColor"));
            resources.Add("ErrorLowBrush", CreateDynamicBrush(style, "ErrorLowColor"));

            // Parsing a single number gives a uniform thickness of 1 on all four sides.
            resources.Add("ThemeBorderThickness", Thickness.Parse("1"));
            // Opacity is a fraction from 0 to 1, so 0.5 draws disabled content at half strength.
            resources.Add("ThemeDisabledOpacity", 0.5);
            // The d suffix makes each value a boxed double rather than an int, so lookups that
            // expect a double find the right type.
            resources.Add("FontSizeSmall", 10d);
            resources.Add("FontSizeNormal", 12d);
            resources.Add("FontSizeLarge", 16d);
            resources.Add("ScrollBarThickness", 20d);
            resources.Add("ScrollBarThumbThickness", 10d);
        }

        /// <summary>
        /// Returns a new brush instance on every call, so no two resource entries share the same
        /// brush object.
        /// </summary>
        private static SolidColorBrush CreateDynamicBrush(Style style, string colorKey) {
            var brush = new SolidColorBrush();
            // The binding subscribes to the style's resource lookup for colorKey, so the brush
            // takes the current color and picks up later changes to that entry.
            brush.Bind(SolidColorBrush.ColorProperty, style.GetResourceObservable(colorKey));
            return brush;
        }
    }
}
