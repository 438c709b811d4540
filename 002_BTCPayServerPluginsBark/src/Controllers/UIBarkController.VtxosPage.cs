/*
 * Builds the VTXO tools page for a store by starting many wallet, chain, settings and rate lookups
 * at once and then joining their results. The VTXO list from the call with an unset option becomes
 * the table rows, and each one is marked with any running exit from the exit summary. Exits whose
 * VTXO has no table row are then appended as extra rows that cannot be selected. Only the
 * resulting list is paged. Totals and the fiat value cover the whole wallet, and the outcome and
 * time taken are logged on every path.
 */
using System.Diagnostics;
using BTCPayServer.Abstractions.Constants;
using BTCPayServer.Abstractions.Extensions;
using BTCPayServer.Client;
using BTCPayServer.Data;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Wallets;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Model;
using BarkVtxo = BTCPayServer.Plugins.Bark.ViewModels.BarkVtxo;

namespace BTCPayServer.Plugins.Bark.Controllers;

#nullable enable

public partial class UIBarkController : Controller
{
    /// <summary>
    /// Paging is applied after exit-only rows are appended, so those rows come after the wallet
    /// rows. For example, with skip=15 and count=15 the page shows rows 16 to 30.
    /// </summary>
    [HttpGet("tools/vtxos")]
    public async Task<IActionResult> VTXOs(string storeId, int skip = 0, int count = 15)
    {
        // The finally block logs every path, including the early setup return.
        var stopwatch = Stopwatch.StartNew();
        // The outcome stays "success" unless the setup check or an exception changes it.
        var outcome = "success";
        Exception? error = null;
        try
        {
            // A non-null result means the store is not ready, and that result is returned
            // unchanged.
            var response = await RequireSetupAsync(storeId);
            if (response is not null)
            {
                outcome = "not_setup";
                return response;
            }

            // The API set is disposed when the try block ends, and every task that uses it has
            // been awaited before then.
            using var apis = await _apiFactory!.GetApisAsync(storeId);
            // All lookups start here before anything is awaited, so they run at the same time.
            // Only the ones given RequestAborted stop if the client disconnects.
            var storeSettingsTask = _dataService!.GetStoreSettingsAsync(storeId, CancellationToken.None);
            var spendableTask = apis.Wallet!.VtxosAsync(new Option<bool>(), CancellationToken.None);
            var vtxosTask = apis.Wallet!.VtxosAsync(new Option<bool>(true), CancellationToken.None);
            var balanceTask = apis.Wallet!.BalanceAsync(CancellationToken.None);
            var onchainTxsTask = FetchOnchainTransactionsAsync(apis, storeId, RequestAborted);
            var onchainUtxosTask = FetchOnchainUtxosAsync(apis, storeId, RequestAborted);
            var nextRoundTask = apis.Wallet!.NextRoundAsync(CancellationToken.None);
            var tipHeightTask = FetchTipHeightAsync(apis, storeId, RequestAborted);
            var intervalTask = FetchRoundIntervalAsync(apis, storeId, RequestAborted);
            var fiatTask = _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, RequestAborted);
            var lastKnownTask = _dataService.GetLatestBalanceSnapshotAsync(storeId, RequestAborted);

            // If any task fails, the exception is raised here and then recorded by the catch
            // block.
            await Task.WhenAll(
                storeSettingsTask,
                spendableTask, vtxosTask, balanceTask,
                onchainTxsTask, onchainUtxosTask,
                nextRoundTask, tipHeightTask, intervalTask,
                fiatTask, lastKnownTask);
            // These tasks have already finished, so each await just reads its result.
            var storeSettings = await storeSettingsTask;

            var vtxos = await spendableTask;
            var allVtxos = await vtxosTask;
            var balance = await balanceTask;
            var onchainTxs = await onchainTxsTask;
            var onchainUtxos = await onchainUtxosTask;
            var nextRound = await nextRoundTask;
            var tipHeight = await tipHeightTask;
            var roundInterval = await intervalTask;
            var fiatRate = (await fiatTask).Item1;
            var fiatCurrency = (await fiatTask).Item2;
            var latestSnapshot = await lastKnownTask;
            var resolvedBalance = ResolveBalance(balance);
            // A failed call or a null payload gives an empty list.
            var spendableVtxoInfos = vtxos.IsOk ? vtxos.Ok() ?? new List<WalletVtxoInfo>() : new List<WalletVtxoInfo>();
            // If the call with option true fails, the summary uses the list from the unset-option
            // call instead.
            var allVtxoInfos = allVtxos.IsOk ? allVtxos.Ok() ?? new List<WalletVtxoInfo>() : spendableVtxoInfos;
            var summary = await _exitStatusService!.GetSummaryAsync(
                apis,
                resolvedBalance,
                allVtxoInfos,
                estimateExitFee: false,
                exitVtxoIds: null,
                onchainTransactions: onchainTxs,
                onchainUtxos: onchainUtxos,
                CancellationToken.None);

            // Without an on-chain balance in the summary, the totals take the on-chain part from
            // the latest stored balance snapshot.
            var totals = summary.HasOnchainBalance
                ? summary.Totals
                : WithLastKnownOnchain(summary.Totals, latestSnapshot);

            var vtxoLabels = await _dataService.GetVtxoLabelsAsync(storeId, CancellationToken.None);
            // Only exits that have not ended mark wallet rows. ToDictionary throws if two such
            // rows share a VTXO id, and so does the next map.
            var exitRowsById = summary.ExitRows
                .Where(row => !row.IsEnded)
                .ToDictionary(row => row.VtxoId, StringComparer.Ordinal);
            var allVtxoInfoById = allVtxoInfos.ToDictionary(v => v.Id, StringComparer.Ordinal);

            // If the list call failed, the table starts empty and may then hold only exit rows.
            List<BarkVtxo> tableVtxos = vtxos.IsOk
                ? spendableVtxoInfos.Select(v => ToBarkVtxo(v, vtxoLabels, exitRowsById)).ToList()
                : new List<BarkVtxo>();

            // Where is evaluated lazily while the loop adds rows. If the summary lists the same
            // VTXO id twice, the second entry sees the row the first one added, so that VTXO gets
            // only one row.
            var exitVtxos = summary.ExitRows.Where(row => IsExitOnlyRow(row, tableVtxos));
            foreach (var exitRow in exitVtxos)
            {
                // The VTXO may be absent here, so its amount and expiry fall back to the exit
                // row's values or to 0.
                allVtxoInfoById.TryGetValue(exitRow.VtxoId, out var vtxo);
                tableVtxos.Add(new BarkVtxo
                {
                    Id = exitRow.VtxoId,
                    AmountSat = exitRow.AmountSat ?? vtxo?.AmountSat ?? 0,
                    State = exitRow.IsClaimed ? "exited" : "exiting",
                    ExitStatus = exitRow.Status,
                    ExitDetail = exitRow.Detail,
                    ExitTxid = exitRow.Txid,
                    IsExitRow = true,
                    IsSelectable = false,
                    ExpiryHeight = vtxo?.ExpiryHeight ?? 0,
                    Label = vtxoLabels.TryGetValue(exitRow.VtxoId, out var exitLabel) ? exitLabel : string.Empty,
                    UserLabels = BarkFormatting.BuildUserLabels(
                        vtxoLabels.TryGetValue(exitRow.VtxoId, out var exitLabel2) ? exitLabel2 : string.Empty)
                });
            }

            // Skip treats a negative value as 0, and a negative count yields an empty page.
            var tableVtxosList = tableVtxos
                .Skip(skip)
                .Take(count)
                .ToList();

            // ExitRows is passed in full, including ended exits, and is not paged.
            var model = new BarkVtxosViewModel
            {
                StoreId = storeId,
                Skip = skip,
                Count = count,
                Vtxos = tableVtxosList,
                ExitRows = summary.ExitRows,
                Totals = totals,
                NextRoundStartTimeUtc =
                    nextRound.IsOk ? nextRound.Ok()?.StartTime is { } t ? new DateTimeOffset(DateTime.SpecifyKind(t, DateTimeKind.Utc)) : null : null,
                RoundInterval = roundInterval,
                TipHeight = tipHeight,
                FiatRate = fiatRate,
                BalanceFiat = _fiatFormatter.FormatFiat(totals.TotalSat, fiatRate, fiatCurrency),
                FiatCurrency = fiatCurrency,
                HasExitInProgress = summary.HasExitInProgress,
                RefreshOnReceive = storeSettings?.RefreshOnReceive ?? false,
                AutoRefreshThresholdHours = storeSettings?.AutoRefreshThresholdHours,
                HasBtcpayOnchainWallet = TryGetBtcpayOnchainWallet(out _, out _)
            };

            return View(model);
        }
        catch (Exception ex)
        {
            outcome = "error";
            error = ex;
            throw;
        }
        finally
        {
            stopwatch.Stop();
            // This runs after the setup return as well. error_type is null unless an exception was
            // thrown.
            _logger.LogDebug(
                "[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.vtxos_view", storeId, outcome, stopwatch.ElapsedMilliseconds, error?.GetType().Name);
        }
    }

    /// <summary>
    /// A wallet row. A VTXO in a running exit shows that exit and cannot be selected, as the
    /// selection check refuses it.
    /// </summary>
    private static BarkVtxo ToBarkVtxo(WalletVtxoInfo vtxo, Dictionary<string, string> labels, Dictionary<string, BarkExitStatusRow> exitRowsById)
    {
        // exitRow is null when the VTXO has no exit that is still running.
        exitRowsById.TryGetValue(vtxo.Id, out var exitRow);
        var label = labels.TryGetValue(vtxo.Id, out var text) ? text : string.Empty;
        var state = vtxo.State;
        // A running exit takes priority over the wallet state. Otherwise the first branch of the
        // state that is not null decides the label, and a state with no branch set becomes
        // "unavailable".
        return new BarkVtxo
        {
            Id = vtxo.Id,
            AmountSat = vtxo.AmountSat,
            State = exitRow is not null ? "exiting"
                : state?.VtxoStateInfoOneOf is not null ? "spendable"
                : state?.VtxoStateInfoOneOf1 is not null ? "locked"
                : state?.VtxoStateInfoOneOf2 is not null ? "spent"
                : "unavailable",
            ExitStatus = exitRow?.Status,
            ExitDetail = exitRow?.Detail,
            ExitTxid = exitRow?.Txid,
            ExpiryHeight = vtxo.ExpiryHeight,
            IsSelectable = exitRow is null && BarkApiHelper.IsSpendable(vtxo),
            Label = label,
            UserLabels = BarkFormatting.BuildUserLabels(label)
        };
    }

    /// <summary>An exit whose VTXO has no row in the table yet gets a row of its own.</summary>
    private static bool IsExitOnlyRow(BarkExitStatusRow exitRow, List<BarkVtxo> tableVtxos)
        => !tableVtxos.Exists(vtxo => string.Equals(vtxo.Id, exitRow.VtxoId, StringComparison.Ordinal));
}
