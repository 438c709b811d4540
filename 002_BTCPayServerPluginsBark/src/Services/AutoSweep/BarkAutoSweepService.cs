using System;
using System.Collections.Generic;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

public sealed record BarkAutoSweepStatusView
{
    public string State { get; init; } = "not_set_up";
    public string? ReasonKind { get; init; }
    public string? Reason { get; init; }
    public bool Enabled { get; init; }
    public string? PauseReason { get; init; }
    public bool CanResume { get; init; }
    public string? DestinationDisplay { get; init; }
    public string? DestinationError { get; init; }
    public long AmountSat { get; init; }
    public long MaxPpm { get; init; }
    public string? BandPercent { get; init; }
    public int MaxFeeBps { get; init; }
    public long ReserveSat { get; init; }
    public long SpendableSat { get; init; }
    public long ReadySat { get; init; }
    public bool Due { get; init; }
    public DateTimeOffset? NextQualifiesAt { get; init; }
    public long NextQualifiesSat { get; init; }
    public DateTimeOffset? DeadlineAt { get; init; }
    public long? EstimatedFeeSat { get; init; }
    public long? EstimatedOnSat { get; init; }
    public bool EstimateIsQuote { get; init; }
    public long SweepNowSat { get; init; }
    public bool FeesChanged { get; init; }
    public bool InFlight { get; init; }
    public string? PendingAddress { get; init; }
    public DateTimeOffset? NextAttemptAt { get; init; }
    public int ConsecutiveFailures { get; init; }
    /// <summary>
    /// Neither factory sets this, so every view built by them reports five.
    /// </summary>
    public int MaxConsecutiveFailures { get; init; } = 5;
    public BarkAutoSweepLastSweep? LastSweep { get; init; }
    /// <summary>
    /// Empty rather than null when no activity is supplied.
    /// </summary>
    public IReadOnlyList<BarkAutoSweepActivityItem> Activity { get; init; } = Array.Empty<BarkAutoSweepActivityItem>();

    /// <summary>
    /// Keeps every default (state "not_set_up", zero amounts, five allowed failures) and carries
    /// only the activity list.
    /// </summary>
    public static BarkAutoSweepStatusView NotSetUp(IReadOnlyList<BarkAutoSweepActivityItem> activity)
        => new() { Activity = activity };

    /// <summary>
    /// State here is only "waiting" or "off", and the spendable, ready, due, estimate and deadline
    /// fields stay at their defaults. Resume is offered only for the "failures" pause reason, and
    /// the pending address is dropped unless a payout is in flight.
    /// </summary>
    public static BarkAutoSweepStatusView From(BarkAutoSweep sweep, IReadOnlyList<BarkAutoSweepActivityItem> activity, BarkAutoSweepLastSweep? last)
        => new()
        {
            State = sweep.Enabled ? "waiting" : "off",
            Enabled = sweep.Enabled,
            PauseReason = sweep.PauseReason,
            CanResume = sweep.PauseReason == "failures",
            DestinationDisplay = BarkAutoSweepService.DisplayFor(sweep, sweep.Destination),
            AmountSat = sweep.AmountSat,
            MaxPpm = sweep.MaxPpm,
            BandPercent = BarkAutoSweepService.PercentOfPpm(sweep.MaxPpm),
            MaxFeeBps = sweep.MaxFeeBps,
            ReserveSat = sweep.ReserveSat,
            InFlight = sweep.PendingInFlight,
            PendingAddress = sweep.PendingInFlight ? sweep.PendingAddress : null,
            NextAttemptAt = sweep.NextAttemptAt,
            ConsecutiveFailures = sweep.ConsecutiveFailures,
            LastSweep = last,
            Activity = activity
        };
}

public sealed record BarkAutoSweepBandOption(long Ppm, string Percent, bool Reachable, int EnterAfterBlocks, int? WindowBlocks);
