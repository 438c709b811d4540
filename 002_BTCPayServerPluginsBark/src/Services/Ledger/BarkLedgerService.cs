using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Model;


namespace BTCPayServer.Plugins.Bark.Services.Ledger;

/// <summary>
/// Builds the bark ledger (<see cref="BarkLedger"/>): one view over the movements, the vTXOs,
/// the on-chain transactions, the exits and the chain tip (<see cref="BarkLedgerSources"/>).
///
/// Point-in-time: each call re-fetches, the cache only deduplicates reads inside
/// <see cref="CacheDuration"/>.
///
/// Per source, a failed fetch is retried on the next call and does not break the others: a side is
/// shown as unknown, not as a balance that cannot be trusted (<see cref="BarkLedger"/>).
/// </summary>
public sealed class BarkLedgerService
{
    /// <summary>Reuse window of a built ledger.</summary>
    public static readonly TimeSpan CacheDuration = TimeSpan.FromSeconds(15);

    private readonly IElnevanApiFactory _apiFactory;
    private readonly IBarkDataService _dataService;
    private readonly IMemoryCache _cache;
    private readonly IBarkInvoiceIndex? _invoiceIndex;
    private readonly BarkTransactionLabelService? _transactionLabels;
    private readonly ILogger _logger;

    public BarkLedgerService(
        IElnevanApiFactory apiFactory,
        IBarkDataService dataService,
        IMemoryCache memoryCache,
        IBarkInvoiceIndex? invoiceIndex = null,
        BarkTransactionLabelService? transactionLabels = null,
        ILogger<BarkLedgerService>? logger = null)
    {
        _apiFactory = apiFactory;
        _dataService = dataService;
        _cache = memoryCache;
        _invoiceIndex = invoiceIndex;
        _transactionLabels = transactionLabels;
        _logger = logger ?? Microsoft.Extensions.Logging.Abstractions.NullLogger<BarkLedgerService>.Instance;
    }

