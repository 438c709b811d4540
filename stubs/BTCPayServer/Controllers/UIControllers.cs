// Stands in for BTCPay Server's web pages: sign-in, stores, dashboard, Lightning setup, invoices and checkout, notifications, reports.
using System.Security.Claims;
using BTCPayServer.Abstractions.Constants;
using BTCPayServer.Abstractions.Extensions;
using BTCPayServer.Abstractions.Models;
using BTCPayServer.Client;
using BTCPayServer.Client.Models;
using BTCPayServer.Configuration;
using BTCPayServer.Data;
using BTCPayServer.Hosting;
using BTCPayServer.Lightning;
using BTCPayServer.Models.InvoicingModels.CheckoutModel;
using BTCPayServer.Payments;
using BTCPayServer.Payments.Lightning;
using BTCPayServer.Rating;
using BTCPayServer.Services;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Notifications;
using BTCPayServer.Services.Rates;
using BTCPayServer.Services.Reporting;
using BTCPayServer.Services.Stores;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace BTCPayServer.Controllers;

public class UIAccountController(IConfiguration configuration) : Controller
{
    [HttpGet("login")]
    public IActionResult Login(string? returnUrl) => View(model: returnUrl);

    // The one local admin: configuration Admin:Email and Admin:Password.
    [HttpPost("login")]
    [ValidateAntiForgeryToken]
    public async Task<IActionResult> Login(string email, string password, string? returnUrl)
    {
        var adminEmail = configuration["Admin:Email"] ?? "admin@example.com";
        var adminPassword = configuration["Admin:Password"];
        if (string.IsNullOrEmpty(adminPassword) || email != adminEmail || password != adminPassword)
        {
            TempData[WellKnownTempData.ErrorMessage] = "Invalid email or password.";
            return View(model: returnUrl);
        }
        var identity = new ClaimsIdentity(
            [new Claim(ClaimTypes.NameIdentifier, "admin"), new Claim(ClaimTypes.Name, adminEmail), new Claim(ClaimTypes.Role, Roles.ServerAdmin)],
            AuthenticationSchemes.Cookie);
        await HttpContext.SignInAsync(AuthenticationSchemes.Cookie, new ClaimsPrincipal(identity));
        return Url.IsLocalUrl(returnUrl) ? Redirect(returnUrl!) : RedirectToAction(nameof(UIHomeController.Index), "UIHome");
    }

    [HttpPost("logout")]
    [ValidateAntiForgeryToken]
    public async Task<IActionResult> Logout()
    {
        await HttpContext.SignOutAsync(AuthenticationSchemes.Cookie);
        return RedirectToAction(nameof(Login));
    }
}

[Authorize(Policy = Policies.CanModifyServerSettings, AuthenticationSchemes = AuthenticationSchemes.Cookie)]
public class UIHomeController(StoreRepository storeRepository, NotificationSender notificationSender) : Controller
{
    [HttpGet("")]
    public async Task<IActionResult> Index() => View(await storeRepository.GetStores());

    [HttpPost("stores/create")]
    [ValidateAntiForgeryToken]
    public async Task<IActionResult> CreateStore(string name, string? defaultCurrency)
    {
        var store = await storeRepository.CreateStore(string.IsNullOrWhiteSpace(name) ? "My store" : name.Trim());
        if (!string.IsNullOrWhiteSpace(defaultCurrency))
        {
            var blob = store.GetStoreBlob();
            blob.DefaultCurrency = defaultCurrency.Trim().ToUpperInvariant();
            store.SetStoreBlob(blob);
            await storeRepository.UpdateStore(store);
        }
        TempData[WellKnownTempData.SuccessMessage] = $"Store {store.StoreName} created.";
        return RedirectToAction(nameof(UIStoresController.Dashboard), "UIStores", new { storeId = store.Id });
    }

    [HttpGet("notifications")]
    public async Task<IActionResult> Notifications() => View(await notificationSender.GetNotifications());
}

