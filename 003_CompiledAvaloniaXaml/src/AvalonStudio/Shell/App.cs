/*
 * Avalonia calls Initialize first and OnFrameworkInitializationCompleted after it. Initialize
 * picks the dark variant and stacks the style collections. The second step sets the shared
 * ShellViewModel.Instance before any window is built, then gives a shell window to the desktop
 * lifetime.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Themes.Simple;
using AvalonStudio.Shell.Controls;
using CompiledAvaloniaXaml;
using Dock.Avalonia.Themes.Fluent;

namespace AvalonStudio.Shell
{
    /// <summary>
    /// Applies the base control themes and the BaseDark styles and resources, and opens the shell
    /// window with ShellView inside.
    /// </summary>
    public class App : Application
    {
        public override void Initialize()
        {
            RequestedThemeVariant = ThemeVariant.Dark;
            // Later entries in Styles win over earlier ones at equal specificity, so the BaseDark
            // collections added below can override the Simple and Dock themes.
            Styles.Add(new SimpleTheme());
            Styles.Add(new DockFluentTheme());
            // One root service provider, with no parent, is shared by all four BaseDark builders.
            var serviceProvider = XamlIlRuntimeHelpers.CreateRootServiceProviderV3(null);
            Styles.Add(BaseDarkTheme.CreateResources(serviceProvider));
            Styles.Add(BaseDarkTheme.CreateDarkAccentTheme(serviceProvider));
            Styles.Add(BaseDarkTheme.CreateGlobalStyles(serviceProvider));
            Styles.Add(BaseDarkTheme.CreateMetroWindowStyles(serviceProvider));
        }

        public override void OnFrameworkInitializationCompleted()
        {
            ShellViewModel.Instance = new ShellViewModel();
            // Only a classic desktop lifetime gets a main window; under any other lifetime no
            // window is created here.
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                desktop.MainWindow = CreateShellWindow();
            base.OnFrameworkInitializationCompleted();
        }

        /// <summary>The main window: the MetroWindow chrome around ShellView.</summary>
        public static MetroWindow CreateShellWindow()
        {
            var window = new MetroWindow
            {
                Title = "Shell",
                Icon = new WindowIcon(AssetLoader.Open(new Uri("avares://AvalonStudio.Shell/Assets/logo-256.png"))),
                Width = 1024,
                Height = 700,
                Content = new ShellView(),
            };
            // The ! indexer binds Foreground to ThemeForegroundBrush as a dynamic resource, so the
            // window follows later changes of that resource.
            window[!TemplatedControl.ForegroundProperty] = new DynamicResourceExtension("ThemeForegroundBrush");
            return window;
        }
    }
}
