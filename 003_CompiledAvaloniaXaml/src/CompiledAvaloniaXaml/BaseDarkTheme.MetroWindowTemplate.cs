/*
 * Builds a window's visual tree entirely in code: a Border wraps a VisualLayerManager, which wraps
 * a root grid holding an inner grid for the title bar and content, with transparent grip grids
 * around the edges. Build creates one context, and every helper below reads or changes it: the
 * context keeps a stack of parents and a name scope. Each container is begun with BeginInit and
 * pushed onto that stack while its children are added, then popped and ended through EndChild in
 * the reverse order. Named parts go into the context's name scope, and most properties are
 * template bindings to the templated control, so the tree follows that control's state.
 */
#pragma warning disable 1584,1711,1572,1581,1580
using System;
using System.ComponentModel;
using System.Globalization;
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
using AvalonStudio.Shell.Controls;
using AvalonStudio.Shell.Converters;

namespace CompiledAvaloniaXaml
{
    partial class BaseDarkTheme
    {
        /// <summary>
        /// Holds Build and its static helpers; no instance state exists, so all shared state lives
        /// in the context that Build passes along.
        /// </summary>
        private class MetroWindowFactory
        {
            /// <summary>
            /// Returns the finished Border as an object; serviceProvider may be null, and then no
            /// root object is looked up.
            /// </summary>
            public static object Build(IServiceProvider serviceProvider)
            {
                // Every helper call below receives this same context, so its parent stack and name
                // scope build up across the whole method.
                var context = new XamlIlContext.Context<Styles>(serviceProvider, new object[]
                {
                    BaseDarkTheme.EmptyXmlNamespaceProvider.Singleton
                }, "avares://AvalonStudio.Shell/Controls/MetroWindow.paml");

                if (serviceProvider != null)
                {
                    var rootObjectProvider = serviceProvider.GetService(typeof(IRootObjectProvider));
                    if (rootObjectProvider != null)
                    {
                        // The explicit cast throws InvalidCastException if the provider's root
                        // object is non-null but not a Styles instance.
                        context.RootObject = (Styles)((IRootObjectProvider)rootObjectProvider).RootObject;
                    }
                }

