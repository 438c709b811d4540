// Stands in for BTCPay Server's invoice flow: creation through the payment method handlers, payment tracking and the Lightning method.
using BTCPayServer.Client.Models;
using BTCPayServer.Configuration;
using BTCPayServer.Data;
using BTCPayServer.Events;
using BTCPayServer.Lightning;
using BTCPayServer.Payments;
using BTCPayServer.Payments.Lightning;
using BTCPayServer.Rating;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Rates;
using BTCPayServer.Services.Stores;
using Microsoft.Extensions.Hosting;
using NBitcoin;
using NBitcoin.DataEncoders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BTCPayServer.Hosting;

public class InvoiceService(
    PaymentMethodHandlerDictionary handlers,
    InvoiceRepository invoiceRepository,
    RateFetcher rateFetcher,
    ILogger<InvoiceService> logger)
{
    // Asks every enabled payment method of the store for its prompt; a method that throws
    // PaymentMethodUnavailableException is left out of the invoice.
    public async Task<InvoiceEntity> CreateInvoiceAsync(StoreData store, CreateInvoiceRequest request, CancellationToken cancellationToken = default)
    {
        var blob = store.GetStoreBlob();
        var now = DateTimeOffset.UtcNow;
        var invoice = new InvoiceEntity
        {
            Id = Encoders.Base58.EncodeData(RandomUtils.GetBytes(16)),
            StoreId = store.Id,
            Status = InvoiceStatus.New,
            Created = now,
            ExpirationTime = now + TimeSpan.FromMinutes(request.Checkout?.ExpirationMinutes ?? blob.InvoiceExpirationMinutes),
            Price = request.Amount ?? 0m,
            Currency = (request.Currency ?? blob.DefaultCurrency).ToUpperInvariant(),
            DefaultPaymentMethod = PaymentMethodId.TryParse(request.Checkout?.DefaultPaymentMethod) ?? store.GetDefaultPaymentId()
        };
        foreach (var currency in blob.GetTrackedRates().Append(invoice.Currency).Distinct())
        {
            var pair = new CurrencyPair("BTC", currency);
            if (rateFetcher.GetRate(pair) is { } rate)
                invoice.Rates[pair.ToString()] = rate;
        }

        var allowed = request.Checkout?.PaymentMethods?.Select(PaymentMethodId.TryParse).OfType<PaymentMethodId>().ToHashSet();
        var contexts = new List<(IPaymentMethodHandler Handler, PaymentMethodContext Context)>();
        foreach (var (id, config) in store.GetPaymentMethodConfigs())
        {
            if (blob.IsExcluded(id) || (allowed is { Count: > 0 } && !allowed.Contains(id)) || !handlers.TryGetValue(id, out var handler))
                continue;
            var prompt = new PaymentPrompt { PaymentMethodId = id, ParentEntity = invoice };
            var context = new PaymentMethodContext(store, blob, invoice, prompt, config);
            try
            {
                await handler.BeforeFetchingRates(context);
                var rate = new RateBook(invoice.Rates).TryGetRate(new CurrencyPair(prompt.Currency, invoice.Currency))
                           ?? throw new PaymentMethodUnavailableException($"No rate for {prompt.Currency}_{invoice.Currency}");
                prompt.Rate = rate;
                await handler.ConfigurePrompt(context);
                invoice.Prompts.Add(prompt);
                contexts.Add((handler, context));
            }
            catch (PaymentMethodUnavailableException ex)
            {
                logger.LogInformation("Invoice {InvoiceId}: {PaymentMethodId} unavailable: {Reason}", invoice.Id, id, ex.Message);
            }
        }
        if (invoice.Prompts.Count == 0)
            throw new InvalidOperationException("No payment method is available for this invoice");

        await invoiceRepository.CreateInvoiceAsync(invoice,
            invoice.Prompts.SelectMany(p => new[] { p.Destination, p.TrackedDestination }).Append(invoice.Id).OfType<string>());
        foreach (var (handler, context) in contexts)
            await handler.AfterSavingInvoice(context);
        return invoice;
    }
}

