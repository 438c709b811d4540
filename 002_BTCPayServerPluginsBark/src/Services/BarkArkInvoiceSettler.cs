using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using BTCPayServer.Plugins.Bark.Services.Data;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Watches each running store's wallet for payments to the Ark addresses its invoices were
/// given, and hands each one to the recorder. A prompt stops being watched once its invoice is
/// closed.
/// </summary>
public sealed class BarkArkInvoiceSettler : BackgroundService
{
    private static readonly TimeSpan Interval = TimeSpan.FromSeconds(5);
    private readonly IElnevanApiFactory _apiFactory;
    private readonly IBarkDataService _dataService;
    private readonly IBarkArkInvoicePaymentRecorder _recorder;
    private readonly ILogger<BarkArkInvoiceSettler> _logger;

    public BarkArkInvoiceSettler(
        IElnevanApiFactory apiFactory,
        IBarkDataService dataService,
        IBarkArkInvoicePaymentRecorder recorder,
        ILogger<BarkArkInvoiceSettler> logger)
    {
        _apiFactory = apiFactory;
        _dataService = dataService;
        _recorder = recorder;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            foreach (var storeId in _apiFactory.GetRunningStoreIds())
            {
                try
                {
                    await SettleStoreAsync(storeId, stoppingToken);
                }
                catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
                {
                    _logger.LogWarning(ex, "Ark invoice settlement failed for store {StoreId}", storeId);
                }
            }
            await Task.Delay(Interval, stoppingToken).ContinueWith(_ => { });
        }
    }

    private async Task SettleStoreAsync(string storeId, CancellationToken cancellationToken)
    {
        var prompts = await _dataService.GetOpenArkInvoicePromptsAsync(storeId, cancellationToken);
        if (prompts is not { Count: > 0 })
            return;
        // Addresses are bech32m, which has one meaning in either case. The first prompt of an
        // address is the one credited.
        var byAddress = new Dictionary<string, BarkArkInvoicePrompt>(StringComparer.OrdinalIgnoreCase);
        foreach (var prompt in prompts)
            byAddress.TryAdd(prompt.ArkAddress, prompt);

        using var apis = await _apiFactory.GetApisAsync(storeId);
        var response = await apis.History.ListAsync(new Option<string>("ark"), cancellationToken: cancellationToken);
        if (!response.TryOk(out var movements))
            throw new InvalidOperationException("Failed to get the wallet's Ark movements");
        var vtxoAmounts = BarkVtxoAmounts.FromElnevan(apis);

        foreach (var movement in movements.OrderBy(m => m.Id))
        {
            for (var outputIndex = 0; outputIndex < movement.ReceivedOn.Count; outputIndex++)
            {
                var received = movement.ReceivedOn[outputIndex];
                // Only an output to a prompt's address, paid as an Ark payment, is matched.
                if (received.Destination is not { } destination ||
                    PaymentMethod.TypeEnumToJsonValue(destination.Type) != "ark" ||
                    !byAddress.TryGetValue(destination.Value, out var prompt))
                    continue;
                var result = await _recorder.RecordAsync(prompt, movement, received.AmountSat, outputIndex, vtxoAmounts, cancellationToken);
                if (result is BarkArkSettlementResult.Added or BarkArkSettlementResult.AddedPartialAfterExpiration)
                    _logger.LogInformation("[bark] {EventName} store_id={StoreId} invoice_id={InvoiceId} movement_id={MovementId} amount_sat={AmountSat} outcome={Outcome}",
                        "bark.ark_invoice_payment", storeId, prompt.InvoiceId, movement.Id, received.AmountSat, result);
                else if (result is BarkArkSettlementResult.InvoiceClosed or BarkArkSettlementResult.InvoiceMissing)
                    _logger.LogWarning("Ark payment of movement {MovementId} to the address of invoice {InvoiceId} was not credited: {Outcome}",
                        movement.Id, prompt.InvoiceId, result);
            }
        }

        // Checked after the payments, so one that came in just before the invoice closed is still
        // credited.
        foreach (var prompt in prompts)
        {
            if (await _recorder.IsInvoiceClosedAsync(prompt, cancellationToken))
                await _dataService.MarkArkInvoicePromptClosedAsync(storeId, prompt.Id, cancellationToken);
        }
    }
}
