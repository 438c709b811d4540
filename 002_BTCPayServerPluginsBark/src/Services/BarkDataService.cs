/*
 * Stores and reads a store's wallet bookkeeping: balance snapshots, VTXO labels, per-store
 * settings, send and receive label records, invoice prompts, internal and on-chain transaction
 * markers, and refresh-monitor state. Every method opens its own short-lived context from the
 * injected factory and disposes it before returning, so the service keeps no state between calls
 * and is usable from concurrent callers. Reads use no-tracking queries and return detached
 * objects, which callers change only through the matching write methods. The settings row must
 * exist, written by SaveStoreSettingsAsync, before the single-flag setters have any effect.
 */
using Microsoft.EntityFrameworkCore;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services;

public class BarkDataService : IBarkDataService
{
    /// <summary>
    /// Factory rather than a shared context, because each call needs its own context and EF Core
    /// contexts are not thread-safe.
    /// </summary>
    private readonly IDbContextFactory<BarkDbContext> _dbFactory;

    public BarkDataService(IDbContextFactory<BarkDbContext> dbFactory)
    {
        _dbFactory = dbFactory;
    }

    public async Task RecordBalanceSnapshotAsync(string storeId, BarkBalanceTotals totals, string? fiatCurrency = null, decimal? btcFiatRate = null, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // The snapshot is built entirely by FromTotals; this method only adds the new row and
        // commits it.
        db.BalanceSnapshots.Add(BarkBalanceSnapshot.FromTotals(storeId, totals, fiatCurrency, btcFiatRate));
        await db.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Both bounds are inclusive, and rows come back oldest first for charting; if from is later
    /// than to, the result is empty.
    /// </summary>
    public async Task<List<BarkBalanceSnapshot>> GetBalanceHistoryAsync(string storeId, DateTimeOffset from, DateTimeOffset to, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.BalanceSnapshots
            .AsNoTracking()
            .Where(s => s.StoreId == storeId && s.Timestamp >= from && s.Timestamp <= to)
            .OrderBy(s => s.Timestamp)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Picks the newest snapshot by Timestamp, or null when the store has none.
    /// </summary>
    public async Task<BarkBalanceSnapshot?> GetLatestBalanceSnapshotAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.BalanceSnapshots
            .AsNoTracking()
            .Where(s => s.StoreId == storeId)
            .OrderByDescending(s => s.Timestamp)
            .FirstOrDefaultAsync(cancellationToken);
    }

    /// <summary>
    /// Runs one set-based DELETE without loading rows and returns the number removed. The bound is
    /// strict, so a snapshot stamped exactly at olderThan is kept.
    /// </summary>
    public async Task<int> PruneSnapshotsAsync(string storeId, DateTimeOffset olderThan, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.BalanceSnapshots
            .Where(s => s.StoreId == storeId && s.Timestamp < olderThan)
            .ExecuteDeleteAsync(cancellationToken);
    }

    /// <summary>
    /// Upsert keyed on store and VTXO id. A null label is stored as null on the existing or new row
    /// rather than removing the row, and CreatedAt is set only when the row is first inserted.
    /// </summary>
    public async Task SetVtxoLabelAsync(string storeId, string vtxoId, string? label, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var existing = await db.VtxoLabels
            .FirstOrDefaultAsync(l => l.StoreId == storeId && l.VtxoId == vtxoId, cancellationToken);

        if (existing is not null)
        {
            existing.Label = label;
        }
        else
        {
            db.VtxoLabels.Add(new BarkVtxoLabel
            {
                StoreId = storeId,
                VtxoId = vtxoId,
                Label = label,
                CreatedAt = DateTimeOffset.UtcNow
            });
        }

        await db.SaveChangesAsync(cancellationToken);
    }

    public async Task<Dictionary<string, string>> GetVtxoLabelsAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Values may be null, since SetVtxoLabelAsync stores null labels. ToDictionaryAsync throws
        // if two rows share a VtxoId within the store.
        return await db.VtxoLabels
            .AsNoTracking()
            .Where(l => l.StoreId == storeId)
            .ToDictionaryAsync(l => l.VtxoId, l => l.Label, cancellationToken);
    }

