using System;
using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services.Ledger;

/// A Bark movement grouped with the raw ledger rows that compose it.
public sealed record BarkLedgerEntry(Movement? Movement, IReadOnlyList<BarkLedgerRow> Rows)
{
    /// The timestamp of the underlying movement or raw ledger row.
    public DateTimeOffset Timestamp => Movement is { } movement
        ? BarkLedger.CreatedAt(movement)
        : Rows[0].Timestamp;

    /// The balance-relevant signed amount in satoshis.
    public long AmountSat => Movement is { } movement
        ? BarkFormatting.DisplayBalanceSat(movement)
        : Rows[0].AmountSat;

    /// The combined fee of the movement or raw ledger row.
    public long? FeeSat => Movement is not null
        ? Rows.Sum(row => row.FeeSat ?? 0)
        : Rows[0].FeeSat;

    /// All distinct transaction ids belonging to the underlying movement or raw ledger row, in order of appearance.
    public IReadOnlyList<string> Txids
    {
        // Txids are recomputed on every read, so callers that use them repeatedly should keep the
        // result.
        get
        {
            var all = new List<string>();
            // Rows tied to a movement come first, in their list order, then unbound rows oldest
            // first. Distinct keeps the first occurrence of each txid, so this order decides the
            // order shown.
            all.AddRange(Rows.Where(row => row.Movement is not null)
                .Concat(Rows.Where(row => row.Movement is null).OrderBy(row => row.Timestamp))
                .Select(row => row.Txid)
                .OfType<string>()
                .Distinct(StringComparer.Ordinal));
            // The movement's own txids are used only when no row carries a txid and the movement
            // is on-chain.
            if (all.Count == 0 && Movement is { } movement && BarkLedger.KindOf(movement) is BarkLedgerKind.Refresh or BarkLedgerKind.Board or BarkLedgerKind.Offboard or BarkLedgerKind.SendOnchain or BarkLedgerKind.Exit)
                return BarkLedger.TxidsOf(movement);
            return all;
        }
    }

    /// The first payment hash found among the rows.
    public string? PaymentHash => Rows.Select(row => row.PaymentHash).OfType<string>().FirstOrDefault();

    /// Whether any of this entry's hash identifiers contains the given hex fragment.
    public bool HasId(string hex) => Txids.Concat(Rows.SelectMany(row => new[] { row.Outpoint, row.PaymentHash }).OfType<string>()).Any(id => id.Contains(hex, StringComparison.OrdinalIgnoreCase));
}
