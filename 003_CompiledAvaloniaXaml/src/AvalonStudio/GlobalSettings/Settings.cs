using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AvalonStudio.GlobalSettings
{
    /// <summary>
    /// Reads the settings file, settings.json in the AvalonStudio.Shell folder of the user's
    /// configuration folder; each settings class is an entry under its type name. A missing file or
    /// entry gives the class's defaults.
    /// </summary>
    public static class Settings
    {
        public static T GetSettings<T>() where T : new()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AvalonStudio.Shell", "settings.json");
            var entry = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path))?[typeof(T).Name] : null;
            return entry == null ? new T() : entry.Deserialize<T>();
        }
    }
}
