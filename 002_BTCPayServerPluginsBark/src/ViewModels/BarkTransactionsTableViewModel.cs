using System;
using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Inputs for the unified Ark/LN/On-chain transaction table partial.
/// All values are pre-formatted strings ready to render.
/// </summary>
public sealed class BarkTransactionsTableViewModel
{
    /// <summary>
    /// DOM id for the top-level &lt;tbody&gt;.
    /// </summary>
    public string TableId { get; init; }

    /// <summary>
    /// Rows rendered in the table.
    /// </summary>
    public IReadOnlyList<TransactionViewModel> Transactions { get; init; } = System.Array.Empty<TransactionViewModel>();

    /// <summary>Optional &lt;div&gt; class applied to the wrapping element.</summary>
    public string TableClass { get; init; } = string.Empty;

    /// <summary>
    /// Message rendered when <see cref="Transactions"/> is empty.
    /// </summary>
    public string EmptyMessage { get; init; }

    /// <summary>
    /// Currencies the row-detail modal should pre-populate in its per-row
    /// fiat-rate table.
    /// </summary>
    public IReadOnlyList<string> RateCurrencies { get; init; } = System.Array.Empty<string>();
}
