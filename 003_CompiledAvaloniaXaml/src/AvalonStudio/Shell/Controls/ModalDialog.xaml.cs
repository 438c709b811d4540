/*
 * Builds a window from its companion XAML markup, loaded once during construction.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace AvalonStudio.Shell.Controls
{
    public class ModalDialog : MetroWindow
    {
        public ModalDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Populates this instance from the XAML associated with its type.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
