using System;
using System.Collections.Generic;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services.Ledger;

/// One row of the reconciled ledger, joining a mailbox entry (where one exists) with the movement and transaction it stands for.
public sealed record BarkLedgerRow
{
    /// Unique across the ledger: the mailbox id where one exists, otherwise the txid.
    public required string Id { get; init; }
    /// The category the row was reconciled into.
    public required BarkLedgerKind Kind { get; init; }
    /// The human-readable label from the mailbox, or a category fallback.
    public required string Label { get; init; }
    /// The movement this row stands for, or empty where the row is recorded in the wallet ledger alone.
    public int? MovementId { get; init; }
    /// The transaction id, where the row is an on-chain transaction.
    public string? Txid { get; init; }
    /// Vtxo identifier of the form "txid:vout".
    public string? Outpoint { get; init; }
    /// <summary>
    /// Used as the entry amount when no movement backs the row.
    /// </summary>
    public required long AmountSat { get; init; }
    /// The fee elnevan recorded. Null where elnevan recorded no fee, or no movement backs the row.
    public long? FeeSat { get; init; }
    public decimal? FeeRate { get; init; }
    /// <summary>
    /// Kept alongside IsFinal, since a final status need not be a completed one.
    /// </summary>
    public required MovementStatus Status { get; init; }
    /// Whether a terminal status has been reached. Softer than being settled: a failed movement is final but never complete.
    public required bool IsFinal { get; init; }
    /// When the ledger entry was created.
    public required DateTimeOffset Timestamp { get; init; }
    /// <summary>
    /// Defaults to 0 when not set.
    /// </summary>
    public long Confirmations { get; init; }
    public int? BlockHeight { get; init; }
    public string? BlockHash { get; init; }

    /// The BOLT12 invoice id for offer payments, or the hex-encoded Ark preimage for offboard payments.
    public string? InvoiceId { get; init; }

    /// <summary>
    /// HasId searches this value, and the first non-null one among an entry's rows becomes the
    /// entry's payment hash.
    /// </summary>
    public string? PaymentHash { get; init; }
    /// <summary>
    /// Defaults to an empty list rather than null.
    /// </summary>
    public IReadOnlyList<string> Labels { get; init; } = [];
    /// <summary>
    /// Rows with this set put their txids ahead of rows without it in the entry's Txids.
    /// </summary>
    public Movement? Movement { get; init; }
    public WalletTxInfo? Transaction { get; init; }
}
