/*
 * Serves the Bark wallet page and the data for its balance chart. Histogram returns stored balance
 * snapshots for a period and appends one live point. Index gathers live totals, one page of the
 * grouped ledger with tags and invoice rates, and the last week of history into a single view
 * model. Failures of the remote wallet calls are logged and become null or empty results so the
 * page still renders, but a cancellation caused by the request itself is rethrown. Before the
 * ledger is grouped, send records without a movement are matched to movements and the match is
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer;
using BTCPayServer.Client;
using BTCPayServer.Data;
using BTCPayServer.Models.WalletViewModels;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using Second.Elnevan.Model;
using BTCPayServer.Plugins.Bark.Services.Models;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Rating;
using BTCPayServer.Services;
using BTCPayServer.Services.Rates;
using BTCPayServer.Services.Stores;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Controllers;

public partial class UIBarkController : Controller
{
    /// <summary>
    /// Returns two parallel lists, values and labels. Both are empty when the store has no settings
    /// or setup is not complete.
    /// </summary>
    [HttpGet("histogram/{period}")]
    public async Task<IActionResult> Histogram(string storeId, string period,
        BarkBalanceSeries series = BarkBalanceSeries.Total)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId, RequestAborted);
        if (settings == null || !settings.SetupComplete)
            return Json(new { values = new List<decimal>(), labels = new List<string>() });

        var now = DateTimeOffset.UtcNow;
        // The period is matched case-insensitively. Any unknown value falls back to a week, and
        // "all" uses DateTimeOffset.MinValue so every stored snapshot qualifies.
        var from = period.ToLowerInvariant() switch
        {
            "week" => now.AddDays(-7),
            "month" => now.AddDays(-30),
            "year" => now.AddDays(-365),
            "all" => DateTimeOffset.MinValue,
            _ => now.AddDays(-7),
        };

        var snapshots = await _dataService.GetBalanceHistoryAsync(storeId, from, now, RequestAborted);

        // Values and labels are projected from the same snapshot list in the same order, so index
        // i of one pairs with index i of the other.
        var values = snapshots.Select(s =>
                (decimal)s.ValueSat(series))
            .ToList();
        var labels = snapshots.Select(s => s.Timestamp.ToString("o")).ToList();

        // Append live data point
        try
        {
            // The live point is added only when live totals come back. Any exception is logged at
            // debug level and the chart keeps its stored points, unless it is a cancellation of
            // this request.
            using var apis = await _apiFactory.GetApisAsync(storeId);
            var liveTotals = await FetchLiveTotalsAsync(apis, series, RequestAborted);
            if (liveTotals is not null)
            {
                labels.Add(DateTimeOffset.UtcNow.ToString("o"));
                values.Add((decimal)liveTotals.ValueSat(series));
            }
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !RequestAborted.IsCancellationRequested)
        {
            _logger.LogDebug(ex, "Failed to fetch live balance for histogram in store {StoreId}", storeId);
        }

        return Json(new { values, labels });
    }

    /// <summary>
    /// With no snapshot the totals are returned unchanged. Otherwise the on-chain and on-chain
    /// pending amounts are copied from the snapshot and the exit change pending amount is set to
    /// zero.
    /// </summary>
    private static BarkBalanceTotals? WithLastKnownOnchain(BarkBalanceTotals? totals,
        BarkBalanceSnapshot? latest)
        => latest is null
            ? totals
            : totals! with
            {
                OnchainSat = latest.OnchainSat,
                OnchainPendingSat = latest.OnchainPendingSat,
                ExitChangePendingSat = 0,
            };

    /// <summary>
    /// A response that is not OK becomes null instead of throwing.
    /// </summary>
    private static Balance? ResolveBalance(Second.Elnevan.Api.IBalanceApiResponse response)
        => response.IsOk ? response.Ok() : null;

    /// <summary>
    /// For the Ark series only the wallet balance is requested. For any other series the wallet and
    /// on-chain balances are both required, and null is returned when either response is not OK, so
    /// a partial total is never produced.
    /// </summary>
    private static async Task<BarkBalanceTotals?> FetchLiveTotalsAsync(ElnevanApis apis,
        BarkBalanceSeries series, CancellationToken cancellationToken)
    {
        var balanceTask = apis.Wallet.BalanceAsync(cancellationToken);
        if (series == BarkBalanceSeries.Ark)
        {
            var arkBalance = ResolveBalance(await balanceTask);
            return arkBalance is null ? null : BarkBalanceTotals.From(arkBalance, null, null, null);
        }

        var onchainBalanceTask = apis.Onchain.OnchainBalanceAsync(cancellationToken);
        // Both requests were started before this await, so they run at the same time. The awaits
        // that follow only read results that are already complete.
        await Task.WhenAll(balanceTask, onchainBalanceTask);

        var balance = ResolveBalance(await balanceTask);
        var onchainResponse = await onchainBalanceTask;
        var onchainBalance = balance is not null && onchainResponse.IsOk
            ? onchainResponse.Ok()
            : null;
        return onchainBalance is null ? null : BarkBalanceTotals.From(balance, onchainBalance, null, null);
    }

    private Task<List<WalletTxInfo>?> FetchOnchainTransactionsAsync(ElnevanApis apis, string storeId,
        CancellationToken cancellationToken = default)
        => BarkApiHelper.FetchOptionalAsync(
            () => BarkOnchainLedger.FetchTransactionsAsync(apis, cancellationToken),
            _logger, "on-chain transactions", storeId, cancellationToken);

    private Task<List<UtxoInfo>?> FetchOnchainUtxosAsync(ElnevanApis apis, string storeId,
        CancellationToken cancellationToken = default)
        => BarkApiHelper.FetchOptionalAsync(async () =>
        {
            var response = await apis.Onchain.OnchainUtxosAsync(cancellationToken);
            // A response that is not OK and an OK response with a null body both yield an empty
            // list.
            return response is { IsOk: true } ? response.Ok() ?? [] : [];
        }, _logger, "on-chain UTXOs", storeId, cancellationToken);

    /// <summary>
    /// Returns null when the response is not OK, has no body, or the call throws. Only a
    /// cancellation of the token passed in is rethrown, not one of RequestAborted.
    /// </summary>
    private async Task<int?> FetchTipHeightAsync(ElnevanApis apis, string storeId,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await apis.Bitcoin.TipAsync(cancellationToken);
            return response.IsOk ? response.Ok()?.TipHeight : null;
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            _logger.LogDebug(ex, "Failed to fetch chain tip for store {StoreId}", storeId);
            return null;
        }
    }

    /// <summary>
    /// The round interval comes through the Ark info cache. Any failure other than cancellation of
    /// the given token gives null.
    /// </summary>
    private async Task<TimeSpan?> FetchRoundIntervalAsync(ElnevanApis apis, string storeId,
        CancellationToken cancellationToken = default)
    {
        try
        {
            return await _arkInfoCache.GetRoundIntervalAsync(storeId, apis.Wallet, cancellationToken);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            _logger.LogDebug(ex, "Failed to fetch Ark server info for store {StoreId}", storeId);
            return null;
        }
    }

    [HttpGet("")]
    public async Task<IActionResult> Index(string storeId, int skip = 0, int count = 50)
    {
        // Returns early with whatever result the setup check produces.
        if (await RequireSetupAsync(storeId) is { } setupResult)
            return setupResult;

        var settings = await _dataService.GetStoreSettingsAsync(storeId, RequestAborted);
        // Refresh movements are hidden when the store has no settings.
        var hideRefreshes = settings?.HideRefreshMovements ?? true;
        var now = DateTimeOffset.UtcNow;
        // The history and fiat-rate tasks start here so they overlap with the balance and ledger
        // work. They are awaited only just before the view model is built.
        var historyTask = _dataService.GetBalanceHistoryAsync(storeId, now.AddDays(-7), now, RequestAborted);
        var fiatTask = _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, RequestAborted);

        // Null totals mean the wallet could not be asked, not that it is empty.
        BarkBalanceTotals? totals = null;
        try
        {
            using var apis = await _apiFactory.GetApisAsync(storeId);
            totals = await FetchLiveTotalsAsync(apis, BarkBalanceSeries.Total, RequestAborted);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !RequestAborted.IsCancellationRequested)
        {
            _logger.LogWarning(ex, "Failed to load the Bark balance for store {StoreId}", storeId);
        }

        // Zero is passed as the ledger's maximum age. Correlation runs before grouping and
        // tagging, so labels it assigns can appear when this page's tags are built.
        var ledger = await FetchLedgerAsync(storeId, TimeSpan.Zero);
        if (ledger?.Sources.Movements is { } movements)
            await CorrelateUnmatchedSendRecordsAsync(storeId, movements);
        // Only the rows of this page get tags and rates; all of them count toward the total.
        var entries = ledger is null ? [] : BarkLedgerDisplay.Group(ledger, hideRefreshes);
        // Example: with skip 50, count 50 and 120 grouped entries, rows 51 to 100 are shown while
        // Total stays 120.
        var page = entries.Skip(skip).Take(count).ToList();
        var tags = _transactionTagService is null
            ? BarkMovementTags.Empty
            : await _transactionTagService.BuildAsync(storeId, page, BarkTagLinks.For(_linkGenerator, Request), RequestAborted);
        var transactions = BarkLedgerDisplay.ToTransactions(page, tags.Tags, tags.TransactionTags);
        // The wallet's rows keep their labels in this store, so their details dialog can edit them.
        transactions.ForEach(transaction => transaction.LabelStoreId = storeId);
        // Rates run after tagging because the invoice ids that select each row's rate come from
        // the tags.
        var rateCurrencies = await SetInvoiceRatesAsync(storeId, transactions, tags.InvoiceIds);

        var (fiatRate, fiatCurrency) = await fiatTask;
        var history = await historyTask;
        var balance = totals ?? BarkBalanceTotals.Empty;
        // An unreachable wallet shows as zero through Empty totals, and WalletUnavailable keeps
        // that case distinct from a real zero. TransactionsIncomplete is true when the ledger is
        // null or not complete.
        return View(new BarkWalletViewModel
        {
            StoreId = storeId,
            Skip = skip,
            Count = count,
            Total = entries.Count,
            Totals = balance,
            BalanceFiat = _fiatFormatter.FormatFiat(balance.TotalSat, fiatRate, fiatCurrency),
            FiatCurrency = fiatCurrency,
            FiatDivisibility = _fiatFormatter.GetDivisibility(fiatCurrency),
            Transactions = transactions,
            TransactionsIncomplete = ledger is not { IsComplete: true },
            WalletUnavailable = totals is null,
            RateCurrencies = rateCurrencies,
            HideRefreshMovements = hideRefreshes,
            BalanceHistorySeries = history.Select(snapshot => (decimal)snapshot.TotalSat).ToList(),
            BalanceHistoryLabels = history.Select(snapshot => snapshot.Timestamp.ToString("o")).ToList()
        });
    }

    /// <summary>
    /// Gives null on any failure other than cancellation of this request. Index treats null as an
    /// empty, incomplete ledger.
    /// </summary>
    private async Task<BarkLedgerResult?> FetchLedgerAsync(string storeId, TimeSpan maxAge)
    {
        try
        {
            return await _ledgerService.GetAsync(storeId, maxAge, cancellationToken: RequestAborted);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !RequestAborted.IsCancellationRequested)
        {
            _logger.LogWarning(ex, "Failed to load the Bark transaction history for store {StoreId}", storeId);
            return null;
        }
    }

    /// <summary>
    /// Returns the list of currencies, or an empty list when there is no rate source or loading
    /// fails. A movement gets an invoice only when exactly one invoice id is mapped to it; zero or
    /// several ids give null.
    /// </summary>
    private async Task<IReadOnlyList<string>> SetInvoiceRatesAsync(string storeId,
        IReadOnlyList<TransactionViewModel> transactions,
        IReadOnlyDictionary<int, string[]> invoiceIds)
    {
        if (_invoiceRateSource is null)
            return [];

        try
        {
            // A movement's invoice is the one it was matched to.
            string? InvoiceOf(TransactionViewModel transaction) =>
                transaction.MovementId is { } movementId &&
                invoiceIds.TryGetValue(movementId, out var ids) && ids.Length == 1
                    ? ids[0]
                    : null;

            var rates = await BarkInvoiceRates.LoadAsync(_invoiceRateSource, storeId,
                transactions.Select(InvoiceOf));
            // Each transaction gets one entry per currency, in the order of rates.Currencies, so
            // the columns line up. Example: with currencies USD and EUR, a row with no invoice
            // gets two entries whose formatted values are null.
            var converted = transactions.Select((transaction, i) =>
                rates.Currencies.Select(currency =>
                {
                    var raw = rates.RateOf(InvoiceOf(transaction), currency);
                    var formatted = raw is { } value ? _fiatFormatter.FormatRate(value, currency) : null;
                    return new TransactionRateViewModel(currency, formatted);
                }).ToList()).ToList();

            // The rates are written onto the view models Index passed in, so it sees them without
            // any copy.
            for (int i = 0; i < transactions.Count; i++)
            {
                transactions[i].Rates = converted[i];
            }

            return rates.Currencies;
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !RequestAborted.IsCancellationRequested)
        {
            _logger.LogWarning(ex, "Failed to load the invoice rates of the Bark wallet page for store {StoreId}", storeId);
            return [];
        }
    }

    /// <summary>
    /// Returns at once when no label service exists. Labels are migrated for these movements first,
    /// then each unmatched send record is tried against them.
    /// </summary>
    private async Task CorrelateUnmatchedSendRecordsAsync(string storeId, IReadOnlyList<Movement> movements)
    {
        if (_transactionLabels is null) return;

        await _transactionLabels.EnsureMigratedAsync(storeId, movements, cancellationToken: RequestAborted);

        // Find send records that have no movement ID.
        var unmatchedRecords = await _dataService.GetUnmatchedSendRecordsAsync(storeId);
        // With no unmatched records, the matched-key lookup and the loop are skipped.
        if (unmatchedRecords.Count == 0) return;

        // Don't correlate a record to a movement another one already claimed.
        var matchedMovementKeys = await _dataService.GetMatchedMovementKeysAsync(storeId, RequestAborted);

        // This is the same collection as matchedMovementKeys, not a copy. Adding to it below stops
        // two records in this loop from claiming the same movement.
        var matchedMovements = matchedMovementKeys;

        // Records are handled in the order returned. A candidate must be a send or send_onchain
        // movement not yet claimed, with a destination equal to the record's destination, and a
        // send-time distance under 120. The nearest candidate wins.
        foreach (var record in unmatchedRecords)
        {
            // Find the closest matching movement by destination and timestamp.
            var match = movements
                .Where(m => m.Subsystem.Kind is "send" or "send_onchain"
                    && !matchedMovements.Contains(BarkLedger.MovementKey(m))
                    && m.SentTo.Any(d => BarkApiHelper.GetDestinationValue(d) == record.Destination))
                .Select(m => new { Movement = m, Distance = BarkTransactionLabelService.SendTimeDistance(m, record.CreatedAt) })
                .Where(x => x.Distance < 120) // within 2 minutes
                .OrderBy(x => x.Distance)
                .Select(x => x.Movement)
                .FirstOrDefault();

            if (match is not null)
            {
                // Apply the labels from the record to the correlated movement.
                var labels = record.Labels.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                if (labels.Length > 0)
                {
                    await _transactionLabels.SetAsync(storeId, match, labels);
                }

                // Update the send record in the database with the movement ID so the
                // correlation is persisted and we don't need to re-run on every page refresh.
                var key = BarkLedger.MovementKey(match);
                // The movement id and key are saved on the record so it no longer appears among
                // unmatched records. Adding the key to the set keeps it unavailable to later
                // records in this loop.
                await _dataService.SetSendRecordMovementAsync(storeId, record.Id, match.Id, key, RequestAborted);
                matchedMovements.Add(key);
            }
        }
    }
}
