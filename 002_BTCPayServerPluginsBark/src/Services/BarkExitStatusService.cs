/*
 * Builds a display summary of a Bark wallet's unilateral exits. GetSummaryAsync asks the supplied
 * ElnevanApis for the on-chain balance, the exit statuses and, when asked to, an exit fee
 * estimate. It then maps each exit status to a row, sorted by stage and VTXO id, and derives
 * whether the whole wallet is exiting. ToDisplay turns an exit state into a kind, status text,
 * detail, sort order and optional txid, and the row mapping goes through it. Failed API calls fall
 * back to null or empty results. A cancellation the caller requested is rethrown from the exit
 * status and fee estimate calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed class BarkExitStatusService
{
	/// <summary>
	/// Fallback on-chain requirement in sats, which BarkExitStatusSummary.RequiredOnchainSat uses
	/// when there is no fee estimate.
	/// </summary>
	public const long MinimumOnchainBalanceSat = 1000;

	private readonly ILogger _logger;

	public BarkExitStatusService(ILogger<BarkExitStatusService>? logger = null)
	{
		_logger = logger ?? NullLogger<BarkExitStatusService>.Instance;
	}

	public async Task<BarkExitStatusSummary> GetSummaryAsync(
		ElnevanApis apis,
		Balance? balance = null,
		IReadOnlyList<WalletVtxoInfo>? vtxos = null,
		bool estimateExitFee = false,
		IReadOnlyCollection<string>? exitVtxoIds = null,
		IReadOnlyList<WalletTxInfo>? onchainTransactions = null,
		IReadOnlyList<UtxoInfo>? onchainUtxos = null,
		CancellationToken cancellationToken = default)
	{
		// These calls run one after another, each awaited before the next starts.
		var onchainBalance = await GetOnchainBalanceAsync(apis, cancellationToken);
		var (exitStatuses, exitStatusError) = await GetExitStatusesAsync(apis, cancellationToken);
		var exitFeeEstimate = estimateExitFee
			? await GetExitFeeEstimateAsync(apis, vtxos, exitVtxoIds, cancellationToken)
			: null;

		// VTXO ids must be unique here, because ToDictionary throws on a duplicate key. A null
		// list gives an empty map, so every row then has a null amount.
		var vtxosById = vtxos?.ToDictionary(v => v.Id, StringComparer.Ordinal) ?? [];

		// Rows sort by the stage order set in ToDisplay (Started 1 through Claimed 6, ended states
		// 7), then by VTXO id, so equal stages keep a stable order.
		var exitRows = exitStatuses
			.Select(status =>
			{
				// A status whose VTXO is missing from vtxos still gets a row, with a null
				// AmountSat.
				vtxosById.TryGetValue(status.VtxoId, out var vtxo);
				return ToRow(status, vtxo?.AmountSat);
			})
			.OrderBy(row => row.SortOrder)
			.ThenBy(row => row.VtxoId, StringComparer.Ordinal)
			.ToList();

		var totals = BarkBalanceTotals.From(balance, onchainBalance, onchainTransactions, onchainUtxos);
		var activeExitVtxoIds = exitRows
			.Where(row => row.IsActive)
			.Select(row => row.VtxoId)
			.ToHashSet(StringComparer.Ordinal);
		// For example, spendable {a, b} with active exits {a, b, c} gives IsExitAll true, while
		// only {a} active leaves it false.
		var spendableVtxoIds = vtxos
			?.Where(BarkApiHelper.IsSpendable)
			.Select(v => v.Id)
			.ToHashSet(StringComparer.Ordinal) ?? [];
		// The whole wallet counts as exiting when every spendable VTXO is exiting, or when no
		// spendable VTXO is left while an exit is pending and no Ark balance remains.
		// A subset exiting keeps the separate-exit behavior.
		var isExitAll = activeExitVtxoIds.Count > 0
			&& ((spendableVtxoIds.Count > 0 && activeExitVtxoIds.IsSupersetOf(spendableVtxoIds))
				|| (spendableVtxoIds.Count == 0 && totals.PendingExitSat > 0 && totals.OffchainTotalSat == 0));

		// HasExitStatuses is false only when the status request failed. ConfirmedOnchainSat is 0
		// when the balance could not be read.
		return new BarkExitStatusSummary
		{
			Totals = totals,
			HasOnchainBalance = onchainBalance is not null,
			ConfirmedOnchainSat = onchainBalance?.ConfirmedSat ?? 0,
			ExitFeeEstimate = exitFeeEstimate,
			ExitRows = exitRows,
			ExitStatuses = exitStatuses,
			HasExitStatuses = exitStatusError is null,
			ExitStatusError = exitStatusError,
			IsExitAll = isExitAll,
		};
	}

	/// <summary>
	/// The variants are checked in a fixed order and the first one set wins, so a progress variant
	/// takes precedence over an ended one. AlreadySpent, Swept and Canceled share sort order 7. A
	/// null state or a state with no variant set becomes Unknown, with no explicit sort order.
	/// </summary>
	public static BarkExitStateDisplay ToDisplay(ExitState? state)
	{
		if (state?.ExitStateOneOf5 is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.Claimed, "Exited", "Claimed", 6, state.ExitStateOneOf5.Txid);
		if (state?.ExitStateOneOf4 is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.ClaimInProgress, "Exiting", string.Empty, 5, state.ExitStateOneOf4.ClaimTxid);
		if (state?.ExitStateOneOf3 is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.Claimable, "Exiting", string.Empty, 4);
		if (state?.ExitStateOneOf2 is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.AwaitingDelta, "Exiting", string.Empty, 3);
		if (state?.ExitStateOneOf1 is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.Processing, "Exiting", "Processing", 2, FirstTxid(state.ExitStateOneOf1.Transactions));
		if (state?.ExitStateOneOf is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.Started, "Exiting", string.Empty, 1);
		if (state?.ExitStateOneOf6 is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.AlreadySpent, "Canceled", "Already spent", 7);
		if (state?.ExitStateOneOf7 is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.Swept, "Swept", "Swept by the Ark server", 7);
		if (state?.ExitStateOneOf8 is not null)
			return new BarkExitStateDisplay(BarkExitStateKind.Canceled, "Canceled", string.Empty, 7);
		return new BarkExitStateDisplay(BarkExitStateKind.Unknown, "Exiting", string.Empty);
	}

	/// <summary>
	/// For Processing, the confirmation count comes from the current transactions, or else from the
	/// last history entry that has any. For example, 3 transactions with 2 carrying
	/// ExitTxStatusOneOf4 yield "Exiting (2 of 3)".
	/// </summary>
	public static BarkExitStateDisplay ToDisplay(ExitTransactionStatus status)
	{
		var display = ToDisplay(status.State);
		if (display.Kind == BarkExitStateKind.Claimed)
			return display with { Detail = "In Bark on-chain wallet" };
		if (display.Kind != BarkExitStateKind.Processing)
			return display;

		var transactions = ExitTransactions(status.State) is { Count: > 0 } current
			? current
			: status.History?.Select(ExitTransactions).LastOrDefault(txs => txs is { Count: > 0 });
		if (transactions is not { Count: > 0 })
			return display;

		var confirmed = transactions.Count(tx => tx.Status.ExitTxStatusOneOf4 is not null);
		return display with
		{
			Status = $"Exiting ({confirmed} of {transactions.Count})",
			Detail = string.Empty,
		};
	}

	/// <summary>
	/// Returns null when there is nothing to estimate: an explicit id list that is empty, or no ids
	/// and a vtxos list with nothing spendable. With both ids and vtxos null, the whole-wallet
	/// estimate is still requested. A non-OK response or a null body also gives null.
	/// </summary>
	private static async Task<BarkExitFeeEstimate?> GetExitFeeEstimateAsync(
		ElnevanApis apis,
		IReadOnlyList<WalletVtxoInfo>? vtxos,
		IReadOnlyCollection<string>? exitVtxoIds,
		CancellationToken cancellationToken)
	{
		// Without explicit VTXO ids the estimate covers the whole wallet; skip it when nothing is spendable.
		if (exitVtxoIds is null ? vtxos is not null && !vtxos.Any(BarkApiHelper.IsSpendable) : exitVtxoIds.Count == 0)
			return null;
		try
		{
			// A default Option sends no id filter. Otherwise the ids go as one comma-separated
			// string.
			var response = await apis.Exits.EmergencyExitFeeAsync(
				exitVtxoIds is null ? default : new Option<string>(string.Join(',', exitVtxoIds)),
				cancellationToken: cancellationToken);
			if (!response.IsOk)
				return null;
			var estimate = response.Ok();
			if (estimate is null)
				return null;
			return new BarkExitFeeEstimate(
				estimate.ExitBroadcastFeeSat,
				estimate.ClaimFeeSat,
				estimate.TotalFeeSat,
				estimate.FeeRateSatPerVb,
				estimate.TxsToBroadcast);
		}
		catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
		{
			throw;
		}
		catch
		{
			// A failed estimate must not block the exit.
			return null;
		}
	}

	/// <summary>
	/// Any failure, cancellation included, yields null, which the summary reports as
	/// HasOnchainBalance false.
	/// </summary>
	private static async Task<OnchainBalance?> GetOnchainBalanceAsync(ElnevanApis apis, CancellationToken cancellationToken)
	{
		try
		{
			var response = await apis.Onchain.OnchainBalanceAsync(cancellationToken);
			return response.IsOk ? response.Ok() : null;
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// On failure this returns an empty list plus an error text, either "HTTP &lt;code&gt;" or the
	/// exception type name. An OK response with a null body counts as an empty list with no error.
	/// </summary>
	private async Task<(List<ExitTransactionStatus> Statuses, string? Error)> GetExitStatusesAsync(ElnevanApis apis, CancellationToken cancellationToken)
	{
		try
		{
			var response = await apis.Exits.GetAllExitStatusAsync(true, true, cancellationToken);
			if (response.IsOk)
				return (response.Ok() ?? [], null);
			_logger.LogWarning("[bark] elnevan exit status request failed with HTTP {StatusCode}", (int)response.StatusCode);
			return ([], $"HTTP {(int)response.StatusCode}");
		}
		catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
		{
			throw;
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, "[bark] Could not read exit statuses from elnevan");
			return ([], ex.GetType().Name);
		}
	}

	/// <summary>
	/// IsEnded covers Claimed, Swept, Canceled and AlreadySpent, and IsClaimed only Claimed.
	/// </summary>
	private static BarkExitStatusRow ToRow(ExitTransactionStatus status, long? amountSat)
	{
		var display = ToDisplay(status);
		return new BarkExitStatusRow
		{
			VtxoId = status.VtxoId,
			AmountSat = amountSat,
			Status = display.Status,
			Detail = display.Detail,
			SortOrder = display.SortOrder,
			Txid = display.Txid,
			IsClaimed = display.Kind == BarkExitStateKind.Claimed,
			IsEnded = display.Kind is BarkExitStateKind.Claimed or
				BarkExitStateKind.Swept or BarkExitStateKind.Canceled or BarkExitStateKind.AlreadySpent,
		};
	}

	/// <summary>
	/// Skips null or blank txids and returns null when no transaction has one.
	/// </summary>
	private static string? FirstTxid(List<ExitTx>? transactions) =>
		transactions?.FirstOrDefault(tx => !string.IsNullOrWhiteSpace(tx.Txid))?.Txid;

	private static List<ExitTx>? ExitTransactions(ExitState? state) => state?.ExitStateOneOf1?.Transactions;
}
