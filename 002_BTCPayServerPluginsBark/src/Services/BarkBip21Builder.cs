using System;
using System.Collections.Generic;
using System.Globalization;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Builds one BIP-21 payment link for every rail a receive offers: the on-chain address as the
/// path, then the amount in BTC, the Ark address under "ark" and a BOLT11 invoice under
/// "lightning". Blank values are left out, and each With call replaces its earlier value.
/// </summary>
public sealed class BarkBip21Builder
{
    private string? _onchainAddress;
    private string? _arkAddress;
    private string? _lightning;
    private decimal? _amountBtc;

    private BarkBip21Builder()
    {
    }

    public static BarkBip21Builder Create() => new();

    public BarkBip21Builder WithOnchainAddress(string? address)
    {
        _onchainAddress = NullIfBlank(address);
        return this;
    }

    public BarkBip21Builder WithArkAddress(string? address)
    {
        _arkAddress = NullIfBlank(address);
        return this;
    }

    /// <summary>
    /// A null, zero or negative amount leaves the amount out, so the payer chooses it.
    /// </summary>
    public BarkBip21Builder WithAmount(decimal? btc)
    {
        _amountBtc = btc is > 0 ? btc : null;
        return this;
    }

    public BarkBip21Builder WithLightning(string? bolt11)
    {
        _lightning = NullIfBlank(bolt11);
        return this;
    }

    /// <summary>
    /// Null when no destination was given. Without an on-chain address the path stays empty, as
    /// in "bitcoin:?ark=...".
    /// </summary>
    public string? TryBuild()
    {
        if (_onchainAddress is null && _arkAddress is null && _lightning is null)
            return null;
        var parameters = new List<string>();
        // At most eight decimals, the satoshi: 0.0015 stays "0.0015".
        if (_amountBtc is { } amount)
            parameters.Add("amount=" + decimal.Round(amount, 8).ToString("0.########", CultureInfo.InvariantCulture));
        if (_arkAddress is not null)
            parameters.Add("ark=" + Uri.EscapeDataString(_arkAddress));
        if (_lightning is not null)
            parameters.Add("lightning=" + Uri.EscapeDataString(_lightning));
        return "bitcoin:" + (_onchainAddress is null ? "" : Uri.EscapeDataString(_onchainAddress)) +
            (parameters.Count > 0 ? "?" + string.Join('&', parameters) : "");
    }

    public string Build()
        => TryBuild() ?? throw new InvalidOperationException("A payment link needs an on-chain, Ark or Lightning destination.");

    private static string? NullIfBlank(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
