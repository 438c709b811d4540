using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using BTCPayServer.Plugins.Bark.Services;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Builds user-facing expiry-threshold choices from the live elnevan fee data.
/// </summary>
public static class BarkRefreshThresholdHelper
{
    /// <summary>
    /// Bitcoin targets about one block every ten minutes, so an hour is six blocks and every
    /// hour/block conversion here relies on that.
    /// </summary>
    private const int BlocksPerHour = 6;

    public const int DefaultThresholdHours = 24;
    private const int DefaultFreeBufferHours = 24;
    private static readonly int[] FallbackThresholdHours = [6, 12, 24, 48, 72];

    /// <summary>
    /// Returns the selectable thresholds. Table-shaped data keeps the exact elnevan boundaries; a
    /// current configured value that no longer lands on such a boundary is appended as a custom
    /// hour value.
    /// </summary>
    public static IReadOnlyList<RefreshThresholdOption> GetOptions(BarkRefreshThresholdInfo? info, int? currentHours = null)
    {
        if (info is null)
        {
            return ImmutableList<RefreshThresholdOption>.Empty;
        }

        var table = info.SortedPpmExpiryTable;
        var maxBlocks = info.LoopSafeMaxBlocks;
        var options = BuildTierOptions(table, maxBlocks);

        if (options.Count == 0)
        {
            options = BuildFallbackOptions(table, maxBlocks);
        }

        // A saved value is kept selectable only while it is at least 1 hour, within the loop-safe
        // maximum, and not already a listed choice.
        if (currentHours is { } current and >= 1 && current <= maxBlocks / BlocksPerHour &&
            options.All(o => o.Hours != current))
        {
            options.Add(CreateOption(current, table));
        }

        // Sorting first gives the label check a stable order.
        return DisambiguateLabels(options.OrderBy(o => o.Hours).ToList());
    }

    /// <summary>
    /// Resolves the effective lead threshold in blocks.
    /// The requested hour value is clamped to elnevan's loop-safe maximum.
    /// </summary>
    public static int ResolveThresholdBlocks(int? configuredHours, BarkRefreshThresholdInfo? info)
    {
        // Null, zero or negative input falls back to 24 hours, which is 144 blocks.
        var requestedHours = configuredHours is > 0 ? configuredHours.Value : DefaultThresholdHours;
        var requestedBlocks = requestedHours * BlocksPerHour;

        // With no server data, or a non-positive maximum, the request passes through unclamped.
        if (info is null || info.LoopSafeMaxBlocks <= 0)
        {
            return requestedBlocks;
        }

        return Math.Min(requestedBlocks, info.LoopSafeMaxBlocks);
    }

    /// <summary>Largest whole-hour lead time that is safe for the connected elnevan server.</summary>
    public static int? GetMaxHours(BarkRefreshThresholdInfo? info)
    {
        // Integer division rounds down, e.g. 150 blocks gives 25 hours.
        return info is null ? null : info.LoopSafeMaxBlocks / BlocksPerHour;
    }

    /// <summary>
    /// Options whose day labels would collide are shown with their exact hour count instead.
    /// </summary>
    private static IReadOnlyList<RefreshThresholdOption> DisambiguateLabels(List<RefreshThresholdOption> options)
    {
        var collidingDayCounts = options
            .Where(o => o.UsesDayLabel)
            .GroupBy(o => o.DayCount)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key)
            .ToHashSet();

        if (collidingDayCounts.Count == 0)
        {
            return options.ToImmutableList();
        }

