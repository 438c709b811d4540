/*
 * Loads the shell's root view from XAML, binds it to the shared ShellViewModel instance, gives
 * that instance the overlay panel, copies in its key bindings, applies the saved theme, and takes
 * focus once attached.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using System.Collections.Generic;
using AvalonStudio.Extensibility.Theme;
using AvalonStudio.GlobalSettings;
using Avalonia.VisualTree;

namespace AvalonStudio.Shell
{
    public class ShellView : UserControl
    {
        public ShellView()
        {
            this.InitializeComponent();

            DataContext = ShellViewModel.Instance;

            // FindControl can only see named parts after InitializeComponent has loaded the XAML,
            // so this must stay below it.
            ShellViewModel.Instance.Overlay = this.FindControl<Panel>("PART_ExtensibleOverlay");

            this.KeyBindings.AddRange(ShellViewModel.Instance.KeyBindings);

            ColorTheme.LoadTheme (Settings.GetSettings<GeneralSettings> ().Theme);
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);

            // Focusing only after attachment lets key events reach this view's key bindings.
            this.Focus();
        }
    }
}
