/*
 * Decides whether and how to sweep spendable VTXOs. Plan drops expired or empty coins and
 * separates those whose band fee rate fits the ppm cap. It keeps a reserve untouched and reports
 * whether a sweep is due, why it waits, and when blocked coins next qualify. SweepNow skips the
 * fee check and honours only the reserve. Both choose inputs with the shared Batch ordering, and
 * both supply a split amount when the batch would eat into the reserve.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>
/// A zero or negative AmountSat means Plan is never due.
/// </summary>
public sealed record BarkSweepRules(long AmountSat, long MaxPpm, long ReserveSat = 0);

public sealed record BarkSweepNowPlan(IReadOnlyList<BarkSweepVtxo> Batch, long? SplitSat)
{
    // The value the round funds: the whole batch, or the portion that fits `SplitSat`.
    public long Sat => SplitSat ?? Batch.Sum(v => v.AmountSat);
}

public sealed record BarkSweepPlan(
    bool Due,
    bool Split,
    bool AtDeadline,
    BarkSweepWait Wait,
    long SpendableSat,
    long ReadySat,
    IReadOnlyList<BarkSweepVtxo> Batch,
    int? BlocksUntilNextQualifies,
    long NextQualifiesSat,
    int? BlocksUntilDeadline,
    long? SplitSat = null);

public static class BarkAutoSweepPlanner
{
    public static BarkSweepPlan Plan(IEnumerable<BarkSweepVtxo> spendable, BarkSweepRules rules,
        IReadOnlyList<BarkSweepBand> bands, int deadlineBlocks, int maxInputs)
    {
        var available = spendable.Where(v => v.BlocksToExpiry > 0 && v.AmountSat > 0).ToList();
        var totalSpendable = available.Sum(v => v.AmountSat);
        var aboveFee = available
            .Where(v => BarkAutoSweepBands.PpmFor(bands, v.BlocksToExpiry) <= rules.MaxPpm)
            .ToList();
        var blocked = available.Except(aboveFee).ToList();
        var readySat = aboveFee.Sum(v => v.AmountSat);
        // Value above the reserve; a negative reserve counts as zero, and the result never drops
        // below zero.
        var above = Math.Max(0, totalSpendable - Math.Max(0, rules.ReserveSat));
        var affordable = Math.Min(readySat, above);
        var amountMet = rules.AmountSat > 0 && above >= rules.AmountSat;

        // Due needs the threshold met and some cheap value usable, plus either that value reaching
        // the threshold or a cheap coin inside the deadline window.
        var due = amountMet && affordable > 0 && (affordable >= rules.AmountSat || aboveFee.Any(v => v.BlocksToExpiry <= deadlineBlocks));
        var batch = due ? Batch(aboveFee, maxInputs, deadlineBlocks) : [];

        // Example: cheap coins of 40_000 and 30_000, a 70_000 total and a 10_000 reserve give
        // above 60_000, so the 70_000 batch splits.
        var split = due && batch.Sum(v => v.AmountSat) > above;
        var wait = !amountMet ? BarkSweepWait.BelowAmount :
                   affordable == 0 ? BarkSweepWait.WaitingForBand :
                   !due ? BarkSweepWait.Collecting :
                   BarkSweepWait.None;

        int? blocksUntilNextQualifies = null;
        var nextQualifiesSat = 0L;
        // Keeps the earliest block count at which a blocked coin turns cheap enough, adding up the
        // amounts of coins that tie on that count.
        foreach (var v in blocked)
        {
            var blocks = BarkAutoSweepBands.BlocksUntilQualifies(bands, v.BlocksToExpiry, rules.MaxPpm);
            if (blocks is not { } b)
                continue;
            if (blocksUntilNextQualifies is null || b < blocksUntilNextQualifies)
            {
                blocksUntilNextQualifies = b;
                nextQualifiesSat = v.AmountSat;
            }
            else if (b == blocksUntilNextQualifies)
                nextQualifiesSat += v.AmountSat;
        }
        // Only value that still fits above the reserve counts; if none does, no countdown is
        // reported.
        nextQualifiesSat = Math.Min(nextQualifiesSat, Math.Max(0, above - affordable));
        if (nextQualifiesSat == 0)
            blocksUntilNextQualifies = null;

        int? blocksUntilDeadline = aboveFee.Count == 0
            ? null
            : Math.Max(0, aboveFee.Min(v => v.BlocksToExpiry) - deadlineBlocks);

        var atDeadline = due && aboveFee.Any(v => v.BlocksToExpiry <= deadlineBlocks);

        // Under a split, every cheap coin is offered, while the amount is capped by the affordable
        // value and by what the maxInputs soonest-expiring coins hold.
        return new BarkSweepPlan(
            due,
            split,
            atDeadline,
            wait,
            totalSpendable,
            affordable,
            split ? Batch(aboveFee, 0, deadlineBlocks) : batch,
            blocksUntilNextQualifies,
            nextQualifiesSat,
            blocksUntilDeadline,
            split ? Math.Min(affordable, SplitCapacity(aboveFee, maxInputs)) : null);
    }

    public static BarkSweepNowPlan SweepNow(IEnumerable<BarkSweepVtxo> spendable, long reserveSat, int maxInputs)
    {
        var available = spendable.Where(v => v.BlocksToExpiry > 0 && v.AmountSat > 0).ToList();
        var batch = Batch(available, maxInputs, 0);
        // This is negative when the reserve exceeds the total, and then nothing is swept.
        var affordable = available.Sum(v => v.AmountSat) - Math.Max(0, reserveSat);

        if (batch.Sum(v => v.AmountSat) <= affordable)
            return new BarkSweepNowPlan(batch, null);
        if (affordable > 0)
            return new BarkSweepNowPlan([], Math.Min(affordable, SplitCapacity(available, maxInputs)));
        return new BarkSweepNowPlan([], null);
    }

    // 0/negative `maxInputs` means unlimited inputs.
    private static long SplitCapacity(IEnumerable<BarkSweepVtxo> spendable, int maxInputs)
        => maxInputs > 0 ? spendable.OrderBy(v => v.BlocksToExpiry).Take(maxInputs).Sum(v => v.AmountSat) : long.MaxValue;

    private static IReadOnlyList<BarkSweepVtxo> Batch(IEnumerable<BarkSweepVtxo> spendable, int maxInputs, int deadlineBlocks)
        => spendable
            .OrderBy(v => v.BlocksToExpiry > deadlineBlocks ? 1 : 0)
            .ThenByDescending(v => v.AmountSat)
            .ThenBy(v => v.BlocksToExpiry)
            .ThenBy(v => v.Id, StringComparer.Ordinal)
            .Take(maxInputs > 0 ? maxInputs : int.MaxValue)
            .ToList();
}
