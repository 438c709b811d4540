using System;
using System.Diagnostics.CodeAnalysis;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// What a send needs to know of a Lightning invoice before it is paid.
/// </summary>
public sealed record BarkLightningInvoiceInfo(long? AmountSat, DateTimeOffset ExpiresAt)
{
    public bool IsExpired(DateTimeOffset now) => now >= ExpiresAt;
}

public static class BarkLightningInvoiceParser
{
    /// <summary>
    /// Decodes a BOLT11 invoice and checks that it is for the configured network; with no known
    /// network every Bitcoin network passes. An amount with a part-satoshi is rounded up, so the
    /// send covers it. Offers are passed on as they are: elnevan reads them when it pays.
    /// </summary>
    public static bool TryParse(
        string invoice,
        string? network,
        [NotNullWhen(true)] out BarkLightningInvoiceInfo? info,
        [NotNullWhen(false)] out string? error)
    {
        info = null;
        error = null;
        if (invoice.Trim().StartsWith("lno", StringComparison.OrdinalIgnoreCase))
        {
            info = new BarkLightningInvoiceInfo(null, DateTimeOffset.MaxValue);
            return true;
        }
        if (!BarkBolt11.TryDecode(invoice, out var request, out var currency))
        {
            error = "Lightning invoice is not valid";
            return false;
        }
        if (!IsForNetwork(currency, network))
        {
            error = "Lightning invoice is for another network";
            return false;
        }

        info = new BarkLightningInvoiceInfo(
            request.MinimumAmount is { } amount ? (amount.MilliSatoshi + 999) / 1000 : null,
            request.ExpiryDate);
        return true;
    }

    /// <summary>
    /// The network names are ElnevanConfiguration's. Signet invoices carry "tbs" or "tb".
    /// </summary>
    private static bool IsForNetwork(string currency, string? network) => network?.ToLowerInvariant() switch
    {
        "mainnet" or "bitcoin" => currency == "bc",
        "testnet" => currency == "tb",
        "signet" or "mutinynet" => currency is "tbs" or "tb",
        "regtest" => currency == "bcrt",
        _ => currency is "bc" or "tb" or "tbs" or "bcrt"
    };
}
