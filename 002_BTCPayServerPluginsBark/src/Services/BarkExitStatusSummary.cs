using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed class BarkExitStatusSummary
{
	public bool HasOnchainBalance { get; init; }

	public bool HasExitStatuses { get; init; }

	public string? ExitStatusError { get; init; }

	public BarkExitFeeEstimate? ExitFeeEstimate { get; init; }

	/// <summary>
	/// With no estimate, 1000 sat is required, matching MinimumOnchainBalanceSat.
	/// </summary>
	public long RequiredOnchainSat => ExitFeeEstimate?.ExitBroadcastFeeSat ?? BarkExitStatusService.MinimumOnchainBalanceSat;

	public long ConfirmedOnchainSat { get; init; }

	/// <summary>
	/// Only confirmed on-chain funds count toward covering the broadcast fee.
	/// </summary>
	public bool HasSufficientOnchainBalance => ConfirmedOnchainSat >= RequiredOnchainSat;

	/// <summary>
	/// A pending exit balance counts as in progress even when no row is active.
	/// </summary>
	public bool HasExitInProgress => Totals.PendingExitSat > 0 || ExitRows.Any(row => row.IsActive);

	/// <summary>
	/// True when the exit covers the whole wallet: every spendable VTXO is exiting, or no
	/// spendable VTXO is left while an exit is pending.
	/// </summary>
	public bool IsExitAll { get; init; }

	public BarkBalanceTotals Totals { get; init; } = BarkBalanceTotals.Empty;

	public List<BarkExitStatusRow> ExitRows { get; init; } = [];

	public List<ExitTransactionStatus> ExitStatuses { get; init; } = [];

}
