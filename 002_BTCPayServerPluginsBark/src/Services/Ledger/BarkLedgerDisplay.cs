/*
 * Groups a reconciled Bark ledger into display entries, newest first, and maps them to transaction
 * view models with their tags; IdSearchTerm pulls a hex id out of a search string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.ViewModels;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services.Ledger;

public static partial class BarkLedgerDisplay
{
    public static IReadOnlyList<BarkLedgerEntry> Group(BarkLedgerResult ledger, bool hideRefreshes)
    {
        // A movement without rows still gets an entry, because a lookup yields an empty sequence
        // for a missing key.
        var rowsByMovement = ledger.Rows.Where(row => row.MovementId is not null).ToLookup(row => row.MovementId!.Value);
        var movements = ledger.Sources.Movements.Where(movement => !hideRefreshes || !BarkFormatting.IsRefresh(movement)).Select(movement => new BarkLedgerEntry(movement, [.. rowsByMovement[movement.Id]]));
        var unboundTxRows = ledger.Rows.Where(row => row.MovementId is null).Select(row => new BarkLedgerEntry(Movement: null, [row]));
        // On equal timestamps, higher movement ids come first and rows without a movement, whose
        // key is null, come last.
        return [.. movements.Concat(unboundTxRows).OrderByDescending(entry => entry.Timestamp).ThenByDescending(entry => entry.Movement?.Id)];
    }

    /// <summary>
    /// Matches 8 to 64 hex digits with an optional ':n' or '-n' suffix, so 'abcd1234:0' yields
    /// 'abcd1234'.
    /// </summary>
    [GeneratedRegex(@"^([0-9a-fA-F]{8,64})(?:[:-]\d+)?$")]
    private static partial Regex IdSearch();

    public static string? IdSearchTerm(string? search) => search is not null && IdSearch().Match(search.Trim()) is { Success: true } match
        ? match.Groups[1].Value
        : null;

    /// <summary>
    /// Entries from Group without a movement hold exactly one row, which stands for the whole
    /// entry.
    /// </summary>
    public static List<TransactionViewModel> ToTransactions(IEnumerable<BarkLedgerEntry> entries, IReadOnlyDictionary<int, TransactionTagViewModel[]> tagsByMovementId, IReadOnlyDictionary<string, TransactionTagViewModel[]>? tagsByTransactionKey = null) =>
    [
        .. entries.Select(entry =>
        entry.Movement is { } movement
            ? BarkFormatting.ToTransactionViewModel(movement, tagsByMovementId.GetValueOrDefault(movement.Id), entry.FeeSat, entry.Txids, entry.PaymentHash)
            : BarkFormatting.ToOnchainTransactionViewModel(entry.Rows[0], entry.Rows[0].Txid is { } txid
                ? tagsByTransactionKey?.GetValueOrDefault(BarkLedger.TransactionKey(txid))
                : null))
    ];
}
