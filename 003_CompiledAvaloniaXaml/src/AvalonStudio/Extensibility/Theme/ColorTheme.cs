using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;

namespace AvalonStudio.Extensibility.Theme
{
    /// <summary>
    /// The colour themes the settings can name. Loading one writes its accent brushes into the
    /// application's resources, where the shell's styles look them up.
    /// </summary>
    public class ColorTheme
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Themes = new Dictionary<string, Dictionary<string, string>>
        {
            ["Dark"] = new Dictionary<string, string>
            {
                ["ApplicationAccentBrushLow"] = "#66007ACC",
                ["ApplicationAccentForegroundBrush"] = "#FFFFFFFF",
                ["AvalonBorderBrush"] = "#FF007ACC",
            },
        };

        /// <summary>Loads the named theme; a name that is no theme loads Dark.</summary>
        public static void LoadTheme(string name)
        {
            var theme = name != null && Themes.TryGetValue(name, out var named) ? named : Themes["Dark"];
            foreach (var brush in theme)
                Application.Current.Resources[brush.Key] = SolidColorBrush.Parse(brush.Value);
        }
    }
}
