/*
 * A hosted loop that, once a minute, takes the store IDs the API factory reports as running and
 * repairs each one in turn. For each store it reads the BTC Lightning payment config, parses its
 * external connection string, and writes a fresh capability connection string only when the string
 * is of type bark, is not current, and names this same store. A failure in one store is logged and
 * the pass moves on to the next. Stopping the host ends the loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Lightning;
using BTCPayServer.Payments;
using BTCPayServer.Payments.Lightning;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Stores;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Lightning;

/// <summary>
/// Re-issues the Bark Lightning connection string of a store whose wallet is running when the
/// string it holds is its own but no longer current: the legacy 'store-id' form, a legacy token,
/// or a capability that stopped verifying because the secret was replaced.
/// </summary>
public sealed class BarkLightningConnectionRepairService : BackgroundService
{
    private static readonly TimeSpan Interval = TimeSpan.FromMinutes(1);
    private readonly IElnevanApiFactory _apiFactory;
    private readonly BarkLightningCapabilityService _capabilityService;
    private readonly StoreRepository _storeRepository;
    private readonly PaymentMethodHandlerDictionary _handlers;
    private readonly ILogger<BarkLightningConnectionRepairService> _logger;

    public BarkLightningConnectionRepairService(
        IElnevanApiFactory apiFactory,
        BarkLightningCapabilityService capabilityService,
        StoreRepository storeRepository,
        PaymentMethodHandlerDictionary handlers,
        ILogger<BarkLightningConnectionRepairService> logger)
    {
        _apiFactory = apiFactory;
        _capabilityService = capabilityService;
        _storeRepository = storeRepository;
        _handlers = handlers;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            // The running store IDs are read again on every pass, so a wallet started later is
            // picked up within one interval.
            foreach (var storeId in _apiFactory.GetRunningStoreIds())
            {
                try
                {
                    await RepairAsync(storeId);
                }
                catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
                {
                    _logger.LogWarning(ex, "Bark Lightning connection repair failed for store {StoreId}", storeId);
                }
            }
            // ContinueWith swallows the cancellation of the delay, so shutdown exits through the
            // while condition instead of throwing.
            await Task.Delay(Interval, stoppingToken).ContinueWith(_ => { });
        }
    }

    private async Task RepairAsync(string storeId)
    {
        var lightningPaymentMethodId = PaymentTypes.LN.GetPaymentMethodId("BTC");
        // Nothing is done when no BTC Lightning handler is registered or the store no longer
        // exists.
        if (!_handlers.TryGetValue(lightningPaymentMethodId, out var lightningHandler) ||
            await _storeRepository.FindStore(storeId) is not { } store)
            return;
        var url = store.GetPaymentMethodConfig<LightningPaymentMethodConfig>(lightningPaymentMethodId, _handlers)
            ?.GetExternalLightningUrl();
        if (string.IsNullOrWhiteSpace(url))
            return;
        var values = LightningConnectionStringHelper.ExtractValues(url, out var type);
        // The capability stays null when the string has no such key. The legacy store-id form is
        // then used below.
        values.TryGetValue("capability", out var capability);
        // Strings of other Lightning types, and bark strings whose capability still verifies for
        // this store, are left as they are.
        if (type != "bark" || _capabilityService.IsCurrentCapability(capability, storeId))
            return;
        // The store a capability names comes before its first '.'. A string that names another
        // store is not this store's to re-issue.
        var namedStoreId = capability is not null
            ? capability.Split('.')[0]
            : values.GetValueOrDefault("store-id");
        // For example, the capability "abc.xyz" names "abc" and is repaired only in store "abc". A
        // string with neither key gives null, which never equals a store ID, so nothing changes.
        if (!string.Equals(namedStoreId, storeId, StringComparison.Ordinal))
            return;

        // The whole Lightning config is replaced by one that holds only the new connection string.
        store.SetPaymentMethodConfig(lightningHandler, new LightningPaymentMethodConfig
        {
            ConnectionString = _capabilityService.CreateConnectionString(storeId)
        });
        await _storeRepository.UpdateStore(store);
        _logger.LogInformation("[bark] {EventName} store_id={StoreId}", "bark.lightning_connection_repaired", storeId);
    }
}
