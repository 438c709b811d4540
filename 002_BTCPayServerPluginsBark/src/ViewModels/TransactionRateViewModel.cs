namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Per-transaction fiat snapshot — one row per currency.
/// </summary>
/// <param name="Currency">3-letter currency code, e.g. <c>"USD"</c>.</param>
/// <param name="Rate">Pre-formatted fiat amount.</param>
public sealed record TransactionRateViewModel(string Currency, string Rate);
