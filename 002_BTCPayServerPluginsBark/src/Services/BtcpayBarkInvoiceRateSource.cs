/*
 * Adapts the server's store and invoice repositories to IBarkInvoiceRateSource, which
 * BarkInvoiceRates.LoadAsync queries for tracked currencies and per-invoice rate books.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BTCPayServer.Data;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Stores;

namespace BTCPayServer.Plugins.Bark.Services;

// Reads the store's tracked currencies and the per-invoice rate books from the server's repositories.
public sealed class BtcpayBarkInvoiceRateSource(
	StoreRepository storeRepository,
	InvoiceRepository invoiceRepository) : IBarkInvoiceRateSource
{
	public async Task<IReadOnlyCollection<string>> GetTrackedCurrenciesAsync(string storeId)
	{
		var store = await storeRepository.FindStore(storeId);
		// An unknown store yields an empty set instead of null, so LoadAsync can union currencies
		// into it.
		return store?.GetStoreBlob().GetTrackedRates() ?? new HashSet<string>();
	}

	public async Task<IReadOnlyDictionary<string, RateBook>> GetRatesOfInvoicesAsync(IReadOnlyCollection<string> invoiceIds)
	{
		// The ordinal set drops duplicate ids and keeps differently cased ids distinct.
		return await invoiceRepository.GetRatesOfInvoices(new HashSet<string>(invoiceIds, StringComparer.Ordinal));
	}
}
