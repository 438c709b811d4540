using System.Linq;
using BTCPayServer.Data;
using BTCPayServer.Models.InvoicingModels.CheckoutModel;
using BTCPayServer.Payments;

namespace BTCPayServer.Plugins.Bark.PaymentHandlers;

/// <summary>
/// Organizes the BTCPay payment tabs when Ark is available on the checkout page.
///
/// BTCPay's payment-method identity is broader than the rendering renderer. In
/// particular, the legacy <c>BARK</c> method can serve unified invoices after
/// the Ark plugin migrates it to <c>ARK</c>. Use the plugin's identity helper
/// rather than comparing against this method's own id.
///
/// When the Ark renderer is active with unified fallback enabled, the BTCPay
/// tabs whose prompts are already folded into the Ark QR are hidden. When the
/// On-chain renderer is active on an invoice that is not Ark-first, the Ark
/// tabs are hidden instead.
///
/// In every case Ark is pulled forward in the tab order.
/// </summary>
public sealed class BarkGlobalCheckoutModelExtension : IGlobalCheckoutModelExtension
{
    /// <summary>
    /// These ids are BTC-only, so the hiding below never touches other currencies' tabs.
    /// </summary>
    private static readonly PaymentMethodId BitcoinId = PaymentTypes.CHAIN.GetPaymentMethodId("BTC");
    private static readonly PaymentMethodId LightningId = PaymentTypes.LN.GetPaymentMethodId("BTC");
    private static readonly PaymentMethodId LnurlId = PaymentTypes.LNURL.GetPaymentMethodId("BTC");

    public void ModifyCheckoutModel(CheckoutModelContext context)
    {
        var methods = context.Model.AvailablePaymentMethods;

        // Govern only when Ark itself is a displayed rail on this invoice.
        if (!methods.Any(pm => pm.Displayed && BarkPlugin.IsArkPaymentMethod(pm.PaymentMethodId)))
            return;

        // Without unified fallback, no tab is hidden. Only the reordering below applies.
        if (context.StoreBlob.OnChainWithLnInvoiceFallback)
        {
            if (context.Handler is BarkPaymentMethodHandler)
            {
                // The unified Ark QR already contains the invoice's on-chain
                // and/or Lightning prompts. Hide the BTCPay tabs for the rails
                // that the QR carries; the others remain.
                var hasOnchainInFallbackQr = BarkPaymentLinkExtension.GetUnifiedOnchainPrompt(context.Prompt) is not null;
                var hasLightningInFallbackQr = BarkPaymentLinkExtension.GetUnifiedLightningPrompt(context.Prompt) is not null;
                // A rail is hidden only when the Ark QR really carries it. For example, an
                // on-chain prompt with a different due amount keeps its own tab.
                Hide(methods,
                    id => (hasLightningInFallbackQr && (id == LightningId || id == LnurlId)) ||
                          (hasOnchainInFallbackQr && id == BitcoinId));
            }
            else if (context.Handler.PaymentMethodId == BitcoinId &&
                     !BarkPlugin.IsArkPaymentMethod(context.InvoiceEntity.DefaultPaymentMethod) &&
                     !BarkPlugin.IsArkPaymentMethod(context.Store.GetDefaultPaymentId()))
            {
                // Neither the invoice nor the store defaults to Ark: keep the
                // plain BIP21 of the On-chain tab and hide the Ark tabs.
                Hide(methods, BarkPlugin.IsArkPaymentMethod);
            }
        }

        // Pull the Ark options to the front of the tab list.
        foreach (var pm in methods.Where(pm => BarkPlugin.IsArkPaymentMethod(pm.PaymentMethodId)))
            pm.Order = -1;

        // All Ark entries share -1. OrderBy is stable, so Ark entries keep their relative order,
        // and so do the rest. Hidden entries stay in the list with Displayed false.
        context.Model.AvailablePaymentMethods = methods.OrderBy(pm => pm.Order).ToList();
    }

    /// <summary>
    /// This only clears Displayed on matching entries. It never removes them from the list.
    /// </summary>
    private static void Hide(
        IEnumerable<AvailablePaymentMethod> methods,
        Func<PaymentMethodId, bool> predicate)
    {
        foreach (var pm in methods.Where(pm => predicate(pm.PaymentMethodId)))
            pm.Displayed = false;
    }
}
