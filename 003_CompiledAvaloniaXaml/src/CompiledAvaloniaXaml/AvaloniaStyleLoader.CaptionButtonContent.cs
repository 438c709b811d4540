/*
 * Builds the content of four caption buttons in code. Each nested class's Build method creates a
 * Panel with a "14 4" margin (14 left and right, 4 top and bottom), adds one or two stroked glyphs
 * through the shared CreateThemedGlyph helper, and returns the panel. The helper parses path data
 * into a fixed-size Path, adds it to the panel, and binds its stroke to the ThemeForegroundBrush
 * resource. The serviceProvider argument is never read.
 */
#pragma warning disable 1591

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;

namespace CompiledAvaloniaXaml
{
    internal partial class AvaloniaStyleLoader
    {
        /// <summary>
        /// Returns the path so callers can adjust layout after it is already attached to the panel.
        /// </summary>
        private static Path CreateThemedGlyph(Panel panel, double strokeThickness, double height, double width, string data)
        {
            var path = new Path
            {
                Stretch = Stretch.UniformToFill,
                UseLayoutRounding = true,
                StrokeThickness = strokeThickness,
                Height = height,
                Width = width,
                Data = Geometry.Parse(data)
            };
            panel.Children.Add(path);
            // A dynamic resource binding keeps the stroke in step with the theme brush if that
            // resource changes.
            path.Bind(Shape.StrokeProperty, new DynamicResourceExtension("ThemeForegroundBrush"));
            return path;
        }

        private class MinimiseButtonContent
        {
            public static object Build(System.IServiceProvider serviceProvider)
            {
                var panel = new Panel
                {
                    Margin = Thickness.Parse("14 4")
                };
                var path = CreateThemedGlyph(panel, 1, 1, 10, "M 0.24804727 246.43977 H 4.1341142 v 0.0118");
                // This glyph is 1 high, so it needs centring; the other glyphs are 10 by 10 and
                // fill their 10-by-10 panels.
                path.VerticalAlignment = VerticalAlignment.Center;
                return panel;
            }
        }

        private class RestoreButtonNormalContent
        {
            public static object Build(System.IServiceProvider serviceProvider)
            {
                var panel = new Panel
                {
                    Margin = Thickness.Parse("14 4"),
                    Height = 10,
                    Width = 10
                };
                CreateThemedGlyph(panel, 1, 10, 10, "m 0.314401 24.49792 h 3.7561387 v 3.74432 H 0.326212 Z");
                return panel;
            }
        }

        private class RestoreButtonMaximisedContent
        {
            public static object Build(System.IServiceProvider serviceProvider)
            {
                var panel = new Panel
                {
                    Margin = Thickness.Parse("14 4"),
                    Height = 10,
                    Width = 10
                };
                CreateThemedGlyph(panel, 1, 10, 10,
                    "m 34.257253 227.69552 -2.43068 0 0 8.78359 8.76149 0 0 -2.54116 2.58536 0 0 -8.72835 -8.81674 " +
                    "0 -0.0651 0 0 2.49233 6.35172 0 0 6.19922 -0.11756 -0.0315");
                return panel;
            }
        }

        private class CloseButtonContent
        {
            public static object Build(System.IServiceProvider serviceProvider)
            {
                var panel = new Panel
                {
                    Margin = Thickness.Parse("14 4")
                };
                // Panel draws its children on top of one another, so these two thinner strokes
                // overlap in the same area.
                CreateThemedGlyph(panel, 0.75, 10, 10, "m 0.66221333 244.76984 3.14041897 3.24064");
                CreateThemedGlyph(panel, 0.75, 10, 10, "m 3.8360394 244.76984 -3.20723507 3.24064");
                return panel;
            }
        }
    }
}
#pragma warning restore 1591
