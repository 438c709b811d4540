/*
 * Looks up a store's BTC-to-fiat rate and formats sat amounts and rates in that currency.
 * FetchFiatRateAsync reads the store's default currency and rate rule and fetches the bid price
 * within five seconds. It returns the rate together with the currency that callers pass on to
 * FormatFiat. A missing store or a failed fetch falls back to a null rate and "USD". BTC, SATS or
 * a missing rule return a null rate with the store's own currency.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Data;
using BTCPayServer.Rating;
using BTCPayServer.Services;
using BTCPayServer.Services.Rates;
using BTCPayServer.Services.Stores;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed class BarkFiatFormatter
{
	private readonly StoreRepository _storeRepository;
	private readonly RateFetcher _rateFetcher;
	private readonly DisplayFormatter _displayFormatter;
	private readonly DefaultRulesCollection _defaultRules;
	private readonly CurrencyNameTable _currencies;
	private readonly ILogger<BarkFiatFormatter> _logger;

	public BarkFiatFormatter(
		StoreRepository storeRepository,
		RateFetcher rateFetcher,
		DisplayFormatter displayFormatter,
		DefaultRulesCollection defaultRules,
		CurrencyNameTable currencies,
		ILogger<BarkFiatFormatter> logger)
	{
		_storeRepository = storeRepository;
		_rateFetcher = rateFetcher;
		_displayFormatter = displayFormatter;
		_defaultRules = defaultRules;
		_currencies = currencies;
		_logger = logger;
	}

	public async Task<(decimal? Rate, string Currency)> FetchFiatRateAsync(
		string storeId,
		StoreData? currentStore = null,
		CancellationToken cancellationToken = default)
	{
		try
		{
			// A supplied currentStore skips the repository lookup, and storeId is still used for
			// the rate context.
			var store = currentStore ?? await _storeRepository.FindStore(storeId);
			if (store == null)
				return (null, "USD");

			var storeBlob = store.GetStoreBlob();
			var currency = storeBlob.DefaultCurrency;

			// Amounts in BTC or SATS need no fiat rate.
			if (currency is "BTC" or "SATS")
				return (null, currency);

			var rateRule = storeBlob.GetRateRules(_defaultRules)?.GetRuleFor(new CurrencyPair("BTC", currency));
			if (rateRule == null)
				return (null, currency);

			// The five-second timeout is linked with the caller's token. A caller cancellation
			// propagates, while a timeout is caught below and falls back to USD.
			using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
			using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);
			var result = await _rateFetcher.FetchRate(
				rateRule,
				new StoreIdRateContext(storeId),
				linkedCts.Token);
			// Uses the bid side, which is null when the fetch produced no bid-ask pair.
			return (result.BidAsk?.Bid, currency);
		}
		catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
		{
			// Even when the store's currency is known, an error reports "USD" with a null rate.
			_logger.LogDebug(ex, "Failed to fetch fiat rate for store {StoreId}", storeId);
			return (null, "USD");
		}
	}

	public string? FormatFiat(long amountSat, decimal? rate, string currency)
	{
		// A null rate gives null, which lets callers show sats only.
		if (rate is not { } fiatRate)
			return null;
		var fiat = BarkFormatting.CalculateFiat(amountSat, fiatRate, 2);
		return _displayFormatter.Currency(fiat, currency, DisplayFormatter.CurrencyFormat.Code);
	}

	public string? FormatRate(decimal rate, string currency)
	{
		return _displayFormatter.Currency(rate, currency, DisplayFormatter.CurrencyFormat.Code);
	}

	/// <summary>
	/// A blank currency falls back to USD, and the true argument is passed unchanged to
	/// GetCurrencyData.
	/// </summary>
	public int GetDivisibility(string currency) => _currencies.GetCurrencyData(string.IsNullOrWhiteSpace(currency) ? "USD" : currency, true).Divisibility;
}
