// Part of the elnevan stand-in (see Program.cs): the encodings the daemon emits and reads.
// Ark addresses (bech32m, "ark"/"tark"), BOLT11 invoices signed with the wallet's node key and
// Bitcoin signed messages, all on NBitcoin's bech32 and secp256k1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NBitcoin;
using NBitcoin.Crypto;
using NBitcoin.DataEncoders;

namespace ElnevanStandIn;

/// <summary>
/// Builds and reads the daemon's text formats on NBitcoin's bech32 and secp256k1: Ark addresses
/// made of a zero version byte and two compressed keys, BOLT11 invoices signed with a node key, and
/// base64 Bitcoin signed messages; ChainOf and InvoicePrefix treat an unknown network name as
/// regtest instead of failing.
/// </summary>
static class Codec
{
    public static Network ChainOf(string network) => network switch
    {
        "mainnet" or "bitcoin" => Network.Main,
        "testnet" => Network.TestNet,
        "signet" => Bitcoin.Instance.Signet,
        "mutinynet" => Bitcoin.Instance.Mutinynet,
        _ => Network.RegTest
    };

    static string ArkHrp(string network) => network is "mainnet" or "bitcoin" ? "ark" : "tark";

    static string InvoicePrefix(string network) => network switch
    {
        "mainnet" or "bitcoin" => "lnbc",
        "testnet" => "lntb",
        "signet" or "mutinynet" => "lntbs",
        _ => "lnbcrt"
    };

    public static byte[] ToFiveBits(byte[] data) => ConvertBits(data, 8, 5, true);

    static byte[] ConvertBits(IEnumerable<byte> data, int from, int to, bool pad)
    {
        var acc = 0;
        var bits = 0;
        var result = new List<byte>();
        var max = (1 << to) - 1;
        foreach (var value in data)
        {
            acc = (acc << from) | value;
            bits += from;
            while (bits >= to)
            {
                bits -= to;
                result.Add((byte)((acc >> bits) & max));
            }
        }
        if (pad && bits > 0)
            result.Add((byte)((acc << (to - bits)) & max));
        return result.ToArray();
    }

    static Bech32Encoder Encoder(string hrp)
    {
        var encoder = Encoders.Bech32(hrp);
        encoder.StrictLength = false;
        return encoder;
    }

    static (string Hrp, byte[] Words, Bech32EncodingType Type) DecodeBech32(string text)
    {
        var encoder = Bech32Encoder.ExtractEncoderFromString(text.ToLowerInvariant());
        encoder.StrictLength = false;
        var words = encoder.DecodeDataRaw(text.ToLowerInvariant(), out var type);
        return (Encoding.ASCII.GetString(encoder.HumanReadablePart), words, type);
    }

    // An Ark address holds a version byte, the server's key and the owner's key.
    public static string ArkAddress(string network, PubKey server, PubKey user)
    {
        var data = new byte[] { 0 }.Concat(server.ToBytes()).Concat(user.ToBytes()).ToArray();
        return Encoder(ArkHrp(network)).EncodeRaw(ToFiveBits(data), Bech32EncodingType.BECH32M);
    }

