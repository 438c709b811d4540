using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Backs the dashboard's "Recent Bark Activity" widget and its paginated partial. The
/// view model exists separately from BarkWalletViewModel because the widget needs only
/// the recent rows + store id, without the active-location selector / send-recommendation
/// state the wallet page carries.
///
/// InitialRendering mirrors BTCPay core's TransactionsPartialViewModel.InitialRendering:
/// the full-shell render sets it true so the partial can emit the enclosing
/// &lt;div id="DashboardRecentBarkTransactions"&gt;, and the "load older" AJAX re-render sets
/// it false so only the inner list and pager come back.
/// </summary>
public sealed class BarkRecentTransactionsDashboardWidgetViewModel
{
    public bool InitialRendering { get; init; }
    /// <summary>
    /// Defaults to an empty string rather than being required as on BarkBaseViewModel, so a widget
    /// built without it renders with an empty store id.
    /// </summary>
    public string StoreId { get; init; } = string.Empty;
    /// <summary>
    /// Starts empty so the partial can enumerate rows without a null check.
    /// </summary>
    public List<TransactionViewModel> Transactions { get; init; } = new();
}
