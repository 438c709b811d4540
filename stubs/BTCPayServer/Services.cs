// Stands in for BTCPay Server's services: stores, settings, rates, formatting, notifications, reports, wallets, options and events.
using System.Globalization;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Client.Models;
using BTCPayServer.Configuration;
using BTCPayServer.Data;
using BTCPayServer.Payments;
using BTCPayServer.Rating;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Rates;
using BTCPayServer.Services.Stores;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using NBitcoin;
using NBitcoin.DataEncoders;
using NBXplorer;
using NBXplorer.DerivationStrategy;
using NBXplorer.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BTCPayServer.Services
{
    public class PoliciesSettings
    {
        public JObject? DefaultStoreTemplate { get; set; }
        public bool AllowHotWalletForAll { get; set; }
    }

    /// <summary>
    /// Every read and write goes straight to the database in this stub, while the host's repository
    /// also keeps settings in a memory cache and publishes a change event after an update, neither
    /// of which happens here.
    /// </summary>
    public class SettingsRepository(ApplicationDbContextFactory dbContextFactory) : ISettingsRepository
    {
        public async Task<T?> GetSettingAsync<T>(string? name = null) where T : class
        {
            name ??= typeof(T).FullName!;
            await using var ctx = dbContextFactory.CreateContext();
            var row = await ctx.Settings.AsNoTracking().FirstOrDefaultAsync(s => s.Id == name);
            return row is null ? null : JsonConvert.DeserializeObject<T>(row.Value);
        }

        public async Task UpdateSetting<T>(T obj, string? name = null) where T : class
        {
            name ??= typeof(T).FullName!;
            await using var ctx = dbContextFactory.CreateContext();
            var row = await ctx.Settings.FirstOrDefaultAsync(s => s.Id == name);
            if (row is null)
                ctx.Settings.Add(row = new SettingData { Id = name });
            row.Value = JsonConvert.SerializeObject(obj);
            await ctx.SaveChangesAsync();
        }
    }

    // Block explorer links per payment method, from configuration "BlockExplorerLinks:<payment method id>".
    public class TransactionLinkProviders(IConfiguration configuration)
    {
        public string? GetBlockExplorerLink(PaymentMethodId paymentMethodId)
            => configuration[$"BlockExplorerLinks:{paymentMethodId}"] ?? configuration["BlockExplorerLinks:Default"];
    }

    public class DisplayFormatter(CurrencyNameTable currencies)
    {
        public enum CurrencyFormat { Code, Symbol, CodeAndSymbol, None }

        // 1234.5 USD with Code gives "1,234.50 USD".
        public string Currency(decimal value, string currency, CurrencyFormat format = CurrencyFormat.Code)
        {
            var data = currencies.GetCurrencyData(currency, true)!;
            var number = Math.Round(value, data.Divisibility, MidpointRounding.AwayFromZero).ToString("N" + data.Divisibility, CultureInfo.InvariantCulture);
            return format switch
            {
                CurrencyFormat.Symbol => data.Symbol + number,
                CurrencyFormat.CodeAndSymbol => $"{data.Symbol}{number} ({data.Code})",
                CurrencyFormat.None => number,
                _ => $"{number} {data.Code}"
            };
        }
    }
}

namespace BTCPayServer.Services.Stores
{
    public class StoreRepository(ApplicationDbContextFactory dbContextFactory)
    {
        public async Task<StoreData?> FindStore(string storeId)
        {
            await using var ctx = dbContextFactory.CreateContext();
            return await ctx.Stores.AsNoTracking().FirstOrDefaultAsync(s => s.Id == storeId);
        }

        public async Task UpdateStore(StoreData store)
        {
            await using var ctx = dbContextFactory.CreateContext();
            ctx.Stores.Update(store);
            await ctx.SaveChangesAsync();
        }

        /// <summary>
        /// This stub takes only a name and links no user to the new store, whereas the host's
        /// version is given an owner whose user becomes the store's owner.
        /// </summary>
        public async Task<StoreData> CreateStore(string name)
        {
            var store = new StoreData { Id = Encoders.Base58.EncodeData(RandomUtils.GetBytes(16)), StoreName = name, Created = DateTimeOffset.UtcNow };
            store.SetStoreBlob(new StoreBlob());
            await using var ctx = dbContextFactory.CreateContext();
            ctx.Stores.Add(store);
            await ctx.SaveChangesAsync();
            return store;
        }

