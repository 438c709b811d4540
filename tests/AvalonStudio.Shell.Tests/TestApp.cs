using System;
using System.IO;
using Avalonia;
using Avalonia.Headless;
using AvalonStudio.Shell;

[assembly: AvaloniaTestApplication(typeof(AvalonStudio.Shell.Tests.TestApp))]

namespace AvalonStudio.Shell.Tests
{
    public static class TestApp
    {
        /// <summary>The shell's own App, drawn by Skia, with its settings in a folder of its own.</summary>
        public static AppBuilder BuildAvaloniaApp()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigFolder);
            return AppBuilder.Configure<App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
        }

        public static readonly string ConfigFolder = Path.Combine(Path.GetTempPath(), "shell-tests-" + Environment.ProcessId);
    }
}
