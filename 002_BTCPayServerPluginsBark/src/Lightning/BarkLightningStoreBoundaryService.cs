using System;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Lightning;
using BTCPayServer.Payments;
using BTCPayServer.Payments.Lightning;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Stores;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Lightning;

/// <summary>
/// Keeps each store's Lightning method inside its own Bark wallet. At startup it loads the
/// capability secret before any connection string is read, then, at startup and every few
/// minutes, it removes a Bark connection string that a store holds but that verifies for another
/// store: outside a request the connection string handler cannot see the store, so such a string
/// would take the store's Lightning payments into the other store's wallet.
/// </summary>
public sealed class BarkLightningStoreBoundaryService : IStartupTask, IHostedService, IDisposable
{
    private static readonly TimeSpan Interval = TimeSpan.FromMinutes(5);
    private readonly BarkLightningCapabilityService _capabilityService;
    private readonly StoreRepository _storeRepository;
    private readonly PaymentMethodHandlerDictionary _handlers;
    private readonly ILogger<BarkLightningStoreBoundaryService> _logger;
    private CancellationTokenSource? _stopping;
    private Task? _loop;

    public BarkLightningStoreBoundaryService(
        BarkLightningCapabilityService capabilityService,
        StoreRepository storeRepository,
        PaymentMethodHandlerDictionary handlers,
        ILogger<BarkLightningStoreBoundaryService> logger)
    {
        _capabilityService = capabilityService;
        _storeRepository = storeRepository;
        _handlers = handlers;
        _logger = logger;
    }

    public async Task ExecuteAsync(CancellationToken cancellationToken = default)
    {
        await _capabilityService.WarmUpAsync(cancellationToken);
        await EnforceAsync(cancellationToken);
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _stopping = new CancellationTokenSource();
        _loop = LoopAsync(_stopping.Token);
        return Task.CompletedTask;
    }

    private async Task LoopAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            await Task.Delay(Interval, stoppingToken).ContinueWith(_ => { });
            if (stoppingToken.IsCancellationRequested)
                break;
            try
            {
                await EnforceAsync(stoppingToken);
            }
            catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogWarning(ex, "Bark Lightning store boundary check failed");
            }
        }
    }

    private async Task EnforceAsync(CancellationToken cancellationToken)
    {
        var lightningPaymentMethodId = PaymentTypes.LN.GetPaymentMethodId("BTC");
        foreach (var store in await _storeRepository.GetStores())
        {
            cancellationToken.ThrowIfCancellationRequested();
            var url = store.GetPaymentMethodConfig<LightningPaymentMethodConfig>(lightningPaymentMethodId, _handlers)
                ?.GetExternalLightningUrl();
            if (string.IsNullOrWhiteSpace(url))
                continue;
            var values = LightningConnectionStringHelper.ExtractValues(url, out var type);
            // Only a capability that verifies can open a wallet; one that fails is refused by the
            // handler anyway and is left for the store owner to replace.
            if (type != "bark" ||
                !values.TryGetValue("capability", out var capability) ||
                !_capabilityService.TryGetStoreId(capability, out var ownerStoreId) ||
                string.Equals(ownerStoreId, store.Id, StringComparison.Ordinal))
                continue;

            store.SetPaymentMethodConfig(lightningPaymentMethodId, null);
            await _storeRepository.UpdateStore(store);
            _logger.LogWarning("[bark] {EventName} store_id={StoreId} owner_store_id={OwnerStoreId}",
                "bark.lightning_foreign_connection_removed", store.Id, ownerStoreId);
        }
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        if (_stopping is null || _loop is null)
            return;
        await _stopping.CancelAsync();
        await _loop;
    }

    public void Dispose() => _stopping?.Dispose();
}
