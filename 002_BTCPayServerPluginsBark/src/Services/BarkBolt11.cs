using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using NBitcoin.DataEncoders;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Reads a BOLT11 invoice from its bech32 words: the currency and amount of the human-readable
/// part, the timestamp, and the payment hash and expiry fields. The signature is not checked here;
/// elnevan checks it when it pays.
/// </summary>
public static class BarkBolt11
{
    // A 35-bit timestamp opens the data and a 520-bit signature closes it, in 5-bit words.
    private const int TimestampWords = 7;
    private const int SignatureWords = 104;
    // BOLT11's default when the invoice has no expiry field.
    private const long DefaultExpirySeconds = 3600;

    /// <summary>
    /// Currency is the network prefix after "ln" ("bc", "tb", "tbs", "bcrt"). AmountMsat is null for
    /// an invoice that lets the payer choose.
    /// </summary>
    internal sealed record Fields(string Currency, long? AmountMsat, DateTimeOffset Timestamp, long ExpirySeconds, string PaymentHash);

    /// <summary>
    /// The payment hash in lower-case hex, or null when the text is no BOLT11 invoice.
    /// </summary>
    public static string? TryExtractPaymentHash(string? bolt11)
        => TryDecode(bolt11, out var fields) ? fields.PaymentHash : null;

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

    internal static bool TryDecode(string? invoice, [NotNullWhen(true)] out Fields? fields)
    {
        fields = null;
        var text = invoice?.Trim().ToLowerInvariant() ?? "";
        if (text.StartsWith("lightning:", StringComparison.Ordinal))
            text = text["lightning:".Length..];
        // The human-readable part ends at the last '1'; "ln" and at least two currency letters lead it.
        var separator = text.LastIndexOf('1');
        if (!text.StartsWith("ln", StringComparison.Ordinal) || separator < 4)
            return false;
        var hrp = text[2..separator];
        var currency = new string(hrp.TakeWhile(char.IsAsciiLetterLower).ToArray());
        if (!TryParseAmount(hrp[currency.Length..], out var amountMsat))
            return false;

        byte[] words;
        try
        {
            var encoder = Bech32Encoder.ExtractEncoderFromString(text);
            // Invoices are longer than the 90 characters bech32 addresses are held to.
            encoder.StrictLength = false;
            words = encoder.DecodeDataRaw(text, out var encoding);
            if (encoding != Bech32EncodingType.BECH32)
                return false;
        }
        catch (Exception ex) when (ex is FormatException or ArgumentException)
        {
            return false;
        }
        if (words.Length < TimestampWords + SignatureWords)
            return false;

        var expirySeconds = DefaultExpirySeconds;
        string? paymentHash = null;
        var end = words.Length - SignatureWords;
        // Each tagged field is a type word, a two-word length and that many data words.
        for (var i = TimestampWords; i < end;)
        {
            if (i + 3 > end)
                return false;
            var tag = words[i];
            var length = (int)ReadNumber(words, i + 1, 2);
            var start = i + 3;
            if (start + length > end)
                return false;
            // A payment hash of another length is skipped, and the first proper one wins.
            if (tag == 1 && length == 52 && paymentHash is null)
                paymentHash = Convert.ToHexStringLower(ToBytes(words, start, length));
            else if (tag == 6)
                expirySeconds = ReadNumber(words, start, length);
            i = start + length;
        }
        if (paymentHash is null)
            return false;

        fields = new Fields(currency, amountMsat,
            DateTimeOffset.FromUnixTimeSeconds(ReadNumber(words, 0, TimestampWords)), expirySeconds, paymentHash);
        return true;
    }

    /// <summary>
    /// "2500u" is 2500 micro-bitcoin, 250,000,000 msat; an empty amount is no amount. A pico
    /// amount must be a whole number of millisatoshis.
    /// </summary>
    private static bool TryParseAmount(string amount, out long? amountMsat)
    {
        amountMsat = null;
        if (amount.Length == 0)
            return true;
        var multiplier = amount[^1];
        var digits = char.IsAsciiDigit(multiplier) ? amount : amount[..^1];
        if (digits.Length == 0 || !digits.All(char.IsAsciiDigit) ||
            !decimal.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out var value))
            return false;
        decimal? msat = multiplier switch
        {
            'm' => value * 100_000_000m,
            'u' => value * 100_000m,
            'n' => value * 100m,
            'p' => value / 10m,
            _ when char.IsAsciiDigit(multiplier) => value * 100_000_000_000m,
            _ => null
        };
        if (msat is not { } whole || whole != decimal.Truncate(whole) || whole <= 0 || whole > long.MaxValue)
            return false;
        amountMsat = (long)whole;
        return true;
    }

    private static long ReadNumber(byte[] words, int start, int count)
    {
        long n = 0;
        for (var i = start; i < start + count; i++)
            n = (n << 5) | words[i];
        return n;
    }

    // Regroups 5-bit words into bytes; the padding bits left over at the end are dropped.
    private static byte[] ToBytes(byte[] words, int start, int count)
    {
        var bytes = new byte[count * 5 / 8];
        int acc = 0, bits = 0, next = 0;
        for (var i = start; i < start + count; i++)
        {
            acc = (acc << 5) | words[i];
            bits += 5;
            if (bits < 8)
                continue;
            bits -= 8;
            bytes[next++] = (byte)(acc >> bits);
            acc &= (1 << bits) - 1;
        }
        return bytes;
    }
}
