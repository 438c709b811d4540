/*
 * Keeps an in-memory, thread-safe map from checkout destinations to the invoice id each was issued
 * for. Destination keys compare case-insensitively, and null or empty destinations are ignored on
 * every call.
 */
using System.Collections.Concurrent;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Tracks checkout destinations (such as Ark addresses) together with the
/// invoice id each one was generated for.
/// </summary>
public sealed class CheckoutDestinationTracker
{
    private readonly ConcurrentDictionary<string, string> _destToInvoice = new(StringComparer.OrdinalIgnoreCase);

    public void Track(string destination, string invoiceId)
    {
        if (string.IsNullOrEmpty(destination))
            return;
        // Tracking an existing destination again overwrites its invoice id, and a null id is
        // stored as an empty string.
        _destToInvoice[destination] = invoiceId ?? string.Empty;
    }

    public void Untrack(string destination)
    {
        if (!string.IsNullOrEmpty(destination))
            _destToInvoice.TryRemove(destination, out _);
    }

    /// <summary>
    /// Scans every entry, and invoice ids here compare ordinally even though destination keys
    /// ignore case.
    /// </summary>
    public void UntrackInvoice(string invoiceId)
    {
        if (string.IsNullOrEmpty(invoiceId))
            return;
        // Removing entries while enumerating a ConcurrentDictionary does not throw. The scan
        // reflects whatever entries exist while it runs.
        foreach (var kv in _destToInvoice)
        {
            if (string.Equals(kv.Value, invoiceId, StringComparison.Ordinal))
                _destToInvoice.TryRemove(kv.Key, out _);
        }
    }

    public bool IsCheckoutDestination(string? destination) =>
        !string.IsNullOrEmpty(destination) && _destToInvoice.ContainsKey(destination);

    public int Count => _destToInvoice.Count;
}
