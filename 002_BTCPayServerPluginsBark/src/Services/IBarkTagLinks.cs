/*
 * Builds string links from an invoice, app or payment request id.
 */
using Microsoft.AspNetCore.Mvc;

namespace BTCPayServer.Plugins.Bark.Services;

public interface IBarkTagLinks
{
    string Invoice(string invoiceId);
    string App(string appId);
    string PaymentRequest(string paymentRequestId);
}
