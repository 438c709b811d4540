using System;
using System.Threading.Tasks;
using BTCPayServer;
using BTCPayServer.Data;
using BTCPayServer.Payments;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.PaymentHandlers;

/// <summary>
/// Native Ark payment method handler. Uses elnevan to mint a receive address
/// for each invoice and records it through the plugin's data service.
/// </summary>
public sealed class BarkPaymentMethodHandler : IPaymentMethodHandler
{
    private IServiceProvider _serviceProvider;
    /// <summary>
    /// Caps re-minting. After ten addresses that are all taken, the method is reported unavailable.
    /// </summary>
    private const int MaxAddressAttempts = 10;

    public BarkPaymentMethodHandler(IServiceProvider serviceProvider, PaymentMethodId paymentMethodId)
    {
        this._serviceProvider = serviceProvider;
        PaymentMethodId = paymentMethodId;
        // Uses BTCPay's blob serializer, so prompt details and config round-trip in the same
        // format the server stores.
        Serializer = BlobSerializer.CreateSerializer().Item2;
    }

    public PaymentMethodId PaymentMethodId { get; }
    public JsonSerializer Serializer { get; }

    /// <summary>
    /// The Ark method prices at the bitcoin chain rate (1:1 with BTC), so we
    /// declare BTC explicitly with 8 decimals and no fee.
    /// </summary>
    public Task BeforeFetchingRates(PaymentMethodContext context)
    {
        context.Prompt.Currency = "BTC";
        context.Prompt.PaymentMethodFee = 0m;
        // Eight decimals is one-satoshi precision. For example, 0.00012345 BTC is 12345 sat.
        context.Prompt.Divisibility = 8;
        context.Prompt.RateDivisibility = 8;

        // A legacy prompt superseded by the ARK method is kept active.
        if (IsSupersededLegacyPrompt(context))
            context.Prompt.Inactive = false;

        // Nothing here is asynchronous. A completed task satisfies the interface.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Mint a fresh receive address for this invoice via elnevan and record it
    /// for ownership tracking.
    /// </summary>
    public async Task ConfigurePrompt(PaymentMethodContext context)
    {
        // A superseded legacy prompt is excluded with the typed exception so
        // callers can skip this method instead of failing.
        if (IsSupersededLegacyPrompt(context))
            throw new BTCPayServer.Payments.PaymentMethodUnavailableException(
                $"Replaced by {BarkPlugin.ArkPaymentMethodId}");

        // Resolved per call from the service provider rather than injected through the
        // constructor.
        var apiFactory = _serviceProvider.GetRequiredService<IElnevanApiFactory>();
        var storeId = context.InvoiceEntity.StoreId;

        // The daemon is checked before any API client is opened, so a stopped daemon only excludes
        // the method.
        if (!apiFactory.IsRunning(storeId))
            throw new BTCPayServer.Payments.PaymentMethodUnavailableException("Bark daemon is not running for this store");

        // Disposed when this method returns, after the address is recorded.
        using var apis = await apiFactory.GetApisAsync(storeId);

        var prompt = context.Prompt;
        // For example, a due of 0.00001 BTC is 1000 sat. A fully paid or zero-amount invoice gives
        // 0 and is excluded below.
        var amount = Money.Coins(prompt.Calculate().Due);
        if (amount.Satoshi <= 0)
            // Typed, graceful exclusion (BTCPay skips this method gracefully)
            // rather than a hard ArgumentException surfacing as an error.
            throw new BTCPayServer.Payments.PaymentMethodUnavailableException("Invoice amount must be greater than zero");

        // An Ark receive address is single-use: mint one and record it for
        // this invoice, re-minting if it is already recorded for another.
        var destination = await RecordArkAddressAsync(apis, storeId, context.InvoiceEntity.Id);

        // Copy the address into the BTCPay prompt so client-side code
        // finds it through the canonical prompt path (and so the existing
        // BarkCheckoutModelExtension can build the ark: BIP21).
        prompt.Destination = destination;
        // Only ArkAddress is set. OnchainAddress stays null in the stored details.
        prompt.Details = JObject.FromObject(new BarkPaymentPromptDetails { ArkAddress = destination }, Serializer);
    }

    /// <summary>
    /// Mints a receive address and records it for this invoice, re-minting if
    /// the address turns out to already belong to another invoice. The number
    /// of attempts is bounded.
    /// </summary>
    private async Task<string> RecordArkAddressAsync(ElnevanApis apis, string storeId, string invoiceId)
    {
        // Resolved per call, like the API factory.
        var dataService = _serviceProvider.GetRequiredService<IBarkDataService>();
        for (var attempt = 0; attempt < MaxAddressAttempts; attempt++)
        {
            var response = await apis.Wallet.AddressAsync();
            var address = response.IsOk ? response.Ok()?.Address : null;
            // A failed or empty daemon response ends the attempt at once, with no retry.
            if (address is not { Length: > 0 })
                throw new BTCPayServer.Payments.PaymentMethodUnavailableException("Failed to get Ark address");

            string? recorded;
            try
            {
                // A null result means the address is already recorded for another invoice, so the
                // loop mints again. A non-null result becomes the prompt destination.
                recorded = await dataService.SaveArkInvoicePromptAsync(storeId, invoiceId, address);
            }
            catch (Exception ex)
            {
                // The logger is optional. The cause appears only in the log, because the thrown
                // exception carries a generic message and no inner exception.
                _serviceProvider.GetService<ILogger<BarkPaymentMethodHandler>>()?.LogWarning(
                    ex, "Failed to record the Ark address of invoice {InvoiceId} in store {StoreId}", invoiceId, storeId);
                throw new BTCPayServer.Payments.PaymentMethodUnavailableException("Failed to record the Ark address");
            }
            if (recorded is not null)
                return recorded;
        }
        throw new BTCPayServer.Payments.PaymentMethodUnavailableException("Failed to get an unused Ark address");
    }

    /// <summary>
    /// True only when this handler is the legacy id, the invoice has no legacy prompt yet, the
    /// store has an ARK config, and ARK is not excluded.
    /// </summary>
    private bool IsSupersededLegacyPrompt(PaymentMethodContext context) =>
        PaymentMethodId == BarkPlugin.LegacyPaymentMethodId &&
        context.InvoiceEntity.GetPaymentPrompt(PaymentMethodId) is null &&
        context.Store.GetPaymentMethodConfig(BarkPlugin.ArkPaymentMethodId, false) is not null &&
        !context.StoreBlob.IsExcluded(BarkPlugin.ArkPaymentMethodId);

    /// <summary>
    /// Hands the just-minted address of this checkout to the destination
    /// tracker, keyed by the address, so the checkout is watched for payment.
    /// </summary>
    public Task AfterSavingInvoice(PaymentMethodContext context)
    {
        var address = context.Prompt.Destination;
        // An empty destination means no address was minted, so nothing is tracked. The tracker is
        // optional.
        if (!string.IsNullOrEmpty(address))
            _serviceProvider.GetService<CheckoutDestinationTracker>()?.Track(address, context.InvoiceEntity.Id);
        return Task.CompletedTask;
    }

    /// <summary>
    /// A JSON null deserializes to null and is turned into a FormatException.
    /// </summary>
    public object ParsePaymentPromptDetails(JToken details) =>
        details.ToObject<BarkPaymentPromptDetails>(Serializer) ??
        throw new FormatException("Invalid Bark payment prompt details");

    public object ParsePaymentMethodConfig(JToken config) =>
        config.ToObject<BarkPaymentMethodConfig>(Serializer) ??
        throw new FormatException("Invalid Bark payment method config");

    public object ParsePaymentDetails(JToken details) =>
        details.ToObject<BarkPaymentData>(Serializer) ??
        throw new FormatException("Invalid Bark payment data");

    public void StripDetailsForNonOwner(object details)
    {
        // No-op: BarkPaymentData has no authorization-sensitive fields
        // to strip.
    }
}
