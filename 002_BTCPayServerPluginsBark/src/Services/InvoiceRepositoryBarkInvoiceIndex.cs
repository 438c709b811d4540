/*
 * Serves invoice lookups for the Bark plugin from BTCPay's InvoiceRepository and from direct
 * database queries. GetPaymentInvoiceIdsAsync builds the three tables of BarkPaymentInvoiceIds for
 * one store. It reads every Ark payment row, keeps the confirmed ones and keys them by VTXO id and
 * by transaction output. For the requested Lightning hashes, it scans the store's Lightning and
 * LNURL address rows and maps each matching hash to its invoice id.
 */
using BTCPayServer.Data;
using BTCPayServer.Payments;
using BTCPayServer.Plugins.Bark.PaymentHandlers;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Invoices;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed class InvoiceRepositoryBarkInvoiceIndex(
    InvoiceRepository invoiceRepository,
    ApplicationDbContextFactory dbContextFactory,
    ILogger<InvoiceRepositoryBarkInvoiceIndex> logger) : IBarkInvoiceIndex
{
    /// <summary>
    /// This deserialiser reads the payment details object into BarkPaymentData.
    /// </summary>
    private static readonly JsonSerializer PaymentDataSerializer = BlobSerializer.CreateSerializer().Item2;
    private static readonly string[] ArkPaymentMethodIds =
    [
        // Canonical id first, legacy id accepted for pre-rename rows.
        BarkPlugin.ArkPaymentMethodId.ToString(),
        BarkPlugin.LegacyPaymentMethodId.ToString()
    ];
    /// <summary>
    /// String forms are kept because the database columns hold payment method ids as strings.
    /// </summary>
    private static readonly string[] LightningPaymentMethodIds = BtcpayBarkInvoiceLookup.LightningMethods
        .Select(id => id.ToString())
        .ToArray();

    public async Task<InvoiceEntity?> GetInvoiceAsync(string invoiceId, CancellationToken cancellationToken = default)
    {
        return await invoiceRepository.GetInvoice(invoiceId, false);
    }

    public async Task<InvoiceEntity?> GetInvoiceFromAddressAsync(
        PaymentMethodId paymentMethodId,
        string trackedDestination,
        CancellationToken cancellationToken = default)
    {
        return await invoiceRepository.GetInvoiceFromAddress(paymentMethodId, trackedDestination);
    }

    public async Task<InvoiceEntity?> FindBySearchTermAsync(
        string storeId,
        string term,
        CancellationToken cancellationToken = default)
    {
        // Only the first match is returned, so with several matching invoices the result depends
        // on the repository's ordering.
        var invoices = await invoiceRepository.GetInvoices(new InvoiceQuery
        {
            StoreId = new[] { storeId },
            TextSearch = term,
            Take = 1
        }, cancellationToken);
        return invoices.FirstOrDefault();
    }

    public async Task<BarkPaymentInvoiceIds> GetPaymentInvoiceIdsAsync(
        string storeId,
        IReadOnlyCollection<string> lightningPaymentHashes,
        CancellationToken cancellationToken = default)
    {
        // VTXO ids and payment hashes are keyed case-insensitively. The tuple dictionary uses
        // default equality, so its txid part is case-sensitive.
        var byVtxoById = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var byOutput = new Dictionary<(int, string, long), string>();
        var byHashById = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Confirmed ARK PaymentData rows are final proof that a vtxo/output paid an invoice.
        await using (var ctx = dbContextFactory.CreateContext())
        {
            // Loads every Ark payment of the store into memory, and confirmation is then judged
            // per row from the blob.
            var arkRows = await (
                    from p in ctx.Payments
                    join i in ctx.Invoices on p.InvoiceDataId equals i.Id
                    where ArkPaymentMethodIds.Contains(p.PaymentMethodId)
                          && i.StoreDataId == storeId
                    select new { p.InvoiceDataId, p.Blob2 })
                .ToListAsync(cancellationToken);
            foreach (var row in arkRows)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var data = ReadArkPaymentData(row.Blob2);
                if (data is null) continue;
                // A payment counts as confirmed when its status is "confirmed" in any case, or
                // when it has a ConfirmedAt value.
                var confirmed = string.Equals(data.Status, "confirmed", StringComparison.OrdinalIgnoreCase)
                                || data.ConfirmedAt is { };
                if (!confirmed) continue;

                if (!string.IsNullOrEmpty(data.VtxoId))
                    byVtxoById[data.VtxoId] = row.InvoiceDataId;
                if (!string.IsNullOrEmpty(data.TransactionId) && data.OutputIndex is { } outputIndex)
                    byOutput[(-1, data.TransactionId, outputIndex)] = row.InvoiceDataId;
            }
        }

        // Map per-invoice ln destination strings back to InvoiceDataId,
        // then resolve each candidate hash to an actual invoice id.
        if (lightningPaymentHashes is { Count: > 0 })
        {
            // Candidates are normalised, empty results are dropped and duplicates are removed
            // ignoring case. An input whose hash normalises to empty therefore never matches.
            var normalisedHashes = lightningPaymentHashes
                .Select(BarkBolt11.NormaliseHashOrEmpty)
                .Where(h => h.Length > 0)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();

            if (normalisedHashes.Length > 0)
            {
                // address has "{index}-{paymentHash}" format
                await using var ctx = dbContextFactory.CreateContext();

                // All Lightning address rows of the store are loaded, and matching against the
                // candidates happens in memory.
                var rows = await (
                        from a in ctx.Addresses
                        join i in ctx.Invoices on a.InvoiceDataId equals i.Id
                        where LightningPaymentMethodIds.Contains(a.PaymentMethodId)
                              && i.StoreDataId == storeId
                        select new { a.InvoiceDataId, a.Address })
                    .AsNoTracking()
                    .ToListAsync(cancellationToken);

                foreach (var row in rows)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Address rows that yield no hash after normalising are skipped.
                    var hash = BarkBolt11.NormaliseHashOrEmpty(row.Address);
                    if (hash.Length == 0) continue;
                    // The first invoice found for a hash is kept, and later rows with the same
                    // hash are ignored.
                    if (byHashById.ContainsKey(hash)) continue;
                    // Each row is compared linearly against all candidates, so the cost grows with
                    // rows times hashes.
                    if (!normalisedHashes.Any(c => string.Equals(c, hash, StringComparison.OrdinalIgnoreCase))) continue;
                    byHashById[hash] = row.InvoiceDataId;
                }
            }
        }

        return new BarkPaymentInvoiceIds(byVtxoById, byOutput, byHashById);
    }

    /// <summary>
    /// Returns null for a missing blob or missing details. JSON parse errors propagate to the
    /// caller and abort the whole table build.
    /// </summary>
    internal static BarkPaymentData? ReadArkPaymentData(string? blob)
    {
        if (blob is null) return null;
        var paymentBlob = JToken.Parse(blob).ToObject<PaymentBlob>(InvoiceDataExtensions.DefaultSerializer);
        return paymentBlob?.Details?.ToObject<BarkPaymentData>(PaymentDataSerializer);
    }
}