    public async Task<BarkStoreSettings?> GetStoreSettingsAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.StoreSettings
            .AsNoTracking()
            .FirstOrDefaultAsync(s => s.StoreId == storeId, cancellationToken);
    }

    /// <summary>
    /// Upsert of the editable connection options. On update only the six copied fields change, so
    /// SetupComplete, EndpointsApproved, HideRefreshMovements, WalletFingerprint and
    /// MovementLabelsMigrated keep their stored values. On insert the passed object is added as is,
    /// flags included.
    /// </summary>
    public async Task SaveStoreSettingsAsync(BarkStoreSettings settings, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var existing = await db.StoreSettings
            .FirstOrDefaultAsync(s => s.StoreId == settings.StoreId, cancellationToken);

        if (existing is not null)
        {
            existing.ArkServer = settings.ArkServer;
            existing.EsploraServer = settings.EsploraServer;
            existing.Network = settings.Network;
            existing.RefreshOnReceive = settings.RefreshOnReceive;
            existing.AutoRefreshThresholdHours = settings.AutoRefreshThresholdHours;
            existing.BrantaVerificationEnabled = settings.BrantaVerificationEnabled;
        }
        else
        {
            db.StoreSettings.Add(settings);
        }

        await db.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Does nothing when the store has no settings row, so the row must already have been created
    /// by SaveStoreSettingsAsync.
    /// </summary>
    public async Task SetSetupCompleteAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var existing = await db.StoreSettings
            .FirstOrDefaultAsync(s => s.StoreId == storeId, cancellationToken);

        if (existing is not null)
        {
            existing.SetupComplete = true;
            await db.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Same pattern as SetSetupCompleteAsync: changes only HideRefreshMovements, and silently does
    /// nothing without a settings row.
    /// </summary>
    public async Task SetHideRefreshMovementsAsync(string storeId, bool hide, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var existing = await db.StoreSettings
            .FirstOrDefaultAsync(s => s.StoreId == storeId, cancellationToken);

        if (existing is not null)
        {
            existing.HideRefreshMovements = hide;
            await db.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Only ever sets the flag to true; no method here clears it, except deleting the whole
    /// settings row.
    /// </summary>
    public async Task SetEndpointsApprovedAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var existing = await db.StoreSettings
            .FirstOrDefaultAsync(s => s.StoreId == storeId, cancellationToken);

        if (existing is not null)
        {
            existing.EndpointsApproved = true;
            await db.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Passing null stores null for the Esplora server; as with the other setters, a missing
    /// settings row means no change.
    /// </summary>
    public async Task SetEsploraServerAsync(string storeId, string? esploraServer, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var existing = await db.StoreSettings
            .FirstOrDefaultAsync(s => s.StoreId == storeId, cancellationToken);

        if (existing is not null)
        {
            existing.EsploraServer = esploraServer;
            await db.SaveChangesAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Issues a direct UPDATE without loading the row; if no settings row matches, zero rows change
    /// and no error is raised.
    /// </summary>
    public async Task SetWalletFingerprintAsync(string storeId, string fingerprint, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        await db.StoreSettings
            .Where(s => s.StoreId == storeId)
            .ExecuteUpdateAsync(s => s.SetProperty(v => v.WalletFingerprint, fingerprint), cancellationToken);
    }

    /// <summary>
    /// Clears every table holding this store's rows, one DELETE statement per table with no shared
    /// transaction. The settings row goes last and AutoSweepEvents before AutoSweeps, so a run that
    /// stops partway can simply be repeated, since each statement only matches rows still present.
    /// </summary>
    public async Task DeleteStoreDataAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        await db.BalanceSnapshots.Where(s => s.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.VtxoLabels.Where(l => l.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.SendRecords.Where(r => r.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.ReceiveLabels.Where(r => r.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.ArkInvoicePrompts.Where(p => p.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.InternalTransactions.Where(t => t.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.OnchainTransactions.Where(t => t.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.RefreshMonitorStates.Where(s => s.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.AutoSweepEvents.Where(e => e.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.AutoSweeps.Where(s => s.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
        await db.StoreSettings.Where(s => s.StoreId == storeId).ExecuteDeleteAsync(cancellationToken);
    }

    public async Task RecordSendAsync(BarkSendRecord record, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        db.SendRecords.Add(record);
        await db.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Newest first, capped at limit rows (50 by default); a limit of 0 returns an empty list.
    /// </summary>
    public async Task<List<BarkSendRecord>> GetSendHistoryAsync(string storeId, int limit = 50, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.SendRecords
            .AsNoTracking()
            .Where(r => r.StoreId == storeId)
            .OrderByDescending(r => r.CreatedAt)
            .Take(limit)
            .ToListAsync(cancellationToken);
    }

    public async Task<List<string>> GetDistinctSendLabelsAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Labels is a comma-separated string, so only the non-empty strings are fetched here, and
        // splitting happens in memory.
        var all = await db.SendRecords
            .AsNoTracking()
            .Where(r => r.StoreId == storeId && r.Labels != null && r.Labels != "")
            .Select(r => r.Labels)
            .ToListAsync(cancellationToken);
        // Splits, trims and drops empty pieces, then removes duplicates with case-sensitive
        // comparison and sorts. Example: "rent, food" and "food,,tax" give food, rent, tax.
        return all
            .SelectMany(l => l!.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            .Distinct()
            .OrderBy(l => l)
            .ToList();
    }

    /// <summary>
    /// Send records not yet tied to a wallet movement: both movement fields null, with labels, and
    /// status exactly "Success" or "Pending". They are returned oldest first so callers can match
    /// them in creation order.
    /// </summary>
    public async Task<List<BarkSendRecord>> GetUnmatchedSendRecordsAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.SendRecords
            .AsNoTracking()
            .Where(r => r.StoreId == storeId
                     && r.MovementId == null
                     && r.MovementKey == null
                     && r.Labels != null && r.Labels != ""
                     && (r.Status == "Success" || r.Status == "Pending"))
            .OrderBy(r => r.CreatedAt)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Direct UPDATE setting the flag to true; with no settings row it affects nothing.
    /// </summary>
    public async Task SetMovementLabelsMigratedAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        await db.StoreSettings
            .Where(s => s.StoreId == storeId)
            .ExecuteUpdateAsync(s => s.SetProperty(v => v.MovementLabelsMigrated, true), cancellationToken);
    }

    /// <summary>
    /// Filtering on the store as well as the id means a record id from another store matches
    /// nothing and is left unchanged.
    /// </summary>
    public async Task SetSendRecordMovementAsync(string storeId, long recordId, int movementId, string? movementKey, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        await db.SendRecords
            .Where(r => r.StoreId == storeId && r.Id == recordId)
            .ExecuteUpdateAsync(s => s
                .SetProperty(r => r.MovementId, movementId)
                .SetProperty(r => r.MovementKey, movementKey),
                cancellationToken);
    }

    /// <summary>
    /// Collects every movement key already assigned to a send record, as an ordinal set for exact,
    /// case-sensitive lookups.
    /// </summary>
    public async Task<HashSet<string>> GetMatchedMovementKeysAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var keys = await db.SendRecords
            .Where(r => r.StoreId == storeId && r.MovementKey != null)
            .Select(r => r.MovementKey!)
            .ToListAsync(cancellationToken);
        return new HashSet<string>(keys, StringComparer.Ordinal);
    }

    /// <summary>
    /// Records that have a movement id but no movement key, i.e. the ones whose key still has to be
    /// filled in by SetSendRecordMovementAsync.
    /// </summary>
    public async Task<List<BarkSendRecord>> GetSendRecordsForKeyMigrationAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.SendRecords
            .AsNoTracking()
            .Where(r => r.StoreId == storeId && r.MovementId != null && r.MovementKey == null)
            .ToListAsync(cancellationToken);
    }

    public async Task SaveReceiveLabelAsync(string storeId, string destination, string destinationType, List<string> labels, CancellationToken cancellationToken = default)
    {
        // Empty list becomes null, which means remove. Example: ["a","b"] is stored as "a,b",
        // while [] deletes any existing row for this destination. The list itself must not be
        // null.
        var labelsStr = labels.Count > 0 ? string.Join(',', labels) : null;
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var existing = await db.ReceiveLabels
            .FirstOrDefaultAsync(r => r.StoreId == storeId && r.Destination == destination, cancellationToken);
        // Rows are keyed on store and destination; destinationType is written only when a row is
        // first created.
        if (existing is not null)
        {
            if (labelsStr is null)
                db.ReceiveLabels.Remove(existing);
            else
                existing.Labels = labelsStr;
        }
        else if (labelsStr is not null)
        {
            db.ReceiveLabels.Add(new BarkReceiveLabel
            {
                StoreId = storeId,
                Destination = destination,
                DestinationType = destinationType,
                Labels = labelsStr,
                CreatedAt = DateTimeOffset.UtcNow
            });
        }
        await db.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Only labels not yet linked to a movement are returned, so each label is correlated at most
    /// once after SetReceiveLabelMovementIdAsync fills MovementId.
    /// </summary>
    public async Task<List<BarkReceiveLabel>> GetReceiveLabelsForCorrelationAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.ReceiveLabels
            .AsNoTracking()
            .Where(r => r.StoreId == storeId && r.MovementId == null && r.Labels != null)
            .ToListAsync(cancellationToken);
    }

    public async Task SetReceiveLabelMovementIdAsync(string storeId, long labelId, int movementId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        await db.ReceiveLabels
            .Where(r => r.StoreId == storeId && r.Id == labelId)
            .ExecuteUpdateAsync(s => s.SetProperty(r => r.MovementId, movementId), cancellationToken);
    }


    /// <summary>
    /// The interpolated values are sent as SQL parameters. ON CONFLICT without a target skips the
    /// insert on any unique-constraint clash instead of throwing.
    /// </summary>
    public async Task<string?> SaveArkInvoicePromptAsync(string storeId, string invoiceId, string arkAddress, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        await db.Database.ExecuteSqlInterpolatedAsync($"""
            INSERT INTO bark_ark_invoice_prompts (store_id, invoice_id, ark_address, created_at)
            VALUES ({storeId}, {invoiceId}, {arkAddress}, {DateTimeOffset.UtcNow})
            ON CONFLICT DO NOTHING
            """, cancellationToken);
        // Reads back rather than returning arkAddress: if an open prompt already existed for the
        // invoice, its stored address is returned, which may differ from the one passed in. The
        // result is null when no open prompt matches.
        return await db.ArkInvoicePrompts.AsNoTracking()
            .Where(p => p.StoreId == storeId && p.InvoiceId == invoiceId && p.ClosedAt == null)
            .Select(p => p.ArkAddress)
            .FirstOrDefaultAsync(cancellationToken);
    }

    /// <summary>
    /// Open prompts are those with no ClosedAt; MarkArkInvoicePromptClosedAsync is what removes a
    /// prompt from this list.
    /// </summary>
    public async Task<List<BarkArkInvoicePrompt>> GetOpenArkInvoicePromptsAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.ArkInvoicePrompts.AsNoTracking()
            .Where(p => p.StoreId == storeId && p.ClosedAt == null)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Closed prompts are included here. If the address appears on several prompts, the most
    /// recently created one supplies the invoice id.
    /// </summary>
    public async Task<string?> GetArkInvoiceIdByAddressAsync(string storeId, string arkAddress, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        return await db.ArkInvoicePrompts.AsNoTracking()
            .Where(p => p.StoreId == storeId && p.ArkAddress == arkAddress)
            .OrderByDescending(p => p.CreatedAt)
            .Select(p => p.InvoiceId)
            .FirstOrDefaultAsync(cancellationToken);
    }

    public async Task MarkArkInvoicePromptClosedAsync(string storeId, long promptId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Captured once so the same timestamp is sent as a parameter to the UPDATE.
        var now = DateTimeOffset.UtcNow;
        // The ClosedAt == null filter keeps the first close time; closing an already closed or
        // unknown prompt changes nothing.
        await db.ArkInvoicePrompts
            .Where(p => p.StoreId == storeId && p.Id == promptId && p.ClosedAt == null)
            .ExecuteUpdateAsync(s => s.SetProperty(p => p.ClosedAt, now), cancellationToken);
    }

    public async Task RecordInternalTransactionAsync(string storeId, string txid, string source, CancellationToken cancellationToken = default)
    {
        // Blank store id, txid or source is ignored rather than inserted.
        if (string.IsNullOrWhiteSpace(storeId) || string.IsNullOrWhiteSpace(txid) || string.IsNullOrWhiteSpace(source))
            return;
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Uniqueness is per store, txid and source, so one txid can be recorded once under each
        // source, and repeats are silently skipped.
        await db.Database.ExecuteSqlInterpolatedAsync($"""
            INSERT INTO bark_internal_transactions (store_id, txid, source, created_at)
            VALUES ({storeId}, {txid}, {source}, {DateTimeOffset.UtcNow})
            ON CONFLICT (store_id, txid, source) DO NOTHING
            """, cancellationToken);
    }

    public async Task<HashSet<string>> GetInternalTransactionIdsAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Reads txids only. A txid recorded under several sources appears once in the returned
        // ordinal set.
        var ids = await db.InternalTransactions
            .AsNoTracking()
            .Where(t => t.StoreId == storeId)
            .Select(t => t.Txid)
            .ToListAsync(cancellationToken);
        return new HashSet<string>(ids, StringComparer.Ordinal);
    }

    public async Task RecordOnchainTransactionsAsync(
        string storeId,
        IReadOnlyCollection<BarkOnchainObservation> transactions,
        CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(storeId) || transactions.Count == 0)
            return;

        // Observations with a blank txid are dropped; an empty input or a batch with nothing left
        // returns before any database work.
        var observations = transactions
            .Where(t => !string.IsNullOrWhiteSpace(t.Txid))
            .ToList();
        if (observations.Count == 0)
            return;

        // These three arrays are parallel: index i of each describes observation i, and UNNEST
        // below zips them back into rows in that order.
        var txids = observations.Select(t => t.Txid).ToArray();
        var blockHeights = observations.Select(t => t.BlockHeight).ToArray();
        // Converted to UTC to match the timestamptz column type.
        var firstSeenAts = observations
            .Select(t => t.FirstSeenAt.ToUniversalTime())
            .ToArray();

        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // PostgreSQL upsert of the whole batch in one statement. On conflict only block_height is
        // updated, so first_seen_at keeps the value from the first insert. The same txid must not
        // appear twice in one batch, because PostgreSQL rejects a DO UPDATE that touches a row
        // twice.
        await db.Database.ExecuteSqlInterpolatedAsync($"""
            INSERT INTO bark_onchain_transactions (store_id, txid, first_seen_at, block_height)
            SELECT {storeId}, txid, first_seen_at, block_height
            FROM UNNEST({txids}::text[], {blockHeights}::integer[], {firstSeenAts}::timestamptz[])
                AS t(txid, block_height, first_seen_at)
            ON CONFLICT (store_id, txid) DO UPDATE
            SET block_height = EXCLUDED.block_height
            WHERE bark_onchain_transactions.block_height IS DISTINCT FROM EXCLUDED.block_height
            """, cancellationToken);
    }

    public async Task<Dictionary<string, BarkOnchainTransaction>> GetOnchainTransactionsAsync(
        string storeId,
        CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var transactions = await db.OnchainTransactions
            .AsNoTracking()
            .Where(t => t.StoreId == storeId)
            .ToListAsync(cancellationToken);
        // Keyed by txid with ordinal comparison. Each store holds a txid at most once, given the
        // (store_id, txid) conflict target used when the rows were written.
        return transactions.ToDictionary(t => t.Txid, StringComparer.Ordinal);
    }

    public async Task<BarkRefreshMonitorState?> GetRefreshMonitorStateAsync(string storeId, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        // Returns a detached copy of the store's single monitor state, or null if none has been
        // saved yet.
        return await db.RefreshMonitorStates
            .AsNoTracking()
            .FirstOrDefaultAsync(s => s.StoreId == storeId, cancellationToken);
    }

    /// <summary>
    /// Upsert keyed on StoreId. On insert the passed object is added; on update only the five
    /// fields below are copied, and UpdatedAt comes from the caller rather than being set here.
    /// </summary>
    public async Task SaveRefreshMonitorStateAsync(BarkRefreshMonitorState state, CancellationToken cancellationToken = default)
    {
        await using var db = await _dbFactory.CreateDbContextAsync(cancellationToken);
        var existing = await db.RefreshMonitorStates
            .FirstOrDefaultAsync(s => s.StoreId == state.StoreId, cancellationToken);

        if (existing is null)
        {
            db.RefreshMonitorStates.Add(state);
        }
        else
        {
            existing.LastFailedRefreshMovementId = state.LastFailedRefreshMovementId;
            existing.LastSeenMovementKey = state.LastSeenMovementKey;
            existing.RefreshFailedAlertActive = state.RefreshFailedAlertActive;
            existing.OverdueAlertActive = state.OverdueAlertActive;
            existing.UpdatedAt = state.UpdatedAt;
        }

        await db.SaveChangesAsync(cancellationToken);
    }
}
