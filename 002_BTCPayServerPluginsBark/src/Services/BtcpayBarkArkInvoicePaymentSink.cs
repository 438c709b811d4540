/*
 * Adapts BTCPay's invoice repository, payment service, payment handler dictionary and event
 * aggregator to the Ark payment sink interface. Through it, Ark payment code can load an invoice,
 * find a handler, record a payment and announce it.
 */
using BTCPayServer.Data;
using BTCPayServer.Events;
using BTCPayServer.Payments;
using BTCPayServer.Services.Invoices;

namespace BTCPayServer.Plugins.Bark.Services;

internal sealed class BtcpayBarkArkInvoicePaymentSink(
    InvoiceRepository invoiceRepository,
    PaymentService paymentService,
    PaymentMethodHandlerDictionary handlers,
    EventAggregator eventAggregator
) : IBarkArkInvoicePaymentSink
{
    public async Task<InvoiceEntity?> GetInvoiceAsync(string invoiceId) =>
        await invoiceRepository.GetInvoice(invoiceId, false);

    public bool TryGetHandler(PaymentMethodId paymentMethodId, out IPaymentMethodHandler? handler) =>
        handlers.TryGetValue(paymentMethodId, out handler);

    /// <summary>
    /// Search terms are copied into a set, so duplicate terms collapse before the payment is
    /// stored.
    /// </summary>
    public async Task<PaymentEntity?> AddPaymentAsync(PaymentData paymentData, IReadOnlyCollection<string> searchTerms) =>
        await paymentService.AddPayment(paymentData, searchTerms.ToHashSet());

    public void PublishReceivedPayment(InvoiceEntity invoice, PaymentEntity payment)
    {
        // Publishes a ReceivedPayment invoice event with the stored payment attached.
        eventAggregator.Publish(new InvoiceEvent(invoice, InvoiceEvent.ReceivedPayment) { Payment = payment });
    }
}