[Authorize(Policy = Policies.CanModifyStoreSettings, AuthenticationSchemes = AuthenticationSchemes.Cookie)]
[Route("stores/{storeId}")]
public class UIStoresController(
    StoreRepository storeRepository,
    InvoiceRepository invoiceRepository,
    PaymentMethodHandlerDictionary handlers,
    LightningClientFactoryService lightningClientFactory,
    BTCPayServerOptions options,
    ReportService reportService,
    RateFetcher rateFetcher) : Controller
{
    private static readonly PaymentMethodId LightningId = PaymentTypes.LN.GetPaymentMethodId("BTC");

    [HttpGet("")]
    public async Task<IActionResult> Dashboard(string storeId)
    {
        ViewData["Invoices"] = await invoiceRepository.GetInvoices(new InvoiceQuery { StoreId = [storeId], Take = 20 });
        return View(HttpContext.GetStoreData());
    }

    // A rate of the host's rate source, e.g. currencyPair=BTC_USD, for the dashboard's amounts.
    [HttpGet("rate")]
    public IActionResult Rate(string currencyPair)
        => CurrencyPair.TryParse(currencyPair) is { } pair && rateFetcher.GetRate(pair) is { } rate ? Json(rate) : NotFound();

    [HttpGet("lightning/{cryptoCode}")]
    public IActionResult Lightning(string storeId, string cryptoCode)
    {
        var store = HttpContext.GetStoreData()!;
        var config = store.GetPaymentMethodConfig<LightningPaymentMethodConfig>(LightningId, handlers);
        return View(config ?? new LightningPaymentMethodConfig());
    }

    // Saves the connection string after a registered handler has built a client from it.
    [HttpPost("lightning/{cryptoCode}")]
    [ValidateAntiForgeryToken]
    public async Task<IActionResult> Lightning(string storeId, string cryptoCode, LightningPaymentMethodConfig model, bool enabled = true)
    {
        var store = HttpContext.GetStoreData()!;
        if (string.IsNullOrWhiteSpace(model.ConnectionString))
        {
            store.SetPaymentMethodConfig(LightningId, null);
        }
        else
        {
            try
            {
                lightningClientFactory.Create(model.ConnectionString, options.Network.NBitcoinNetwork);
            }
            catch (FormatException ex)
            {
                ModelState.AddModelError(nameof(model.ConnectionString), ex.Message);
                return View(model);
            }
            store.SetPaymentMethodConfig(handlers[LightningId], model);
        }
        var blob = store.GetStoreBlob();
        blob.SetExcluded(LightningId, !enabled);
        store.SetStoreBlob(blob);
        await storeRepository.UpdateStore(store);
        TempData.SetStatusMessageModel(new StatusMessageModel { Message = "Lightning settings saved.", Severity = StatusMessageModel.StatusSeverity.Success });
        return RedirectToAction(nameof(Lightning), new { storeId, cryptoCode });
    }

    [HttpGet("reports")]
    public async Task<IActionResult> Reports(string storeId, string? viewName, DateTimeOffset? from, DateTimeOffset? to)
    {
        if (viewName is null)
            return Json(new { names = reportService.Names });
        var result = await reportService.Query(viewName, storeId, from ?? DateTimeOffset.UtcNow.AddMonths(-1), to ?? DateTimeOffset.UtcNow, HttpContext.RequestAborted);
        if (result is not { } r)
            return NotFound();
        return Content(Newtonsoft.Json.JsonConvert.SerializeObject(new { fields = r.View?.Fields, charts = r.View?.Charts, data = r.Data }), "application/json");
    }
}

