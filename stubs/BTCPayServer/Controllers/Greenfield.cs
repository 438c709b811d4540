// Stands in for BTCPay Server's Greenfield API: invoice creation and reading, a store's payment method config.
using BTCPayServer.Abstractions.Constants;
using BTCPayServer.Client;
using BTCPayServer.Client.Models;
using BTCPayServer.Data;
using BTCPayServer.Hosting;
using BTCPayServer.Payments;
using BTCPayServer.Services.Invoices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BTCPayServer.Controllers.Greenfield;

/// <summary>
/// Only the cookie sign-in is accepted on this API, while BTCPay Server's Greenfield API also takes
/// API keys.
/// </summary>
[ApiController]
[Authorize(Policy = Policies.CanModifyStoreSettings, AuthenticationSchemes = AuthenticationSchemes.Cookie)]
[Route("api/v1/stores/{storeId}/invoices")]
public class GreenfieldInvoiceController(InvoiceService invoiceService, InvoiceRepository invoiceRepository) : ControllerBase
{
    [HttpPost]
    public async Task<IActionResult> CreateInvoice(string storeId, CreateInvoiceRequest request)
    {
        var store = HttpContext.GetStoreData()!;
        try
        {
            var invoice = await invoiceService.CreateInvoiceAsync(store, request, HttpContext.RequestAborted);
            return Ok(ToData(invoice));
        }
        catch (InvalidOperationException ex)
        {
            return UnprocessableEntity(new { message = ex.Message });
        }
    }

    [HttpGet("{invoiceId}")]
    public async Task<IActionResult> GetInvoice(string storeId, string invoiceId)
        => await invoiceRepository.GetInvoice(invoiceId) is { } invoice && invoice.StoreId == storeId ? Ok(ToData(invoice)) : NotFound();

    [HttpGet("{invoiceId}/payment-methods/{paymentMethod}")]
    [AttachInvoice]
    public IActionResult GetPaymentMethod(string storeId, string invoiceId, string paymentMethod)
    {
        var invoice = HttpContext.GetInvoiceDataOrNull();
        if (invoice is null || invoice.StoreId != storeId || PaymentMethodId.TryParse(paymentMethod) is not { } id || invoice.GetPaymentPrompt(id) is not { } prompt)
            return NotFound();
        return Ok(ToData(prompt));
    }

    /// <summary>
    /// checkoutLink is a path relative to the host here, where BTCPay Server gives an absolute URL.
    /// </summary>
    private static object ToData(InvoiceEntity invoice) => new
    {
        id = invoice.Id,
        storeId = invoice.StoreId,
        status = invoice.Status.ToString(),
        amount = invoice.Price,
        currency = invoice.Currency,
        createdTime = invoice.Created.ToUnixTimeSeconds(),
        expirationTime = invoice.ExpirationTime.ToUnixTimeSeconds(),
        checkoutLink = $"/i/{invoice.Id}",
        paymentMethods = invoice.Prompts.Select(ToData)
    };

    private static object ToData(PaymentPrompt prompt)
    {
        var accounting = prompt.Calculate();
        return new
        {
            paymentMethodId = prompt.PaymentMethodId.ToString(),
            currency = prompt.Currency,
            destination = prompt.Destination,
            rate = prompt.Rate,
            amount = accounting.TotalDue,
            paid = accounting.Paid,
            due = accounting.Due,
            activated = !prompt.Inactive
        };
    }
}

// Loads the route's invoice for the request before the action filters run.
public class AttachInvoiceAttribute : Attribute, IAsyncResourceFilter
{
    public async Task OnResourceExecutionAsync(ResourceExecutingContext context, ResourceExecutionDelegate next)
    {
        if (context.RouteData.Values["invoiceId"] is string invoiceId &&
            await context.HttpContext.RequestServices.GetRequiredService<InvoiceRepository>().GetInvoice(invoiceId) is { } invoice)
            context.HttpContext.SetInvoiceData(invoice);
        await next();
    }
}

[ApiController]
[Authorize(Policy = Policies.CanViewStoreSettings, AuthenticationSchemes = AuthenticationSchemes.Cookie)]
[Route("api/v1/stores/{storeId}/payment-methods")]
public class GreenfieldStorePaymentMethodsController : ControllerBase
{
    [HttpGet("{paymentMethodId}")]
    public IActionResult GetStorePaymentMethod(string storeId, PaymentMethodId? paymentMethodId)
    {
        var store = HttpContext.GetStoreData()!;
        if (paymentMethodId is null || store.GetPaymentMethodConfig(paymentMethodId) is not { } config)
            return NotFound();
        var data = new JObject { ["paymentMethodId"] = paymentMethodId.ToString(), ["enabled"] = !store.GetStoreBlob().IsExcluded(paymentMethodId), ["config"] = config };
        return Content(data.ToString(Formatting.None), "application/json");
    }
}
