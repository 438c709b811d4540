// Stands in for BTCPay Server's Lightning library: the client interface, its models, connection strings and BOLT11 decoding.
using System.Globalization;
using NBitcoin;
using NBitcoin.DataEncoders;

namespace BTCPayServer.Lightning
{
    public enum LightMoneyUnit : long { BTC = 100_000_000_000, MilliBTC = 100_000_000, Bit = 100_000, Satoshi = 1000, MilliSatoshi = 1 }

    public class LightMoney : IComparable<LightMoney>, IEquatable<LightMoney>
    {
        public LightMoney(long milliSatoshi) => MilliSatoshi = milliSatoshi;

        public long MilliSatoshi { get; }
        public static LightMoney Zero { get; } = new(0);

        public static LightMoney Satoshis(long sats) => new(checked(sats * 1000));
        public static LightMoney FromUnit(decimal amount, LightMoneyUnit unit) => new((long)(amount * (long)unit));

        public decimal ToUnit(LightMoneyUnit unit) => (decimal)MilliSatoshi / (long)unit;

        public static LightMoney operator +(LightMoney a, LightMoney b) => new(checked(a.MilliSatoshi + b.MilliSatoshi));
        public static LightMoney operator -(LightMoney a, LightMoney b) => new(checked(a.MilliSatoshi - b.MilliSatoshi));
        public int CompareTo(LightMoney? other) => other is null ? 1 : MilliSatoshi.CompareTo(other.MilliSatoshi);
        public bool Equals(LightMoney? other) => other is not null && other.MilliSatoshi == MilliSatoshi;
        public override bool Equals(object? obj) => obj is LightMoney m && Equals(m);
        public override int GetHashCode() => MilliSatoshi.GetHashCode();
        public override string ToString() => ToUnit(LightMoneyUnit.BTC).ToString(CultureInfo.InvariantCulture);
    }

    public enum LightningInvoiceStatus { Unpaid, Paid, Expired }
    public enum LightningPaymentStatus { Unknown, Pending, Complete, Failed }
    public enum PayResult { Ok, Error, Unknown, CouldNotFindRoute }

    public class LightningInvoice
    {
        public string Id { get; set; } = "";
        public string BOLT11 { get; set; } = "";
        public string? PaymentHash { get; set; }
        public string? Preimage { get; set; }
        public LightMoney Amount { get; set; } = LightMoney.Zero;
        public LightMoney? AmountReceived { get; set; }
        public LightningInvoiceStatus Status { get; set; }
        public DateTimeOffset ExpiresAt { get; set; }
        public DateTimeOffset? PaidAt { get; set; }
    }

    public class LightningPayment
    {
        public string? Id { get; set; }
        public string? PaymentHash { get; set; }
        public string? BOLT11 { get; set; }
        public string? Preimage { get; set; }
        public LightningPaymentStatus Status { get; set; }
        public DateTimeOffset? CreatedAt { get; set; }
        public LightMoney? Amount { get; set; }
        public LightMoney? AmountSent { get; set; }
        public LightMoney? Fee { get; set; }
    }

    public class CreateInvoiceParams(LightMoney amount, string description, TimeSpan expiry)
    {
        public LightMoney Amount { get; set; } = amount;
        public string Description { get; set; } = description;
        public TimeSpan Expiry { get; set; } = expiry;
    }

    public class PayInvoiceParams
    {
        public TimeSpan? SendTimeout { get; set; }
        public LightMoney? Amount { get; set; }
        public string? BOLT11 { get; set; }
    }

    public class PayResponse
    {
        public PayResponse(PayResult result) => Result = result;
        public PayResponse(PayResult result, string errorDetail) : this(result) => ErrorDetail = errorDetail;

        public PayResult Result { get; set; }
        public string? ErrorDetail { get; set; }
        public PayDetails? Details { get; set; }
    }

    public class PayDetails
    {
        public uint256? PaymentHash { get; set; }
        public uint256? Preimage { get; set; }
        public LightningPaymentStatus Status { get; set; }
        public LightMoney? TotalAmount { get; set; }
        public LightMoney? FeeAmount { get; set; }
    }

    public class OffchainBalance
    {
        public LightMoney? Local { get; set; }
    }

    public class LightningNodeBalance
    {
        public OffchainBalance? OffchainBalance { get; set; }
    }

    public class ListPaymentsParams
    {
        public bool? IncludePending { get; set; }
        public long? OffsetIndex { get; set; }
    }

    public class ListInvoicesParams
    {
        public bool? PendingOnly { get; set; }
        public long? OffsetIndex { get; set; }
    }

