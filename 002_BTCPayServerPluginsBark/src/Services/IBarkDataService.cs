/*
 * Storage for a store's wallet data: balance snapshots, labels for VTXOs, sends and receives,
 * store settings and flags, Ark invoice prompts, internal and on-chain transaction records, and
 * refresh monitor state. Send records and receive labels are saved first and tied to a wallet
 * movement later through their set-movement methods. DeleteStoreDataAsync takes only a store id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services;

public interface IBarkDataService
{
    // Balance history. The fiat value is captured alongside the sats so a later rate change
    // does not rewrite history.
    Task RecordBalanceSnapshotAsync(
        string storeId,
        BarkBalanceTotals totals,
        string fiatCurrency = null,
        decimal? btcFiatRate = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// History is read between a from and a to instant.
    /// </summary>
    Task<List<BarkBalanceSnapshot>> GetBalanceHistoryAsync(
        string storeId,
        DateTimeOffset from,
        DateTimeOffset to,
        CancellationToken cancellationToken = default);

    Task<BarkBalanceSnapshot> GetLatestBalanceSnapshotAsync(
        string storeId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Prunes snapshots older than the given instant and returns an int.
    /// </summary>
    Task<int> PruneSnapshotsAsync(
        string storeId,
        DateTimeOffset olderThan,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// VTXO labels map a VTXO id to one label string.
    /// </summary>
    Task SetVtxoLabelAsync(string storeId, string vtxoId, string label, CancellationToken cancellationToken = default);
    Task<Dictionary<string, string>> GetVtxoLabelsAsync(string storeId, CancellationToken cancellationToken = default);
    Task<BarkStoreSettings> GetStoreSettingsAsync(string storeId, CancellationToken cancellationToken = default);
    Task SaveStoreSettingsAsync(BarkStoreSettings settings, CancellationToken cancellationToken = default);
    /// <summary>
    /// Setters for single settings fields, each keyed by store id, beside the full
    /// SaveStoreSettingsAsync.
    /// </summary>
    Task SetSetupCompleteAsync(string storeId, CancellationToken cancellationToken = default);
    Task SetMovementLabelsMigratedAsync(string storeId, CancellationToken cancellationToken = default);
    Task SetHideRefreshMovementsAsync(string storeId, bool hide, CancellationToken cancellationToken = default);
    Task SetEndpointsApprovedAsync(string storeId, CancellationToken cancellationToken = default);
    Task SetEsploraServerAsync(string storeId, string esploraServer, CancellationToken cancellationToken = default);
    Task SetWalletFingerprintAsync(string storeId, string fingerprint, CancellationToken cancellationToken = default);
    /// <summary>
    /// A send is recorded first and is unmatched until SetSendRecordMovementAsync links its long
    /// record id to an int movement id and a movement key; GetMatchedMovementKeysAsync returns the
    /// keys already linked.
    /// </summary>
    Task RecordSendAsync(BarkSendRecord record, CancellationToken cancellationToken = default);
    /// <summary>
    /// Send history is capped at 50 records unless another limit is passed.
    /// </summary>
    Task<List<BarkSendRecord>> GetSendHistoryAsync(string storeId, int limit = 50, CancellationToken cancellationToken = default);
    Task<List<string>> GetDistinctSendLabelsAsync(string storeId, CancellationToken cancellationToken = default);
    Task<List<BarkSendRecord>> GetUnmatchedSendRecordsAsync(string storeId, CancellationToken cancellationToken = default);
    Task SetSendRecordMovementAsync(string storeId, long recordId, int movementId, string movementKey, CancellationToken cancellationToken = default);
    Task<HashSet<string>> GetMatchedMovementKeysAsync(string storeId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Labeled sends whose movement key still needs migrating.
    /// </summary>
    Task<List<BarkSendRecord>> GetSendRecordsForKeyMigrationAsync(string storeId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Receive labels hold a destination, its type and a list of labels; they are read for
    /// correlation and later given a movement id by their long label id.
    /// </summary>
    Task SaveReceiveLabelAsync(string storeId, string destination, string destinationType, List<string> labels, CancellationToken cancellationToken = default);
    Task<List<BarkReceiveLabel>> GetReceiveLabelsForCorrelationAsync(string storeId, CancellationToken cancellationToken = default);
    Task SetReceiveLabelMovementIdAsync(string storeId, long labelId, int movementId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Ark invoice prompts tie an invoice id to an Ark address. Saving returns a string, open
    /// prompts can be listed, a prompt is closed by its long prompt id, and an address maps back to
    /// its invoice id.
    /// </summary>
    Task<string> SaveArkInvoicePromptAsync(string storeId, string invoiceId, string arkAddress, CancellationToken cancellationToken = default);
    Task<List<BarkArkInvoicePrompt>> GetOpenArkInvoicePromptsAsync(string storeId, CancellationToken cancellationToken = default);
    Task MarkArkInvoicePromptClosedAsync(string storeId, long promptId, CancellationToken cancellationToken = default);
    Task<string> GetArkInvoiceIdByAddressAsync(string storeId, string arkAddress, CancellationToken cancellationToken = default);
    /// <summary>
    /// Internal transactions are recorded by txid with a source string and read back as a set of
    /// ids.
    /// </summary>
    Task RecordInternalTransactionAsync(string storeId, string txid, string source, CancellationToken cancellationToken = default);
    Task<HashSet<string>> GetInternalTransactionIdsAsync(string storeId, CancellationToken cancellationToken = default);
    /// <summary>
    /// On-chain observations go in as a collection and come back as a dictionary keyed by string.
    /// </summary>
    Task RecordOnchainTransactionsAsync(string storeId, IReadOnlyCollection<BarkOnchainObservation> transactions, CancellationToken cancellationToken = default);
    Task<Dictionary<string, BarkOnchainTransaction>> GetOnchainTransactionsAsync(string storeId, CancellationToken cancellationToken = default);
    Task<BarkRefreshMonitorState> GetRefreshMonitorStateAsync(string storeId, CancellationToken cancellationToken = default);
    Task SaveRefreshMonitorStateAsync(BarkRefreshMonitorState state, CancellationToken cancellationToken = default);
    Task DeleteStoreDataAsync(string storeId, CancellationToken cancellationToken = default);
}
