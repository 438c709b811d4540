using System.Linq;
using BTCPayServer.Client.Models;
using BTCPayServer.Controllers.Greenfield;
using BTCPayServer.Data;
using BTCPayServer.Payments;
using BTCPayServer.Plugins.Bitpay.Models;
using BTCPayServer.Plugins.PayButton.Models;
using Microsoft.AspNetCore.Mvc.Filters;

namespace BTCPayServer.Plugins.Bark.PaymentHandlers;

/// <summary>
/// Presents the canonical ARK method ID through BTCPay's legacy BARK routes
/// while those routes are still registered.
///
/// Unified invoices are already visible under ARK. Without this filter, callers
/// can create a fresh invoice via the canonical ID and then receive BTCPay's
/// standard "Payment method not available" failure from the deprecated BARK
/// payment/status endpoints. This is deliberately request translation only.
/// </summary>
internal sealed class BarkLegacyPaymentMethodIdFilter : IActionFilter
{
    /// <summary>
    /// Rewrites action arguments in place before the action runs. Only arguments whose type matches
    /// a case below are changed.
    /// </summary>
    public void OnActionExecuting(ActionExecutingContext context)
    {
        // Any argument that is the legacy method id is swapped for ARK. The arguments are copied
        // with ToList first, because assigning into the dictionary while enumerating it would
        // throw.
        if (context.Controller is GreenfieldStorePaymentMethodsController)
        {
            foreach (var (parameter, value) in context.ActionArguments.ToList())
            {
                if (value is PaymentMethodId id && id == BarkPlugin.LegacyPaymentMethodId)
                    context.ActionArguments[parameter] = BarkPlugin.ArkPaymentMethodId;
            }
        }

        // When the requested Ark method has no prompt on the invoice, forward
        // the request to the other Ark method id if that one has a prompt.
        if (context.Controller is GreenfieldInvoiceController &&
            context.ActionArguments.TryGetValue("paymentMethod", out var paymentMethodArgument) &&
            PaymentMethodId.TryParse(paymentMethodArgument as string) is { } requestedPaymentMethod &&
            BarkPlugin.IsArkPaymentMethod(requestedPaymentMethod) &&
            Extensions.GetInvoiceDataOrNull(context.HttpContext) is { } invoiceForFilter &&
            invoiceForFilter.GetPaymentPrompt(requestedPaymentMethod) is null)
        {
            // This works in both directions: ARK falls back to the legacy id, and the legacy id
            // falls back to ARK.
            var otherPaymentMethod = requestedPaymentMethod == BarkPlugin.ArkPaymentMethodId
                ? BarkPlugin.LegacyPaymentMethodId
                : BarkPlugin.ArkPaymentMethodId;

            // If neither id has a prompt, the argument is left as requested, and the controller's
            // own failure applies.
            if (invoiceForFilter.GetPaymentPrompt(otherPaymentMethod) is not null)
            {
                // The argument arrived as a string, so it is written back as a string.
                context.ActionArguments["paymentMethod"] = otherPaymentMethod.ToString();
            }
        }

        // Only the objects are mutated here, not the dictionary, so enumerating Values directly is
        // allowed.
        foreach (var requestObject in context.ActionArguments.Values)
        {
            switch (requestObject)
            {
                case CreateInvoiceRequest request when request.Checkout is { } checkout:
                    // A null method list stays null. Unrelated ids pass through unchanged.
                    checkout.PaymentMethods = checkout.PaymentMethods?.Select(Map).ToArray();
                    checkout.DefaultPaymentMethod = Map(checkout.DefaultPaymentMethod);
                    break;

                case BitpayCreateInvoiceRequest request:
                    request.PaymentCurrencies = request.PaymentCurrencies?.Select(Map).ToList();
                    request.DefaultPaymentMethod = Map(request.DefaultPaymentMethod);
                    if (request.SupportedTransactionCurrencies is { } transactionCurrencies)
                    {
                        // The keys are copied first because entries are removed inside the loop.
                        // If an ARK key already exists, TryAdd keeps its value and the legacy
                        // entry is dropped.
                        foreach (var legacyKey in transactionCurrencies.Keys.Where(IsLegacy).ToList())
                        {
                            transactionCurrencies.TryAdd(BarkPlugin.ArkPaymentMethodId.ToString(), transactionCurrencies[legacyKey]);
                            transactionCurrencies.Remove(legacyKey);
                        }
                    }
                    break;

                case PayButtonViewModel request:
                    request.DefaultPaymentMethod = Map(request.DefaultPaymentMethod);
                    break;

                case StoreBaseData request:
                    request.DefaultPaymentMethod = Map(request.DefaultPaymentMethod);
                    // A null criteria list is treated as empty, and null entries are skipped.
                    foreach (var criteria in request.PaymentMethodCriteria ?? new List<PaymentMethodCriteriaData>())
                    {
                        if (criteria is not null)
                            criteria.PaymentMethodId = Map(criteria.PaymentMethodId);
                    }
                    break;
            }
        }
    }

    public void OnActionExecuted(ActionExecutedContext context)
    {
    }

    private static bool IsLegacy(string? paymentMethodId) =>
        PaymentMethodId.TryParse(paymentMethodId) == BarkPlugin.LegacyPaymentMethodId;

    /// <summary>
    /// Any value that does not parse to the legacy id is returned exactly as given.
    /// </summary>
    private static string? Map(string? paymentMethodId) =>
        IsLegacy(paymentMethodId) ? BarkPlugin.ArkPaymentMethodId.ToString() : paymentMethodId;
}
