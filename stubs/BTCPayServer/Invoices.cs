// Stands in for BTCPay Server's invoices: entities, prompts, the repository, payments and the handler dictionary.
using BTCPayServer.Client.Models;
using BTCPayServer.Data;
using BTCPayServer.Payments;
using BTCPayServer.Rating;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BTCPayServer.Services.Invoices;

public class InvoiceEntity
{
    public string Id { get; set; } = "";
    public string StoreId { get; set; } = "";
    public InvoiceStatus Status { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset ExpirationTime { get; set; }
    public decimal Price { get; set; }
    public string Currency { get; set; } = "USD";
    public PaymentMethodId? DefaultPaymentMethod { get; set; }
    // "BTC_USD" -> rate, fetched when the invoice was created.
    public Dictionary<string, decimal> Rates { get; set; } = new();
    public List<string> InternalTags { get; set; } = new();
    public List<PaymentPrompt> Prompts { get; set; } = new();
    [JsonIgnore]
    public List<PaymentEntity> Payments { get; set; } = new();

    public PaymentPrompt? GetPaymentPrompt(PaymentMethodId paymentMethodId) => Prompts.FirstOrDefault(p => p.PaymentMethodId == paymentMethodId);

    internal void Attach()
    {
        foreach (var prompt in Prompts)
            prompt.ParentEntity = this;
    }
}

public class PaymentPrompt
{
    public PaymentMethodId PaymentMethodId { get; set; } = null!;
    public string Currency { get; set; } = "BTC";
    public int Divisibility { get; set; } = 8;
    public int RateDivisibility { get; set; } = 8;
    public decimal PaymentMethodFee { get; set; }
    // Invoice currency per unit of this prompt's currency.
    public decimal Rate { get; set; }
    public bool Inactive { get; set; }
    public string? Destination { get; set; }
    // The destination the host watches for this prompt (the payment hash for Lightning).
    public string? TrackedDestination { get; set; }
    public JToken? Details { get; set; }
    [JsonIgnore]
    public InvoiceEntity ParentEntity { get; internal set; } = null!;

    public PromptAccounting Calculate()
    {
        var totalDue = Math.Round(ParentEntity.Price / (Rate == 0 ? 1 : Rate), Divisibility, MidpointRounding.AwayFromZero) + PaymentMethodFee;
        var paid = 0m;
        foreach (var payment in ParentEntity.Payments)
        {
            var paymentRate = ParentEntity.GetPaymentPrompt(payment.PaymentMethodId)?.Rate ?? Rate;
            paid += payment.Value * paymentRate / (Rate == 0 ? 1 : Rate);
        }
        paid = Math.Round(paid, Divisibility, MidpointRounding.AwayFromZero);
        return new PromptAccounting(totalDue, paid, Math.Max(0m, totalDue - paid));
    }
}

public record PromptAccounting(decimal TotalDue, decimal Paid, decimal Due);

public class PaymentEntity
{
    public string Id { get; set; } = "";
    public string InvoiceId { get; set; } = "";
    public PaymentMethodId PaymentMethodId { get; set; } = null!;
    public decimal Value { get; set; }
    public string Currency { get; set; } = "BTC";
    public string Status { get; set; } = "Settled";
    public DateTimeOffset Created { get; set; }
    public JToken? Details { get; set; }

    internal static PaymentEntity From(PaymentData data) => new()
    {
        Id = data.Id,
        InvoiceId = data.InvoiceDataId,
        PaymentMethodId = new PaymentMethodId(data.PaymentMethodId),
        Value = data.Amount,
        Currency = data.Currency,
        Status = data.Status,
        Created = data.Created,
        Details = data.Blob2 is null ? null : JToken.Parse(data.Blob2).ToObject<PaymentBlob>(BlobSerializer.Serializer)?.Details
    };
}

public class InvoiceQuery
{
    public string[]? StoreId { get; set; }
    public string? TextSearch { get; set; }
    public int? Take { get; set; }
}

public class RateBook(IReadOnlyDictionary<string, decimal> rates)
{
    public decimal? TryGetRate(CurrencyPair pair)
    {
        if (pair.Left == pair.Right)
            return 1m;
        if (rates.TryGetValue(pair.ToString(), out var rate))
            return rate;
        return rates.TryGetValue(pair.Inverse().ToString(), out var inverse) && inverse != 0 ? 1m / inverse : null;
    }