    /// <summary>
    /// Null when the store is not connected to bark.
    ///
    /// Callers that need a fresh answer (deciding whether a recipient balance really is too small)
    /// pass <see cref="TimeSpan.Zero"/>.
    /// </summary>
    public async Task<BarkLedgerResult?> GetAsync(string storeId, TimeSpan maxAge,
        bool attributed = true,
        CancellationToken cancellationToken = default)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId, cancellationToken);
        if (settings?.SetupComplete != true)
        {
            return null; 
        }

        // Keyed on whether labels were applied: the balance panel needs no labels and must not pay
        // for the badge join, nor the badge page for a result that never loaded them.
        var cacheKey = $"bark-ledger:{storeId}:{attributed}";
        // A zero maxAge always skips the cache. Age is measured from Sources.Now, the moment the
        // fetch finished, not from when the entry was stored. With maxAge 10 s, a result built 12
        // s ago is still cached but gets rebuilt. The cache entry expires after CacheDuration, so
        // a maxAge above 15 s cannot stretch reuse beyond that.
        if (maxAge > TimeSpan.Zero
            && _cache.TryGetValue(cacheKey, out BarkLedgerResult? cached)
            && cached is not null
            && DateTimeOffset.UtcNow - cached.Sources.Now < maxAge)
        {
            return cached;
        }

        var stopwatch = System.Diagnostics.Stopwatch.StartNew();

        var sources = await FetchSourcesAsync(storeId, attributed, cancellationToken);
        var result = new BarkLedgerResult(sources, BarkLedger.Build(sources));

        // Only a failure-free fetch with a known chain tip is kept: the error strip has to
        // disappear on the next page, not 15 s later.
        if (result.IsComplete
            && sources.TipHeight is not null)
        {
            // Results built with and without labels are stored under separate keys. A zero-maxAge
            // call still refreshes the entry for later callers.
            _cache.Set(cacheKey, result, CacheDuration);
        }

        _logger.LogDebug(
            "[bark] {EventName} store_id={StoreId} rows={Rows} missing={Missing} duration_ms={DurationMs}",
            "bark.ledger_build", storeId, result.Rows.Count, string.Join(',', result.Missing),
            stopwatch.ElapsedMilliseconds);

        return result;
    }

    private async Task<BarkLedgerSources> FetchSourcesAsync(string storeId, bool attributed,
        CancellationToken cancellationToken)
    {
        // The API handles are disposed when this method returns. Every fetch that uses them is
        // awaited at the WhenAll below, so none outlives them.
        using var apis = await _apiFactory.GetApisAsync(storeId);

        // All seven reads start here and run concurrently. Nothing is awaited until WhenAll.
        var movements = TryFetchAsync<List<Movement>>(async () => await apis.History.ListAsync(cancellationToken: cancellationToken), "history", storeId, cancellationToken);
        var vtxos = TryFetchAsync<List<WalletVtxoInfo>>(async () => await apis.Wallet.VtxosAsync(all: true, cancellationToken: cancellationToken), "vtxos", storeId, cancellationToken);
        var onchain = BarkApiHelper.FetchOptionalAsync(
            () => BarkOnchainLedger.FetchTransactionsAsync(apis, cancellationToken),
            _logger, "on-chain transactions", storeId, cancellationToken);
        var exits = TryFetchAsync<List<ExitTransactionStatus>>(async () => await apis.Exits.GetAllExitStatusAsync(history: true, cancellationToken: cancellationToken), "exit statuses", storeId, cancellationToken);
        var tip = TryFetchAsync<TipResponse>(async () => await apis.Bitcoin.TipAsync(cancellationToken), "chain tip", storeId, cancellationToken);
        var recordedInternal = _dataService.GetInternalTransactionIdsAsync(storeId, cancellationToken);
        var firstSeen = _dataService.GetOnchainTransactionsAsync(storeId, cancellationToken);

        await Task.WhenAll(movements, vtxos, onchain, exits, tip, recordedInternal, firstSeen);

        var history = await movements;
        // Unlike the other sources, missing movement history fails the whole call rather than
        // showing as unknown. Payment hashes and label keys are derived from it.
        if (history is null)
        {
            throw new InvalidOperationException($"elnevan did not return the movement history of store {storeId}.");
        }

        // Runs before the label lookup below.
        if (_transactionLabels is not null)
        {
            // Migration needs the movement list and must finish before the label lookup reads
            // stored labels.
            await _transactionLabels.EnsureMigratedAsync(storeId, history, await onchain, cancellationToken);
        }

        // Only Lightning receives carry an invoice link. Movements without a payment hash are
        // dropped, and duplicates collapse under ordinal comparison so each hash is looked up
        // once.
        var paymentHashes = history
            .Where(movement => BarkLedger.KindOf(movement) == BarkLedgerKind.LightningReceive)
            .Select(movement => BarkLedger.PaymentHashOf(movement, true))
            .OfType<string>()
            .Distinct(StringComparer.Ordinal)
            .ToList();

        // When unattributed, or when no index is registered, invoices resolve to empty without a
        // lookup.
        var invoices = attributed && _invoiceIndex is not null
            ? _invoiceIndex.GetPaymentInvoiceIdsAsync(storeId, paymentHashes, cancellationToken)
            : Task.FromResult(BarkPaymentInvoiceIds.Empty);

        // onchain is already complete here. A failed on-chain fetch contributes no keys, so only
        // movements get labels.
        var userLabels = attributed && _transactionLabels is not null
            ? _transactionLabels.GetAsync(storeId,
                [
                    ..history.Select(BarkLedger.MovementKey),
                    .. (await onchain)?.Select(tx => BarkLedger.TransactionKey(tx.Txid)) ?? []
                ], cancellationToken)
            : Task.FromResult(new Dictionary<string, (string Text, string Color)[]>());

        await Task.WhenAll(invoices, userLabels);

        return new BarkLedgerSources
        {
            Movements = history,
            AllVtxos = await vtxos,
            OnchainTransactions = await onchain,
            ExitStatuses = await exits,
            TipHeight = (await tip)?.TipHeight,
            RecordedInternalTxids = await recordedInternal,
            FirstSeen = await firstSeen,
            Invoices = await invoices,
            UserLabels = await userLabels,
            Now = DateTimeOffset.UtcNow
        };
    }

    /// <summary>Null on a failed fetch: the source is reported unknown and retried on the next call.</summary>
    private Task<T?> TryFetchAsync<T>(Func<Task<IOk<T>>> fetch, string what, string storeId,
        CancellationToken cancellationToken)
        where T : class
    {
        return BarkApiHelper.FetchOptionalAsync(async () =>
            {
                var result = await fetch();
                if (result.TryOk(out var data))
                {
                    return data;
                }

                _logger.LogDebug("Failed to fetch {What} for store {StoreId}: elnevan answered {StatusCode}",
                    what, storeId, result?.StatusCode);
                // Null marks the source as unknown. It is never turned into an empty list.
                return null;
            },
            _logger, what, storeId, cancellationToken);
    }
}
