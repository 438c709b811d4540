using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.Lightning;

/// <summary>
/// In-memory tracker for Lightning invoices created through BTCPay (via elnevan virtual LN),
/// so that the correct elnevan instance can be polled for locally-generated invoices.
/// Entries are held in memory only and are lost on restart.
/// </summary>
public sealed class BarkLightningPendingTracker
{
    /// <summary>
    /// Invoices keep being polled for 15 minutes past expiry. One expiring at T is dropped on the
    /// first read at or after T+15 min.
    /// </summary>
    internal static readonly TimeSpan ExpiryGrace = TimeSpan.FromMinutes(15);
    /// <summary>
    /// After RecordInvoiceExpiryIgnored, IgnoresInvoiceExpiry stays true for one hour.
    /// </summary>
    internal static readonly TimeSpan InvoiceExpiryRetry = TimeSpan.FromHours(1);
    /// <summary>
    /// Every time check goes through this clock, which defaults to UTC now.
    /// </summary>
    private readonly Func<DateTimeOffset> _clock;
    // storeId → (paymentHashHex → PendingInvoice)
    private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, PendingInvoice>> _stores;
    // storeId → paymentHashHex → first status failure
    private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, DateTimeOffset>> _statusFailures;
    private readonly ConcurrentDictionary<string, DateTimeOffset> _invoiceExpiryIgnoredAt;

    public BarkLightningPendingTracker(Func<DateTimeOffset>? clock = null)
    {
        _clock = clock ?? (() => DateTimeOffset.UtcNow);
        _stores = new ConcurrentDictionary<string, ConcurrentDictionary<string, PendingInvoice>>();
        _statusFailures = new ConcurrentDictionary<string, ConcurrentDictionary<string, DateTimeOffset>>();
        _invoiceExpiryIgnoredAt = new ConcurrentDictionary<string, DateTimeOffset>();
    }

    public sealed record PendingInvoice(string Bolt11, string PaymentHash, DateTimeOffset ExpiresAt);

    /// <summary>
    /// Hashes are keyed case-insensitively, while store ids use the default case-sensitive
    /// comparer. Registering the same hash again replaces the entry.
    /// </summary>
    public void RegisterInvoice(string storeId, string bolt11, string paymentHash, DateTimeOffset expiresAt)
    {
        var store = _stores.GetOrAdd(storeId,
            _ => new ConcurrentDictionary<string, PendingInvoice>(StringComparer.OrdinalIgnoreCase));
        store[paymentHash] = new PendingInvoice(bolt11, paymentHash, expiresAt);
    }

    /// <summary>
    /// Get all pending invoices for a store.
    /// Lazily removes invoices past their expiry timestamp.
    /// </summary>
    public IReadOnlyList<PendingInvoice> GetPendingInvoices(string storeId)
    {
        if (!_stores.TryGetValue(storeId, out var store))
            return Array.Empty<PendingInvoice>();

        var now = _clock();
        var live = new List<PendingInvoice>();
        foreach (var kv in store)
        {
            // Entries are pruned only here, at read time, and exactly ExpiryGrace past expiry
            // already counts as expired. TryRemove(kv) removes only a matching entry, so one
            // re-registered meanwhile with different values is kept.
            if (kv.Value.ExpiresAt + ExpiryGrace <= now)
            {
                store.TryRemove(kv);
            }
            else
            {
                live.Add(kv.Value);
            }
        }

        return live;
    }

    /// <summary>
    /// Check if a specific invoice is still pending.
    /// </summary>
    public bool IsPending(string storeId, string paymentHash)
        => _stores.TryGetValue(storeId, out var store) && store.ContainsKey(paymentHash);

    /// <summary>
    /// Remove an invoice (after it has been paid/settled).
    /// </summary>
    public void RemoveInvoice(string storeId, string paymentHash)
    {
        if (_stores.TryGetValue(storeId, out var store))
            store.TryRemove(paymentHash, out _);
    }

    /// <summary>
    /// Record a per-invoice status failure and return the time elapsed since the first recorded failure.
    /// </summary>
    public TimeSpan RecordStatusFailure(string storeId, string paymentHash)
    {
        var failures = _statusFailures.GetOrAdd(storeId,
            _ => new ConcurrentDictionary<string, DateTimeOffset>(StringComparer.OrdinalIgnoreCase));
        var now = _clock();
        // GetOrAdd keeps the first failure time until ClearStatusFailure is called. Failing at T
        // and again at T+90 s returns 90 s.
        return now - failures.GetOrAdd(paymentHash, now);
    }

    public void ClearStatusFailure(string storeId, string paymentHash)
    {
        if (_statusFailures.TryGetValue(storeId, out var failures))
            failures.TryRemove(paymentHash, out _);
    }

    /// <summary>
    /// Each call overwrites the previous time, restarting the one-hour window.
    /// </summary>
    public void RecordInvoiceExpiryIgnored(string storeId)
        => _invoiceExpiryIgnoredAt[storeId] = _clock();

    public bool IgnoresInvoiceExpiry(string storeId)
        => _invoiceExpiryIgnoredAt.TryGetValue(storeId, out var ignoredAt) &&
           _clock() - ignoredAt < InvoiceExpiryRetry;
}
