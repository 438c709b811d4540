/*
 * Rate reads for a store's tracked currencies and, in one batch, the RateBook of each of several
 * invoices, keyed by string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BTCPayServer.Payments;
using BTCPayServer.Services.Invoices;

namespace BTCPayServer.Plugins.Bark.Services;

public interface IBarkInvoiceRateSource
{
    Task<IReadOnlyCollection<string>> GetTrackedCurrenciesAsync(string storeId);
    Task<IReadOnlyDictionary<string, RateBook>> GetRatesOfInvoicesAsync(IReadOnlyCollection<string> invoiceIds);
}
