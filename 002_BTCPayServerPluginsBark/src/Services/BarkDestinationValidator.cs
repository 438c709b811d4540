/*
 * Guesses from prefixes alone whether a destination string looks like an on-chain Bitcoin address,
 * without any checksum or length validation.
 */
namespace BTCPayServer.Plugins.Bark.Services;

public static class BarkDestinationValidator
{
    public static bool IsLikelyOnchainAddress(string? destination)
    {
        var value = destination?.Trim();
        if (string.IsNullOrEmpty(value))
            return false;

        // A bitcoin: URI is reduced to its address part: the text after the scheme, cut at the
        // first '?', percent-decoded and checked recursively; e.g. "BITCOIN:bc1qxyz?amount=1"
        // checks "bc1qxyz".
        if (value.StartsWith("bitcoin:", System.StringComparison.OrdinalIgnoreCase))
        {
            var body = value.Substring("bitcoin:".Length);
            var queryIdx = body.IndexOf('?');
            if (queryIdx >= 0)
                body = body.Substring(0, queryIdx);

            return IsLikelyOnchainAddress(System.Uri.UnescapeDataString(body));
        }

        // Strings containing '@', Ark addresses and Lightning invoice prefixes are rejected before
        // the address-prefix test.
        var lower = value.ToLowerInvariant();
        if (lower.Contains('@')
            || lower.StartsWith("ark1")
            || lower.StartsWith("tark1")
            || lower.StartsWith("lnbc")
            || lower.StartsWith("lntb")
            || lower.StartsWith("lnbcrt"))
        {
            return false;
        }

        return lower.StartsWith("bc1")
            || lower.StartsWith("tb1")
            || lower.StartsWith("bcrt1")
            || lower[0] is '1' or '2' or '3' or 'm' or 'n';
    }
}
