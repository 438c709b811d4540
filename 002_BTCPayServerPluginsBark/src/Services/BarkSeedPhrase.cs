using System;
using System.Collections.Generic;
using System.Linq;
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// BIP-39 mnemonic utilities shared by the Bark setup wizards. The 12-word variant is the only length
/// accepted for restore.
/// </summary>
public static class BarkSeedPhrase
{
    public const int WordCount = 12;
    public const string InvalidMessage =
        "Invalid seed phrase. Check that all words are correct and in order.";

    public static IReadOnlyList<string> Words => Wordlist.English.GetWords();

    /// <summary>
    /// Validates a 12-word BIP-39 mnemonic and returns the canonical lower-cased phrase. Returns false
    /// for an unexpected word count, a missing word or a checksum failure.
    /// </summary>
    public static bool TryParse(IEnumerable<string>? words, out string mnemonic)
    {
        // Every failure path leaves the output as an empty string.
        mnemonic = string.Empty;
        if (words is null)
        {
            return false;
        }

        // Null entries become empty and are then rejected; trimming and lower-casing let pasted or
        // capitalised words pass.
        var list = words.Select(word => (word ?? string.Empty).Trim().ToLowerInvariant()).ToList();
        if (list.Count != WordCount || list.Any(string.IsNullOrEmpty))
        {
            return false;
        }

        try
        {
            // A FormatException raised while parsing is reported as an invalid phrase instead of
            // propagating.
            var parsed = new Mnemonic(string.Join(' ', list), Wordlist.English);
            if (!parsed.IsValidChecksum)
            {
                return false;
            }

            // The caller receives the form rebuilt by Mnemonic, not the raw input.
            mnemonic = parsed.ToString();
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
    }
}
