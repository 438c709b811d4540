/*
 * Builds an on-chain ledger for a wallet from the API's transaction list. FetchTransactionsAsync
 * supplies the transactions, and GetInternalTxidsAsync uses them to collect txids that only move
 * funds within the wallet's own flows: persisted ids, exit transactions and their children, exit
 * claim txids, receives that spend exit VTXOs, and VTXO chain anchors. Classify then turns each
 * transaction into an entry. Internal entries show no balance change, and confirmation times are
 * estimated from the tip height assuming ten-minute blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NBitcoin;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed record BarkOnchainLedgerEntry(WalletTxInfo Transaction, bool CountsTowardBalance)
{
    public string Txid => Transaction.Txid;

    /// <summary>
    /// Internal transactions report zero so that they do not move the displayed balance.
    /// </summary>
    public long BalanceChangeSat => CountsTowardBalance
        ? Transaction.BalanceChangeSat
        : 0L;

    public long? OnchainFeeSat => Transaction.OnchainFeeSat;

    public int? BlockHeight => Transaction.Confirmation?.Height;

    public bool IsConfirmed => Transaction.Confirmation is not null;

    /// <summary>
    /// A negative change is labelled a send; zero or positive is labelled a receive.
    /// </summary>
    public string Label => CountsTowardBalance
        ? Transaction.BalanceChangeSat < 0 ? BarkOnchainLedger.SendLabel : BarkOnchainLedger.ReceiveLabel
        : BarkOnchainLedger.InternalLabel;
}

public static class BarkOnchainLedger
{
    public const string ReceiveLabel = "On-chain Receive";
    public const string SendLabel = "On-chain Send";
    public const string InternalLabel = "On-chain Internal";
    public static readonly TimeSpan BlockInterval = TimeSpan.FromMinutes(10);

    public static DateTimeOffset? EstimateConfirmationTime(BlockRef? confirmation, int? tipHeight, DateTimeOffset now)
    {
        // Both unconfirmed transactions and a missing or non-positive tip give no estimate.
        if (confirmation is null || tipHeight is null or <= 0)
            return null;

        // With tip 800010 and confirmation height 800000 there are 10 confirmations, so the
        // estimate is now minus 100 minutes. A confirmation height above the tip clamps to 0,
        // which gives now.
        var confirmations = Math.Max(0, tipHeight.Value - confirmation.Height);
        return now - checked(confirmations * BlockInterval);
    }

    public static DateTimeOffset FirstSeenAt(WalletTxInfo tx, int? tipHeight, DateTimeOffset now)
    {
        var estimated = EstimateConfirmationTime(tx.Confirmation, tipHeight, now);
        // Falls back to now when there is no estimate, or when zero confirmations make the
        // estimate equal to now.
        return estimated is { } value && value < now ? value : now;
    }

    public static async Task<List<WalletTxInfo>?> FetchTransactionsAsync(
        ElnevanApis apis,
        CancellationToken cancellationToken = default)
    {
        var response = await apis.Onchain.OnchainTransactionsAsync(cancellationToken);
        // Null signals a failed call, as distinct from an empty list. Entries with blank txids are
        // dropped.
        if (!response.IsOk)
            return null;
        return (response.Ok() ?? []).Where(tx => !string.IsNullOrWhiteSpace(tx.Txid)).ToList();
    }

    public static async Task<HashSet<string>?> GetInternalTxidsAsync(
        ElnevanApis apis,
        IBarkDataService dataService,
        string storeId,
        IEnumerable<WalletTxInfo> transactions,
        CancellationToken cancellationToken = default)
    {
        var persisted = await dataService.GetInternalTransactionIdsAsync(storeId, cancellationToken);
        var exitsResponse = await apis.Exits.GetAllExitStatusAsync(default, new Option<bool>(true), cancellationToken);
        // If either API call fails, the method returns null rather than a partial internal set.
        if (!exitsResponse.TryOk(out var exits))
            return null;
        var vtxosResponse = await apis.Wallet.VtxosAsync(new Option<bool>(true), cancellationToken);
        if (!vtxosResponse.TryOk(out var vtxos))
            return null;

        return GetInternalTxids(persisted, exits, vtxos, transactions);
    }

    public static HashSet<string> GetInternalTxids(
        IEnumerable<string> persistedInternalTxids,
        IReadOnlyCollection<ExitTransactionStatus> exitStatuses,
        IEnumerable<WalletVtxoInfo> allVtxos,
        IEnumerable<WalletTxInfo> transactions)
        => GetInternalTxids(
            persistedInternalTxids,
            exitStatuses,
            allVtxos,
            ExitVtxosByClaim(exitStatuses, transactions));

    internal static HashSet<string> GetInternalTxids(
        IEnumerable<string> persistedInternalTxids,
        IEnumerable<ExitTransactionStatus> exitStatuses,
        IEnumerable<WalletVtxoInfo> allVtxos,
        IReadOnlyDictionary<string, List<string>> exitVtxosByClaim)
    {
        // Uses ordinal comparison, so repeated txids from the different sources collapse into one.
        var internalTxids = new HashSet<string>(persistedInternalTxids, StringComparer.Ordinal);
        foreach (var status in exitStatuses)
        {
            foreach (var package in status.Transactions ?? [])
            {
                if (!string.IsNullOrWhiteSpace(package.Exit?.Txid))
                    internalTxids.Add(package.Exit.Txid);
                if (!string.IsNullOrWhiteSpace(package.Child?.Info?.Txid))
                    internalTxids.Add(package.Child.Info.Txid);
            }
        }
        // Adds claim txids and any receives found to spend exit VTXOs.
        internalTxids.UnionWith(exitVtxosByClaim.Keys);

        foreach (var vtxo in allVtxos)
        {
            // Each VTXO's anchoring on-chain transaction counts as internal.
            var txid = BarkApiHelper.GetTxidFromOutpoint(vtxo.ChainAnchor);
            if (!string.IsNullOrEmpty(txid)) internalTxids.Add(txid);
        }

        return internalTxids;
    }

    public static Dictionary<string, List<string>> ExitVtxosByClaim(
        IEnumerable<ExitTransactionStatus> exitStatuses,
        IEnumerable<WalletTxInfo> transactions)
    {
        var result = new Dictionary<string, List<string>>(StringComparer.Ordinal);
        var exitVtxoIds = new HashSet<string>(StringComparer.Ordinal);
        foreach (var status in exitStatuses)
        {
            exitVtxoIds.Add(status.VtxoId);
            if (ClaimTxid(status.State) is { Length: > 0 } claimTxid) Add(result, claimTxid, status.VtxoId);
        }
        // Skips parsing the raw transactions when no exits exist.
        if (exitVtxoIds.Count is > 0)
        {
            foreach (var receive in transactions.Where(tx => !tx.IsCpfp && tx.BalanceChangeSat > 0 && !string.IsNullOrWhiteSpace(tx.Txid)))
            {
                // Inputs are matched against exit VTXO ids, and a receive is recorded under its
                // own txid.
                foreach (var outpoint in SpentOutpoints(receive).Where(exitVtxoIds.Contains))
                    Add(result, receive.Txid, outpoint);
            }
        }
        return result;
    }

    private static string? ClaimTxid(ExitState? state)
        => state?.ExitStateOneOf5?.Txid ?? state?.ExitStateOneOf4?.ClaimTxid;

    private static IEnumerable<string> SpentOutpoints(WalletTxInfo tx)
    {
        // Formats each input as "hash:index" so it can be compared with VTXO ids. A transaction
        // that fails to parse contributes no inputs.
        try { return Transaction.Parse(tx.Tx, Network.Main).Inputs.Select(input => $"{input.PrevOut.Hash}:{input.PrevOut.N}").ToList(); }
        catch (Exception) { return []; }
    }

    private static void Add(Dictionary<string, List<string>> lists, string key, string value)
    {
        if (!lists.TryGetValue(key, out var values)) lists[key] = values = [];
        // Keeps each value list free of duplicates.
        if (!values.Contains(value)) values.Add(value);
    }

    public static IEnumerable<BarkOnchainLedgerEntry> Classify(
        IEnumerable<WalletTxInfo> transactions,
        IReadOnlySet<string> internalTxids)
    {
        foreach (var tx in transactions)
        {
            if (string.IsNullOrWhiteSpace(tx.Txid)) continue;
            // CPFP transactions are never listed.
            if (tx.IsCpfp) continue;
            var isInternal = internalTxids.Contains(tx.Txid);
            // Internal transactions are kept only when they paid a fee. For example, an internal
            // transaction with a 300 sat fee becomes an "On-chain Internal" entry, while one with
            // no fee is dropped.
            if (isInternal && tx.OnchainFeeSat is null or 0) continue;
            // External transactions with no balance change are dropped, so every counted entry has
            // a non-zero change.
            if (!isInternal && tx.BalanceChangeSat == 0) continue;
            yield return new(tx, !isInternal);
        }
    }
}