    // Node and channel management are not used by this stand-in; the types carry the interface's signatures.
    public class LightningNodeInformation { }
    public class OpenChannelRequest { }
    public class OpenChannelResponse { }
    public class ConnectionResult { }
    public class NodeInfo { }
    public class LightningChannel { }

    public interface ILightningInvoiceListener : IDisposable
    {
        Task<LightningInvoice> WaitInvoice(CancellationToken cancellation);
    }

    public interface ILightningClient
    {
        Task<LightningInvoice> GetInvoice(string invoiceId, CancellationToken cancellation = default);
        Task<LightningInvoice> GetInvoice(uint256 paymentHash, CancellationToken cancellation = default);
        Task<LightningInvoice[]> ListInvoices(CancellationToken cancellation = default);
        Task<LightningInvoice[]> ListInvoices(ListInvoicesParams request, CancellationToken cancellation = default);
        Task<LightningPayment> GetPayment(string paymentHash, CancellationToken cancellation = default);
        Task<LightningPayment[]> ListPayments(CancellationToken cancellation = default);
        Task<LightningPayment[]> ListPayments(ListPaymentsParams request, CancellationToken cancellation = default);
        Task<LightningInvoice> CreateInvoice(LightMoney amount, string description, TimeSpan expiry, CancellationToken cancellation = default);
        Task<LightningInvoice> CreateInvoice(CreateInvoiceParams createInvoiceRequest, CancellationToken cancellation = default);
        Task<ILightningInvoiceListener> Listen(CancellationToken cancellation = default);
        Task<LightningNodeInformation> GetInfo(CancellationToken cancellation = default);
        Task<LightningNodeBalance> GetBalance(CancellationToken cancellation = default);
        Task<PayResponse> Pay(PayInvoiceParams payParams, CancellationToken cancellation = default);
        Task<PayResponse> Pay(string bolt11, PayInvoiceParams payParams, CancellationToken cancellation = default);
        Task<PayResponse> Pay(string bolt11, CancellationToken cancellation = default);
        Task<OpenChannelResponse> OpenChannel(OpenChannelRequest openChannelRequest, CancellationToken cancellation = default);
        Task<BitcoinAddress> GetDepositAddress(CancellationToken cancellation = default);
        Task<ConnectionResult> ConnectTo(NodeInfo nodeInfo, CancellationToken cancellation = default);
        Task CancelInvoice(string invoiceId, CancellationToken cancellation = default);
        Task<LightningChannel[]> ListChannels(CancellationToken cancellation = default);
    }

    // Returns null with a null error when the connection string is of another type.
    public interface ILightningConnectionStringHandler
    {
        ILightningClient? Create(string connectionString, Network network, out string? error);
    }

