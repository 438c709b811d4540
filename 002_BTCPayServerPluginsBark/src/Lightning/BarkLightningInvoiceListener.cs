/*
 * Watches one store's tracked pending invoices and reports them as they get paid. A loop started
 * in the constructor wakes every 3 seconds and asks elnevan for the receive status of each
 * invoice. It writes settled ones into an unbounded channel, which WaitInvoice drains. A paid
 * invoice is removed from the shared tracker only after it is written to the channel. Dispose
 * stops the loop and completes the channel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using BTCPayServer.Lightning;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Lightning;

/// <summary>
/// Polls Elnevan until a locally-created invoice is paid.
/// </summary>
public sealed class BarkLightningInvoiceListener : ILightningInvoiceListener
{
    private readonly Channel<LightningInvoice> _channel = Channel.CreateUnbounded<LightningInvoice>();
    private readonly IElnevanApiFactory _apiFactory;
    private readonly BarkLightningPendingTracker _tracker;
    private readonly string _storeId;
    private readonly CancellationToken _externalToken;
    /// <summary>
    /// Linked to the external token, so cancelling either that token or this source stops polling.
    /// </summary>
    private readonly CancellationTokenSource _cts;
    private readonly ILogger _logger;
    /// <summary>
    /// Held but never awaited, because the loop's lifetime is bounded by the cancellation source.
    /// </summary>
    private readonly Task _pollTask;

    public BarkLightningInvoiceListener(
        IElnevanApiFactory apiFactory,
        BarkLightningPendingTracker tracker,
        string storeId,
        ILogger<BarkLightningInvoiceListener> logger,
        CancellationToken externalToken)
    {
        _apiFactory = apiFactory;
        _tracker = tracker;
        _storeId = storeId;
        _logger = logger;
        _externalToken = externalToken;
        _cts = CancellationTokenSource.CreateLinkedTokenSource(externalToken);
        _pollTask = PollAsync(_cts.Token);
    }

    private async Task PollAsync(CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                // The delay comes first, so even the first check waits 3 seconds and skipped
                // cycles do not spin.
                await Task.Delay(TimeSpan.FromSeconds(3), ct);
                if (!_apiFactory.IsRunning(_storeId))
                    continue;

                IReadOnlyList<BarkLightningPendingTracker.PendingInvoice> pending =
                    _tracker.GetPendingInvoices(_storeId);

                if (pending.Count == 0)
                    continue;

                // A fresh API handle for each cycle, disposed when the cycle ends.
                using var apis = await _apiFactory.GetApisAsync(_storeId);

                foreach (var invoice in pending)
                {
                    if (ct.IsCancellationRequested)
                        break;

                    try
                    {
                        var statusResponse = await apis.Lightning.GetReceiveStatusAsync(invoice.Bolt11, ct);
                        // A non-OK response or an unsettled status leaves the invoice tracked, so
                        // it is checked again next cycle.
                        if (statusResponse.IsOk)
                        {
                            var status = statusResponse.Ok();
                            if (status?.SettledAt is { } settledAt)
                            {
                                await EmitPaidAsync(
                                    invoice.PaymentHash,
                                    status.PaymentHash,
                                    status.AmountSat,
                                    status.PaymentPreimage,
                                    settledAt,
                                    ct);
                            }

                            continue;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Rethrown so the outer handler decides whether to stop. Any other
                        // per-invoice error is only logged, and the next invoice is checked.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        _logger.LogDebug(ex,
                            "Failed to check invoice status for store {StoreId}", _storeId);
                    }
                }
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                break;
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex,
                    "Polling loop error for store {StoreId} - will retry next cycle", _storeId);
            }
        }
    }

    public async Task<LightningInvoice> WaitInvoice(CancellationToken cancellation)
    {
        using var combined = CancellationTokenSource.CreateLinkedTokenSource(_externalToken, cancellation);

        try
        {
            // WaitToReadAsync returns false once Dispose completes the writer. TryRead can lose a
            // race with another reader, in which case the loop waits again.
            while (await _channel.Reader.WaitToReadAsync(combined.Token))
            {
                if (_channel.Reader.TryRead(out var invoice))
                    return invoice;
            }
        }
        catch (OperationCanceledException)
        {
            // Normal disposal path.
        }

        // Cancellation or a completed channel yields a blank invoice instead of an exception.
        return new LightningInvoice();
    }

    private async Task EmitPaidAsync(
        string trackerKey,
        string? paymentHash,
        long amountSat,
        string? preimage,
        DateTimeOffset? paidAt,
        CancellationToken ct)
    {
        var invoice = new LightningInvoice
        {
            Id = paymentHash ?? trackerKey,
            Amount = LightMoney.Satoshis(amountSat),
            AmountReceived = LightMoney.Satoshis(amountSat),
            PaymentHash = paymentHash,
            Preimage = preimage,
            Status = LightningInvoiceStatus.Paid,
            PaidAt = paidAt
        };

        // The write comes before removal, so if it is cancelled the invoice stays tracked and is
        // not lost. On an unbounded channel the write does not wait for space.
        await _channel.Writer.WriteAsync(invoice, ct);
        _tracker.RemoveInvoice(_storeId, trackerKey);
    }

    public void Dispose()
    {
        // Cancel first so the loop stops writing, then complete the channel so pending WaitInvoice
        // calls end.
        _cts.Cancel();
        _channel.Writer.TryComplete();
        _cts.Dispose();
    }
}
