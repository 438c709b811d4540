using System;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Events;
using Microsoft.Extensions.Hosting;
using InvoiceStatus = BTCPayServer.Client.Models.InvoiceStatus;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Drops an invoice's destinations from the checkout tracker once the invoice can no longer be
/// paid at checkout: settled, expired or invalid.
/// </summary>
public sealed class BarkCheckoutDestinationCleanupService : IHostedService, IDisposable
{
    private readonly EventAggregator _eventAggregator;
    private readonly CheckoutDestinationTracker _tracker;
    private IDisposable? _subscription;

    public BarkCheckoutDestinationCleanupService(EventAggregator eventAggregator, CheckoutDestinationTracker tracker)
    {
        _eventAggregator = eventAggregator;
        _tracker = tracker;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _subscription = _eventAggregator.Subscribe<InvoiceEvent>(OnInvoiceEvent);
        return Task.CompletedTask;
    }

    private void OnInvoiceEvent(InvoiceEvent e)
    {
        var invoice = e.Invoice;
        if (invoice.Status is not (InvoiceStatus.Settled or InvoiceStatus.Expired or InvoiceStatus.Invalid))
            return;
        // Ark addresses are tracked under the invoice id; a Lightning invoice is tracked under its
        // payment hash, so its BOLT11 destination is dropped by name.
        foreach (var prompt in invoice.Prompts)
        {
            if (_tracker.IsCheckoutDestination(prompt.Destination))
                _tracker.Untrack(prompt.Destination!);
        }
        _tracker.UntrackInvoice(invoice.Id);
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        Dispose();
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _subscription?.Dispose();
        _subscription = null;
    }
}