// Marks invoices paid from their payments, and expired once their time is up.
public class InvoiceWatcher(EventAggregator events, InvoiceRepository invoiceRepository, ILogger<InvoiceWatcher> logger) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using var subscription = events.SubscribeAsync<InvoiceEvent>(async e =>
        {
            if (e.Name == InvoiceEvent.ReceivedPayment)
                await UpdateAsync(e.Invoice.Id);
        });
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                foreach (var id in await invoiceRepository.GetInvoiceIdsWithStatus(InvoiceStatus.New))
                    await UpdateAsync(id);
            }
            catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
            {
                logger.LogWarning(ex, "Invoice check failed");
            }
            await Task.Delay(TimeSpan.FromSeconds(5), stoppingToken).ContinueWith(_ => { });
        }
    }

    internal async Task UpdateAsync(string invoiceId)
    {
        var invoice = await invoiceRepository.GetInvoice(invoiceId);
        if (invoice is null || invoice.Status is InvoiceStatus.Settled or InvoiceStatus.Invalid)
            return;
        var paid = invoice.Prompts.Any(p => !p.Inactive && p.Calculate().Due <= 0m) && invoice.Payments.Count > 0;
        // This stub keeps no exception status. An invoice still New that expires after a partial
        // payment just becomes Expired, whereas BTCPay Server also flags such an invoice
        // PaidPartial.
        var status = paid
            ? invoice.Payments.All(p => p.Status == "Settled") ? InvoiceStatus.Settled : InvoiceStatus.Processing
            : invoice.Status == InvoiceStatus.New && invoice.ExpirationTime < DateTimeOffset.UtcNow ? InvoiceStatus.Expired : invoice.Status;
        if (status == invoice.Status)
            return;
        await invoiceRepository.UpdateStatusAsync(invoice.Id, status);
        invoice.Status = status;
        logger.LogInformation("Invoice {InvoiceId} is {Status}", invoice.Id, status);
        if (status == InvoiceStatus.Settled)
            events.Publish(new InvoiceEvent(invoice, InvoiceEvent.PaidInFull));
        else if (status == InvoiceStatus.Expired)
            events.Publish(new InvoiceEvent(invoice, InvoiceEvent.Expired));
    }
}

public class LightningPromptDetails
{
    public string? InvoiceId { get; set; }
    public string? PaymentHash { get; set; }
}

public class LightningPaymentDetails
{
    public string? PaymentHash { get; set; }
    public string? Preimage { get; set; }
}

// The BTC-LN payment method: a BOLT11 invoice from the store's Lightning connection string.
public class LightningPaymentHandler(LightningClientFactoryService clientFactory, BTCPayServerOptions options) : IPaymentMethodHandler
{
    public PaymentMethodId PaymentMethodId { get; } = PaymentTypes.LN.GetPaymentMethodId("BTC");
    public JsonSerializer Serializer { get; } = BlobSerializer.CreateSerializer().Item2;

    public Task BeforeFetchingRates(PaymentMethodContext context)
    {
        context.Prompt.Currency = "BTC";
        // Divisibility 8 makes Calculate round the amount due to whole satoshis, whereas BTCPay
        // Server's Lightning handler sets the prompt's divisibility to 11, which keeps
        // millisatoshi precision.
        context.Prompt.Divisibility = 8;
        context.Prompt.RateDivisibility = 8;
        return Task.CompletedTask;
    }

    public async Task ConfigurePrompt(PaymentMethodContext context)
    {
        var config = (LightningPaymentMethodConfig)ParsePaymentMethodConfig(context.PaymentMethodConfig);
        if (config.GetExternalLightningUrl() is not { } connectionString)
            throw new PaymentMethodUnavailableException("No Lightning node is set for this store");
        var due = context.Prompt.Calculate().Due;
        if (due <= 0)
            throw new PaymentMethodUnavailableException("Nothing is due");
        LightningInvoice invoice;
        try
        {
            var client = clientFactory.Create(connectionString, options.Network.NBitcoinNetwork);
            var expiry = context.InvoiceEntity.ExpirationTime - DateTimeOffset.UtcNow;
            invoice = await client.CreateInvoice(new CreateInvoiceParams(LightMoney.FromUnit(due, LightMoneyUnit.BTC), $"Paid to {context.Store.StoreName} (Invoice {context.InvoiceEntity.Id})", expiry));
        }
        catch (Exception ex) when (ex is not PaymentMethodUnavailableException)
        {
            throw new PaymentMethodUnavailableException($"The Lightning node could not make an invoice: {ex.Message}");
        }
        var hash = invoice.PaymentHash ?? BOLT11PaymentRequest.Parse(invoice.BOLT11, options.Network.NBitcoinNetwork).PaymentHash?.ToString();
        context.Prompt.Destination = invoice.BOLT11;
        context.Prompt.TrackedDestination = hash;
        context.Prompt.Details = JObject.FromObject(new LightningPromptDetails { InvoiceId = invoice.Id, PaymentHash = hash }, Serializer);
    }

