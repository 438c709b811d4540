/*
 * Builds application-wide Avalonia styles and a theme resource style in code, without loading
 * markup at run time. PopulateGlobalStyles fills a caller-supplied Styles collection in place, and
 * CreateGlobalStylesFromProvider wraps it by allocating that collection first; CreateGlobalStyles
 * does the same around dz instead. The styles cover hyperlink-class buttons, border thickness for
 * text boxes, check boxes and list boxes, and TextBlock heading sizes. CreateDarkAccentStyle and
 * PopulateDarkAccentResources follow the same create-then-populate split for a Style that carries
 * only named brushes.
 */
namespace CompiledAvaloniaXaml
{
    internal partial class AvaloniaStyleLoader
    {
        public static global::Avalonia.Styling.Styles CreateGlobalStyles(global::System.IServiceProvider serviceProvider)
        {
            global::Avalonia.Styling.Styles styles = new global::Avalonia.Styling.Styles();
            // The new collection is filled by dz before it is returned.
            dz(serviceProvider, styles);
            return styles;
        }

        public static void PopulateGlobalStyles(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // The context carries the service provider, the namespace provider and the source
            // resource URI to any markup that runs later through it, such as the deferred template
            // content below.
            var context = new global::XamlIlContext.Context<global::Avalonia.Styling.Styles>(serviceProvider, new object[] { ViewXmlNamespaceProvider.Singleton }, "resm:AvalonStudio.Shell.Styles.GlobalStyles.xaml?assembly=AvalonStudio.Shell");
            context.RootObject = styles;
            context.IntermediateRoot = styles;
            // The collection stays on the context's parent stack until the matching PopParent near
            // the end, so everything created in between sees it as an ancestor.
            context.PushParent(styles);

            var hyperlinkStyle = new global::Avalonia.Styling.Style();
            // hyperlinkStyle is pushed before its setters are built so the deferred template
            // factory is handed a context whose parent stack has the style on top; it is popped
            // again before the style is added to the collection.
            context.PushParent(hyperlinkStyle);
            hyperlinkStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Button)), "hyperlink");
            hyperlinkStyle.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate
                {
                    // The template body is not built here: GlobalStylesBuilder.Build runs through
                    // the factory each time the template is instantiated, with the captured
                    // context as its service provider.
                    Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV1(new global::System.Func<global::System.IServiceProvider, object>(GlobalStylesBuilder.Build), context)
                }
            });
            hyperlinkStyle.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty,
                Value = global::Avalonia.Media.Brush.Parse("#007ACC")
            });
            hyperlinkStyle.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Visual.OpacityProperty,
                Value = 0.75
            });
            var transitions = new global::Avalonia.Animation.Transitions();
            transitions.Add(new global::Avalonia.Animation.DoubleTransition
            {
                Property = global::Avalonia.Visual.OpacityProperty,
                Duration = global::System.TimeSpan.Parse("0:0:0.1", global::System.Globalization.CultureInfo.InvariantCulture)
            });
            // With this transition attached, a change from 0.75 to 1.0 on hover animates over 100
            // ms instead of jumping.
            hyperlinkStyle.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Animation.Animatable.TransitionsProperty,
                Value = transitions
            });
            context.PopParent();
            // The style is added only after its setters are complete and the context has popped
            // it.
            styles.Add(hyperlinkStyle);

            var textBoxStyle = new global::Avalonia.Styling.Style
            {
                Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBox))
            };
            textBoxStyle.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = global::Avalonia.Thickness.Parse("1")
            });
            styles.Add(textBoxStyle);

            var checkBoxStyle = new global::Avalonia.Styling.Style
            {
                Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.CheckBox))
            };
            checkBoxStyle.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = global::Avalonia.Thickness.Parse("1")
            });
            styles.Add(checkBoxStyle);

            var listBoxStyle = new global::Avalonia.Styling.Style
            {
                Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.ListBox))
            };
            listBoxStyle.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = global::Avalonia.Thickness.Parse("1")
            });
            styles.Add(listBoxStyle);

            var hyperlinkHoverStyle = new global::Avalonia.Styling.Style
            {
                // The ":pointerover" name is a pseudo-class, so this matches a hyperlink-class
                // Button only while the pointer is over it. It is added after the base hyperlink
                // style so its opacity of 1.0 takes precedence over 0.75 when both match.
                Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Button)), ":pointerover"), "hyperlink")
            };
            hyperlinkHoverStyle.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Visual.OpacityProperty,
                Value = 1.0
            });
            styles.Add(hyperlinkHoverStyle);

            var heading1Style = new global::Avalonia.Styling.Style
            {
                Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBlock)), "h1")
            };
            heading1Style.Setters.Add(new global::Avalonia.Styling.Setter
            {
                // Sizes step down from 22 for h1 to 18 for h2 and 14 for the h3 class below.
                Property = global::Avalonia.Controls.TextBlock.FontSizeProperty,
                Value = 22.0
            });
            styles.Add(heading1Style);

            var heading2Style = new global::Avalonia.Styling.Style
            {
                Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBlock)), "h2")
            };
            heading2Style.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.TextBlock.FontSizeProperty,
                Value = 18.0
            });
            styles.Add(heading2Style);

            var heading3Style = new global::Avalonia.Styling.Style
            {
                Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Button)), "h3")
            };
            heading3Style.Setters.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty,
                Value = 14.0
            });
            styles.Add(heading3Style);

            // Pops the root collection pushed at the start, leaving the parent stack empty before
            // the name scope is completed.
            context.PopParent();
            // Completing the name scope is the last step, after every style has been created and
            // added.
            context.AvaloniaNameScope.Complete();
        }

        public static global::Avalonia.Styling.Styles CreateGlobalStylesFromProvider(global::System.IServiceProvider serviceProvider)
        {
            global::Avalonia.Styling.Styles styles = new global::Avalonia.Styling.Styles();
            // Unlike CreateGlobalStyles, this fills the new collection through
            // PopulateGlobalStyles.
            PopulateGlobalStyles(serviceProvider, styles);
            return styles;
        }

        public static void PopulateDarkAccentResources(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Style style)
        {
            // Each value parses as #RRGGBB or #AARRGGBB; #EEEEF2 has no alpha byte and is fully
            // opaque.
            style.Resources.Add("ApplicationBackgroundBrush", global::Avalonia.Media.SolidColorBrush.Parse("#EEEEF2"));
            style.Resources.Add("ApplicationBorderBrush", global::Avalonia.Media.SolidColorBrush.Parse("#CDCFDC"));
            style.Resources.Add("AccentBaseColorBrush", global::Avalonia.Media.SolidColorBrush.Parse("#FFE51400"));
            style.Resources.Add("AccentBaseColorInverseNeutralBrush", global::Avalonia.Media.SolidColorBrush.Parse("#FFFDFDFD"));
            style.Resources.Add("AccentBaseColorInverseNeutralBrushFaded", global::Avalonia.Media.SolidColorBrush.Parse("#99FDFDFD"));
            style.Resources.Add("HighlightColorBrush", global::Avalonia.Media.SolidColorBrush.Parse("#FF2D2D30"));
            // The AccentColor series keeps the colour 3A3A45 and lowers only the alpha byte: CC,
            // 99, 66 and 33 are 204, 153, 102 and 51 out of 255, about 80, 60, 40 and 20 percent
            // opacity.
            style.Resources.Add("AccentColor", global::Avalonia.Media.SolidColorBrush.Parse("#CC3A3A45"));
            style.Resources.Add("AccentColor2", global::Avalonia.Media.SolidColorBrush.Parse("#993A3A45"));
            style.Resources.Add("AccentColor3", global::Avalonia.Media.SolidColorBrush.Parse("#663A3A45"));
            style.Resources.Add("AccentColor4", global::Avalonia.Media.SolidColorBrush.Parse("#333A3A45"));
            // The light pair repeats that pattern on 666675 with the 80 and 60 percent alphas.
            style.Resources.Add("AccentColorLight", global::Avalonia.Media.SolidColorBrush.Parse("#CC666675"));
            style.Resources.Add("AccentColorLight2", global::Avalonia.Media.SolidColorBrush.Parse("#99666675"));
        }

        public static global::Avalonia.Styling.Style CreateDarkAccentStyle(global::System.IServiceProvider serviceProvider)
        {
            global::Avalonia.Styling.Style style = new global::Avalonia.Styling.Style();
            // The resources are added to a freshly created style, so none of their keys can
            // already be present; calling PopulateDarkAccentResources twice on one style would add
            // every key a second time.
            PopulateDarkAccentResources(serviceProvider, style);
            return style;
        }
    }
}