public class UIInvoicesController(
    InvoiceService invoiceService,
    InvoiceRepository invoiceRepository,
    StoreRepository storeRepository,
    PaymentMethodHandlerDictionary handlers,
    IEnumerable<IPaymentLinkExtension> linkExtensions,
    IEnumerable<ICheckoutModelExtension> checkoutExtensions,
    IEnumerable<IGlobalCheckoutModelExtension> globalCheckoutExtensions,
    IEnumerable<PaymentMethodPrettyName> prettyNames,
    DisplayFormatter displayFormatter) : Controller
{
    [HttpGet("stores/{storeId}/invoices/create")]
    [Authorize(Policy = Policies.CanModifyStoreSettings, AuthenticationSchemes = AuthenticationSchemes.Cookie)]
    public IActionResult CreateInvoice(string storeId) => View(new CreateInvoiceRequest { Currency = HttpContext.GetStoreData()!.GetStoreBlob().DefaultCurrency });

    [HttpPost("stores/{storeId}/invoices/create")]
    [Authorize(Policy = Policies.CanModifyStoreSettings, AuthenticationSchemes = AuthenticationSchemes.Cookie)]
    [ValidateAntiForgeryToken]
    public async Task<IActionResult> CreateInvoice(string storeId, CreateInvoiceRequest request)
    {
        try
        {
            var invoice = await invoiceService.CreateInvoiceAsync(HttpContext.GetStoreData()!, request, HttpContext.RequestAborted);
            return RedirectToAction(nameof(Checkout), new { invoiceId = invoice.Id });
        }
        catch (InvalidOperationException ex)
        {
            TempData[WellKnownTempData.ErrorMessage] = ex.Message;
            return View(request);
        }
    }

    // The payer's page: the selected method's destination and link, shaped by the checkout extensions.
    [HttpGet("i/{invoiceId}")]
    public async Task<IActionResult> Checkout(string invoiceId, string? paymentMethodId)
    {
        var invoice = await invoiceRepository.GetInvoice(invoiceId);
        if (invoice is null || await storeRepository.FindStore(invoice.StoreId) is not { } store)
            return NotFound();
        var prompts = invoice.Prompts.Where(p => !p.Inactive).ToList();
        var prompt = prompts.FirstOrDefault(p => p.PaymentMethodId == PaymentMethodId.TryParse(paymentMethodId))
                     ?? prompts.FirstOrDefault(p => p.PaymentMethodId == invoice.DefaultPaymentMethod)
                     ?? prompts.FirstOrDefault();
        var model = new CheckoutViewModel
        {
            InvoiceId = invoice.Id,
            StoreId = invoice.StoreId,
            Status = invoice.Status.ToString(),
            Price = displayFormatter.Currency(invoice.Price, invoice.Currency),
            ExpirationTime = invoice.ExpirationTime,
            AvailablePaymentMethods = prompts.Select((p, i) => new AvailablePaymentMethod(p.PaymentMethodId,
                prettyNames.FirstOrDefault(n => n.PaymentMethodId == p.PaymentMethodId)?.Name ?? p.PaymentMethodId.ToString()) { Order = i }).ToList()
        };
        if (prompt is not null && handlers.TryGetValue(prompt.PaymentMethodId, out var handler))
        {
            var accounting = prompt.Calculate();
            model.PaymentMethodId = prompt.PaymentMethodId.ToString();
            model.Due = $"{accounting.Due} {prompt.Currency}";
            model.Address = prompt.Destination;
            model.PaymentLink = linkExtensions.FirstOrDefault(l => l.PaymentMethodId == prompt.PaymentMethodId)?.GetPaymentLink(prompt, Url) ?? prompt.Destination;
            model.InvoiceBitcoinUrl = model.PaymentLink;
            model.InvoiceBitcoinUrlQR = model.PaymentLink;
            var blob = store.GetStoreBlob();
            var context = new CheckoutModelContext(model, invoice, store, blob, prompt, handler);
            foreach (var extension in checkoutExtensions.Where(e => e.PaymentMethodId == prompt.PaymentMethodId))
                extension.ModifyCheckoutModel(context);
            foreach (var extension in globalCheckoutExtensions)
                extension.ModifyCheckoutModel(context);
        }
        return View(model);
    }

    [HttpGet("i/{invoiceId}/status")]
    public async Task<IActionResult> Status(string invoiceId)
        => await invoiceRepository.GetInvoice(invoiceId) is { } invoice ? Json(new { status = invoice.Status.ToString() }) : NotFound();
}
