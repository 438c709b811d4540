using System;
using System.Collections.Generic;
using BTCPayServer.Models;
using BTCPayServer.Plugins.Bark.Services;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public sealed class BarkWalletViewModel : BasePagingViewModel
{
    public required string StoreId { get; init; }
    public string BalanceFiat { get; init; }
    /// <summary>
    /// USD with two decimals applies only when the caller sets no store currency.
    /// </summary>
    public string FiatCurrency { get; init; } = "USD";

    /// <summary>Decimal divisibility of <see cref="FiatCurrency"/>.</summary>
    public int FiatDivisibility { get; init; } = 2;

    /// <summary>
    /// Totals are empty rather than null, so a wallet that failed to open still renders zero
    /// balances. WalletUnavailable tells that case apart from a real empty wallet.
    /// </summary>
    public BarkBalanceTotals Totals { get; init; } = BarkBalanceTotals.Empty;

    /// <summary>
    /// Transactions in the unified <see cref="TransactionViewModel"/> shape.
    /// </summary>
    public List<TransactionViewModel> Transactions { get; init; } = [];

    /// <summary>
    /// True when the underlying transaction list is incomplete.
    /// </summary>
    public bool TransactionsIncomplete { get; init; }

    /// <summary>
    /// True when the wallet could not be opened, as opposed to a genuinely
    /// empty wallet.
    /// </summary>
    public bool WalletUnavailable { get; init; }

    /// <summary>
    /// Currencies the per-row detail modal pre-renders for each
    /// transaction's fiat rate. Empty suppresses the rates table.
    /// </summary>
    public IReadOnlyList<string> RateCurrencies { get; init; } = [];

    /// <summary>
    /// Whether refresh movements are hidden from the transaction list.
    /// </summary>
    public bool HideRefreshMovements { get; init; } = true;

    /// <summary>
    /// Y-axis values for the balance-history sparkline.
    /// </summary>
    public List<decimal> BalanceHistorySeries { get; init; } = [];

    /// <summary>
    /// X-axis labels for the balance-history sparkline.
    /// </summary>
    public List<string> BalanceHistoryLabels { get; init; } = [];
    /// <summary>
    /// Page count is the number of rows in Transactions, not the wallet's total movement count.
    /// </summary>
    public override int CurrentPageCount => Transactions.Count;
}
