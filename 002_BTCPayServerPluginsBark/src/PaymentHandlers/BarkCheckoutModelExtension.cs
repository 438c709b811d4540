using System;
using System.Collections.Generic;
using System.Linq;
using BTCPayServer.Payments;

namespace BTCPayServer.Plugins.Bark.PaymentHandlers;

/// <summary>
/// Configures how the ark: URI payment methods appear on the BTCPay checkout
/// page. The payment display is rendered by the shared custom checkout-body
/// component named by <see cref="CheckoutBodyComponentName"/>.
///
/// Ark on/off paths are handled by
/// <see cref="BarkGlobalCheckoutModelExtension"/>, which adjusts the method
/// list and hides the per-rail Lightning/On-chain tabs when unified fallback is
/// enabled.
/// </summary>
public sealed class BarkCheckoutModelExtension : ICheckoutModelExtension
{
    /// <summary>
    /// Shared by every Ark method id. The checkout page selects its body component by this name.
    /// </summary>
    public const string CheckoutBodyComponentName = "BarkCheckout";

    private readonly BarkPaymentLinkExtension _paymentLinkExtension;

    public BarkCheckoutModelExtension(
        PaymentMethodId paymentMethodId,
        IEnumerable<IPaymentLinkExtension> paymentLinkExtensions)
    {
        PaymentMethodId = paymentMethodId;
        // Exactly one link extension must be registered for this method id. If none is found,
        // construction fails with this message. If more than one matches, SingleOrDefault throws.
        _paymentLinkExtension =
            paymentLinkExtensions
                .OfType<BarkPaymentLinkExtension>()
                .SingleOrDefault(p => p.PaymentMethodId == paymentMethodId)
            ?? throw new InvalidOperationException(
                $"BarkPaymentLinkExtension for {paymentMethodId} not found in DI");
    }

    public PaymentMethodId PaymentMethodId { get; }

    public string Image => "Resources/img/bark.svg";
    public string Badge => "";

    public void ModifyCheckoutModel(CheckoutModelContext context)
    {
        // Other handlers' prompts are left untouched, so this extension only shapes Ark checkouts.
        if (context.Handler is not BarkPaymentMethodHandler)
            return;

        var prompt = context.Prompt;
        var m = context.Model;

        m.CheckoutBodyComponentName = CheckoutBodyComponentName;

        m.Address = prompt.Destination;
        m.ShowRecommendedFee = false;

        // The link keeps the mixed-case BIP21 as built. The QR gets the
        // `bitcoin:` scheme and lower-case parameter names, with a bech32
        // address and the parameter values in upper case.
        var bip21 = _paymentLinkExtension.GetPaymentLink(prompt, context.StoreBlob.OnChainWithLnInvoiceFallback);
        // The link is null when the prompt has no details or no Ark address.
        if (bip21 != null)
        {
            m.InvoiceBitcoinUrl = bip21;
            m.InvoiceBitcoinUrlQR = UpperCaseQrUri(bip21);
        }
        else
        {
            // Bare Ark address fallback: codes the bare address.
            m.InvoiceBitcoinUrl = prompt.Destination;
            m.InvoiceBitcoinUrlQR = prompt.Destination;
        }
    }

    /// <summary>
    /// The input must begin with "bitcoin:", because that prefix length is cut off without
    /// checking. For example, "bitcoin:bc1qx?Amount=0.1&amp;ark=ark1y" becomes
    /// "bitcoin:BC1QX?amount=0.1&amp;ark=ARK1Y". A parameter without '=' is kept as is.
    /// </summary>
    private static string UpperCaseQrUri(string bip21Uri)
    {
        var queryStart = bip21Uri.IndexOf('?');
        if (queryStart < 0)
            return "bitcoin:" + UpperCaseAddress(bip21Uri.Substring("bitcoin:".Length));

        var path = bip21Uri.Substring(0, queryStart);
        var query = bip21Uri.Substring(queryStart + 1);
        var address = UpperCaseAddress(path.Substring("bitcoin:".Length));
        var parameters = query.Split('&').Select(p =>
        {
            var separator = p.IndexOf('=');
            if (separator < 0)
                return p;
            var key = p.Substring(0, separator).ToLowerInvariant();
            var value = p.Substring(separator + 1).ToUpperInvariant();
            return key + "=" + value;
        });
        return "bitcoin:" + address + "?" + string.Join('&', parameters);
    }

    /// <summary>
    /// Only bech32 prefixes are upper-cased, since bech32 is valid in all-caps. Other address
    /// formats are case-sensitive and are returned unchanged.
    /// </summary>
    private static string UpperCaseAddress(string address)
    {
        if (!address.StartsWith("bc1", StringComparison.OrdinalIgnoreCase) &&
            !address.StartsWith("tb1", StringComparison.OrdinalIgnoreCase) &&
            !address.StartsWith("bcrt1", StringComparison.OrdinalIgnoreCase))
            return address;
        return address.ToUpperInvariant();
    }
}
