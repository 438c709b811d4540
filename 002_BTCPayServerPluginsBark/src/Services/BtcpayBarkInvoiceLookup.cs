/*
 * Resolves a payment destination to a reference for the invoice it pays. Ark addresses go through
 * the data service to an invoice id and then to the index. Lightning BOLT11 strings are looked up
 * by payment hash under each BTC Lightning method, falling back to a store-scoped text search. Any
 * invoice from a different store is discarded, and a match returns its id together with app tags
 * and payment-request ids read from its internal tags.
 */
using BTCPayServer.Payments;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Apps;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.PaymentRequests;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed class BtcpayBarkInvoiceLookup(
    IBarkInvoiceIndex invoiceIndex,
    IBarkDataService dataService) : IBarkInvoiceLookup
{
    /// <summary>
    /// These are the BTC Lightning and LNURL method ids, tried in this order. The index class
    /// reuses them to filter address rows.
    /// </summary>
    internal static readonly PaymentMethodId[] LightningMethods =
    [
        PaymentTypes.LN.GetPaymentMethodId("BTC"),
        PaymentTypes.LNURL.GetPaymentMethodId("BTC")
    ];

    public async Task<BarkInvoiceRef?> FindByDestinationAsync(
        string storeId,
        TransactionSource source,
        string destination,
        CancellationToken cancellationToken = default)
    {
        InvoiceEntity? invoice = source switch
        {
            TransactionSource.Ark => await FindArkAsync(storeId, destination, cancellationToken),
            TransactionSource.Lightning => await FindLightningAsync(storeId, destination, cancellationToken),
            _ => null,
        };
        // The address lookups take no store id, so this ordinal check keeps an invoice of another
        // store from being returned. Unknown sources also end here as null.
        if (invoice == null || !string.Equals(invoice.StoreId, storeId, StringComparison.Ordinal))
            return null;
        return new BarkInvoiceRef(
            invoice.Id,
            AppService.GetAppInternalTags(invoice),
            PaymentRequestRepository.GetPaymentIdsFromInternalTags(invoice));
    }

    private async Task<InvoiceEntity?> FindArkAsync(string storeId, string arkAddress, CancellationToken cancellationToken)
    {
        var invoiceId = await dataService.GetArkInvoiceIdByAddressAsync(storeId, arkAddress, cancellationToken);
        return invoiceId == null ? null : await invoiceIndex.GetInvoiceAsync(invoiceId, cancellationToken);
    }

    private async Task<InvoiceEntity?> FindLightningAsync(
        string storeId,
        string bolt11,
        CancellationToken cancellationToken)
    {
        var paymentHash = BarkBolt11.TryExtractPaymentHash(bolt11);
        // When no hash can be extracted, the method skips the address lookups and goes straight to
        // text search.
        if (paymentHash is not null)
        {
            foreach (var method in LightningMethods)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var invoice = await invoiceIndex.GetInvoiceFromAddressAsync(method, paymentHash, cancellationToken);
                if (invoice is not null)
                    return invoice;
            }
        }
        // Also reached when neither Lightning method matched the hash.
        return await invoiceIndex.FindBySearchTermAsync(storeId, bolt11, cancellationToken);
    }
}
