using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Client.Models;
using BTCPayServer.Data;
using BTCPayServer.Events;
using BTCPayServer.Payments;
using BTCPayServer.Plugins.Bark.PaymentHandlers;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Services.Invoices;
using NBitcoin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Outcome of settling one off-chain payment against an invoice; AlreadyRecorded lets a repeated
/// movement be seen without adding a second payment.
/// </summary>
public enum BarkArkSettlementResult
{
    Added,
    AddedPartialAfterExpiration,
    AlreadyRecorded,
    InvoiceMissing,
    InvoiceClosed,
    Deferred
}

public interface IBarkArkInvoicePaymentRecorder
{
    /// <summary>
    /// Records one output of a movement on the prompt's invoice; outputIndex tells outputs of the
    /// same movement apart.
    /// </summary>
    Task<BarkArkSettlementResult> RecordAsync(
        BarkArkInvoicePrompt prompt,
        Movement movement,
        long amountSat,
        int outputIndex,
        BarkVtxoAmounts vtxoAmounts,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Lets callers stop watching a prompt once its invoice is closed.
    /// </summary>
    Task<bool> IsInvoiceClosedAsync(
        BarkArkInvoicePrompt prompt,
        CancellationToken cancellationToken = default);
}

// The BTCPay-side dependencies of the ark-to-BTCPay bridge. Internal: nothing outside the
// plugin implements it.
internal interface IBarkArkInvoicePaymentSink
{
    Task<InvoiceEntity> GetInvoiceAsync(string invoiceId);
    bool TryGetHandler(PaymentMethodId paymentMethodId, out IPaymentMethodHandler handler);
    Task<PaymentEntity> AddPaymentAsync(PaymentData paymentData, IReadOnlyCollection<string> searchTerms);
    void PublishReceivedPayment(InvoiceEntity invoice, PaymentEntity payment);
}

/// <summary>
/// Credits an Ark payment to the invoice its prompt was made for. A VTXO is credited once: the
/// payment id is its outpoint, and a movement output already on the invoice is not added again.
/// </summary>
internal sealed class BarkArkInvoicePaymentRecorder(IBarkArkInvoicePaymentSink sink) : IBarkArkInvoicePaymentRecorder
{
    public async Task<BarkArkSettlementResult> RecordAsync(
        BarkArkInvoicePrompt prompt,
        Movement movement,
        long amountSat,
        int outputIndex,
        BarkVtxoAmounts vtxoAmounts,
        CancellationToken cancellationToken = default)
    {
        var invoice = await sink.GetInvoiceAsync(prompt.InvoiceId);
        // The invoice's own Ark prompt for this address decides which of the two ids is credited.
        var invoicePrompt = invoice?.Prompts.FirstOrDefault(p =>
            BarkPlugin.IsArkPaymentMethod(p.PaymentMethodId) &&
            string.Equals(p.Destination, prompt.ArkAddress, StringComparison.OrdinalIgnoreCase));
        if (invoice is null || invoicePrompt is null)
            return BarkArkSettlementResult.InvoiceMissing;
        if (!sink.TryGetHandler(invoicePrompt.PaymentMethodId, out var handler) || handler is null)
            return BarkArkSettlementResult.Deferred;

        var recorded = invoice.Payments
            .Where(p => BarkPlugin.IsArkPaymentMethod(p.PaymentMethodId) && p.Details is not null)
            .Select(p => handler.ParsePaymentDetails(p.Details!) as BarkPaymentData)
            .OfType<BarkPaymentData>()
            .ToList();
        if (recorded.Any(p => p.MovementId == movement.Id && (p.OutputIndex ?? 0) == outputIndex))
            return BarkArkSettlementResult.AlreadyRecorded;

        if (IsClosed(invoice))
            return BarkArkSettlementResult.InvoiceClosed;
        // A pending movement may still fail; it is credited once elnevan reports it successful.
        if (movement.Status != MovementStatus.Successful)
            return BarkArkSettlementResult.Deferred;
        var amounts = await vtxoAmounts.GetAsync(cancellationToken);
        if (amounts is null || FindVtxo(movement, amountSat, outputIndex, amounts) is not { } vtxoId)
            return BarkArkSettlementResult.Deferred;
        if (recorded.Any(p => string.Equals(p.VtxoId, vtxoId, StringComparison.Ordinal)))
            return BarkArkSettlementResult.AlreadyRecorded;

        var paidAt = CompletedAt(movement);
        var amount = Money.Satoshis(amountSat).ToDecimal(MoneyUnit.BTC);
        var details = new BarkPaymentData
        {
            ArkAddress = prompt.ArkAddress,
            MovementId = movement.Id,
            AmountSat = amountSat,
            VtxoId = vtxoId,
            Status = "confirmed",
            ConfirmedAt = paidAt,
            TransactionId = BarkApiHelper.GetTxidFromOutpoint(vtxoId),
            OutputIndex = outputIndex
        };
        var paymentData = new PaymentData
        {
            Id = $"{vtxoId}-{invoicePrompt.PaymentMethodId}",
            InvoiceDataId = invoice.Id,
            PaymentMethodId = invoicePrompt.PaymentMethodId.ToString(),
            Created = paidAt,
            Amount = amount,
            Currency = invoicePrompt.Currency,
            Status = "Settled",
            Blob2 = new JObject { ["details"] = JObject.FromObject(details, handler.Serializer) }.ToString(Formatting.None)
        };
        // After expiry a payment is still credited; it is reported apart when it leaves the
        // invoice short.
        var partialAfterExpiration = invoice.Status == InvoiceStatus.Expired && invoicePrompt.Calculate().Due > amount;
        // Null means a payment with this outpoint is already recorded, on this invoice or another.
        var payment = await sink.AddPaymentAsync(paymentData, [vtxoId, prompt.ArkAddress, details.TransactionId!]);
        if (payment is null)
            return BarkArkSettlementResult.AlreadyRecorded;
        sink.PublishReceivedPayment(invoice, payment);
        return partialAfterExpiration
            ? BarkArkSettlementResult.AddedPartialAfterExpiration
            : BarkArkSettlementResult.Added;
    }

