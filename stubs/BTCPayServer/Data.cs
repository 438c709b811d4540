// Stands in for BTCPay Server's database: the store, invoice, payment, address, setting and notification rows in PostgreSQL.
using BTCPayServer.Payments;
using BTCPayServer.Rating;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Rates;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace BTCPayServer.Data;

public class StoreData
{
    public string Id { get; set; } = "";
    public string? StoreName { get; set; }
    // The payment method configs, a JSON object keyed by payment method id.
    public string? DerivationStrategies { get; set; }
    public string? StoreBlob { get; set; }
    // The default payment method id.
    public string? DefaultCrypto { get; set; }
    public DateTimeOffset Created { get; set; }

    public StoreBlob GetStoreBlob()
        => (StoreBlob is null ? null : JsonConvert.DeserializeObject<StoreBlob>(StoreBlob, BlobSerializer.Settings)) ?? new StoreBlob();

    public bool SetStoreBlob(StoreBlob blob)
    {
        var json = JsonConvert.SerializeObject(blob, BlobSerializer.Settings);
        if (json == StoreBlob)
            return false;
        StoreBlob = json;
        return true;
    }

    private JObject GetConfigs() => DerivationStrategies is null ? new JObject() : JObject.Parse(DerivationStrategies);

    public JToken? GetPaymentMethodConfig(PaymentMethodId paymentMethodId, bool onlyEnabled = false)
    {
        if (onlyEnabled && GetStoreBlob().IsExcluded(paymentMethodId))
            return null;
        return GetConfigs().Properties().FirstOrDefault(p => PaymentMethodId.TryParse(p.Name) == paymentMethodId)?.Value;
    }

    public T? GetPaymentMethodConfig<T>(PaymentMethodId paymentMethodId, PaymentMethodHandlerDictionary handlers) where T : class
        => GetPaymentMethodConfig(paymentMethodId) is { } config && handlers.TryGetValue(paymentMethodId, out var handler)
            ? handler.ParsePaymentMethodConfig(config) as T
            : null;

    public IEnumerable<(PaymentMethodId Id, JToken Config)> GetPaymentMethodConfigs()
        => GetConfigs().Properties().Select(p => (new PaymentMethodId(p.Name), p.Value));

    public void SetPaymentMethodConfig(PaymentMethodId paymentMethodId, JToken? config)
    {
        var configs = GetConfigs();
        foreach (var p in configs.Properties().Where(p => PaymentMethodId.TryParse(p.Name) == paymentMethodId).ToList())
            p.Remove();
        if (config is not null && config.Type != JTokenType.Null)
            configs[paymentMethodId.ToString()] = config;
        DerivationStrategies = configs.ToString(Formatting.None);
    }

    public void SetPaymentMethodConfig(IPaymentMethodHandler handler, object? config)
        => SetPaymentMethodConfig(handler.PaymentMethodId, config is null ? null : JToken.FromObject(config, handler.Serializer));

    public PaymentMethodId? GetDefaultPaymentId() => PaymentMethodId.TryParse(DefaultCrypto);

    public void SetDefaultPaymentId(PaymentMethodId? paymentMethodId) => DefaultCrypto = paymentMethodId?.ToString();

    /// <summary>
    /// The handlers argument is ignored, and the chain config is read with the camelCase blob
    /// serializer. BTCPay Server instead parses it through the on-chain handler.
    /// </summary>
    public DerivationSchemeSettings? GetDerivationSchemeSettings(PaymentMethodHandlerDictionary handlers, string cryptoCode)
        => GetPaymentMethodConfig(PaymentTypes.CHAIN.GetPaymentMethodId(cryptoCode))?.ToObject<DerivationSchemeSettings>(BlobSerializer.Serializer);
}

public class StoreBlob
{
    public string DefaultCurrency { get; set; } = "USD";
    public bool OnChainWithLnInvoiceFallback { get; set; }
    public string[]? ExcludedPaymentMethods { get; set; }
    public List<PaymentMethodCriteria> PaymentMethodCriteria { get; set; } = new();
    public int InvoiceExpirationMinutes { get; set; } = 15;

    public bool IsExcluded(PaymentMethodId paymentMethodId)
        => ExcludedPaymentMethods?.Any(id => PaymentMethodId.TryParse(id) == paymentMethodId) ?? false;

