using System.Text.Json.Nodes;
using BTCPayServer.Models.InvoicingModels.CheckoutModel;
using BTCPayServer.Payments;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.AspNetCore.Mvc;

namespace BTCPayServer.Plugins.Bark.PaymentHandlers;

public sealed class BarkPaymentLinkExtension : IPaymentLinkExtension
{
    private PaymentMethodHandlerDictionary _handlers;

    public BarkPaymentLinkExtension(PaymentMethodId paymentMethodId, PaymentMethodHandlerDictionary handlers)
    {
        _handlers = handlers;
        this.PaymentMethodId = paymentMethodId;
    }
    public PaymentMethodId PaymentMethodId { get; }

    /// <summary>
    /// An Ark invoice is a <b>unified</b> invoice: one BTCPay invoice that can be
    /// paid on-chain, over Lightning, or over Ark. This builds the single BIP21
    /// carrying the Ark address and amount, plus the invoice's other rails when
    /// <c>includeOtherMethods</c> is set.
    /// </summary>
    public string? GetPaymentLink(PaymentPrompt prompt, IUrlHelper urlHelper) =>
        GetPaymentLink(prompt, includeOtherMethods: true);

    /// <summary>
    /// Without details or an Ark address this returns null, and the checkout falls back to the bare
    /// Ark address. With includeOtherMethods false, the link carries only Ark and the amount.
    /// </summary>
    internal string? GetPaymentLink(PaymentPrompt prompt, bool includeOtherMethods)
    {
        if (prompt.Details == null)
            return null;
        // The handler registered under this id must parse details into BarkPaymentPromptDetails;
        // otherwise the cast throws.
        var arkDetails = (BarkPaymentPromptDetails)_handlers[PaymentMethodId].ParsePaymentPromptDetails(prompt.Details);
        if (string.IsNullOrEmpty(arkDetails.ArkAddress))
            return null;
        // The due amount is in BTC, because the handler fixes the prompt currency to BTC.
        var due = prompt.Calculate().Due;

        var builder = BarkBip21Builder.Create()
            .WithArkAddress(arkDetails.ArkAddress)
            .WithAmount(due);

        if (!includeOtherMethods)
            return builder.Build();

        // Append the invoice's other rails, reusing the destinations of the
        // per-rail BTCPay prompts. Skip a rail if its prompt is absent or has
        // no destination yet — the URI then stays ark:-only.
        var onchainPrompt = GetUnifiedOnchainPrompt(prompt);
        if (onchainPrompt is not null)
            builder.WithOnchainAddress(onchainPrompt.Destination);

        var lightningPrompt = GetUnifiedLightningPrompt(prompt);
        if (lightningPrompt is not null)
            builder.WithLightning(lightningPrompt.Destination!);

        return builder.Build();
    }

    /// <summary>
    /// Unlike on-chain, the Lightning prompt's due amount is not compared with the Ark amount.
    /// </summary>
    internal static PaymentPrompt? GetUnifiedLightningPrompt(PaymentPrompt arkPrompt)
    {
        var lightningPrompt = arkPrompt.ParentEntity
            .GetPaymentPrompt(PaymentTypes.LN.GetPaymentMethodId("BTC"));
        return lightningPrompt?.Destination is not null ? lightningPrompt : null;
    }

    internal static PaymentPrompt? GetUnifiedOnchainPrompt(PaymentPrompt arkPrompt)
    {
        // Only an on-chain prompt for the SAME amount qualifies: the unified QR
        // carries a single `amount` for every rail, so an on-chain prompt with
        // a different due amount is omitted.
        var onchainPrompt = arkPrompt.ParentEntity
            .GetPaymentPrompt(PaymentTypes.CHAIN.GetPaymentMethodId("BTC"));
        return onchainPrompt?.Destination is not null &&
               onchainPrompt.Calculate().Due == arkPrompt.Calculate().Due
            ? onchainPrompt
            : null;
    }
}
