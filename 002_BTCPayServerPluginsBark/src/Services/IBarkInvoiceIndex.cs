/*
 * Invoice lookups: by id, by payment method and tracked destination, by a search term within a
 * store, and, in one batch, invoice ids for a collection of Lightning payment hashes.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Payments;
using BTCPayServer.Services.Invoices;

namespace BTCPayServer.Plugins.Bark.Services;

public interface IBarkInvoiceIndex
{
    Task<InvoiceEntity> GetInvoiceAsync(string invoiceId, CancellationToken cancellationToken = default);
    Task<InvoiceEntity> GetInvoiceFromAddressAsync(PaymentMethodId paymentMethodId, string trackedDestination, CancellationToken cancellationToken = default);
    Task<InvoiceEntity> FindBySearchTermAsync(string storeId, string term, CancellationToken cancellationToken = default);
    Task<BarkPaymentInvoiceIds> GetPaymentInvoiceIdsAsync(
        string storeId,
        IReadOnlyCollection<string> lightningPaymentHashes,
        CancellationToken cancellationToken = default);
}