        public async Task<StoreData[]> GetStores()
        {
            await using var ctx = dbContextFactory.CreateContext();
            return await ctx.Stores.AsNoTracking().OrderBy(s => s.Created).ToArrayAsync();
        }
    }

    public record StoreRoleId(string Role)
    {
        public static StoreRoleId Owner { get; } = new("Owner");
    }
}

namespace BTCPayServer.Services.Rates
{
    // The rate rules of this stand-in: every pair is looked up in the configured rate table.
    public class DefaultRulesCollection;

    public class RateRules
    {
        public RateRule? GetRuleFor(CurrencyPair pair) => new(pair);
    }

    public record RateRule(CurrencyPair CurrencyPair);
    public record BidAsk(decimal Bid, decimal Ask);
    public record RateResult(BidAsk? BidAsk, string? Error = null);
    public record StoreIdRateContext(string StoreId);

    // Rates from configuration "Rates:BTC_USD" = 65000; a pair is also answered through its inverse.
    public class RateFetcher(IConfiguration configuration)
    {
        /// <summary>
        /// Nothing is fetched and bid and ask are always the same configured number here, while the
        /// host asks the exchanges named by the store's rate rules; for example, with only
        /// Rates:BTC_USD = 65000 set, a USD_BTC rule gets 1/65000 through GetRate's inverse lookup.
        /// </summary>
        public Task<RateResult> FetchRate(RateRule rule, StoreIdRateContext context, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var rate = GetRate(rule.CurrencyPair);
            return Task.FromResult(rate is { } r ? new RateResult(new BidAsk(r, r)) : new RateResult(null, $"No rate for {rule.CurrencyPair}"));
        }

        public decimal? GetRate(CurrencyPair pair)
        {
            if (pair.Left == pair.Right)
                return 1m;
            if (Read(pair) is { } rate)
                return rate;
            return Read(pair.Inverse()) is { } inverse && inverse != 0 ? 1m / inverse : null;
        }

        private decimal? Read(CurrencyPair pair)
            => decimal.TryParse(configuration[$"Rates:{pair}"], NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : null;
    }

    public record CurrencyData(string Code, int Divisibility, string Symbol);

    public class CurrencyNameTable
    {
        private static readonly Dictionary<string, CurrencyData> Known = new[]
        {
            new CurrencyData("USD", 2, "$"), new CurrencyData("EUR", 2, "€"), new CurrencyData("GBP", 2, "£"),
            new CurrencyData("CHF", 2, "CHF "), new CurrencyData("CAD", 2, "$"), new CurrencyData("JPY", 0, "¥"),
            new CurrencyData("KRW", 0, "₩"), new CurrencyData("BTC", 8, "₿"), new CurrencyData("SATS", 0, "sats ")
        }.ToDictionary(c => c.Code, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// This stub knows only the nine codes above, where the host's table lists far more
        /// currencies; with fallback, any other code is upper-cased and gets two decimals and no
        /// symbol, so 1 in "xyz" formats as "1.00 XYZ" through DisplayFormatter.Currency.
        /// </summary>
        public CurrencyData? GetCurrencyData(string code, bool useFallback)
            => Known.TryGetValue(code, out var data) ? data : useFallback ? new CurrencyData(code.ToUpperInvariant(), 2, "") : null;
    }
}

namespace BTCPayServer.Rating
{
    public record CurrencyPair(string Left, string Right)
    {
        public string Left { get; } = Left.ToUpperInvariant();
        public string Right { get; } = Right.ToUpperInvariant();
        public CurrencyPair Inverse() => new(Right, Left);
        public override string ToString() => $"{Left}_{Right}";

        public static CurrencyPair? TryParse(string? text)
            => text?.Split('_', '/') is [var left, var right] && left.Length > 0 && right.Length > 0 ? new CurrencyPair(left, right) : null;
    }
}

namespace BTCPayServer.Services.Notifications
{
    public abstract class NotificationHandler<TNotification> : INotificationHandler where TNotification : BaseNotification
    {
        public abstract string NotificationType { get; }
        public Type NotificationBlobType => typeof(TNotification);
        public abstract (string identifier, string name)[] Meta { get; }
        protected abstract void FillViewModel(TNotification notification, NotificationViewModel vm);

        public void FillViewModel(object notification, NotificationViewModel vm) => FillViewModel((TNotification)notification, vm);
    }

    public interface INotificationScope;

    public class StoreScope(string storeId, StoreRoleId[]? roles = null) : INotificationScope
    {
        public string StoreId { get; } = storeId;
        public StoreRoleId[]? Roles { get; } = roles;
    }

