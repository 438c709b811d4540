using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BTCPayServer.Lightning;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Reads a BOLT11 invoice with the Lightning library's decoder, trying each Bitcoin network. The
/// signature is not checked here; elnevan checks it when it pays.
/// </summary>
public static class BarkBolt11
{
    /// <summary>
    /// The payment hash in lower-case hex, or null when the text is no BOLT11 invoice.
    /// </summary>
    public static string? TryExtractPaymentHash(string? bolt11)
        => TryDecode(bolt11, out var request, out _) ? request.PaymentHash!.ToString() : null;

    /// <summary>
    /// A 64-digit hex hash in lower case. A Lightning address row of the form "{index}-{hash}"
    /// gives its hash; anything else gives an empty string.
    /// </summary>
    public static string NormaliseHashOrEmpty(string? value)
    {
        var text = value?.Trim() ?? "";
        var hash = text[(text.LastIndexOf('-') + 1)..].ToLowerInvariant();
        return hash.Length == 64 && hash.All(char.IsAsciiHexDigit) ? hash : "";
    }

    /// <summary>
    /// Currency is the network prefix after "ln" ("bc", "tb", "tbs", "bcrt").
    /// </summary>
    internal static bool TryDecode(string? invoice, [NotNullWhen(true)] out BOLT11PaymentRequest? request, out string currency)
    {
        request = null;
        currency = "";
        if (invoice is null)
            return false;
        foreach (var network in BarkNetworks.GetCandidateNetworks())
        {
            try
            {
                request = BOLT11PaymentRequest.Parse(invoice, network);
                currency = BOLT11PaymentRequest.GetPrefix(network);
                return true;
            }
            catch (Exception ex) when (ex is FormatException or OverflowException)
            {
            }
        }
        return false;
    }
}
