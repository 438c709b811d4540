using System.Collections.Generic;
using System.Linq;
using BTCPayServer.Plugins.Bark.Services;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Data for the shared _BarkBalanceHeadline.cshtml partial. The controller computes the
/// aggregate totals + fiat conversion; the view just renders. A single instance is used by
/// both the dashboard widget and the Wallet page.
/// </summary>
public sealed class BarkBalanceHeadlineViewModel
{
    /// <summary>
    /// Filled on the first read of BreakdownRows and reused after that. The rows reflect Totals as
    /// it was at that first read.
    /// </summary>
    private IReadOnlyList<(string Label, long Sat)>? _breakdownRows;

    /// <summary>
    /// BreakdownRows drops zero and negative buckets, so all-zero totals give an empty list.
    /// ShowBreakdown reads HasBreakdown instead and does not look at that list.
    /// </summary>
    public required BarkBalanceTotals Totals { get; init; }
    public string? BalanceFiat { get; init; }
    public bool Unavailable { get; init; }

    /// <summary>
    /// Non-zero balance buckets only, in the same order the panel renders them. Zero buckets are
    /// filtered at the source so the view stays pure HTML and callers can iterate without
    /// re-checking. Materialised once and cached so a single view render enumerates no more than once.
    /// </summary>
    public IReadOnlyList<(string Label, long Sat)> BreakdownRows =>
        _breakdownRows ??= new (string Label, long Sat)[]
        {
            ("Off-chain", Totals.OffchainSat),
            ("Needs refresh", Totals.NeedsRefreshSat),
            ("On-chain", Totals.OnchainSat),
            ("Pending on-chain", Totals.OnchainPendingSat),
            ("Pending change", Totals.ExitChangePendingSat),
            ("Pending board", Totals.PendingBoardSat),
            ("Pending in round", Totals.PendingInRoundSat),
            ("Pending Ark send", Totals.PendingArkoorSendSat),
            ("Pending Lightning send", Totals.PendingLightningSendSat),
            ("Pending offboard", Totals.PendingOffboardSat),
            ("Pending exit", Totals.PendingExitSat)
        }
        .Where(row => row.Sat > 0)
        .ToList();

    /// <summary>True when the totals report a balance breakdown worth showing.</summary>
    public bool ShowBreakdown => Totals.HasBreakdown;
}
