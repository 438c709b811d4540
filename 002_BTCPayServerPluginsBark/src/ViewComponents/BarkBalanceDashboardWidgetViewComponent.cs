/*
 * Renders a store's Ark balance widget only after a chain of guards passes: the request names a
 * store, its Bark settings report setup complete, the current store's BTC Lightning config uses a
 * bark connection string, and that string's capability id maps back to the same store. Any failed
 * guard returns empty content instead of an error. Once past the guards, the seven-day balance
 * history and the latest snapshot are loaded concurrently and combined with the store's default
 * currency into the view model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BTCPayServer.Data;
using BTCPayServer.Lightning;
using BTCPayServer.Payments;
using BTCPayServer.Payments.Lightning;
using BTCPayServer.Plugins.Bark.Lightning;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Invoices;
using Microsoft.AspNetCore.Mvc;

namespace BTCPayServer.Plugins.Bark.ViewComponents;

/// <summary>
/// Dashboard widget showing the store's cached Ark balance from the
/// balance-snapshot table. Empty output when the store has no Bark
/// setup or its Lightning connection isn't this store's bark capability.
/// </summary>
public sealed class BarkBalanceDashboardWidgetViewComponent : ViewComponent
{
    /// <summary>
    /// Chart lookback: snapshots from now minus seven days up to now feed the sparkline series.
    /// </summary>
    private static readonly TimeSpan DefaultChartWindow = TimeSpan.FromDays(7);

    private readonly IBarkDataService _dataService;
    private readonly PaymentMethodHandlerDictionary _handlers;
    private readonly BarkLightningCapabilityService _capabilityService;
    private readonly BarkFiatFormatter _fiatFormatter;

    public BarkBalanceDashboardWidgetViewComponent(
        IBarkDataService dataService,
        PaymentMethodHandlerDictionary handlers,
        BarkLightningCapabilityService capabilityService,
        BarkFiatFormatter fiatFormatter)
    {
        _dataService = dataService;
        _handlers = handlers;
        _capabilityService = capabilityService;
        _fiatFormatter = fiatFormatter;
    }

    public async Task<IViewComponentResult> InvokeAsync(string storeId)
    {
        if (string.IsNullOrWhiteSpace(storeId))
            return Content(string.Empty);

        var settings = await _dataService.GetStoreSettingsAsync(storeId, HttpContext.RequestAborted);
        if (settings is not { SetupComplete: true })
            return Content(string.Empty);

        var store = HttpContext.GetStoreData();
        if (store is null)
            return Content(string.Empty);

        var lnMethodId = PaymentTypes.LN.GetPaymentMethodId("BTC");
        var lnConfig = store.GetPaymentMethodConfig<LightningPaymentMethodConfig>(lnMethodId, _handlers);
        var connectionString = lnConfig?.ConnectionString;
        if (connectionString is null)
            return Content(string.Empty);

        var values = LightningConnectionStringHelper.ExtractValues(connectionString, out var type);
        // The capability id must be known to the capability service and owned by the requested
        // store, so a connection string pointing at another store's capability hides the widget.
        if (!string.Equals(type, "bark", StringComparison.OrdinalIgnoreCase)
            || !values.TryGetValue("capability", out var capabilityId)
            || !_capabilityService.TryGetStoreId(capabilityId, out var owningStoreId)
            || !string.Equals(owningStoreId, storeId, StringComparison.Ordinal))
        {
            return Content(string.Empty);
        }

        var now = DateTimeOffset.UtcNow;
        var snapshotsTask = _dataService.GetBalanceHistoryAsync(
            storeId, now.Subtract(DefaultChartWindow), now, HttpContext.RequestAborted);
        var latestTask = _dataService.GetLatestBalanceSnapshotAsync(
            storeId, HttpContext.RequestAborted);
        // Both queries share the request-abort token and run in parallel, and awaiting the
        // finished tasks afterwards only unwraps their results.
        await Task.WhenAll(snapshotsTask, latestTask);

        var snapshots = await snapshotsTask;
        var latest = await latestTask;

        var storeBlob = store.GetStoreBlob();
        // A missing store blob or blank default currency falls back to USD, and the chosen code
        // also sets the divisibility taken from the fiat formatter.
        var fiatCurrency = string.IsNullOrWhiteSpace(storeBlob?.DefaultCurrency)
            ? "USD"
            : storeBlob.DefaultCurrency;
        // With no snapshot yet the balance shows 0. Series and Labels come from the same snapshot
        // list in the same order, so index i of each describes one snapshot, labelled with a
        // round-trip ISO 8601 timestamp.
        return View(new BarkBalanceDashboardWidgetViewModel
        {
            StoreId = storeId,
            BalanceSat = latest?.ArkBalanceSat ?? 0L,
            FiatCurrency = fiatCurrency,
            FiatDivisibility = _fiatFormatter.GetDivisibility(fiatCurrency),
            Series = snapshots.Select(snapshot => (decimal)snapshot.ArkBalanceSat).ToList(),
            Labels = snapshots.Select(snapshot => snapshot.Timestamp.ToString("o")).ToList(),
        });
    }
}
