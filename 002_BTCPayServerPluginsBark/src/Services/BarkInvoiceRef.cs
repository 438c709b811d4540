/*
 * Immutable record that links an invoice id to its related app and payment-request ids.
 */
using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed record BarkInvoiceRef(string Id, IReadOnlyList<string> AppIds, IReadOnlyList<string> PaymentRequestIds);
