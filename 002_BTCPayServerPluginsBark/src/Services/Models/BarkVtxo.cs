/*
 * Init-only view model for one VTXO row, holding its state, amount in sats, exit details, labels
 * and selectability. String fields default to empty rather than null.
 */
using System;

namespace BTCPayServer.Plugins.Bark.Services.Models;

public sealed class BarkVtxo
{
    public string Id { get; init; } = string.Empty;
    public string State { get; init; } = string.Empty;
    public string Label { get; init; } = string.Empty;
    public long AmountSat { get; init; }
    public string? ExitStatus { get; init; }
    /// <summary>
    /// Each user label is a name, description and color tuple; the default empty array lets callers
    /// iterate without null checks.
    /// </summary>
    public (string Name, string Description, string Color)[] UserLabels { get; init; } = Array.Empty<(string Name, string Description, string Color)>();
    public string? ExitDetail { get; init; }
    public string? ExitTxid { get; init; }
    public bool IsExitRow { get; init; }
    public long ExpiryHeight { get; init; }
    public DateTimeOffset? CreatedAt { get; init; }
    public bool IsSelectable { get; init; }

}
