/*
 * Turns an entered payment destination, an optional amount and a payment source into a
 * BarkResolvedSendDestination that says where to pay, from which source, what kind of target it is
 * and whether it failed validation. Resolve trims the input and hands bitcoin: payment links to
 * ResolveBitcoinUri, which splits path from query and picks the ark, lightning or address target;
 * other text is classified by prefix or shape. Lightning targets pass through
 * ResolveLightningInvoice for parsing, expiry and amount agreement. Failures are not thrown but
 * come back with ValidationError and ValidationField set, so callers must check those fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BTCPayServer.Plugins.Bark.Services;

public static class BarkSendDestinationResolver
{
    private const long SatsPerBtc = 100_000_000;

    /// <summary>
    /// Order matters: Ark prefixes come before Lightning invoices and offers, those before
    /// Lightning addresses, and on-chain addresses last. With the Ark source, unrecognised text
    /// still comes back as an Unknown-kind Ark send that needs a positive amount.
    /// </summary>
    public static BarkResolvedSendDestination Resolve(
        string destination,
        long? amountSat,
        string requestedSource,
        string? configuredNetwork = null,
        DateTimeOffset? now = null)
    {
        var original = (destination ?? string.Empty).Trim();
        if (string.IsNullOrEmpty(original))
            return Invalid(original, amountSat, BarkSendDestinationKind.Unknown, "Destination is required", "Destination");

        // Unknown or blank sources become Ark here; RequireValidSource reports an invalid raw
        // value, but only on on-chain paths.
        var source = NormalizeSource(requestedSource);

        if (original.StartsWith("bitcoin:", StringComparison.OrdinalIgnoreCase))
            return ResolveBitcoinUri(original, amountSat, source, requestedSource, configuredNetwork, now);

        // DetectKind still reports what the rejected text looked like, e.g. Lightning for an lnbc
        // invoice.
        if (source == BarkSendSource.Onchain && !BarkDestinationValidator.IsLikelyOnchainAddress(original))
            return Invalid(original, amountSat, DetectKind(original), "This must be an on-chain address.", "Destination");

        // Ark and Lightning address sends always use the Ark source and take the entered amount as
        // it is, which must be positive.
        if (IsLikelyArkAddress(original))
            return RequireAmount(new BarkResolvedSendDestination(
                original,
                original,
                BarkSendSource.Ark,
                amountSat,
                BarkSendDestinationKind.Ark,
                RequiresAmount: true,
                SupportsInsufficientBalanceReceipt: false));

        if (IsLikelyLightningInvoiceOrOffer(original))
            return ResolveLightningInvoice(original, original, amountSat, configuredNetwork, now);

        if (IsLikelyLightningAddress(original))
            return RequireAmount(new BarkResolvedSendDestination(
                original,
                original,
                BarkSendSource.Ark,
                amountSat,
                BarkSendDestinationKind.LightningAddress,
                RequiresAmount: true,
                SupportsInsufficientBalanceReceipt: false));

        // Only on-chain sends keep the requested source and allow an insufficient-balance receipt.
        // RequireValidSource runs last, so its error replaces an amount error.
        if (BarkDestinationValidator.IsLikelyOnchainAddress(original))
            return RequireValidSource(RequireAmount(new BarkResolvedSendDestination(
                original,
                original,
                source,
                amountSat,
                BarkSendDestinationKind.Onchain,
                RequiresAmount: true,
                SupportsInsufficientBalanceReceipt: true)), requestedSource);

        return RequireAmount(new BarkResolvedSendDestination(
            original,
            original,
            BarkSendSource.Ark,
            amountSat,
            BarkSendDestinationKind.Unknown,
            RequiresAmount: true,
            SupportsInsufficientBalanceReceipt: false));
    }

    private static BarkResolvedSendDestination ResolveBitcoinUri(
        string original,
        long? explicitAmountSat,
        string source,
        string requestedSource,
        string? configuredNetwork,
        DateTimeOffset? now)
    {
        // Drops the eight characters of bitcoin:, which Resolve matched case-insensitively.
        var withoutScheme = original[8..];
        var queryIndex = withoutScheme.IndexOf('?');
        var path = queryIndex >= 0 ? withoutScheme[..queryIndex] : withoutScheme;
        var query = ParseQuery(queryIndex >= 0 ? withoutScheme[(queryIndex + 1)..] : string.Empty);
        // A link amount of 0.0001 BTC becomes 10000 sats; a different positive entered amount
        // rejects the link before any target is chosen.
        if (!TryResolveAmount(explicitAmountSat, query.GetValueOrDefault("amount"), out var amountSat, out var amountError))
            return Invalid(original, explicitAmountSat, BarkSendDestinationKind.Unknown, amountError, "AmountSat");

        var bitcoinAddress = Uri.UnescapeDataString(path);
        // With the onchain source only the address path counts; otherwise ark beats lightning,
        // which beats the address path.
        if (source == BarkSendSource.Onchain)
        {
            if (!string.IsNullOrWhiteSpace(bitcoinAddress) && BarkDestinationValidator.IsLikelyOnchainAddress(bitcoinAddress))
                return RequireValidSource(RequireAmount(new BarkResolvedSendDestination(
                    original,
                    bitcoinAddress,
                    source,
                    amountSat,
                    BarkSendDestinationKind.Onchain,
                    RequiresAmount: true,
                    SupportsInsufficientBalanceReceipt: true)), requestedSource);
            return Invalid(original, amountSat, BarkSendDestinationKind.Unknown, "This must be an on-chain address.", "Destination");
        }

        var ark = query.GetValueOrDefault("ark");
        if (!string.IsNullOrWhiteSpace(ark))
            return RequireAmount(new BarkResolvedSendDestination(
                original,
                ark,
                BarkSendSource.Ark,
                amountSat,
                BarkSendDestinationKind.Ark,
                RequiresAmount: true,
                SupportsInsufficientBalanceReceipt: false));

        var lightning = query.GetValueOrDefault("lightning");
        if (!string.IsNullOrWhiteSpace(lightning))
            return ResolveLightningInvoice(original, lightning, amountSat, configuredNetwork, now);

        // The address path is used as given, with the requested source kept.
        if (!string.IsNullOrWhiteSpace(bitcoinAddress))
            return RequireValidSource(RequireAmount(new BarkResolvedSendDestination(
                original,
                bitcoinAddress,
                source,
                amountSat,
                BarkSendDestinationKind.Onchain,
                RequiresAmount: true,
                SupportsInsufficientBalanceReceipt: true)), requestedSource);

        return Invalid(original, amountSat, BarkSendDestinationKind.Unknown, "Payment link does not contain an Ark, Lightning, or on-chain destination", "Destination");
    }

    private static BarkResolvedSendDestination ResolveLightningInvoice(
        string original,
        string invoice,
        long? amountSat,
        string? configuredNetwork,
        DateTimeOffset? now)
    {
        if (!BarkLightningInvoiceParser.TryParse(invoice, configuredNetwork, out var info, out var error))
            return Invalid(original, amountSat, BarkSendDestinationKind.Lightning, error, "Destination");
        if (info!.IsExpired(now ?? DateTimeOffset.UtcNow))
            return Invalid(original, amountSat, BarkSendDestinationKind.Lightning, "Lightning invoice has expired", "Destination");

        // An invoice amount wins: a 25000-sat invoice with nothing or 0 entered resolves to 25000,
        // while 20000 entered is an error. For a payment link amountSat may already be the link's
        // amount. Amountless invoices keep the entered amount, which RequireAmount then requires
        // to be positive.
        if (info.AmountSat is { } invoiceAmount)
        {
            if (amountSat is > 0 && amountSat != invoiceAmount)
            {
                return Invalid(
                    original,
                    amountSat,
                    BarkSendDestinationKind.Lightning,
                    original.StartsWith("bitcoin:", StringComparison.OrdinalIgnoreCase)
                        ? "BIP-321 amount does not match the Lightning invoice amount"
                        : "Amount does not match the Lightning invoice.",
                    "AmountSat");
            }
            amountSat = invoiceAmount;
        }

        return RequireAmount(new BarkResolvedSendDestination(
            original,
            invoice,
            BarkSendSource.Ark,
            amountSat,
            BarkSendDestinationKind.Lightning,
            RequiresAmount: true,
            SupportsInsufficientBalanceReceipt: false));
    }

    /// <summary>
    /// Checks the raw requested source: blank passes, but a non-blank unknown value flags the
    /// result even though Resolve already fell back to Ark.
    /// </summary>
    private static BarkResolvedSendDestination RequireValidSource(
        BarkResolvedSendDestination resolved,
        string requestedSource)
        => string.IsNullOrWhiteSpace(requestedSource) || BarkSendSource.IsValid(requestedSource.Trim().ToLowerInvariant())
            ? resolved
            : resolved with
            {
                ValidationError = "Payment source is invalid",
                ValidationField = "SendSource"
            };

    /// <summary>
    /// Null, zero and negative amounts all fail when an amount is required.
    /// </summary>
    private static BarkResolvedSendDestination RequireAmount(BarkResolvedSendDestination resolved)
        => !resolved.RequiresAmount || resolved.AmountSat is > 0
            ? resolved
            : resolved with
            {
                ValidationError = "Amount must be greater than 0",
                ValidationField = "AmountSat"
            };

    /// <summary>
    /// Error results report the Ark source and the untouched input as destination, so
    /// ValidationError must be checked before sending.
    /// </summary>
    private static BarkResolvedSendDestination Invalid(
        string original,
        long? amountSat,
        BarkSendDestinationKind kind,
        string error,
        string field)
        => new(
            original,
            original,
            BarkSendSource.Ark,
            amountSat,
            kind,
            RequiresAmount: true,
            SupportsInsufficientBalanceReceipt: false,
            ValidationError: error,
            ValidationField: field);

    /// <summary>
    /// Mirrors Resolve's order so the reported kind matches what Resolve would have chosen.
    /// </summary>
    private static BarkSendDestinationKind DetectKind(string destination)
    {
        if (IsLikelyArkAddress(destination))
            return BarkSendDestinationKind.Ark;
        if (IsLikelyLightningInvoiceOrOffer(destination))
            return BarkSendDestinationKind.Lightning;
        if (IsLikelyLightningAddress(destination))
            return BarkSendDestinationKind.LightningAddress;
        return BarkDestinationValidator.IsLikelyOnchainAddress(destination)
            ? BarkSendDestinationKind.Onchain
            : BarkSendDestinationKind.Unknown;
    }

    private static string NormalizeSource(string? source)
    {
        var normalized = source?.Trim().ToLowerInvariant();
        return BarkSendSource.IsValid(normalized) ? normalized : BarkSendSource.Ark;
    }

    private static bool IsLikelyArkAddress(string destination)
    {
        var lower = destination.ToLowerInvariant();
        return lower.StartsWith("ark1") || lower.StartsWith("tark1");
    }

    private static bool IsLikelyLightningInvoiceOrOffer(string destination)
    {
        var lower = destination.ToLowerInvariant();
        return lower.StartsWith("lnbc") || lower.StartsWith("lntb") || lower.StartsWith("lnbcrt") || lower.StartsWith("lno");
    }

    private static bool IsLikelyLightningAddress(string destination)
        => destination.Contains('@') && !destination.Contains("@@");

    /// <summary>
    /// A blank link amount keeps the entered one, a parsed link amount replaces a null or
    /// non-positive entry, and a conflicting positive entry is an error. On failure amountSat
    /// echoes the entered amount.
    /// </summary>
    private static bool TryResolveAmount(
        long? explicitAmountSat,
        string? uriAmount,
        out long? amountSat,
        out string error)
    {
        amountSat = explicitAmountSat;
        error = string.Empty;
        if (string.IsNullOrWhiteSpace(uriAmount))
            return true;
        if (!TryParseBtcAmountToSats(uriAmount, out var uriSats))
        {
            amountSat = explicitAmountSat;
            error = "Payment link amount is invalid";
            return false;
        }
        if (explicitAmountSat is > 0 && explicitAmountSat != uriSats)
        {
            amountSat = explicitAmountSat;
            error = "Payment link amount does not match the entered amount";
            return false;
        }
        amountSat = uriSats;
        return true;
    }

    /// <summary>
    /// Accepts digits with an optional decimal point in invariant culture; signs, exponents, spaces
    /// and commas fail. 0.00012345 gives 12345, while 0.000000001 gives 0.1 sats, which is not
    /// whole, so it fails.
    /// </summary>
    private static bool TryParseBtcAmountToSats(string amount, out long amountSat)
    {
        amountSat = 0;
        if (!decimal.TryParse(amount, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var btc) || btc <= 0)
            return false;
        // Bounds the value before multiplying so the cast to long can't overflow.
        if (btc > (decimal)long.MaxValue / SatsPerBtc)
            return false;
        var satoshis = btc * SatsPerBtc;
        if (decimal.Truncate(satoshis) != satoshis || satoshis > long.MaxValue)
            return false;
        amountSat = (long)satoshis;
        return amountSat > 0;
    }

    /// <summary>
    /// Keys match case-insensitively and a repeated key keeps its last value; a key without = gets
    /// an empty value. Plus becomes a space in values only, before percent-decoding, so %2B stays a
    /// literal plus.
    /// </summary>
    private static Dictionary<string, string> ParseQuery(string query)
    {
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (string.IsNullOrEmpty(query))
            return values;
        foreach (var pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var separator = pair.IndexOf('=');
            var key = separator >= 0 ? pair[..separator] : pair;
            if (string.IsNullOrWhiteSpace(key))
                continue;
            var value = separator >= 0 ? pair[(separator + 1)..] : string.Empty;
            values[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value.Replace("+", "%20"));
        }
        return values;
    }
}

/// <summary>
/// IsValid matches exactly and case-sensitively, so callers trim and lower-case first.
/// </summary>
public static class BarkSendSource
{
    public const string Ark = "ark";
    public const string Onchain = "onchain";

    public static bool IsValid(string? source) => source is Ark or Onchain;
}