    public void SetExcluded(PaymentMethodId paymentMethodId, bool excluded)
    {
        var rest = (ExcludedPaymentMethods ?? []).Where(id => PaymentMethodId.TryParse(id) != paymentMethodId);
        ExcludedPaymentMethods = (excluded ? rest.Append(paymentMethodId.ToString()) : rest).ToArray();
    }

    /// <summary>
    /// Only the default currency is tracked, whereas BTCPay Server also adds the store's additional
    /// tracked rates.
    /// </summary>
    public HashSet<string> GetTrackedRates()
        => [DefaultCurrency.ToUpperInvariant()];

    /// <summary>
    /// The default rules are ignored and an empty rule set comes back. BTCPay Server builds the
    /// rules from the store's rate settings and the default rules.
    /// </summary>
    public RateRules? GetRateRules(DefaultRulesCollection defaultRules) => new();
}

public class PaymentMethodCriteria
{
    public PaymentMethodId PaymentMethod { get; set; } = null!;
    public decimal? Value { get; set; }
    public bool Above { get; set; }
}

public class InvoiceData
{
    public string Id { get; set; } = "";
    public string StoreDataId { get; set; } = "";
    public DateTimeOffset Created { get; set; }
    public string Status { get; set; } = "";
    // The invoice entity as JSON.
    public string Blob2 { get; set; } = "{}";
}

public class PaymentData
{
    public string Id { get; set; } = "";
    public string InvoiceDataId { get; set; } = "";
    public string PaymentMethodId { get; set; } = "";
    public DateTimeOffset Created { get; set; } = DateTimeOffset.UtcNow;
    // The amount paid, in the prompt's currency.
    public decimal Amount { get; set; }
    public string Currency { get; set; } = "BTC";
    public string Status { get; set; } = "Settled";
    // {"details": ...} with the handler's payment details.
    public string? Blob2 { get; set; }
}

public class AddressInvoiceData
{
    public string Address { get; set; } = "";
    public string PaymentMethodId { get; set; } = "";
    public string InvoiceDataId { get; set; } = "";
}

public class InvoiceSearchData
{
    public int Id { get; set; }
    public string InvoiceDataId { get; set; } = "";
    public string Value { get; set; } = "";
}

public class SettingData
{
    public string Id { get; set; } = "";
    public string Value { get; set; } = "";
}

public class NotificationData
{
    public string Id { get; set; } = "";
    public DateTimeOffset Created { get; set; }
    public string? StoreId { get; set; }
    public string NotificationType { get; set; } = "";
    public string Blob { get; set; } = "{}";
    public bool Seen { get; set; }
}

public class PaymentBlob
{
    public JToken? Details { get; set; }
}

public class ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : DbContext(options)
{
    public DbSet<StoreData> Stores => Set<StoreData>();
    public DbSet<InvoiceData> Invoices => Set<InvoiceData>();
    public DbSet<PaymentData> Payments => Set<PaymentData>();
    public DbSet<AddressInvoiceData> Addresses => Set<AddressInvoiceData>();
    public DbSet<InvoiceSearchData> InvoiceSearches => Set<InvoiceSearchData>();
    public DbSet<SettingData> Settings => Set<SettingData>();
    public DbSet<NotificationData> Notifications => Set<NotificationData>();

    protected override void OnModelCreating(ModelBuilder b)
    {
        b.Entity<InvoiceData>().HasIndex(i => i.StoreDataId);
        b.Entity<PaymentData>().HasIndex(p => p.InvoiceDataId);
        b.Entity<AddressInvoiceData>().HasKey(a => new { a.Address, a.PaymentMethodId });
        b.Entity<InvoiceSearchData>().HasIndex(s => s.InvoiceDataId);
        b.Entity<NotificationData>().HasIndex(n => n.StoreId);
    }
}

public class ApplicationDbContextFactory(DbContextOptions<ApplicationDbContext> options)
{
    public ApplicationDbContext CreateContext() => new(options);
}

public static class InvoiceDataExtensions
{
    public static JsonSerializer DefaultSerializer => BlobSerializer.Serializer;
}

// camelCase JSON, as the host's blobs are written.
public static class BlobSerializer
{
    public static readonly JsonSerializerSettings Settings = new()
    {
        // Dictionary keys (rate pairs, ids) stay as they are, so they read back under the same key.
        ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() },
        NullValueHandling = NullValueHandling.Ignore,
        Formatting = Formatting.None
    };

    public static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

    public static (JsonSerializerSettings, JsonSerializer) CreateSerializer() => (Settings, JsonSerializer.Create(Settings));
}
