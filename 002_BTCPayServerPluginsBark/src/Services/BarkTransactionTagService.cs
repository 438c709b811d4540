/*
 * Turns wallet movements into per-movement tag arrays for transaction lists. Each movement with a
 * positive effective balance has its receive destinations resolved to invoices through a per-call
 * cache. Each invoice found adds invoice, app and payment-request tags. Stored user labels for the
 * movement are then appended, and the combined list is deduplicated and sorted. The ledger-entry
 * overload passes its movements to the movement overload, then adds label tags keyed by
 * transaction for entries that have no movement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using BTCPayServer.Plugins.Bark.ViewModels;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Builds the transaction tags shown on wallet and account transaction lists: the invoices a movement was received through (plus the app and
/// payment request they belong to), and the store's own transaction labels. The user labels come from
/// <see cref="BarkTransactionLabelService"/>.
/// </summary>
public sealed class BarkTransactionTagService
{
    /// <summary>The BTCPay user-label type that marks a label as one of this plugin's.</summary>
    public const string UserLabelType = "bark-tx";

    private readonly IBarkInvoiceLookup _invoiceLookup;

    /// <summary>
    /// Optional. When null, no user labels are loaded and entries without a movement get no
    /// transaction tags.
    /// </summary>
    private readonly BarkTransactionLabelService? _transactionLabels;

    private readonly ILogger<BarkTransactionTagService>? _logger;

    public BarkTransactionTagService(IBarkInvoiceLookup invoiceLookup, BarkTransactionLabelService? transactionLabels = null,
        ILogger<BarkTransactionTagService>? logger = null)
    {
        _invoiceLookup = invoiceLookup;
        _transactionLabels = transactionLabels;
        _logger = logger;
    }

    /// <summary>Builds the tags for the movements backing a wallet or account transaction list.</summary>
    public async Task<BarkMovementTags> BuildAsync(
        string storeId,
        IReadOnlyList<BarkLedgerEntry> entries,
        IBarkTagLinks links,
        CancellationToken cancellationToken = default)
    {
        // OfType drops entries whose Movement is null, so only real movements reach the movement
        // overload. The rest are handled just below.
        var result = await BuildAsync(storeId, new List<Movement>(entries.Select(entry => entry.Movement).OfType<Movement>()), links, cancellationToken);
        // Rows without a movement have no index to join labels on, so they are matched by transaction id instead.
        var imported = entries.Where(entry => entry.Movement is null).Select(entry => entry.Rows[0].Txid).OfType<string>()
            .Select(BarkLedger.TransactionKey).ToArray();
        // The movement tags are returned unchanged when no entry lacks a movement or no label
        // service is configured.
        if (imported.Length is 0 || _transactionLabels is null)
            return result;
        var labels = await _transactionLabels.GetAsync(storeId, imported, cancellationToken);
        // The with-expression replaces TransactionTags on the result. Each value goes through
        // Order, so duplicate labels collapse and tags come out sorted by text.
        return result with
        {
            TransactionTags = labels.ToDictionary(entry => entry.Key,
                entry => Order(BarkFormatting.BuildUserLabels(entry.Value).Select(TransactionTagViewModel.FromUserLabel)),
                StringComparer.Ordinal)
        };
    }

    /// <summary>Builds the tags for a set of movements belonging to one store.</summary>
    public async Task<BarkMovementTags> BuildAsync(
        string storeId,
        IReadOnlyList<Movement> movements,
        IBarkTagLinks links,
        CancellationToken cancellationToken = default)
    {
        // Empty input returns the shared empty instance without calling the label service.
        if (movements.Count is 0)
            return BarkMovementTags.Empty;

        var tags = new Dictionary<int, TransactionTagViewModel[]>();
        var invoiceIds = new Dictionary<int, string[]>();
        // User labels are loaded once for all movements, keyed by MovementKey, before the loop.
        var userLabels = await LoadUserLabelsAsync(storeId, movements, cancellationToken);
        // This cache is shared by every movement in this call, so a destination used by several
        // movements is looked up once. Failures are cached as well, but only for this call.
        var invoicesByDestination = new Dictionary<string, (BarkInvoiceRef? Invoice, bool LookupFailed)>(StringComparer.Ordinal);
        foreach (var movement in movements)
        {
            var movementTags = new List<TransactionTagViewModel>();
            // Only movements with a positive effective balance get invoice tags. Zero or negative
            // ones can still carry user labels further down.
            if (movement.EffectiveBalanceSat > 0)
            {
                // Two destinations resolving to the same invoice add its tags only once.
                var seenInvoices = new HashSet<string>(StringComparer.Ordinal);
                var lookupFailed = false;
                foreach (var received in movement.ReceivedOn)
                {
                    var (invoice, failed) = await ResolveInvoiceAsync(storeId, received, invoicesByDestination, cancellationToken);
                    // One failed destination marks the whole movement as failed, even if its other
                    // destinations resolved.
                    lookupFailed |= failed;
                    if (invoice is null || !seenInvoices.Add(invoice.Id))
                        continue;
                    movementTags.AddRange(InvoiceTags(invoice, links));
                }

                // Only record a complete result, so a transient lookup failure does not stick.
                if (seenInvoices.Count > 0 && !lookupFailed)
                    invoiceIds[movement.Id] = seenInvoices.ToArray();
            }

            if (userLabels.TryGetValue(BarkLedger.MovementKey(movement), out var labels))
                movementTags.AddRange(labels.Select(TransactionTagViewModel.FromUserLabel));

            // Movements with neither invoice nor label tags are left out of the dictionary.
            if (movementTags.Count > 0)
                tags[movement.Id] = Order(movementTags);
        }

        return new BarkMovementTags(tags, invoiceIds);
    }

    /// <summary>The tags a transaction of the invoice gets, for the transaction details page.</summary>
    public static IReadOnlyList<TransactionTagViewModel> InvoiceTags(BarkInvoiceRef invoice, IBarkTagLinks links)
    {
        // The invoice tag comes first, followed by one tag per app id and one per payment request
        // id, in the invoice's own order.
        var result = new List<TransactionTagViewModel>
        {
            Tag("invoice", $"Received through an invoice {invoice.Id}", links.Invoice(invoice.Id))
        };
        foreach (var appId in invoice.AppIds)
            result.Add(Tag("app", $"Received through an app {appId}", links.App(appId)));
        foreach (var paymentRequestId in invoice.PaymentRequestIds)
            result.Add(Tag("payment-request", $"Payment request {paymentRequestId}", links.PaymentRequest(paymentRequestId)));
        return result;
    }

    /// <summary>
    /// The background color is derived deterministically from the type string, so every tag of one
    /// type shares a color. The text color is derived from that background.
    /// </summary>
    private static TransactionTagViewModel Tag(string type, string tooltip, string? link)
    {
        var colors = ColorPalette.Default;
        var backcolor = colors.DeterministicColor(type);
        return new TransactionTagViewModel(type, backcolor, colors.TextColor(backcolor), link, tooltip, false);
    }

    /// <summary>
    /// Tags are grouped by user-label flag plus upper-cased text, keeping the first of each group.
    /// For example, labels "Paid" and "paid" collapse to one, while an invoice tag and a user label
    /// both reading "invoice" are both kept. The sort is case-insensitive by text.
    /// </summary>
    private static TransactionTagViewModel[] Order(IEnumerable<TransactionTagViewModel> tags)
        => tags
            .GroupBy(tag => (IsUserLabel: tag.IsUserLabel, Text: tag.Text.ToUpperInvariant()))
            .Select(group => group.First())
            .OrderBy(tag => tag.Text, StringComparer.OrdinalIgnoreCase)
            .ToArray();

    private async Task<(BarkInvoiceRef? Invoice, bool LookupFailed)> ResolveInvoiceAsync(
        string storeId,
        MovementDestination destination,
        Dictionary<string, (BarkInvoiceRef? Invoice, bool LookupFailed)> cache,
        CancellationToken cancellationToken)
    {
        // A destination with an empty value, or with a type that maps to no source, is skipped. It
        // is neither cached nor counted as a failure.
        var value = BarkApiHelper.GetDestinationValue(destination);
        if (value.Length is 0
            || BarkFormatting.SourceForPaymentType(destination.Destination?.Type) is not { } source)
        {
            return (null, false);
        }
        if (cache.TryGetValue(value, out var cached))
            return cached;
        var result = (Invoice: (BarkInvoiceRef?)null, LookupFailed: false);
        try
        {
            // Cancellation requested through this token propagates. Any other exception, including
            // an OperationCanceledException raised without that request, is logged at debug level
            // and reported as a failed lookup.
            result.Invoice = await _invoiceLookup.FindByDestinationAsync(storeId, source, value, cancellationToken);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            _logger?.LogDebug(ex, "Invoice lookup failed for a movement destination in store {StoreId}", storeId);
            result.LookupFailed = true;
        }
        // Hits, misses and failures are all cached under the destination value.
        cache[value] = result;
        return result;
    }

    private async Task<Dictionary<string, (string Label, string Color, string TextColor)[]>> LoadUserLabelsAsync(
        string storeId,
        IReadOnlyList<Movement> movements,
        CancellationToken cancellationToken)
    {
        // Without a label service, an empty ordinal dictionary is returned, so the label lookups
        // in BuildAsync simply miss.
        if (_transactionLabels is null)
            return new Dictionary<string, (string, string, string)[]>(StringComparer.Ordinal);
        var entries = await _transactionLabels.GetAsync(storeId, movements, cancellationToken);
        return entries.ToDictionary(entry => entry.Key,
            entry => BarkFormatting.BuildUserLabels(entry.Value),
            StringComparer.Ordinal);
    }
}
