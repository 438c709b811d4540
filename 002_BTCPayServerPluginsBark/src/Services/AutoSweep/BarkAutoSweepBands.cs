using System;
using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep
{
    /// <summary>
    /// One fee band, owning the blocks-to-expiry it covers.
    /// </summary>
    /// <param name="LowBlocks">Inclusive.</param>
    /// <param name="HighBlocks">Inclusive; <c>null</c> for the open-ended catch-all above every explicit threshold.</param>
    public sealed record BarkSweepBand(int LowBlocks, int? HighBlocks, long Ppm);

    /// <summary>
    /// A band against what the VTXO's own lifetime can reach within it.
    /// </summary>
    /// <param name="Reachable">False when no part of the band lies between the deadline and the VTXO's lifetime.</param>
    /// <param name="EnterAfterBlocks">Blocks before the VTXO enters the band; 0 when it already can.</param>
    /// <param name="WindowBlocks">Length of the reachable portion, or <see cref="int.MaxValue"/> for the catch-all on a VTXO with no expiry.</param>
    public sealed record BarkSweepBandReach(BarkSweepBand Band, bool Reachable, int EnterAfterBlocks, int WindowBlocks);

    public static class BarkAutoSweepBands
    {
        internal const int ElnevanMainnetRefreshBlocks = 144;
        internal const int ElnevanOtherNetworkRefreshBlocks = 12;

        internal const int ElnevanSoftRefreshWindowBlocks = 28;

        internal const int DeadlineMarginBlocks = 6;

        /// <summary>
        /// A null table counts as empty and negative thresholds are dropped. For a repeated
        /// threshold, the entry that comes last in the input wins. The result is in ascending
        /// threshold order, which GetBands relies on for contiguous bands.
        /// </summary>
        internal static IReadOnlyList<PpmExpiryFeeEntry> Sorted(IReadOnlyList<PpmExpiryFeeEntry> table)
        {
            return (table ?? Array.Empty<PpmExpiryFeeEntry>())
                .Where(e => e.ExpiryBlocksThreshold >= 0)
                .GroupBy(e => e.ExpiryBlocksThreshold)
                .Select(g => g.Last())
                .OrderBy(e => e.ExpiryBlocksThreshold)
                .ToList();
        }

        /// <summary>Bands covering every blocks-to-expiry from 0 up: a zero-fee band below the lowest declared threshold,
        /// then one band per threshold; the closing band's <c>HighBlocks</c> is <c>null</c>: open-ended, above the top
        /// declared threshold.</summary>
        public static IReadOnlyList<BarkSweepBand> GetBands(IReadOnlyList<PpmExpiryFeeEntry> table)
        {
            var sorted = Sorted(table);
            if (sorted.Count == 0)
                return new[] { new BarkSweepBand(0, null, 0) };

            var bands = new List<BarkSweepBand>();
            // Fills the gap below the lowest threshold so that blocks-to-expiry from 0 upward are
            // always covered.
            if (sorted[0].ExpiryBlocksThreshold > 0)
                bands.Add(new BarkSweepBand(0, sorted[0].ExpiryBlocksThreshold - 1, 0));

            for (int i = 0; i < sorted.Count; i++)
            {
                // Each band ends one below the next threshold, so bands never overlap. Example:
                // {100:500, 300:200} gives [0,99]@0, [100,299]@500, [300,open]@200.
                int? upper = i + 1 < sorted.Count ? sorted[i + 1].ExpiryBlocksThreshold - 1 : null;
                bands.Add(new BarkSweepBand(sorted[i].ExpiryBlocksThreshold, upper, sorted[i].Ppm));
            }

            return bands;
        }

        /// <summary>The fee of the first band containing the VTXO's expiry, or 0 when no band contains it.</summary>
        public static long PpmFor(IReadOnlyList<BarkSweepBand> bands, int blocksToExpiry)
        {
            foreach (var b in bands)
            {
                if (blocksToExpiry < b.LowBlocks || (b.HighBlocks.HasValue && blocksToExpiry > b.HighBlocks.Value))
                    continue;
                return b.Ppm;
            }
            // Bands from GetBands start at 0, so only a negative blocks-to-expiry falls through to
            // here.
            return 0;
        }

        /// <summary>
        /// The block height, in blocks remaining, by which the refresh must have started — with margin for the round
        /// and for elnevan to notice.
        /// </summary>
        /// <param name="pluginThresholdBlocks">The plugin's own <c>V</c> — the deadline must never trail it regardless of network.</param>
        public static int DeadlineBlocks(int pluginThresholdBlocks, string network)
        {
            int elnevanRefresh = IsMainnet(network) ? ElnevanMainnetRefreshBlocks : ElnevanOtherNetworkRefreshBlocks;
            // Example: mainnet with V=100 gives max(100, 144+28) + 6 = 178; on other networks it
            // gives max(100, 12+28) + 6 = 106.
            return Math.Max(pluginThresholdBlocks, elnevanRefresh + ElnevanSoftRefreshWindowBlocks) + DeadlineMarginBlocks;
        }

        /// <summary>
        /// What the VTXO's lifetime can reach of one band, above <paramref name="deadlineBlocks"/>.
        /// </summary>
        public static BarkSweepBandReach Reach(BarkSweepBand band, int deadlineBlocks, int? lifetimeBlocks)
        {
            // A null, zero or negative lifetime is treated as no expiry.
            int lifetime = lifetimeBlocks is > 0 ? lifetimeBlocks.Value : int.MaxValue;

            int hi = Math.Min(band.HighBlocks ?? int.MaxValue, lifetime);
            // The deadline block itself is not usable, so the reachable part starts strictly above
            // it.
            int lo = Math.Max(band.LowBlocks, deadlineBlocks + 1);
            if (lo > hi)
                return new BarkSweepBandReach(band, false, 0, 0);

            // How long until the VTXO reaches the band at all.
            int enterAfter = lifetime != int.MaxValue && band.HighBlocks.HasValue
                ? Math.Max(0, lifetime - band.HighBlocks.Value)
                : 0;

            // Avoids overflowing hi - lo + 1 when both band and lifetime are unbounded. Example:
            // band [100,299] with deadline 178 gives 299 - 179 + 1 = 121.
            return new BarkSweepBandReach(band, true, enterAfter, hi == int.MaxValue ? int.MaxValue : hi - lo + 1);
        }

        /// <summary>
        /// How many blocks the VTXO must wait before it reaches a band whose fee is at or below <paramref name="maxPpm"/> —
        /// 0 when it already is, <c>null</c> when no band it has still to enter gets that low.
        /// </summary>
        public static int? BlocksUntilQualifies(IReadOnlyList<BarkSweepBand> bands, int blocksToExpiry, long maxPpm)
        {
            // Also returns 0 when PpmFor finds no band, since that fee is 0.
            if (PpmFor(bands, blocksToExpiry) <= maxPpm)
                return 0;

            int? wait = null;
            foreach (var b in bands)
            {
                if (b.Ppm > maxPpm)
                    continue;
                int floor = b.HighBlocks ?? int.MaxValue;                // a band with no upper edge is never left behind
                // Blocks-to-expiry only falls, so of the qualifying bands below the current
                // position, the one with the highest upper edge is entered first. Example: at 500
                // with [100,299] qualifying, the wait is 201.
                if (floor < blocksToExpiry && (!wait.HasValue || floor > wait.Value))
                    wait = floor;
            }
            return wait.HasValue ? blocksToExpiry - wait.Value : null;
        }

        /// <summary>The offline fee formula: a base fee, a weight term at the schedule's fee rate, and the ppm term on the amount.</summary>
        /// <param name="outputVb">Output weight in vbytes; 43 vB is one P2TR output.</param>
        public static long EstimateFeeSat(BarkOffboardSchedule schedule, long amountSat, long ppm, int outputVb = 43)
        {
            // Vbytes times sat/kvB divided by 1000 gives sats, rounded up. Example: (100+43) vB at
            // 2000 sat/kvB gives 286 sat.
            long serviceVb = (long)System.Math.Ceiling(((schedule.FixedAdditionalVb + outputVb) * schedule.FeerateSatPerKvb) / 1000m);
            // Rounded up, so any nonzero ppm on a nonzero amount costs at least 1 sat.
            long ppmSat = (long)System.Math.Ceiling((amountSat * ppm) / 1_000_000m);
            return schedule.BaseFeeSat + serviceVb + ppmSat;
        }

        internal static bool IsMainnet(string? network)
        {
            // Null or any other name counts as non-mainnet and gets the shorter refresh.
            return network?.Trim().ToLowerInvariant() is "mainnet" or "bitcoin" or "btc";
        }
    }
}
