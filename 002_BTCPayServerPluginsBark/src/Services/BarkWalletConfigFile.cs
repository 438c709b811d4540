using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The elnevan daemon's own config.toml in the store's data directory. Only the top-level
/// <c>ark</c> and <c>esplora</c> string keys are read or written; every other line is kept as it
/// is.
/// </summary>
public static class BarkWalletConfigFile
{
    private const string ArkKey = "ark";
    private const string EsploraKey = "esplora";

    /// <summary>
    /// A missing file, or a key that is absent, gives null for that endpoint.
    /// </summary>
    public static (string? Ark, string? Esplora) ReadEndpoints(string path)
    {
        if (!File.Exists(path))
            return (null, null);

        string? ark = null, esplora = null;
        foreach (var line in TopLevelLines(File.ReadAllLines(path)))
        {
            if (!TryRead(line, out var key, out var value))
                continue;
            if (key == ArkKey)
                ark = value;
            else if (key == EsploraKey)
                esplora = value;
        }
        return (ark, esplora);
    }

    /// <summary>
    /// Replaces the top-level esplora entry, or adds one ahead of the first table when the file
    /// has none. A missing file is created with that one entry.
    /// </summary>
    public static void SetEsploraServer(string path, string value)
    {
        var lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
        var entry = $"{EsploraKey} = {Quote(value)}";
        var tableStart = lines.FindIndex(IsTableHeader);
        var topLevelCount = tableStart < 0 ? lines.Count : tableStart;
        var index = lines.FindIndex(0, topLevelCount, line => TryRead(line, out var key, out _) && key == EsploraKey);
        if (index >= 0)
            lines[index] = entry;
        else
            lines.Insert(topLevelCount, entry);

        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
        File.WriteAllLines(path, lines);
    }

    private static IEnumerable<string> TopLevelLines(IEnumerable<string> lines)
        => lines.TakeWhile(line => !IsTableHeader(line));

    private static bool IsTableHeader(string line) => line.TrimStart().StartsWith('[');

    /// <summary>
    /// Reads <c>key = "value"</c> or <c>key = 'value'</c>. A basic string has its \" and \\ escapes
    /// undone; a trailing comment after the value is ignored.
    /// </summary>
    private static bool TryRead(string line, out string key, out string? value)
    {
        key = string.Empty;
        value = null;
        var equals = line.IndexOf('=');
        if (equals <= 0 || line.TrimStart().StartsWith('#'))
            return false;

        key = line[..equals].Trim().Trim('"');
        var raw = line[(equals + 1)..].Trim();
        if (raw.StartsWith('\''))
        {
            var end = raw.IndexOf('\'', 1);
            value = end < 0 ? raw[1..] : raw[1..end];
            return true;
        }
        if (!raw.StartsWith('"'))
        {
            var comment = raw.IndexOf('#');
            value = (comment < 0 ? raw : raw[..comment]).Trim();
            return true;
        }

        var text = new StringBuilder();
        for (var i = 1; i < raw.Length && raw[i] != '"'; i++)
        {
            if (raw[i] == '\\' && i + 1 < raw.Length)
                i++;
            text.Append(raw[i]);
        }
        value = text.ToString();
        return true;
    }

    private static string Quote(string value)
        => "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
}
