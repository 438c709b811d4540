/*
 * Holds every input of the offboard fee formula except the swept amount. Hash fingerprints only
 * the base fee, the fixed vbytes and the ppm table, so a change to the feerate, input cap,
 * lifetime or exit depth leaves it unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep
{
    /// <summary>
    /// Everything the fee formula consumes, minus the amount being swept.
    /// </summary>
    public sealed record BarkOffboardSchedule(
        long BaseFeeSat,
        long FixedAdditionalVb,
        IReadOnlyList<PpmExpiryFeeEntry> PpmExpiryTable,
        long FeerateSatPerKvb,
        int MaxInputs,
        int? VtxoLifetimeBlocks,
        int MaxExitDepth = 0)
    {
        public string Hash
        {
            get
            {
                // The table is normalized first: negative thresholds are dropped, duplicate
                // thresholds collapse to their last entry, and entries are sorted. Tables that
                // differ only in these ways hash alike.
                var bands = BarkAutoSweepBands.Sorted(PpmExpiryTable);
                var sb = new System.Text.StringBuilder($"{BaseFeeSat}|{FixedAdditionalVb}");
                foreach (var e in bands)
                    sb.Append($"|{e.ExpiryBlocksThreshold}:{e.Ppm}");
                // The result is the first 32 hex characters (16 bytes) of the SHA-256 digest, in
                // lowercase.
                return System.Convert
                    .ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(sb.ToString())))
                    [..32]
                    .ToLowerInvariant();
            }
        }
    }
}