    // Stores each notification for the scope's store; the list page shows them through their handlers.
    public class NotificationSender(ApplicationDbContextFactory dbContextFactory, IEnumerable<INotificationHandler> handlers)
    {
        /// <summary>
        /// This stub writes a single row for the store and ignores the scope's roles, and a scope
        /// that is not a StoreScope is saved with no store id; the host's sender instead stores one
        /// notification for each user the scope reaches.
        /// </summary>
        public async Task SendNotification(INotificationScope scope, BaseNotification notification)
        {
            if (!handlers.Any(h => h.NotificationType == notification.NotificationType))
                throw new InvalidOperationException($"No handler for notification type {notification.NotificationType}");
            await using var ctx = dbContextFactory.CreateContext();
            ctx.Notifications.Add(new NotificationData
            {
                Id = Guid.NewGuid().ToString("N"),
                Created = DateTimeOffset.UtcNow,
                StoreId = (scope as StoreScope)?.StoreId,
                NotificationType = notification.NotificationType,
                Blob = JsonConvert.SerializeObject(notification)
            });
            await ctx.SaveChangesAsync();
        }

        public async Task<List<NotificationViewModel>> GetNotifications(int take = 50)
        {
            await using var ctx = dbContextFactory.CreateContext();
            var rows = await ctx.Notifications.AsNoTracking().OrderByDescending(n => n.Created).Take(take).ToListAsync();
            var result = new List<NotificationViewModel>();
            foreach (var row in rows)
            {
                var handler = handlers.FirstOrDefault(h => h.NotificationType == row.NotificationType);
                if (handler is null || JsonConvert.DeserializeObject(row.Blob, handler.NotificationBlobType) is not { } notification)
                    continue;
                var vm = new NotificationViewModel { Id = row.Id, Created = row.Created, Seen = row.Seen };
                handler.FillViewModel(notification, vm);
                result.Add(vm);
            }
            return result;
        }
    }
}

namespace BTCPayServer.Services.Reporting
{
    public abstract class ReportProvider
    {
        public abstract string Name { get; }
        public abstract Task Query(QueryContext queryContext, CancellationToken cancellation);
    }

    public class QueryContext(string storeId, DateTimeOffset from, DateTimeOffset to)
    {
        public string StoreId { get; } = storeId;
        public DateTimeOffset From { get; } = from;
        public DateTimeOffset To { get; } = to;
        public ViewDefinition? ViewDefinition { get; set; }
        public List<IList<object?>> Data { get; } = new();

        public IList<object?> AddData()
        {
            var row = new List<object?>();
            Data.Add(row);
            return row;
        }
    }

    public class ViewDefinition
    {
        public List<StoreReportResponse.Field> Fields { get; } = new();
        public List<ChartDefinition> Charts { get; } = new();
    }

    public class ChartDefinition
    {
        public string Name { get; set; } = "";
        public List<string> Totals { get; } = new();
        public List<string> Groups { get; } = new();
        public List<string> Aggregates { get; } = new();
    }

    public class FormattedAmount(decimal value, int divisibility)
    {
        public decimal Value { get; } = value;
        public int Divisibility { get; } = divisibility;
        public JObject ToJObject() => new() { ["v"] = Value, ["d"] = Divisibility };
    }

    // Runs the named report provider for a store and period.
    public class ReportService(IEnumerable<ReportProvider> providers)
    {
        public IEnumerable<string> Names => providers.Select(p => p.Name);

