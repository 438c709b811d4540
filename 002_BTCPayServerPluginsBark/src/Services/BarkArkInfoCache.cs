using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Second.Elnevan.Api;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The Ark server's info per store. It changes rarely, so it is kept for a while and dropped when
/// the store's wallet or servers change (Invalidate).
/// </summary>
public sealed class BarkArkInfoCache
{
    private static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(10);
    private readonly ConcurrentDictionary<string, (ArkInfo Info, DateTimeOffset FetchedAt)> _entries = new(StringComparer.Ordinal);

    public void Invalidate(string storeId) => _entries.TryRemove(storeId, out _);

    /// <summary>
    /// Null when the server's info or its refresh fee table can't be read.
    /// </summary>
    public async Task<BarkRefreshThresholdInfo?> GetRefreshThresholdInfoAsync(string storeId, IWalletApi wallet,
        CancellationToken cancellationToken)
    {
        var info = await GetAsync(storeId, wallet, cancellationToken);
        if (info?.Fees?.Refresh?.PpmExpiryTable is not { } table)
            return null;

        // A refreshed VTXO lives for the server's lifetime, or the expiry delta when none is given.
        // A lead at or past that would make the new VTXO due for refresh at once, round after round.
        var lifetime = info.VtxoLifetime ?? info.VtxoExpiryDelta;
        return new BarkRefreshThresholdInfo(
            table.OrderBy(entry => entry.ExpiryBlocksThreshold).ToList(),
            Math.Max(0, lifetime - 1));
    }

    /// <summary>
    /// Null when the info can't be read or its round interval is not a duration.
    /// </summary>
    public async Task<TimeSpan?> GetRoundIntervalAsync(string storeId, IWalletApi wallet,
        CancellationToken cancellationToken)
    {
        var info = await GetAsync(storeId, wallet, cancellationToken);
        return info is null ? null : ParseDuration(info.RoundInterval);
    }

    private async Task<ArkInfo?> GetAsync(string storeId, IWalletApi wallet, CancellationToken cancellationToken)
    {
        if (_entries.TryGetValue(storeId, out var entry) && DateTimeOffset.UtcNow - entry.FetchedAt < Lifetime)
            return entry.Info;

        using var response = await wallet.ArkInfoAsync(cancellationToken);
        if (!response.TryOk(out var info))
            return null;
        _entries[storeId] = (info, DateTimeOffset.UtcNow);
        return info;
    }

    /// <summary>
    /// Reads "30s", "1m30s", "250ms", a plain number of seconds or "hh:mm:ss".
    /// </summary>
    private static TimeSpan? ParseDuration(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return null;
        text = text.Trim();
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            return TimeSpan.FromSeconds(seconds);

        var parts = Regex.Matches(text, @"(\d+(?:\.\d+)?)\s*(ms|s|m|h|d)");
        if (parts.Count > 0 && string.Concat(parts.Select(p => p.Value)).Replace(" ", "") == text.Replace(" ", ""))
        {
            var total = TimeSpan.Zero;
            foreach (Match part in parts)
            {
                var value = double.Parse(part.Groups[1].Value, CultureInfo.InvariantCulture);
                total += part.Groups[2].Value switch
                {
                    "ms" => TimeSpan.FromMilliseconds(value),
                    "s" => TimeSpan.FromSeconds(value),
                    "m" => TimeSpan.FromMinutes(value),
                    "h" => TimeSpan.FromHours(value),
                    _ => TimeSpan.FromDays(value)
                };
            }
            return total;
        }

        return TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var span) ? span : null;
    }
}