    public Task AfterSavingInvoice(PaymentMethodContext context) => Task.CompletedTask;
    public object ParsePaymentPromptDetails(JToken details) => details.ToObject<LightningPromptDetails>(Serializer)!;
    public object ParsePaymentMethodConfig(JToken config) => config.ToObject<LightningPaymentMethodConfig>(Serializer)!;
    public object ParsePaymentDetails(JToken details) => details.ToObject<LightningPaymentDetails>(Serializer)!;
    public void StripDetailsForNonOwner(object details) => ((LightningPaymentDetails)details).Preimage = null;
}

// Listens on each store's Lightning node and records a payment when one of its invoices is paid.
public class LightningListener(
    StoreRepository storeRepository,
    InvoiceRepository invoiceRepository,
    PaymentService paymentService,
    PaymentMethodHandlerDictionary handlers,
    LightningClientFactoryService clientFactory,
    BTCPayServerOptions options,
    EventAggregator events,
    ILogger<LightningListener> logger) : BackgroundService
{
    private readonly Dictionary<string, (string ConnectionString, Task Listening)> _listening = new();

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var lnId = PaymentTypes.LN.GetPaymentMethodId("BTC");
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                foreach (var store in await storeRepository.GetStores())
                {
                    if (store.GetPaymentMethodConfig<LightningPaymentMethodConfig>(lnId, handlers)?.GetExternalLightningUrl() is not { } connectionString)
                        continue;
                    if (_listening.TryGetValue(store.Id, out var current) && current.ConnectionString == connectionString && !current.Listening.IsCompleted)
                        continue;
                    _listening[store.Id] = (connectionString, ListenAsync(store.Id, connectionString, stoppingToken));
                }
            }
            catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
            {
                logger.LogWarning(ex, "Lightning listener check failed");
            }
            await Task.Delay(TimeSpan.FromSeconds(5), stoppingToken).ContinueWith(_ => { });
        }
    }

    private async Task ListenAsync(string storeId, string connectionString, CancellationToken cancellationToken)
    {
        await Task.Yield();
        try
        {
            var client = clientFactory.Create(connectionString, options.Network.NBitcoinNetwork);
            using var listener = await client.Listen(cancellationToken);
            while (!cancellationToken.IsCancellationRequested)
            {
                var paid = await listener.WaitInvoice(cancellationToken);
                if (paid.Status == LightningInvoiceStatus.Paid)
                    await RecordAsync(storeId, paid);
            }
        }
        catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
        {
            logger.LogWarning(ex, "Lightning listener of store {StoreId} stopped", storeId);
        }
    }

    private async Task RecordAsync(string storeId, LightningInvoice paid)
    {
        var lnId = PaymentTypes.LN.GetPaymentMethodId("BTC");
        var hash = paid.PaymentHash ?? BOLT11PaymentRequest.Parse(paid.BOLT11, options.Network.NBitcoinNetwork).PaymentHash?.ToString();
        if (hash is null || await invoiceRepository.GetInvoiceFromAddress(lnId, hash) is not { } invoice || invoice.StoreId != storeId)
            return;
        var received = paid.AmountReceived ?? paid.Amount;
        var data = new PaymentData
        {
            Id = $"{hash}-{lnId}",
            InvoiceDataId = invoice.Id,
            PaymentMethodId = lnId.ToString(),
            Created = paid.PaidAt ?? DateTimeOffset.UtcNow,
            Amount = received.ToUnit(LightMoneyUnit.BTC),
            Currency = "BTC",
            Blob2 = new JObject { ["details"] = JObject.FromObject(new LightningPaymentDetails { PaymentHash = hash, Preimage = paid.Preimage }, BlobSerializer.Serializer) }.ToString(Formatting.None)
        };
        if (await paymentService.AddPayment(data, [hash, paid.BOLT11]) is { } payment)
        {
            logger.LogInformation("Invoice {InvoiceId} received a Lightning payment of {Amount} BTC", invoice.Id, data.Amount);
            events.Publish(new InvoiceEvent(invoice, InvoiceEvent.ReceivedPayment) { Payment = payment });
        }
    }
}