        public async Task<(ViewDefinition? View, List<IList<object?>> Data)?> Query(string name, string storeId, DateTimeOffset from, DateTimeOffset to, CancellationToken cancellation)
        {
            var provider = providers.FirstOrDefault(p => p.Name == name);
            if (provider is null)
                return null;
            var ctx = new QueryContext(storeId, from, to);
            await provider.Query(ctx, cancellation);
            return (ctx.ViewDefinition, ctx.Data);
        }
    }
}

namespace BTCPayServer.Services.Apps
{
    public class AppService
    {
        // Invoice tags "APP#<appId>" name the apps the invoice was made for.
        public static string[] GetAppInternalTags(InvoiceEntity invoice)
            => invoice.InternalTags.Where(t => t.StartsWith("APP#", StringComparison.Ordinal)).Select(t => t["APP#".Length..]).ToArray();
    }
}

namespace BTCPayServer.Services.PaymentRequests
{
    public class PaymentRequestRepository
    {
        // Invoice tags "PAYREQ#<id>" name the payment requests the invoice pays.
        public static string[] GetPaymentIdsFromInternalTags(InvoiceEntity invoice)
            => invoice.InternalTags.Where(t => t.StartsWith("PAYREQ#", StringComparison.Ordinal)).Select(t => t["PAYREQ#".Length..]).ToArray();
    }
}

namespace BTCPayServer.Services.Wallets
{
    // On-chain wallets come from an NBXplorer instance named by configuration "NBXplorer:Url"; without it there are none.
    public class BTCPayWalletProvider(BTCPayServerOptions options, IConfiguration configuration)
    {
        /// <summary>
        /// Only the crypto code of the one configured network gets a wallet here, and a new
        /// explorer client is built on each call, while the host has wallets for each network it is
        /// configured with.
        /// </summary>
        public BTCPayWallet? GetWallet(string cryptoCode)
        {
            if (!string.Equals(cryptoCode, options.Network.CryptoCode, StringComparison.OrdinalIgnoreCase) || configuration["NBXplorer:Url"] is not { } url)
                return null;
            var client = new ExplorerClient(new NBXplorerNetworkProvider(options.Network.NBitcoinNetwork.ChainName).GetBTC(), new Uri(url));
            if (configuration["NBXplorer:CookieFile"] is { } cookie)
                client.SetCookieAuth(cookie);
            else
                client.SetNoAuth();
            return new BTCPayWallet(client, options.Network);
        }
    }

    public class BTCPayWallet(ExplorerClient client, BTCPayNetwork network)
    {
        public BTCPayNetwork Network { get; } = network;

        public async Task<KeyPathInformation> ReserveAddressAsync(string storeId, DerivationStrategyBase derivationStrategy, string generatedBy)
        {
            var info = await client.GetUnusedAsync(derivationStrategy, DerivationFeature.Deposit, 0, true);
            return info ?? throw new InvalidOperationException($"No unused address for store {storeId}");
        }
    }
}

namespace BTCPayServer.Configuration
{
    public class BTCPayNetwork(string cryptoCode, Network network)
    {
        public string CryptoCode { get; } = cryptoCode;
        public Network NBitcoinNetwork { get; } = network;
    }

    public class BTCPayServerOptions
    {
        // The path the host is served under ("" at the root), passed as the path base of generated links.
        public string RootPath { get; set; } = "";
        public BTCPayNetwork Network { get; set; } = new("BTC", NBitcoin.Network.RegTest);
    }

    public class DataDirectories
    {
        public string DataDir { get; set; } = "";
    }
}

namespace BTCPayServer.Events
{
    public class InvoiceEvent(InvoiceEntity invoice, string name)
    {
        public const string ReceivedPayment = "invoice_receivedPayment";
        public const string PaidInFull = "invoice_paidInFull";
        public const string Expired = "invoice_expired";

        public InvoiceEntity Invoice { get; } = invoice;
        public string Name { get; } = name;
        public PaymentEntity? Payment { get; set; }
        public override string ToString() => $"Invoice {Invoice.Id} {Name}";
    }
}

namespace BTCPayServer.JsonConverters
{
    // A decimal written as a JSON string, read from a string or a number.
    public class NumericStringJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(decimal) || objectType == typeof(decimal?);

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            return reader.TokenType switch
            {
                JsonToken.Null => objectType == typeof(decimal?) ? null : throw new JsonSerializationException("Null is not a decimal"),
                JsonToken.String => decimal.Parse((string)reader.Value!, NumberStyles.Any, CultureInfo.InvariantCulture),
                JsonToken.Integer or JsonToken.Float => Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture),
                _ => throw new JsonSerializationException($"Unexpected {reader.TokenType} for a decimal")
            };
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (value is decimal d)
                writer.WriteValue(d.ToString(CultureInfo.InvariantCulture));
            else
                writer.WriteNull();
        }
    }
}

namespace BTCPayServer.Plugins.Bitpay.Models
{
    public class BitpayCreateInvoiceRequest
    {
        public List<string>? PaymentCurrencies { get; set; }
        public string? DefaultPaymentMethod { get; set; }
        public Dictionary<string, JObject>? SupportedTransactionCurrencies { get; set; }
    }
}

namespace BTCPayServer.Plugins.PayButton.Models
{
    public class PayButtonViewModel
    {
        public string? DefaultPaymentMethod { get; set; }
    }
}
