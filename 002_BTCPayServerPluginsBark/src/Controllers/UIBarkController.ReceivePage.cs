/*
 * Serves the store's Bark receive page and a WebSocket that tells that page when a receive event
 * arrives. ReceiveAddress checks setup, then fetches an Ark address, an on-chain address, send
 * labels and a fiat rate in parallel, builds payment links and renders the view, logging outcome
 * and duration at debug level. WebSocket subscribes to BarkReceiveEvent and keeps reading until
 * the client closes, while the event handler sends one message and closes the socket.
 */
using System;
using System.Diagnostics;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.PaymentHandlers;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.ViewModels;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Controllers;

public partial class UIBarkController : Controller
{
    [HttpGet("receive")]
    public async Task<IActionResult> ReceiveAddress(string storeId, string? tab = null)
    {
        var sw = Stopwatch.StartNew();
        var outcome = "success";
        Exception? exception = null;
        try
        {
            // When setup is still required, its result is returned as is and the outcome is logged
            // as not_setup.
            if (await RequireSetupAsync(storeId) is { } setupResult)
            {
                outcome = "not_setup";
                return setupResult;
            }

            var apis = await _apiFactory.GetApisAsync(storeId);
            try
            {
                var arkTask = apis.Wallet.AddressAsync(CancellationToken.None);
                var onchainTask = apis.Onchain.OnchainAddressAsync(CancellationToken.None);
                var labelsTask = _dataService.GetDistinctSendLabelsAsync(storeId, CancellationToken.None);
                var fiatTask = _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, RequestAborted);
                // All four calls are started before this wait, so they run concurrently and the
                // later awaits only read finished results.
                await Task.WhenAll(arkTask, onchainTask, labelsTask, fiatTask);

                var address = await arkTask;
                var onchain = await onchainTask;
                // A failed result leaves the address null instead of throwing, so the page still
                // renders.
                var arkAddress = address.IsOk ? address.Ok()?.Address : null;
                var onchainAddress = onchain.IsOk ? onchain.Ok()?.VarAddress : null;
                var (fiatRate, fiatCurrency) = await fiatTask;

                // PaymentLink carries both addresses while ArkPaymentLink carries only the Ark
                // one; ArkOnlyActive is true for tab "ark" in any casing, such as "ARK".
                var model = new BarkReceiveViewModel
                {
                    StoreId = storeId,
                    ArkAddress = arkAddress,
                    OnchainAddress = onchainAddress,
                    PaymentLink = BarkBip21Builder.Create()
                        .WithOnchainAddress(onchainAddress)
                        .WithArkAddress(arkAddress)
                        .TryBuild(),
                    ArkPaymentLink = BarkBip21Builder.Create()
                        .WithArkAddress(arkAddress)
                        .TryBuild(),
                    ArkOnlyActive = string.Equals(tab, "ark", StringComparison.OrdinalIgnoreCase),
                    FiatRate = fiatRate,
                    FiatCurrency = fiatCurrency,
                    AvailableLabels = await labelsTask
                };
                return View(model);
            }
            finally
            {
                // The APIs are disposed after the view result is built, whether or not an
                // exception occurred.
                apis.Dispose();
            }
        }
        catch (Exception ex)
        {
            outcome = "error";
            exception = ex;
            // Rethrowing keeps the original stack, while the outer finally still records the
            // exception type.
            throw;
        }
        finally
        {
            sw.Stop();
            // Runs on every path, including the not_setup early return and errors.
            _logger.LogDebug(
                "[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.receive_address", storeId, outcome, sw.ElapsedMilliseconds, exception?.GetType().Name);
        }
    }

    [HttpGet("ws")]
    public async Task<IActionResult> WebSocket(string storeId, CancellationToken cancellationToken)
    {
        if (HttpContext.WebSockets.IsWebSocketRequest)
        {
            var webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync();
            var subscription = new NBXplorer.CompositeDisposable();
            try
            {
                try
                {
                    subscription.Add(_eventAggregator.SubscribeAsync<BarkReceiveEvent>(async evt =>
                    {
                        // Events for other stores still get a reply, "unknown", and the socket is
                        // closed either way.
                        var message = storeId == evt.StoreId ? "received" : "unknown";
                        await webSocket.SendMessageAsync(message);
                        await webSocket.CloseSocket();
                    }));
                    // Incoming content is ignored, so one byte suffices; the loop ends on a Close
                    // message, cancellation or a WebSocketException.
                    var buffer = new ArraySegment<byte>(new byte[1]);
                    do
                    {
                        // Waiting for close
                    } while ((await webSocket.ReceiveAndPingAsync(buffer, cancellationToken)).MessageType != WebSocketMessageType.Close);
                }
                catch (WebSocketException) { }
            }
            finally
            {
                // Unsubscribing first stops the handler from using a socket that is being closed.
                subscription.Dispose();
                await webSocket.CloseSocket();
            }
            return new EmptyResult();
        }
        // Plain HTTP requests to this route get 404.
        return NotFound();
    }
}