                // The Border is stored as the intermediate root before anything else, so the
                // context knows the top of the tree from the first child on.
                context.IntermediateRoot = new Border();
                var border = (Border)context.IntermediateRoot;
                // This BeginInit is paired with the EndInit in the final EndChild call, so the
                // Border stays in initialization until the whole tree is built.
                border.BeginInit();
                context.PushParent(border);
                BindToTemplate(border, Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                BindToTemplate(border, Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                BindToTemplate(border, Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                border.Padding = Thickness.Parse("0");

                var layerManager = new VisualLayerManager();
                layerManager.BeginInit();
                border.Child = layerManager;
                context.PushParent(layerManager);

                var rootGrid = new Grid();
                rootGrid.BeginInit();
                layerManager.Child = rootGrid;
                context.PushParent(rootGrid);
                // Three columns: left-edge grips go in column 0, the content in column 1 and
                // right-edge grips in column 2; of the five rows, corner grips take rows 0 and 4
                // and side grips span rows 1 and 2.
                rootGrid.ColumnDefinitions = ColumnDefinitions.Parse("Auto, *, Auto");
                rootGrid.RowDefinitions = RowDefinitions.Parse("Auto,Auto,*,Auto,Auto");
                rootGrid.Background = ParseBrush(context, "Transparent");

                var mainGrid = new Grid();
                mainGrid.BeginInit();
                rootGrid.Children.Add(mainGrid);
                context.PushParent(mainGrid);
                // mainGrid covers all five rows of the middle column.
                Grid.SetRow(mainGrid, 0);
                Grid.SetRowSpan(mainGrid, 5);
                // A margin of -4 lets mainGrid reach 4 units past its cell on every side, the same
                // as the width of the side grips.
                mainGrid.Margin = Thickness.Parse("-4");
                Grid.SetColumn(mainGrid, 1);
                // Space-separated form of three rows: the top grips go in row 0, the content in
                // row 1 and the bottom grips in row 2.
                mainGrid.RowDefinitions = RowDefinitions.Parse("Auto * Auto");
                // Of these five columns, corner grips use 0 and 4 and the edge grips span 1 and 2;
                // no grip is placed in column 3.
                mainGrid.ColumnDefinitions = ColumnDefinitions.Parse("Auto,Auto,*,Auto,Auto");

                var contentHost = new Grid();
                contentHost.BeginInit();
                mainGrid.Children.Add(contentHost);
                context.PushParent(contentHost);
                // Row 1 spanning all five columns puts the content between the top and bottom grip
                // rows, across the full width.
                Grid.SetRow(contentHost, 1);
                contentHost.Margin = Thickness.Parse("0");
                Grid.SetColumn(contentHost, 0);
                Grid.SetColumnSpan(contentHost, 5);
                BindToTemplate(contentHost, Panel.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));

                var layoutGrid = new Grid();
                layoutGrid.BeginInit();
                contentHost.Children.Add(layoutGrid);
                context.PushParent(layoutGrid);
                // The title text and the title bar both stay in the default row 0, and the content
                // goes in row 1.
                layoutGrid.RowDefinitions = RowDefinitions.Parse("Auto, *");

                // The TextBlock sits centred in the same cell as the DockPanel that is added after
                // it, so the title bar draws over the title.
                var title = new TextBlock();
                title.BeginInit();
                layoutGrid.Children.Add(title);
                BindToTemplate(title, TextBlock.TextProperty, new TemplateBinding(Window.TitleProperty));
                BindToTemplate(title, TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
                title.Margin = Thickness.Parse("0 -1 0 0");
                title.VerticalAlignment = VerticalAlignment.Center;
                title.HorizontalAlignment = HorizontalAlignment.Center;
                // The title's visibility follows MetroWindow.ClientDecorations on the templated
                // control.
                BindToTemplate(title, Visual.IsVisibleProperty, new TemplateBinding(MetroWindow.ClientDecorationsProperty));
                // Leaf elements are never pushed onto the parent stack, so they end with EndInit
                // alone instead of EndChild.
                title.EndInit();

                var titleBar = new DockPanel();
                titleBar.BeginInit();
                layoutGrid.Children.Add(titleBar);
                context.PushParent(titleBar);
                RegisterName(context, titleBar, "titlebar");
                titleBar.Margin = Thickness.Parse("0");
                titleBar.Background = ParseBrush(context, "Transparent");

                var icon = new Image();
                icon.BeginInit();
                titleBar.Children.Add(icon);
                // The converter turns the window's Icon value into something Image.Source can
                // accept.
                BindToTemplate(icon, Image.SourceProperty, new TemplateBinding(Window.IconProperty)
                {
                    Converter = IconImageConverter.Converter
                });
                RegisterName(context, icon, "icon");
                // A fixed 16 by 16 box with UniformToFill fills the whole square, cropping the
                // icon if its aspect ratio differs.
                icon.Height = 16d;
                icon.Width = 16d;
                icon.Margin = Thickness.Parse("5 0 0 0");
                icon.Stretch = Stretch.UniformToFill;
                DockPanel.SetDock(icon, Avalonia.Controls.Dock.Left);
                BindToTemplate(icon, Visual.IsVisibleProperty, new TemplateBinding(MetroWindow.ClientDecorationsProperty));
                icon.EndInit();

                var titleBarContent = new ContentControl();
                titleBarContent.BeginInit();
                titleBar.Children.Add(titleBarContent);
                context.PushParent(titleBarContent);
                Grid.SetColumnSpan(titleBarContent, 1);
                BindToTemplate(titleBarContent, ContentControl.ContentProperty, new TemplateBinding(MetroWindow.TitleBarContentProperty));
                titleBarContent.Margin = Thickness.Parse("0");
                DockPanel.SetDock(titleBarContent, Avalonia.Controls.Dock.Left);
                var backgroundResource = new DynamicResourceExtension("ThemeBackgroundBrush");
                // The target property is set just for the ProvideValue call and cleared right
                // after, so later value providers on this context don't see a stale target.
                context.ProvideTargetProperty = TemplatedControl.BackgroundProperty;
                var backgroundBinding = backgroundResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The resource result is bound rather than assigned, so the background can follow
                // later changes to ThemeBackgroundBrush.
                titleBarContent.Bind(TemplatedControl.BackgroundProperty, backgroundBinding, null);
                EndChild(context, titleBarContent);

                var captionButtonsGrid = new Grid();
                captionButtonsGrid.BeginInit();
                titleBar.Children.Add(captionButtonsGrid);
                context.PushParent(captionButtonsGrid);
                DockPanel.SetDock(captionButtonsGrid, Avalonia.Controls.Dock.Right);
                captionButtonsGrid.HorizontalAlignment = HorizontalAlignment.Right;
                captionButtonsGrid.Margin = Thickness.Parse("0");
                // Unlike the title and icon bindings, this one is two-way, so it links the caption
                // buttons' visibility and ClientDecorations in both directions.
                BindToTemplate(captionButtonsGrid, Visual.IsVisibleProperty, new TemplateBinding(MetroWindow.ClientDecorationsProperty)
                {
                    Mode = BindingMode.TwoWay
                });

                // The StyleInclude is pushed while its Source is converted with this context, then
                // popped. The styles collection receives the theme from
                // BaseDarkTheme.CreateMetroWindowControlsTheme, built with a new root service
                // provider.
                var captionStyles = new Styles();
                context.PushParent(captionStyles);
                var controlsTheme = new StyleInclude(context);
                context.PushParent(controlsTheme);
                controlsTheme.Source = (Uri)new AvaloniaUriTypeConverter().ConvertFrom(context, CultureInfo.InvariantCulture, "avares://AvalonStudio.Shell/Controls/MetroWindowControlsTheme.paml");
                context.PopParent();
                captionStyles.Add(BaseDarkTheme.CreateMetroWindowControlsTheme(Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.CreateRootServiceProviderV3(null)));
                context.PopParent();
                // These styles are attached to the caption-button grid, so they apply to that grid
                // and the buttons inside it.
                captionButtonsGrid.Styles.Add(captionStyles);

                var captionButtons = new StackPanel();
                captionButtons.BeginInit();
                captionButtonsGrid.Children.Add(captionButtons);
                context.PushParent(captionButtons);
                captionButtons.Orientation = Orientation.Horizontal;

                // The buttons stack left to right in call order, and each one's name is registered
                // in the context's name scope.
                AddCaptionButton(context, captionButtons, "minimiseButton");
                AddCaptionButton(context, captionButtons, "restoreButton");
                AddCaptionButton(context, captionButtons, "closeButton");

                // The pops run in the reverse order of the pushes; swapping them would end an
                // element other than the one being popped.
                EndChild(context, captionButtons);
                EndChild(context, captionButtonsGrid);
                EndChild(context, titleBar);

                // contentRow is never pushed, so its child is ended first and contentRow itself is
                // closed with EndInit alone.
                var contentRow = new Grid();
                contentRow.BeginInit();
                layoutGrid.Children.Add(contentRow);
                Grid.SetRow(contentRow, 1);

                var contentPresenter = new ContentPresenter();
                contentPresenter.BeginInit();
                contentRow.Children.Add(contentPresenter);
                // The content presenter is registered under PART_ContentPresenter, and its Content
                // follows the templated control's Content.
                RegisterName(context, contentPresenter, "PART_ContentPresenter");
                BindToTemplate(contentPresenter, ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                contentPresenter.Margin = Thickness.Parse("0");
                contentPresenter.EndInit();
                contentRow.EndInit();

                // Closing layoutGrid and contentHost leaves mainGrid on top of the stack, ready
                // for the grips that follow.
                EndChild(context, layoutGrid);
                EndChild(context, contentHost);

                // With no row or column set, this 10 by 4 grip lands at row 0, column 0 of
                // mainGrid.
                var grip = BeginGripGrid(context, mainGrid);
                grip.Width = 10d;
                grip.Height = 4d;
                EndChild(context, grip);

                // The top edge grip spans columns 1 and 2 of row 0.
                grip = BeginGripGrid(context, mainGrid);
                Grid.SetColumn(grip, 1);
                grip.Height = 4d;
                Grid.SetColumnSpan(grip, 2);
                grip.Cursor = Cursor.Parse("SizeNorthSouth");
                RegisterName(context, grip, "topHorizontalGrip");
                EndChild(context, grip);

                grip = BeginGripGrid(context, mainGrid);
                grip.Width = 10d;
                grip.Height = 4d;
                Grid.SetColumn(grip, 4);
                EndChild(context, grip);

                // This grip is placed in row 2, column 0, the bottom-left cell of mainGrid.
                grip = BeginGripGrid(context, mainGrid);
                grip.Width = 10d;
                grip.Height = 4d;
                Grid.SetRow(grip, 2);
                EndChild(context, grip);

                grip = BeginGripGrid(context, mainGrid);
                Grid.SetColumn(grip, 1);
                grip.Height = 4d;
                Grid.SetColumnSpan(grip, 2);
                Grid.SetRow(grip, 2);
                grip.Cursor = Cursor.Parse("SizeNorthSouth");
                RegisterName(context, grip, "bottomHorizontalGrip");
                EndChild(context, grip);

                grip = BeginGripGrid(context, mainGrid);
                grip.Width = 10d;
                grip.Height = 4d;
                Grid.SetColumn(grip, 4);
                Grid.SetRow(grip, 2);
                EndChild(context, grip);

                // From here on, the grips go into rootGrid's outer columns 0 and 2 instead of
                // mainGrid.
                EndChild(context, mainGrid);

                // The 4 by 10 top-left corner sits at row 0, column 0 of rootGrid.
                grip = BeginGripGrid(context, rootGrid);
                grip.Width = 4d;
                grip.Height = 10d;
                RegisterName(context, grip, "topLeftGrip");
                grip.Cursor = Cursor.Parse("TopLeftCorner");
                EndChild(context, grip);

                // Rows 1 and 2 with no height set let this grip stretch along the left edge.
                grip = BeginGripGrid(context, rootGrid);
                grip.Width = 4d;
                Grid.SetRow(grip, 1);
                Grid.SetRowSpan(grip, 2);
                grip.Cursor = Cursor.Parse("SizeWestEast");
                RegisterName(context, grip, "leftVerticalGrip");
                EndChild(context, grip);

                grip = BeginGripGrid(context, rootGrid);
                grip.Width = 4d;
                grip.Height = 10d;
                Grid.SetRow(grip, 4);
                RegisterName(context, grip, "bottomLeftGrip");
                grip.Cursor = Cursor.Parse("BottomLeftCorner");
                EndChild(context, grip);

                grip = BeginGripGrid(context, rootGrid);
                grip.Width = 4d;
                grip.Height = 10d;
                Grid.SetColumn(grip, 2);
                RegisterName(context, grip, "topRightGrip");
                grip.Cursor = Cursor.Parse("TopRightCorner");
                EndChild(context, grip);

                grip = BeginGripGrid(context, rootGrid);
                grip.Width = 4d;
                Grid.SetRow(grip, 1);
                Grid.SetRowSpan(grip, 2);
                Grid.SetColumn(grip, 2);
                grip.Cursor = Cursor.Parse("SizeWestEast");
                RegisterName(context, grip, "rightVerticalGrip");
                EndChild(context, grip);

                grip = BeginGripGrid(context, rootGrid);
                grip.Width = 4d;
                grip.Height = 10d;
                Grid.SetRow(grip, 4);
                Grid.SetColumn(grip, 2);
                RegisterName(context, grip, "bottomRightGrip");
                grip.Cursor = Cursor.Parse("BottomRightCorner");
                EndChild(context, grip);

                // The last three pops undo the first three pushes, so the parent stack ends at the
                // depth it had before Build.
                EndChild(context, rootGrid);
                EndChild(context, layerManager);
                EndChild(context, border);
                return border;
            }

            /// <summary>
            /// ProvideValue turns the TemplateBinding into a bindable value, which is bound with a
            /// null anchor.
            /// </summary>
            private static void BindToTemplate(AvaloniaObject target, AvaloniaProperty property, TemplateBinding binding)
            {
                target.Bind(property, binding.ProvideValue(), null);
            }

            /// <summary>
            /// Converts a brush string with BrushConverter under the invariant culture; every call
            /// in this file passes "Transparent".
            /// </summary>
            private static IBrush ParseBrush(XamlIlContext.Context<Styles> context, string value)
            {
                return (IBrush)new BrushConverter().ConvertFrom(context, CultureInfo.InvariantCulture, value);
            }

            /// <summary>
            /// The name is set on the element and registered in the shared name scope; Build uses
            /// 14 distinct names, so none is registered twice.
            /// </summary>
            private static void RegisterName(XamlIlContext.Context<Styles> context, StyledElement element, string name)
            {
                element.Name = name;
                context.AvaloniaNameScope.Register(name, element);
            }

            /// <summary>
            /// The pop comes before EndInit and does not check which element it removes, so callers
            /// must pass the element that is on top of the stack.
            /// </summary>
            private static void EndChild(XamlIlContext.Context<Styles> context, StyledElement element)
            {
                context.PopParent();
                element.EndInit();
            }

            /// <summary>
            /// Returns the grid still pushed and still in initialization; the caller sets its size,
            /// cell and cursor, then must close it with EndChild.
            /// </summary>
            private static Grid BeginGripGrid(XamlIlContext.Context<Styles> context, Panel parent)
            {
                var grid = new Grid();
                grid.BeginInit();
                parent.Children.Add(grid);
                context.PushParent(grid);
                grid.Background = ParseBrush(context, "Transparent");
                return grid;
            }

            /// <summary>
            /// Builds a complete named button with a transparent background and no border, with a
            /// balanced push and pop, so the stack is unchanged afterward.
            /// </summary>
            private static void AddCaptionButton(XamlIlContext.Context<Styles> context, Panel parent, string name)
            {
                var button = new Button();
                button.BeginInit();
                parent.Children.Add(button);
                context.PushParent(button);
                button.Background = ParseBrush(context, "Transparent");
                button.BorderThickness = Thickness.Parse("0");
                RegisterName(context, button, name);
                EndChild(context, button);
            }
        }
    }
}