    // Adds every currency this book quotes against BTC.
    public void AddCurrencies(HashSet<string> currencies)
    {
        foreach (var key in rates.Keys)
            if (CurrencyPair.TryParse(key) is { } pair)
                currencies.Add(pair.Left == "BTC" ? pair.Right : pair.Left);
    }
}

public class InvoiceRepository(ApplicationDbContextFactory dbContextFactory)
{
    /// <summary>
    /// includeAddressData is ignored here, so the invoice comes back the same either way. In BTCPay
    /// Server, true also loads the invoice's address rows.
    /// </summary>
    public async Task<InvoiceEntity?> GetInvoice(string id, bool includeAddressData = false)
    {
        await using var ctx = dbContextFactory.CreateContext();
        var row = await ctx.Invoices.AsNoTracking().FirstOrDefaultAsync(i => i.Id == id);
        return row is null ? null : await ToEntityAsync(ctx, row);
    }

    public async Task<InvoiceEntity?> GetInvoiceFromAddress(PaymentMethodId paymentMethodId, string trackedDestination)
    {
        await using var ctx = dbContextFactory.CreateContext();
        var pmid = paymentMethodId.ToString();
        var invoiceId = await ctx.Addresses.Where(a => a.PaymentMethodId == pmid && a.Address == trackedDestination)
            .Select(a => a.InvoiceDataId).FirstOrDefaultAsync();
        return invoiceId is null ? null : await GetInvoice(invoiceId);
    }

    // Newest first; the text is matched against the invoice id and the invoice's search terms.
    public async Task<InvoiceEntity[]> GetInvoices(InvoiceQuery query, CancellationToken cancellationToken = default)
    {
        await using var ctx = dbContextFactory.CreateContext();
        var rows = ctx.Invoices.AsNoTracking();
        if (query.StoreId is { Length: > 0 } storeIds)
            rows = rows.Where(i => storeIds.Contains(i.StoreDataId));
        if (!string.IsNullOrWhiteSpace(query.TextSearch))
        {
            var text = query.TextSearch.Trim();
            rows = rows.Where(i => i.Id == text || ctx.InvoiceSearches.Any(s => s.InvoiceDataId == i.Id && s.Value.Contains(text)));
        }
        rows = rows.OrderByDescending(i => i.Created);
        if (query.Take is { } take)
            rows = rows.Take(take);
        var result = new List<InvoiceEntity>();
        foreach (var row in await rows.ToListAsync(cancellationToken))
            result.Add(await ToEntityAsync(ctx, row));
        return result.ToArray();
    }

    public async Task<Dictionary<string, RateBook>> GetRatesOfInvoices(HashSet<string> invoiceIds)
    {
        await using var ctx = dbContextFactory.CreateContext();
        var ids = invoiceIds.ToList();
        var rows = await ctx.Invoices.AsNoTracking().Where(i => ids.Contains(i.Id)).ToListAsync();
        return rows.ToDictionary(r => r.Id, r => new RateBook(Deserialize(r).Rates));
    }

    internal async Task CreateInvoiceAsync(InvoiceEntity invoice, IEnumerable<string> searchTerms)
    {
        await using var ctx = dbContextFactory.CreateContext();
        ctx.Invoices.Add(new InvoiceData
        {
            Id = invoice.Id,
            StoreDataId = invoice.StoreId,
            Created = invoice.Created,
            Status = invoice.Status.ToString(),
            Blob2 = JsonConvert.SerializeObject(invoice, BlobSerializer.Settings)
        });
        foreach (var prompt in invoice.Prompts.Where(p => (p.TrackedDestination ?? p.Destination) is not null))
            ctx.Addresses.Add(new AddressInvoiceData
            {
                Address = (prompt.TrackedDestination ?? prompt.Destination)!,
                PaymentMethodId = prompt.PaymentMethodId.ToString(),
                InvoiceDataId = invoice.Id
            });
        foreach (var term in searchTerms.Where(t => !string.IsNullOrEmpty(t)).Distinct())
            ctx.InvoiceSearches.Add(new InvoiceSearchData { InvoiceDataId = invoice.Id, Value = term });
        await ctx.SaveChangesAsync();
    }

