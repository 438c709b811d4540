using System;
using System.Collections.Generic;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Models;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// One transaction in the unified transaction table.
/// </summary>
public sealed class TransactionViewModel
{
    /// <summary>Movement id.</summary>
    public int Id { get; init; }

    /// <summary>Normalized rail tag for filtering / icon selection.</summary>
    public TransactionType Type { get; init; }

    /// <summary>Display name for the rail tag, derived from <see cref="Type"/>.</summary>
    public string TypeDisplay => Type switch
    {
        TransactionType.Ark => "Ark",
        TransactionType.Lightning => "Lightning",
        TransactionType.OnChain => "On-chain",
        _ => "Unknown"
    };

    /// <summary>Ledger this row came from.</summary>
    public TransactionSource Source { get; init; }

    /// <summary>Display string for the user-cell, derived from <see cref="Source"/>.</summary>
    public string SourceDisplay => BarkFormatting.SourceDisplay(Source);

    /// <summary>Pre-formatted date.</summary>
    public string Date { get; init; } = string.Empty;

    /// <summary>Event time, or null when unknown.</summary>
    public DateTimeOffset? Timestamp { get; init; }

    /// <summary>
    /// Chips rendered alongside the row's label.
    /// </summary>
    public TransactionTagViewModel[] Tags { get; set; } = [];

    /// <summary>
    /// Defaults to empty rather than null, so views can render it directly. User chips in Tags sit
    /// beside it.
    /// </summary>
    public string Label { get; init; } = string.Empty;

    /// <summary>Raw status token.</summary>
    public string Status { get; init; } = string.Empty;

    /// <summary>Pre-formatted signed amount.</summary>
    public string AmountFormatted { get; init; } = string.Empty;

    /// <summary>Signed sat amount — negative for outgoing, positive for incoming.</summary>
    public long AmountSat { get; init; }

    /// <summary>True when this movement credited money to the wallet.</summary>
    public bool IsIncoming => AmountSat >= 0;

    /// <summary>
    /// Per-currency fiat snapshot — one row per configured currency.
    /// </summary>
    public IReadOnlyList<TransactionRateViewModel> Rates { get; set; } = [];

    /// <summary>All on-chain txids this row references.</summary>
    public IReadOnlyList<string> Txids { get; init; } = [];

    /// <summary>
    /// Optional per-transaction details surfaced in the transaction details modal.
    /// </summary>
    public TransactionDetailsViewModel Details { get; init; }

    /// <summary>Key used for the row's labels.</summary>
    public string LabelKey { get; init; }

    /// <summary>
    /// Store id that owns this movement's wallet, when any.
    /// </summary>
    public string LabelStoreId { get; set; }

    public string PaymentHash { get; init; }
    /// <summary>
    /// On-chain rows with a txid key their dialog by txid, e.g. "tx-ab12". All other rows,
    /// including on-chain rows without a txid, use the movement id, e.g. "mv-42". The prefixes keep
    /// a txid from colliding with a movement id, and two rows sharing a txid share one dialog.
    /// </summary>
    public string DialogKey => Type == TransactionType.OnChain && !string.IsNullOrEmpty(Txid)
        ? $"tx-{Txid}"
        : $"mv-{Id}";

    /// <summary>Owning bark movement id when known.</summary>
    public int? MovementId { get; init; }

    /// <summary>Canonical on-chain txid when known.</summary>
    public string Txid { get; init; }
}
