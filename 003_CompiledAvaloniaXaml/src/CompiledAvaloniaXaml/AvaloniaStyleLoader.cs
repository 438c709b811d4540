/*
 * Builds a window's control template entirely in code: a Border root holding a layer manager,
 * nested grids for the resize frame, a title bar with icon, title, custom content and caption
 * buttons, and a content presenter for the window body. Every element follows the same sequence:
 * BeginInit, attach to its parent, push it on the shared context's parent stack while it is
 * configured, pop it, then EndInit. Pushes and pops must stay paired, so the stack unwinds in
 * reverse order back to the root. Named parts are recorded in the context's name scope so the
 * templated control can find them later, and most visual properties are template-bound to
 * properties of the templated window.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using AvalonStudio.Shell.Controls;
using AvalonStudio.Shell.Converters;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Converters;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    internal partial class AvaloniaStyleLoader
    {
        private class MetroWindowXamlBuilder
        {
            public static object Build(IServiceProvider serviceProvider)
            {
                // The context carries the service provider, a parent stack seeded with the
                // resource provider singleton, and the base URI against which relative resources
                // resolve; the local helpers below all capture it.
                var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[] { MetroWindowResourceProvider.Singleton }, "resm:AvalonStudio.Shell.Controls.MetroWindow.paml?assembly=AvalonStudio.Shell");
                // With a null provider, or one that offers no IRootObjectProvider, RootObject is
                // left unset.
                if (serviceProvider != null)
                {
                    var rootProvider = (IRootObjectProvider)serviceProvider.GetService(typeof(IRootObjectProvider));
                    if (rootProvider != null)
                        context.RootObject = (Styles)rootProvider.RootObject;
                }

                // Each call converts the string again, so each caller gets its own brush value,
                // resolved with the context as the descriptor context.
                IBrush Transparent()
                {
                    return (IBrush)new BrushConverter().ConvertFrom((ITypeDescriptorContext)context, CultureInfo.InvariantCulture, "Transparent");
                }

                // ProvideValue turns the TemplateBinding into a binding on the templated parent's
                // sourceProperty, so targetProperty follows that value.
                void BindTemplate(IAvaloniaObject target, AvaloniaProperty targetProperty, AvaloniaProperty sourceProperty)
                {
                    AvaloniaObjectExtensions.Bind(target, targetProperty, new TemplateBinding(sourceProperty).ProvideValue(), null);
                }

                // Setting Name alone does not make the element findable; registering it in the
                // context's name scope lets the templated control look it up by that name.
                void Register(StyledElement element, string name)
                {
                    element.Name = name;
                    context.AvaloniaNameScope.Register(name, element);
                }

                // A NaN width or height leaves that dimension unset so the grip stretches along
                // its cell, and row 0, column 0 and span 1 already match Grid's defaults, so those
                // setters are skipped; a null cursor or name likewise leaves the cursor unset and
                // the grip unregistered.
                void AddGrip(Panel parent, double width, double height, int row, int column, int rowSpan, int columnSpan, string cursor, string name)
                {
                    var grip = new Grid();
                    ((ISupportInitialize)grip).BeginInit();
                    parent.Children.Add(grip);
                    context.PushParent(grip);
                    grip.Background = Transparent();
                    if (!double.IsNaN(width))
                        grip.Width = width;
                    if (!double.IsNaN(height))
                        grip.Height = height;
                    if (row != 0)
                        Grid.SetRow(grip, row);
                    if (rowSpan != 1)
                        Grid.SetRowSpan(grip, rowSpan);
                    if (column != 0)
                        Grid.SetColumn(grip, column);
                    if (columnSpan != 1)
                        Grid.SetColumnSpan(grip, columnSpan);
                    if (cursor != null)
                        grip.Cursor = Cursor.Parse(cursor);
                    if (name != null)
                        Register(grip, name);
                    context.PopParent();
                    ((ISupportInitialize)grip).EndInit();
                }

                void AddCaptionButton(Panel parent, string name)
                {
                    var button = new Button();
                    ((ISupportInitialize)button).BeginInit();
                    parent.Children.Add(button);
                    context.PushParent(button);
                    button.Background = Transparent();
                    // The cursor string is parsed as a named cursor, e.g. "SizeNorthSouth" for the
                    // vertical-resize arrow.
                    button.BorderThickness = Thickness.Parse("0");
                    Register(button, name);
                    context.PopParent();
                    ((ISupportInitialize)button).EndInit();
                }

                var root = new Border();
                // The root is recorded as the intermediate root before any child is built, so
                // markup extensions resolved further down can reach it through the context.
                context.IntermediateRoot = root;
                ((ISupportInitialize)root).BeginInit();
                context.PushParent(root);
                // Border thickness, brush and background all follow the templated window's own
                // values.
                BindTemplate(root, Border.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
                BindTemplate(root, Border.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
                BindTemplate(root, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
                root.Padding = Thickness.Parse("0");

                var layerManager = new VisualLayerManager();
                ((ISupportInitialize)layerManager).BeginInit();
                root.Child = layerManager;
                context.PushParent(layerManager);

                var outerGrid = new Grid();
                ((ISupportInitialize)outerGrid).BeginInit();
                layerManager.Child = outerGrid;
                context.PushParent(outerGrid);
                // Three columns and five rows: the Auto columns 0 and 2 hold the side grips added
                // near the end, and column 1 holds the frame grid.
                outerGrid.ColumnDefinitions = ColumnDefinitions.Parse("Auto, *, Auto");
                outerGrid.RowDefinitions = RowDefinitions.Parse("Auto,Auto,*,Auto,Auto");
                outerGrid.Background = Transparent();

                var frameGrid = new Grid();
                ((ISupportInitialize)frameGrid).BeginInit();
                outerGrid.Children.Add(frameGrid);
                context.PushParent(frameGrid);
                Grid.SetRow(frameGrid, 0);
                Grid.SetRowSpan(frameGrid, 5);
                // The negative margin extends the frame grid 4 units past its cell on every side,
                // so its top and bottom grips sit on the window edge.
                frameGrid.Margin = Thickness.Parse("-4");
                Grid.SetColumn(frameGrid, 1);
                // The children below use rows 0 to 2: top grips, the body, then bottom grips.
                frameGrid.RowDefinitions = RowDefinitions.Parse("Auto * Auto");
                frameGrid.ColumnDefinitions = ColumnDefinitions.Parse("Auto,Auto,*,Auto,Auto");

                var bodyGrid = new Grid();
                ((ISupportInitialize)bodyGrid).BeginInit();
                frameGrid.Children.Add(bodyGrid);
                context.PushParent(bodyGrid);
                Grid.SetRow(bodyGrid, 1);
                bodyGrid.Margin = Thickness.Parse("0");
                Grid.SetColumn(bodyGrid, 0);
                // The body spans all five frame columns, so it lies between the top and bottom
                // grip rows and covers the full width.
                Grid.SetColumnSpan(bodyGrid, 5);
                BindTemplate(bodyGrid, Panel.BackgroundProperty, TemplatedControl.BackgroundProperty);

                var contentGrid = new Grid();
                ((ISupportInitialize)contentGrid).BeginInit();
                bodyGrid.Children.Add(contentGrid);
                context.PushParent(contentGrid);
                contentGrid.RowDefinitions = RowDefinitions.Parse("Auto, *");

                // The title and the title bar both sit in row 0 of the content grid, so the
                // centred title text shows under the transparent dock panel.
                var title = new TextBlock();
                ((ISupportInitialize)title).BeginInit();
                contentGrid.Children.Add(title);
                BindTemplate(title, TextBlock.TextProperty, Window.TitleProperty);
                BindTemplate(title, TextBlock.ForegroundProperty, TemplatedControl.ForegroundProperty);
                title.Margin = Thickness.Parse("0 -1 0 0");
                title.VerticalAlignment = VerticalAlignment.Center;
                title.HorizontalAlignment = HorizontalAlignment.Center;
                // The title is shown only while the window's ClientDecorations value is true.
                BindTemplate(title, Visual.IsVisibleProperty, MetroWindow.ClientDecorationsProperty);
                ((ISupportInitialize)title).EndInit();

                var titleBar = new DockPanel();
                ((ISupportInitialize)titleBar).BeginInit();
                contentGrid.Children.Add(titleBar);
                context.PushParent(titleBar);
                Register(titleBar, "titlebar");
                titleBar.Margin = Thickness.Parse("0");
                titleBar.Background = Transparent();

                var icon = new Image();
                ((ISupportInitialize)icon).BeginInit();
                titleBar.Children.Add(icon);
                // The window icon reaches the Image through IconImageConverter rather than being
                // bound directly.
                var iconBinding = new TemplateBinding(Window.IconProperty) { Converter = IconImageConverter.Converter }.ProvideValue();
                AvaloniaObjectExtensions.Bind(icon, Image.SourceProperty, iconBinding, null);
                Register(icon, "icon");
                icon.Height = 16;
                icon.Width = 16;
                icon.Margin = Thickness.Parse("5 0 0 0");
                icon.Stretch = Stretch.UniformToFill;
                // Docked left, the 16×16 icon takes the first slot of the title bar, and the
                // custom content docks after it.
                DockPanel.SetDock(icon, global::Avalonia.Controls.Dock.Left);
                BindTemplate(icon, Visual.IsVisibleProperty, MetroWindow.ClientDecorationsProperty);
                ((ISupportInitialize)icon).EndInit();

                var titleBarContent = new ContentControl();
                ((ISupportInitialize)titleBarContent).BeginInit();
                titleBar.Children.Add(titleBarContent);
                context.PushParent(titleBarContent);
                Grid.SetColumnSpan(titleBarContent, 1);
                BindTemplate(titleBarContent, ContentControl.ContentProperty, MetroWindow.TitleBarContentProperty);
                titleBarContent.Margin = Thickness.Parse("0");
                DockPanel.SetDock(titleBarContent, global::Avalonia.Controls.Dock.Left);
                var themeBackground = new DynamicResourceExtension("ThemeBackgroundBrush");
                // DynamicResourceExtension reads the target property from the context while
                // ProvideValue runs, so it is set just before the call and cleared right after,
                // leaving no stale target for later extensions.
                context.ProvideTargetProperty = TemplatedControl.BackgroundProperty;
                IBinding themeBackgroundBinding = themeBackground.ProvideValue((IServiceProvider)context);
                context.ProvideTargetProperty = null;
                // The title bar content's background tracks the "ThemeBackgroundBrush" resource
                // and updates whenever that resource changes.
                AvaloniaObjectExtensions.Bind(titleBarContent, TemplatedControl.BackgroundProperty, themeBackgroundBinding, null);
                context.PopParent();
                ((ISupportInitialize)titleBarContent).EndInit();

                var captionButtonsHost = new Grid();
                ((ISupportInitialize)captionButtonsHost).BeginInit();
                titleBar.Children.Add(captionButtonsHost);
                context.PushParent(captionButtonsHost);
                DockPanel.SetDock(captionButtonsHost, global::Avalonia.Controls.Dock.Right);
                captionButtonsHost.HorizontalAlignment = HorizontalAlignment.Right;
                captionButtonsHost.Margin = Thickness.Parse("0");
                // The caption buttons are visible only while ClientDecorations is true; the
                // binding is two-way, so a change to IsVisible flows back to the window property.
                var decorationsBinding = new TemplateBinding(MetroWindow.ClientDecorationsProperty) { Mode = BindingMode.TwoWay }.ProvideValue();
                AvaloniaObjectExtensions.Bind(captionButtonsHost, Visual.IsVisibleProperty, decorationsBinding, null);

                var captionStyles = new Styles();
                // The Styles collection is pushed as the current parent while the StyleInclude is
                // created and its source resolved, and popped again before it is attached.
                context.PushParent(captionStyles);
                var captionTheme = new StyleInclude((IServiceProvider)context);
                context.PushParent(captionTheme);
                // The URI is converted with the context so it resolves as an avares resource of
                // the shell assembly.
                captionTheme.Source = (Uri)new AvaloniaUriTypeConverter().ConvertFrom((ITypeDescriptorContext)context, CultureInfo.InvariantCulture, "avares://AvalonStudio.Shell/Controls/MetroWindowControlsTheme.paml");
                context.PopParent();
                captionStyles.Add(captionTheme);
                context.PopParent();
                // Assigning the styles to the host scopes them to the caption buttons inside it.
                captionButtonsHost.Styles = captionStyles;

                var captionButtons = new StackPanel();
                ((ISupportInitialize)captionButtons).BeginInit();
                captionButtonsHost.Children.Add(captionButtons);
                context.PushParent(captionButtons);
                captionButtons.Orientation = Orientation.Horizontal;
                // In the horizontal stack the buttons appear left to right in call order:
                // minimise, restore, close.
                AddCaptionButton(captionButtons, "minimiseButton");
                AddCaptionButton(captionButtons, "restoreButton");
                AddCaptionButton(captionButtons, "closeButton");
                context.PopParent();
                ((ISupportInitialize)captionButtons).EndInit();

                context.PopParent();
                ((ISupportInitialize)captionButtonsHost).EndInit();

                context.PopParent();
                ((ISupportInitialize)titleBar).EndInit();

                // The presenter host is not pushed, so while the presenter is set up the context's
                // current parent stays the content grid.
                var presenterHost = new Grid();
                ((ISupportInitialize)presenterHost).BeginInit();
                contentGrid.Children.Add(presenterHost);
                // Row 1 is the * row of the content grid, so the window body takes all height
                // below the title bar.
                Grid.SetRow(presenterHost, 1);

                var contentPresenter = new ContentPresenter();
                ((ISupportInitialize)contentPresenter).BeginInit();
                presenterHost.Children.Add(contentPresenter);
                // Registered under this name so the templated window can find the presenter that
                // displays its Content.
                Register(contentPresenter, "PART_ContentPresenter");
                BindTemplate(contentPresenter, ContentPresenter.ContentProperty, ContentControl.ContentProperty);
                contentPresenter.Margin = Thickness.Parse("0");
                ((ISupportInitialize)contentPresenter).EndInit();
                ((ISupportInitialize)presenterHost).EndInit();

                context.PopParent();
                ((ISupportInitialize)contentGrid).EndInit();

                // The body is closed before the grips are added, so frame grips come after it in
                // the children list and draw above it.
                context.PopParent();
                ((ISupportInitialize)bodyGrid).EndInit();

                // Frame grips are 4 units tall: 10-wide corner pieces in columns 0 and 4, and a
                // stretching vertical-resize strip spanning columns 1–2, first in row 0 (top) and
                // then in row 2 (bottom).
                AddGrip(frameGrid, 10, 4, 0, 0, 1, 1, null, null);
                AddGrip(frameGrid, double.NaN, 4, 0, 1, 1, 2, "SizeNorthSouth", "topHorizontalGrip");
                AddGrip(frameGrid, 10, 4, 0, 4, 1, 1, null, null);
                AddGrip(frameGrid, 10, 4, 2, 0, 1, 1, null, null);
                AddGrip(frameGrid, double.NaN, 4, 2, 1, 1, 2, "SizeNorthSouth", "bottomHorizontalGrip");
                AddGrip(frameGrid, 10, 4, 2, 4, 1, 1, null, null);

                context.PopParent();
                ((ISupportInitialize)frameGrid).EndInit();

                // Outer grips are 4 units wide in columns 0 and 2: a 10-tall corner in row 0, a
                // stretching horizontal-resize strip spanning rows 1–2, and a 10-tall corner in
                // row 4, first on the left side and then on the right.
                AddGrip(outerGrid, 4, 10, 0, 0, 1, 1, "TopLeftCorner", "topLeftGrip");
                AddGrip(outerGrid, 4, double.NaN, 1, 0, 2, 1, "SizeWestEast", "leftVerticalGrip");
                AddGrip(outerGrid, 4, 10, 4, 0, 1, 1, "BottomLeftCorner", "bottomLeftGrip");
                AddGrip(outerGrid, 4, 10, 0, 2, 1, 1, "TopRightCorner", "topRightGrip");
                AddGrip(outerGrid, 4, double.NaN, 1, 2, 2, 1, "SizeWestEast", "rightVerticalGrip");
                AddGrip(outerGrid, 4, 10, 4, 2, 1, 1, "BottomRightCorner", "bottomRightGrip");

                // The last three pops unwind the outer grid, the layer manager and the root in
                // reverse push order, leaving the stack as it was before the build.
                context.PopParent();
                ((ISupportInitialize)outerGrid).EndInit();

                context.PopParent();
                ((ISupportInitialize)layerManager).EndInit();

                context.PopParent();
                ((ISupportInitialize)root).EndInit();
                // The finished Border is returned as an object after its own EndInit, with the
                // whole tree attached below it.
                return root;
            }
        }
    }
}