    internal async Task UpdateStatusAsync(string invoiceId, InvoiceStatus status)
    {
        await using var ctx = dbContextFactory.CreateContext();
        var row = await ctx.Invoices.FirstOrDefaultAsync(i => i.Id == invoiceId);
        if (row is null)
            return;
        var entity = Deserialize(row);
        entity.Status = status;
        row.Status = status.ToString();
        row.Blob2 = JsonConvert.SerializeObject(entity, BlobSerializer.Settings);
        await ctx.SaveChangesAsync();
    }

    internal async Task<string[]> GetInvoiceIdsWithStatus(InvoiceStatus status)
    {
        await using var ctx = dbContextFactory.CreateContext();
        var name = status.ToString();
        return await ctx.Invoices.Where(i => i.Status == name).Select(i => i.Id).ToArrayAsync();
    }

    private static InvoiceEntity Deserialize(InvoiceData row)
    {
        var entity = JsonConvert.DeserializeObject<InvoiceEntity>(row.Blob2, BlobSerializer.Settings) ?? new InvoiceEntity();
        entity.Attach();
        return entity;
    }

    private static async Task<InvoiceEntity> ToEntityAsync(ApplicationDbContext ctx, InvoiceData row)
    {
        var entity = Deserialize(row);
        var payments = await ctx.Payments.AsNoTracking().Where(p => p.InvoiceDataId == row.Id).OrderBy(p => p.Created).ToListAsync();
        entity.Payments = payments.Select(PaymentEntity.From).ToList();
        return entity;
    }
}

public class PaymentService(ApplicationDbContextFactory dbContextFactory)
{
    // Null when a payment with this id is already recorded.
    public async Task<PaymentEntity?> AddPayment(PaymentData data, HashSet<string> searchTerms)
    {
        if (string.IsNullOrEmpty(data.Id))
            data.Id = Guid.NewGuid().ToString("N");
        await using var ctx = dbContextFactory.CreateContext();
        if (await ctx.Payments.AnyAsync(p => p.Id == data.Id))
            return null;
        ctx.Payments.Add(data);
        foreach (var term in searchTerms.Where(t => !string.IsNullOrEmpty(t)))
            ctx.InvoiceSearches.Add(new InvoiceSearchData { InvoiceDataId = data.InvoiceDataId, Value = term });
        try
        {
            await ctx.SaveChangesAsync();
        }
        catch (DbUpdateException)
        {
            // Recorded by a concurrent call.
            if (await ExistsAsync(data.Id))
                return null;
            throw;
        }
        return PaymentEntity.From(data);
    }

    private async Task<bool> ExistsAsync(string paymentId)
    {
        await using var ctx = dbContextFactory.CreateContext();
        return await ctx.Payments.AnyAsync(p => p.Id == paymentId);
    }
}

public class PaymentMethodHandlerDictionary
{
    private readonly Dictionary<PaymentMethodId, IPaymentMethodHandler> _handlers = new();

    public PaymentMethodHandlerDictionary(IEnumerable<IPaymentMethodHandler> handlers)
    {
        foreach (var handler in handlers)
            _handlers.TryAdd(handler.PaymentMethodId, handler);
    }

    public IPaymentMethodHandler this[PaymentMethodId id] => _handlers[id];
    public bool TryGetValue(PaymentMethodId id, out IPaymentMethodHandler handler) => _handlers.TryGetValue(id, out handler!);
    public IEnumerable<IPaymentMethodHandler> All => _handlers.Values;
}