    public static bool TryParseArkAddress(string network, string address, out PubKey? user)
    {
        user = null;
        try
        {
            var (hrp, words, type) = DecodeBech32(address);
            var data = ConvertBits(words, 5, 8, false);
            if (hrp != ArkHrp(network) || type != Bech32EncodingType.BECH32M || data.Length != 67 || data[0] != 0)
                return false;
            user = new PubKey(data.Skip(34).ToArray());
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    public sealed record Invoice(string Text, string PaymentHash, long? AmountSat, DateTimeOffset CreatedAt, long ExpirySecs, string Description, PubKey Payee);

    public static string CreateInvoice(string network, Key nodeKey, long amountSat, byte[] paymentHash, byte[] paymentSecret, string description, long expirySecs, int minFinalCltv, DateTimeOffset createdAt)
    {
        var msat = amountSat * 1000;
        var amount = msat % 100_000_000 == 0 ? $"{msat / 100_000_000}m"
            : msat % 100_000 == 0 ? $"{msat / 100_000}u"
            : $"{msat / 100}n";
        var hrp = InvoicePrefix(network) + amount;
        var words = new List<byte>();
        words.AddRange(IntWords(createdAt.ToUnixTimeSeconds(), 7));
        AddTag(words, 1, ToFiveBits(paymentHash));
        AddTag(words, 16, ToFiveBits(paymentSecret));
        AddTag(words, 13, ToFiveBits(Encoding.UTF8.GetBytes(description)));
        AddTag(words, 6, IntWords(expirySecs, 0));
        AddTag(words, 24, IntWords(minFinalCltv, 0));
        // Features: var_onion_optin (bit 8) and payment_secret (bit 14), both required.
        AddTag(words, 5, new byte[] { 16, 8, 0 });
        var signature = nodeKey.SignCompact(SigningHash(hrp, words), true);
        words.AddRange(ToFiveBits(signature.Signature.Append((byte)signature.RecoveryId).ToArray()));
        return Encoder(hrp).EncodeRaw(words.ToArray(), Bech32EncodingType.BECH32);
    }

    static uint256 SigningHash(string hrp, List<byte> words)
        => new uint256(Hashes.SHA256(Encoding.ASCII.GetBytes(hrp).Concat(ConvertBits(words, 5, 8, true)).ToArray()));

    static void AddTag(List<byte> words, int tag, byte[] data)
    {
        words.Add((byte)tag);
        words.Add((byte)(data.Length >> 5));
        words.Add((byte)(data.Length & 31));
        words.AddRange(data);
    }

    static byte[] IntWords(long value, int length)
    {
        var words = new List<byte>();
        for (; value > 0 || words.Count < length; value >>= 5)
            words.Insert(0, (byte)(value & 31));
        return words.ToArray();
    }

    static long WordsToLong(IEnumerable<byte> words) => words.Aggregate(0L, (acc, w) => (acc << 5) | w);

    public static bool TryParseInvoice(string network, string text, out Invoice? invoice)
    {
        invoice = null;
        try
        {
            var (hrp, words, type) = DecodeBech32(text);
            var prefix = InvoicePrefix(network);
            if (type != Bech32EncodingType.BECH32 || !hrp.StartsWith(prefix) || words.Length < 7 + 104)
                return false;
            var amountText = hrp[prefix.Length..];
            // "lntb" is a prefix of "lntbs", and "lnbc" of "lnbcrt": a leftover letter is another network.
            if (amountText.Length > 0 && !char.IsDigit(amountText[0]))
                return false;
            long? amountSat = null;
            if (amountText.Length > 0)
            {
                var unit = amountText[^1];
                var number = long.Parse(char.IsDigit(unit) ? amountText : amountText[..^1]);
                var msat = unit switch
                {
                    'm' => number * 100_000_000,
                    'u' => number * 100_000,
                    'n' => number * 100,
                    'p' => number / 10,
                    _ => number * 100_000_000_000
                };
                amountSat = msat / 1000;
            }

            var body = words[..^104].ToList();
            var sigBytes = ConvertBits(words[^104..], 5, 8, false);
            var signature = new CompactSignature(sigBytes[64], sigBytes[..64]);
            // The payee is always recovered from the signature, and a payee tag (type 19) is
            // stepped over unread by the loop below; BOLT11 lets an invoice carry that tag to name
            // its signer, and a reader then checks the signature against it.
            var payee = signature.RecoverPubKey(SigningHash(hrp, body));
            var createdAt = DateTimeOffset.FromUnixTimeSeconds(WordsToLong(body.Take(7)));
            string? hash = null;
            var description = "";
            long expiry = 3600;
            // Only the payment hash (1), description (13) and expiry (6) are read here; the
            // payment secret (16), min_final_cltv (24) and feature (5) tags are stepped over, so a
            // parsed Invoice keeps none of them.
            for (var i = 7; i + 3 <= body.Count;)
            {
                var tag = body[i];
                var length = (body[i + 1] << 5) | body[i + 2];
                var data = body.Skip(i + 3).Take(length).ToArray();
                // A payment hash of other than 52 words is skipped, as BOLT11 asks, and a
                // description-hash tag (23) is never read, so an invoice that carries only that
                // tag gets an empty Description.
                if (tag == 1 && length == 52)
                    hash = Encoders.Hex.EncodeData(ConvertBits(data, 5, 8, false));
                else if (tag == 13)
                    description = Encoding.UTF8.GetString(ConvertBits(data, 5, 8, false));
                else if (tag == 6)
                    expiry = WordsToLong(data);
                i += 3 + length;
            }
            if (hash is null)
                return false;
            invoice = new Invoice(text, hash, amountSat, createdAt, expiry, description, payee);
            return true;
        }
        catch (Exception e) when (e is FormatException or ArgumentException or IndexOutOfRangeException or OverflowException)
        {
            return false;
        }
    }

    // Bitcoin signed message: double SHA-256 over the magic and the message, a compact recoverable
    // signature with header 31 + recovery id (compressed key), base64.
    static uint256 MessageHash(string message)
    {
        using var stream = new MemoryStream();
        foreach (var part in new[] { "Bitcoin Signed Message:\n", message })
        {
            var bytes = Encoding.UTF8.GetBytes(part);
            stream.Write(new NBitcoin.Protocol.VarInt((ulong)bytes.Length).ToBytes());
            stream.Write(bytes);
        }
        return Hashes.DoubleSHA256(stream.ToArray());
    }

    public static string SignMessage(Key key, string message)
    {
        var signature = key.SignCompact(MessageHash(message), true);
        return Convert.ToBase64String(new[] { (byte)(31 + signature.RecoveryId) }.Concat(signature.Signature).ToArray());
    }

    public static PubKey? RecoverMessageSigner(string message, string signature)
    {
        try
        {
            var bytes = Convert.FromBase64String(signature);
            if (bytes.Length != 65 || bytes[0] < 27 || bytes[0] > 34)
                return null;
            return new CompactSignature((bytes[0] - 27) & 3, bytes[1..]).RecoverPubKey(MessageHash(message));
        }
        catch (Exception e) when (e is FormatException or ArgumentException)
        {
            return null;
        }
    }
}