    public async Task<bool> IsInvoiceClosedAsync(BarkArkInvoicePrompt prompt, CancellationToken cancellationToken = default)
    {
        var invoice = await sink.GetInvoiceAsync(prompt.InvoiceId);
        return invoice is null || IsClosed(invoice);
    }

    /// <summary>
    /// Settled and invalid invoices take no more payments, nor does one that expired unpaid. One
    /// that expired partly paid stays open for the rest.
    /// </summary>
    private static bool IsClosed(InvoiceEntity invoice) =>
        invoice.Status is InvoiceStatus.Settled or InvoiceStatus.Invalid ||
        invoice.Status == InvoiceStatus.Expired && invoice.Payments.Count == 0;

    /// <summary>
    /// The output VTXO of the movement that carries this output: among the outputs worth exactly
    /// amountSat, the one with the same rank as this output among the received outputs of that
    /// amount. Null when no such VTXO is known.
    /// </summary>
    private static string? FindVtxo(Movement movement, long amountSat, int outputIndex, IReadOnlyDictionary<string, long> amounts)
    {
        var rank = movement.ReceivedOn.Take(outputIndex).Count(d => d.AmountSat == amountSat);
        return movement.OutputVtxos
            .Where(id => amounts.TryGetValue(id, out var vtxoSat) && vtxoSat == amountSat)
            .Skip(rank)
            .FirstOrDefault();
    }

    private static DateTimeOffset CompletedAt(Movement movement)
    {
        var time = movement.Time?.CompletedAt ?? movement.Time?.UpdatedAt;
        if (time is not { } t)
            return DateTimeOffset.UtcNow;
        // elnevan writes UTC; a time read without a zone is taken as UTC too.
        return new DateTimeOffset(t.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(t, DateTimeKind.Utc) : t.ToUniversalTime());
    }
}
