using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Data;
using BTCPayServer.Events;
using BTCPayServer.Payments;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Services.Invoices;
using NBitcoin;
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