    public static class LightningConnectionStringHelper
    {
        // "type=bark;capability=..." gives {type: bark, capability: ...} and type "bark".
        public static Dictionary<string, string> ExtractValues(string connectionString, out string type)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var part in (connectionString ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var eq = part.IndexOf('=');
                if (eq <= 0)
                    continue;
                values[part[..eq].Trim()] = part[(eq + 1)..].Trim();
            }
            type = values.TryGetValue("type", out var t) ? t.ToLowerInvariant() : "";
            return values;
        }
    }

    // Asks each registered connection-string handler in turn for a client.
    public class LightningClientFactoryService(IEnumerable<ILightningConnectionStringHandler> handlers)
    {
        public ILightningClient Create(string connectionString, Network network)
        {
            foreach (var handler in handlers)
            {
                var client = handler.Create(connectionString, network, out var error);
                if (client is not null)
                    return client;
                if (error is not null)
                    throw new FormatException(error);
            }
            LightningConnectionStringHelper.ExtractValues(connectionString, out var type);
            throw new FormatException($"No handler knows the Lightning connection string type '{type}'");
        }
    }

    // BOLT11 payment request decoding: amount, payment hash, timestamp and expiry.
    public class BOLT11PaymentRequest
    {
        // The currency prefix of each network: bc, tb, tbs (signet), bcrt.
        public static string GetPrefix(Network network)
            => network.ChainName == ChainName.Mainnet ? "bc"
                : network.ChainName == ChainName.Regtest ? "bcrt"
                : network.Name.Contains("signet", StringComparison.OrdinalIgnoreCase) ? "tbs" : "tb";

        public LightMoney? MinimumAmount { get; private set; }
        public uint256? PaymentHash { get; private set; }
        public DateTimeOffset Timestamp { get; private set; }
        public DateTimeOffset ExpiryDate { get; private set; }

        public static bool TryParse(string str, out BOLT11PaymentRequest? result, Network network)
        {
            try
            {
                result = Parse(str, network);
                return true;
            }
            catch (FormatException)
            {
                result = null;
                return false;
            }
        }

        public static BOLT11PaymentRequest Parse(string str, Network network)
        {
            ArgumentNullException.ThrowIfNull(str);
            str = str.Trim();
            if (str.StartsWith("lightning:", StringComparison.OrdinalIgnoreCase))
                str = str["lightning:".Length..];
            str = str.ToLowerInvariant();
            var sep = str.LastIndexOf('1');
            if (!str.StartsWith("ln") || sep < 4)
                throw new FormatException("Invalid BOLT11: no ln prefix");
            var hrp = str[2..sep];
            var prefix = GetPrefix(network);
            if (!hrp.StartsWith(prefix))
                throw new FormatException($"Invalid BOLT11: the invoice is not for {network.ChainName}");

            var request = new BOLT11PaymentRequest { MinimumAmount = ParseAmount(hrp[prefix.Length..]) };

            byte[] data;
            try
            {
                var encoder = Bech32Encoder.ExtractEncoderFromString(str);
                encoder.StrictLength = false;
                encoder.SquashBytes = false;
                data = encoder.DecodeDataRaw(str, out _);
            }
            catch (Exception ex)
            {
                throw new FormatException("Invalid BOLT11: bad bech32", ex);
            }
            // 35-bit timestamp first, then tagged fields, then a 520-bit signature.
            if (data.Length < 7 + 104)
                throw new FormatException("Invalid BOLT11: too short");
            request.Timestamp = DateTimeOffset.FromUnixTimeSeconds(ReadNumber(data, 0, 7));
            var expiry = 3600L;
            // The last 104 five-bit values hold the signature. This stub never reads them, so it
            // recovers no payee key and checks no signature, whereas the library's parser reads
            // the signature.
            var end = data.Length - 104;
            for (var i = 7; i < end;)
            {
                if (i + 3 > end)
                    throw new FormatException("Invalid BOLT11: truncated field");
                var tag = data[i];
                var len = (int)ReadNumber(data, i + 1, 2);
                var start = i + 3;
                if (start + len > end)
                    throw new FormatException("Invalid BOLT11: truncated field");
                // Only the payment hash (tag 1, with 52 values) and the expiry (tag 6) are read,
                // and every other field is skipped. The library class also exposes fields such as
                // the description, description hash and payment secret.
                switch (tag)
                {
                    case 1 when len == 52:
                        request.PaymentHash = new uint256(ToBytes(data, start, len), false);
                        break;
                    case 6:
                        expiry = ReadNumber(data, start, len);
                        break;
                }
                i = start + len;
            }
            if (request.PaymentHash is null)
                throw new FormatException("Invalid BOLT11: no payment hash");
            request.ExpiryDate = request.Timestamp + TimeSpan.FromSeconds(expiry);
            return request;
        }

        // "2500u" is 2500 micro-bitcoin, 250,000,000 msat; an empty amount means any amount.
        private static LightMoney? ParseAmount(string amount)
        {
            if (amount.Length == 0)
                return null;
            var multiplier = amount[^1];
            var digits = char.IsDigit(multiplier) ? amount : amount[..^1];
            if (digits.Length == 0 || !digits.All(char.IsDigit) || (digits.Length > 1 && digits[0] == '0'))
                throw new FormatException("Invalid BOLT11: bad amount");
            var value = decimal.Parse(digits, CultureInfo.InvariantCulture);
            var msat = multiplier switch
            {
                'm' => value * 100_000_000m,
                'u' => value * 100_000m,
                'n' => value * 100m,
                'p' => value / 10m,
                _ when char.IsDigit(multiplier) => value * 100_000_000_000m,
                _ => throw new FormatException("Invalid BOLT11: bad amount multiplier")
            };
            if (msat != decimal.Truncate(msat))
                throw new FormatException("Invalid BOLT11: sub-millisatoshi amount");
            return new LightMoney((long)msat);
        }

        private static long ReadNumber(byte[] data, int start, int count)
        {
            long n = 0;
            for (var i = 0; i < count; i++)
                n = (n << 5) | data[start + i];
            return n;
        }

        // Regroups 5-bit values into bytes, dropping the trailing padding bits.
        private static byte[] ToBytes(byte[] data, int start, int count)
        {
            var bytes = new List<byte>(count * 5 / 8);
            int acc = 0, bits = 0;
            for (var i = start; i < start + count; i++)
            {
                acc = (acc << 5) | data[i];
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    bytes.Add((byte)((acc >> bits) & 0xff));
                }
            }
            return bytes.ToArray();
        }
    }
}

namespace BTCPayServer.Lightning.LndHub
{
    // LndHub connection strings are not served by this stand-in; the plugin's views import the namespace.
    public static class LndHubConnectionType;
}