        // E.g. 24 hours (144 blocks) and 30 hours (180 blocks, 1.25 days) would both read "1 day",
        // so both switch to hour labels.
        return options.Select(o => o.UsesDayLabel && collidingDayCounts.Contains(o.DayCount)
            ? o with { ForceHourLabel = true }
            : o).ToImmutableList();
    }

    private static List<RefreshThresholdOption> BuildTierOptions(IReadOnlyList<PpmExpiryFeeEntry> table, int maxBlocks)
    {
        var options = new List<RefreshThresholdOption>();

        // The table's first row is the zero-offset base layer. Every later row is the
        // lead-time arrangement that starts at its row threshold, represented here as its
        // complementary maximum allowed expiry buffer.
        for (var index = 1; index < table.Count; index++)
        {
            // A row starting at 289 blocks allows at most 288 blocks of buffer, which is 48 hours.
            var elnevanMaxExpiryBuffer = table[index].ExpiryBlocksThreshold - 1;
            if (elnevanMaxExpiryBuffer > maxBlocks)
            {
                continue;
            }
            var hours = elnevanMaxExpiryBuffer / BlocksPerHour;

            // Several thresholds can round down to the same hour; the first row keeps it.
            if (hours < 1 || options.Any(o => o.Hours == hours))
            {
                continue;
            }

            // A buffer just under this row's threshold still falls in the previous row's band, so
            // it pays that row's rate.
            options.Add(new RefreshThresholdOption(hours, hours * BlocksPerHour, table[index - 1].Ppm));
        }

        if (options.Count == 0)
        {
            return options;
        }

        var freeBlocks = DefaultFreeBufferHours * BlocksPerHour;
        var firstPaidThreshold = table
            .Where(e => e.Ppm > 0)
            .Select(e => (int?)e.ExpiryBlocksThreshold)
            .FirstOrDefault();

        // Adds a free 24-hour choice only when 144 blocks lies below the first paid threshold and
        // within the maximum.
        if (firstPaidThreshold is { } paidThreshold &&
            freeBlocks < paidThreshold &&
            freeBlocks <= maxBlocks &&
            options.All(o => o.Hours != DefaultFreeBufferHours))
        {
            options.Add(new RefreshThresholdOption(DefaultFreeBufferHours, freeBlocks, 0));
        }

        return options;
    }

    private static List<RefreshThresholdOption> BuildFallbackOptions(IReadOnlyList<PpmExpiryFeeEntry> table, int maxBlocks)
    {
        return FallbackThresholdHours
            .Where(hours => hours * BlocksPerHour <= maxBlocks)
            .Select(hours => CreateOption(hours, table))
            .ToList();
    }

    private static RefreshThresholdOption CreateOption(int hours, IReadOnlyList<PpmExpiryFeeEntry> table)
    {
        var blocks = hours * BlocksPerHour;
        return new RefreshThresholdOption(hours, blocks, GetPpmForBlocks(table, blocks));
    }

    /// <summary>
    /// Expects rows in ascending threshold order and returns the rate of the last row whose
    /// threshold is at or below the given blocks, or 0 when none is.
    /// </summary>
    private static long GetPpmForBlocks(IReadOnlyList<PpmExpiryFeeEntry> table, int blocks)
    {
        var ppm = 0L;
        foreach (var e in table)
        {
            if (e.ExpiryBlocksThreshold > blocks)
            {
                break;
            }

            ppm = e.Ppm;
        }

        return ppm;
    }
}

/// <summary>
/// One selectable lead-time/expiry-threshold option.
/// </summary>
public sealed record RefreshThresholdOption(int Hours, int Blocks, long Ppm)
{
    private const int BlocksPerDay = 144;

    public bool ForceHourLabel { get; init; }

    /// <summary>
    /// Whole-day thresholds are easier to compare once values reach 24 hours, while intermediate
    /// per-server values stay in hours. The row's exact hour count remains the configuration
    /// value and a collision fallback label.
    /// </summary>
    public bool UsesDayLabel => Blocks >= BlocksPerDay && !ForceHourLabel;

    /// <summary>
    /// Rounds half away from zero, e.g. 216 blocks is 1.5 days and reads "2 days".
    /// </summary>
    public int DayCount => (int)Math.Round(Blocks / (double)BlocksPerDay, MidpointRounding.AwayFromZero);

    public string Label
    {
        get
        {
            var lead = UsesDayLabel ? Pluralize(DayCount, "day") : Pluralize(Hours, "hour");
            // Ppm divided by 10,000 gives a percentage, e.g. 2500 ppm shows as 0.25%.
            return Ppm is 0
                ? $"{lead} before expiry · free"
                : $"{lead} before expiry · {(Ppm / 10000m).ToString("0.####", CultureInfo.InvariantCulture)}% fee";
        }
    }

    private static string Pluralize(int count, string unit) => $"{count} {unit}{(count == 1 ? string.Empty : "s")}";
}
