using System;
using System.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Layout;

namespace AvalonStudio.Shell.Controls
{
    /// <summary>
    /// Lays out the items of the toolbar it is given as its DataContext in one row.
    /// </summary>
    public class ToolBar : ItemsControl
    {
        public ToolBar()
        {
            ItemsPanel = new FuncTemplate<Panel>(() => new StackPanel { Orientation = Orientation.Horizontal, Spacing = 4 });
        }

        protected override Type StyleKeyOverride => typeof(ItemsControl);

        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);
            ItemsSource = DataContext as IEnumerable;
        }
    }
}
