using System;
using System.Collections.Generic;
using BTCPayServer.Models;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Models;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Coin-list page for one store. Collections and totals default to empty, so the view can iterate
/// them without null checks.
/// </summary>
public sealed class BarkVtxosViewModel : BasePagingViewModel
{
    public required string StoreId { get; init; }

    public List<BarkVtxo> Vtxos { get; init; } = [];
    public List<BarkExitStatusRow> ExitRows { get; init; } = [];
    public BarkBalanceTotals Totals { get; init; } = BarkBalanceTotals.Empty;
    public bool HasExitInProgress { get; init; }

    /// <summary>
    /// Time the next intra-Ark round is scheduled to start, or null if
    /// unknown.
    /// </summary>
    public DateTimeOffset? NextRoundStartTimeUtc { get; init; }

    /// <summary>
    /// Cadence between consecutive intra-Ark rounds, or null when unknown.
    /// </summary>
    public TimeSpan? RoundInterval { get; init; }

    /// <summary>
    /// Latest known bitcoin block height, or null when unknown.
    /// </summary>
    public int? TipHeight { get; init; }

    /// <summary>
    /// Primary fiat rate for the store, or null when no rate is available.
    /// </summary>
    public decimal? FiatRate { get; init; }

    /// <summary>
    /// USD is used only when the caller sets no currency.
    /// </summary>
    public string FiatCurrency { get; init; } = "USD";

    /// <summary>
    /// Fiat-converted total balance, formatted.
    /// Null when no fiat rate is available for the store.
    /// </summary>
    public string BalanceFiat { get; init; }

    public bool RefreshOnReceive { get; init; }

    /// <summary>
    /// Configured auto-refresh threshold in hours. Null
    /// when no wallet is configured.
    /// </summary>
    public int? AutoRefreshThresholdHours { get; init; }

    public bool HasBtcpayOnchainWallet { get; init; }

    /// <summary>
    /// Paging counts only the VTXOs on the current page. Exit rows and totals do not add to it.
    /// </summary>
    public override int CurrentPageCount => Vtxos.Count;
}
