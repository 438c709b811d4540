using System.Collections.Concurrent;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Process-wide memory for the last real pending-exit sample, keyed per store.
/// Provides graceful degradation when the (currently nondeterministic) plugin
/// surfaces a transient `pending_exit: null`. Once balances come with proper
/// values upstream, this layer becomes a no-op.
///
/// Returns the adjusted balance plus the value we substituted (if any) so the
/// caller can mark the snapshot as cached via a `Sources` suffix.
/// </summary>
public sealed class BarkPendingExitCarryForward
{
    /// <summary>
    /// Keyed by store id; concurrent writes for one store leave the last written value.
    /// </summary>
    private readonly ConcurrentDictionary<string, long> _lastKnown = new();

    /// <param name="fallbackPendingExitSat">Optional second-tier floor (e.g. the DB-backed copy that survives plugin restarts).</param>
    public Second.Elnevan.Model.Balance Apply(
        string storeId,
        Second.Elnevan.Model.Balance balance,
        long? fallbackPendingExitSat = null)
    {
        // Real value present (including a real `0`): record + return.
        if (balance.PendingExitSat is { } realValue)
        {
            _lastKnown[storeId] = realValue;
            return balance;
        }

        // No fresh sample — substitute either the in-memory cache (preferred:
        // freshest) or the caller-supplied DB fallback.
        long carried;
        // The remembered value wins over the fallback whenever both exist, even if they differ.
        if (!_lastKnown.TryGetValue(storeId, out carried))
        {
            // With neither a remembered value nor a fallback, the balance passes through with its
            // pending exit still null.
            if (fallbackPendingExitSat is not { } fallback)
                return balance;
            carried = fallback;
            // Seed memory from the fallback so later misses for this store use it without needing
            // the fallback again.
            _lastKnown[storeId] = carried;
        }

        // Every other field is copied as read; only the pending exit is replaced.
        return new Second.Elnevan.Model.Balance(
            balance.ClaimableLightningReceiveSat,
            balance.NeedsRefreshSat,
            balance.PendingArkoorSendSat,
            balance.PendingBoardSat,
            carried,
            balance.PendingInRoundSat,
            balance.PendingLightningSendSat,
            balance.PendingOffboardSat,
            balance.SpendableSat);
    }
}
