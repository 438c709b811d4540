/*
 * Immutable records passed around auto-sweep code: a tick's busy flag and taken set, an operation
 * outcome, a save request and a sweep preview.
 */
using System.Collections.Generic;
namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>
/// Nothing and Held each carry their own empty set, so the two presets differ only in Busy.
/// </summary>
public sealed record BarkAutoSweepTick(bool Busy, IReadOnlySet<string> Taken)
{
    // Not busy, nothing taken.
    public static readonly BarkAutoSweepTick Nothing = new(false, new HashSet<string>());

    // Busy, nothing taken.
    public static readonly BarkAutoSweepTick Held = new(true, new HashSet<string>());
}

public sealed record BarkAutoSweepResult(
    bool Ok, string? Error = null, bool Conflict = false, string? Message = null)
{
    public static readonly BarkAutoSweepResult Success = new(true);
    /// <summary>
    /// Done differs from Success only by carrying a message.
    /// </summary>
    public static BarkAutoSweepResult Done(string message) => new(true, Message: message);
    public static BarkAutoSweepResult Fail(string error) => new(false, Error: error);
    /// <summary>
    /// Only Stale sets Conflict, which marks a failure as a conflict rather than a plain Fail, with
    /// Ok false in both.
    /// </summary>
    public static BarkAutoSweepResult Stale(string error) => new(false, Error: error, Conflict: true);
}

public sealed record BarkAutoSweepSaveRequest(
    string Kind, string? Destination, int StartIndex, long AmountSat,
    long MaxPpm, int MaxFeeBps, bool Confirmed, string? ExpectedVersion, long ReserveSat = 0);

// Preview view-model: what would go out plus the fee.
public sealed record BarkSweepNowQuote(
    bool Ok, string? Error, long AmountSat, long FeeSat, long KeepSat,
    string? Destination, IReadOnlyList<string> VtxoIds, string? Version,
    long ReserveSat = 0);
