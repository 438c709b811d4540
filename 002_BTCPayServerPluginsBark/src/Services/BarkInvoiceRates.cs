using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BTCPayServer.Rating;
using BTCPayServer.Services.Invoices;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Per-invoice BTC rates for tagged movements. RateOf returns null when the invoice settled
/// without a rate for that currency; consumers draw the dash.
/// </summary>
public sealed class BarkInvoiceRates
{
	/// <summary>
	/// No currencies and no rates, so RateOf always returns null.
	/// </summary>
	public static readonly BarkInvoiceRates Empty = new([], new Dictionary<(string InvoiceId, string Currency), decimal>());

	private BarkInvoiceRates(IReadOnlyList<string> currencies, IReadOnlyDictionary<(string InvoiceId, string Currency), decimal> rates)
	{
		Currencies = currencies;
		_rates = rates;
	}

	private readonly IReadOnlyDictionary<(string InvoiceId, string Currency), decimal> _rates;

	public IReadOnlyList<string> Currencies { get; }

	public decimal? RateOf(string? invoiceId, string currency) =>
		invoiceId is not null && _rates.TryGetValue((invoiceId, currency), out var rate) ? rate : null;

	private const string CryptoCode = "BTC";

	public static async Task<BarkInvoiceRates> LoadAsync(IBarkInvoiceRateSource source, string storeId, IEnumerable<string> invoiceIds, bool includeInvoiceCurrencies = true)
	{
		// OfType drops null ids before the lookup. Duplicates collapse ordinally.
		var books = await source.GetRatesOfInvoicesAsync(invoiceIds.OfType<string>().ToHashSet(StringComparer.Ordinal));
		var currencies = new HashSet<string>(await source.GetTrackedCurrenciesAsync(storeId), StringComparer.Ordinal);
		if (includeInvoiceCurrencies)
		{
			// Union in every currency an invoice actually carries a rate for: a tracked-rates edit between settlement and render would
			// otherwise blank those columns.
			foreach (var book in books.Values)
				book.AddCurrencies(currencies);
		}
		// BTC is the wallet balance column itself; a BTC column beside it would be BTC/BTC.
		currencies.Remove(CryptoCode);
		var ordinal = StringComparer.Ordinal;
		// An ordinal sort keeps the column order stable across cultures, for example "EUR" before
		// "USD".
		var sortedCurrencies = currencies.Order(ordinal).ToList();

		var rates = new Dictionary<(string InvoiceId, string Currency), decimal>();
		foreach (var (invoiceId, book) in books)
		{
			foreach (var currency in sortedCurrencies)
			{
				// Only pairs the book can rate are stored. Any gap is left out rather than stored
				// as zero.
				if (book.TryGetRate(new CurrencyPair(CryptoCode, currency)) is { } rate)
					rates[(invoiceId, currency)] = rate;
			}
		}
		return new BarkInvoiceRates(sortedCurrencies, rates);
	}
}
