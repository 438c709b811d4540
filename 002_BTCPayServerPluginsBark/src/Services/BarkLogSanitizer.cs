using System.Text.RegularExpressions;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Shapes elnevan's error texts for the log: secrets are masked and the text is kept on one line.
/// </summary>
public static partial class BarkLogSanitizer
{
    private const string Redacted = "[redacted]";

    /// <summary>
    /// Masks extended private keys, the credentials of a URL, and the value after a secret's name,
    /// as in "password=..." or "mnemonic: ..." with the twelve to twenty-four words of a seed
    /// phrase. Everything else is kept.
    /// </summary>
    public static string RedactLogMessage(string message)
    {
        message = PrivateKey().Replace(message, Redacted);
        message = UrlCredentials().Replace(message, "://" + Redacted + "@");
        return NamedSecret().Replace(message, match => match.Groups[1].Value + Redacted);
    }

    /// <summary>
    /// Line breaks and runs of whitespace become one space. A longer text is cut to maxLength,
    /// its last character an ellipsis.
    /// </summary>
    public static string OneLine(string text, int maxLength)
    {
        var line = Whitespace().Replace(text, " ").Trim();
        return line.Length <= maxLength ? line : line[..(maxLength - 1)] + "…";
    }

    [GeneratedRegex(@"\b[xtuvyz]prv[1-9A-HJ-NP-Za-km-z]{100,}")]
    private static partial Regex PrivateKey();

    [GeneratedRegex(@"://[^/\s:@]+:[^/\s@]+@")]
    private static partial Regex UrlCredentials();

    [GeneratedRegex(@"((?:mnemonic|seed|password|passphrase|secret|preimage|token|authorization)\s*[:=]\s*(?:bearer\s+)?)(?:""[^""]*""|'[^']*'|\S+(?:\s+[a-z]+){11,23}|\S+)", RegexOptions.IgnoreCase)]
    private static partial Regex NamedSecret();

    [GeneratedRegex(@"\s+")]
    private static partial Regex Whitespace();
}
