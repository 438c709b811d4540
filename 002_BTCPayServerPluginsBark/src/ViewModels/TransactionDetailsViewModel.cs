using System;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Per-transaction metadata used by the transaction-details modal.
/// </summary>
public sealed record TransactionDetailsViewModel
{
    /// <summary>Display label of the counterparty role.</summary>
    public string CounterpartyLabel { get; init; } = "Received to";

    /// <summary>Optional counterparty address.</summary>
    public string Counterparty { get; init; }

    /// <summary>Total fee, when known.</summary>
    public long? FeeSat { get; init; }

    /// <summary>Creation time of the movement.</summary>
    public DateTimeOffset? CreatedAt { get; init; }

    /// <summary>Completion time of the movement.</summary>
    public DateTimeOffset? CompletedAt { get; init; }

    /// <summary>True for on-chain rows.</summary>
    public bool IsOnchain { get; init; }

    /// <summary>Confirming bitcoin block height when known.</summary>
    public int? BlockHeight { get; init; }

    /// <summary>
    /// Unformatted JSON for the details modal. Unlike the other properties it is not shaped for
    /// display, and it may be null.
    /// </summary>
    public string RawJson { get; init; }
}
