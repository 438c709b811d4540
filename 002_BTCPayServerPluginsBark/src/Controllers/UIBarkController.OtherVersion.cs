/*
 * Serves the plugin's store-scoped pages: the dashboard, VTXO exit, Lightning receive and
 * estimation, the send forms, and a receive-notification WebSocket. Most actions get a disposable
 * per-store API bundle from _apiFactory, start several independent fetches at once, wait for all
 * of them with Task.WhenAll, and then copy each result into ViewData or a view model. Several
 * actions share a timing pattern: a Stopwatch, captured error text and exception, and a finally
 * block that logs the run as slow, failed or successful against a configured cap and hands the
 * record to _diag. ExitStart streams its progress as server-sent events. The POST actions pass
 * their outcome across a redirect through SetPageState.
 */
#nullable enable
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using BTCPayServer.Abstractions.Constants;
using BTCPayServer.Client;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Security;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Controllers;

public partial class UIBarkController : Controller
{
    /// <summary>
    /// Renders the dashboard: skip and count page only the ledger, while the balance snapshot
    /// totals cover the whole history.
    /// </summary>
    [HttpGet("dashboard")]
    public async Task<IActionResult> Dashboard(
        string storeId,
        string? searchText,
        int skip = 0,
        int count = 20)
    {
        // Label used for every timing log written by the finally block of this action.
        const string operationName = "Bark.Dashboard";

        // The stopwatch starts before any work, so the finally block also times runs that throw.
        var sw = new Stopwatch();
        sw.Start();
        // err and fault stay null on success; the finally block checks fault to choose between the
        // error log and the success log.
        string? err = null;
        Exception? fault = null;

        try
        {
            // The bundle is disposed when the try block ends, so every call through apis,
            // including the sequential ones after WhenAll, must finish before the view is
            // returned.
            await using var apis = await _apiFactory.GetApisAsync(storeId);

            // Outside a live request HttpContext can be null; the fallback token can never be
            // cancelled, so the fetches then run to completion.
            var ct = HttpContext?.RequestAborted ?? CancellationToken.None;
            // These eight calls start without being awaited, so they run concurrently and all
            // share the request-abort token.
            var balanceTask = apis.Wallet.BalanceAsync(ct);
            var onchainTask = FetchOnchainAvailableBalanceAsync(apis, storeId, ct);
            var vtxoTask = apis.Wallet.VtxosAsync(ct);

            var ledgerTask = _ledger.BuildAsync(apis, storeId, searchText, skip, count, ct);
            var utxosTask = _dataService.FetchUtxosForDashboardAsync(apis, storeId, ct);
            var rateTask = _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, ct);
            var balanceSnapshotTask = _balanceSnapshot.GetOrRefreshAsync(storeId, ct);
            var settingsTask = _dataService.GetStoreSettingsAsync(storeId, cancellationToken: ct);

            // If any task faults, awaiting WhenAll rethrows, which skips the rest of the try and
            // reaches the catch and timing log; on success every task is complete here.
            await Task.WhenAll(
                balanceTask,
                onchainTask,
                vtxoTask,
                ledgerTask,
                utxosTask,
                rateTask,
                balanceSnapshotTask,
                settingsTask);

            // Awaiting an already completed task only unwraps its result, so these awaits add no
            // waiting.
            var balanceResponse = await balanceTask;
            var onchainAvailable = await onchainTask;
            var vtxoResponse = await vtxoTask;
            var ledgerResponse = await ledgerTask;
            // A failed response (Ok() null) becomes an empty list, so the exit analytics and the
            // eligibility gate see no VTXOs instead of throwing.
            var vtxoList = vtxoResponse.Ok()?.Vtxos ?? new List<WalletVtxoInfo>();
            // Exit status is fetched after the parallel batch because the analytics step needs
            // both the ledger entries and the VTXO list gathered there.
            var exitResponse = await apis.Exit.GetExitStatusAsync(ct);
            var exitStatus = await _exitAnalytics.BuildAsync(apis, storeId, ledgerResponse.Entries, vtxoList, exitResponse, ct);

            var fiatRate = await rateTask;
            // Snapshot endpoint feeds the Lightning + Onchain balance rows with
            // their per-side sat magnitude, in/out tx count, and the lifetime
            // fiat in/out cost-basis. These counts are independent of the
            // ledger page's pagination — they reflect the whole history.
            var snapshot = await balanceSnapshotTask;
            // Combines the whole-history snapshot balances with the current rate tuple; the result
            // supplies both the per-row snapshots and the totals placed in ViewData.
            var balanceTotals = BarkBalanceFormatter.Compute(
                snapshot.Balances,
                (fiatRate.FiatRate, fiatRate.FiatCurrency));

            // The raw responses are stored, not unwrapped, so the partials decide how to show a
            // failed call.
            ViewData["Utxos"] = await utxosTask;

            // Exit-tab gating: render the multi-select exit UI only when at least
            // one Vtxo is eligible (non-zero amount, not OOR, not an anchor).
            ViewData["VtxoExitEligible"] = vtxoList.Any(w =>
                w.AmountSat > 0 && !w.IsOor && TxLabel.FromWalletKind(w.Kind) != TxLabel.Anchor);
            ViewData["Balance"] = balanceResponse;
            ViewData["OnchainAvailable"] = onchainAvailable;
            ViewData["Vtxos"] = vtxoResponse;
            // Render onchain balance on its own dedicated card. We hand the apis
            // response straight to the OnchainBalance partial the same way
            // Balance / Vtxos are wired.
            var onchainResponse = await apis.Wallet.OnchainBalanceAsync(ct);
            // Deposits gating mirrors Send: until at least one funding source is
            // confirmed AND non-zero we show a "Fund the wallet first" notice
            // instead of the onchain address form. Use elnevan's reported Total
            // as the spendable signal.
            var onchainOk = onchainResponse.Ok();
            // A failed call or a null Total both count as 0, which sets HasFunds false; for
            // example Total 1500 gives true and Total 0 gives false.
            long fundingTotalSat = onchainOk?.Total ?? 0L;
            ViewData["Onchain"] = onchainResponse;
            ViewData["HasFunds"] = fundingTotalSat > 0;
            ViewData["Ledger"] = ledgerResponse;
            ViewData["ExitStatus"] = exitStatus;
            // Info and settings are read after all the other calls; settingsTask already finished
            // in the WhenAll, so only InfoAsync adds latency.
            ViewData["BarkInfo"] = await apis.AppApi.InfoAsync(ct);
            ViewData["StoreSettings"] = await settingsTask;
            ViewData["FiatRate"] = fiatRate.FiatRate;
            ViewData["FiatCurrency"] = fiatRate.FiatCurrency;
            ViewData["SearchText"] = searchText;
            ViewData["BalanceSnapshots"] = balanceTotals.Snapshots;
            ViewData["BalanceTotals"] = balanceTotals;

            // The model carries only the store and search text; every other value reaches the view
            // through ViewData.
            return View(new DashboardViewModel
            {
                StoreId = storeId,
                SearchText = searchText
            });
        }
        catch (Exception ex)
        {
            // ToString keeps the stack trace for the log, and the bare throw rethrows the
            // exception unchanged after the finally block runs.
            err = ex.ToString();
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            double totalMs = sw.Elapsed.TotalMilliseconds;
            // The cap is in milliseconds; with a 30 second setting the cap is 30000 and any run
            // over 22500 ms counts as slow.
            double cap = _config.OperationRequestTimeoutSeconds() * 1000.0;
            bool slow = totalMs > cap * 0.75;

            // Slow wins over failed: a run that throws after crossing 75% of the cap is logged as
            // slow, with its error and exception attached.
            var info = slow ? _log.LogSlowRequest(operationName, totalMs, cap, err, fault)
                : fault != null ? _log.LogError(operationName, totalMs, err, fault) : _log.LogSuccess(operationName, totalMs);
            _diag.Record(info);
        }

    }

    /// <summary>
    /// Exits the VTXOs ticked in the dashboard form, then always redirects back to the dashboard.
    /// </summary>
    [HttpPost("exit/vtxos")]
    public async Task<IActionResult> ExitSelected(
        string storeId,
        [FromForm(Name = "ids")] List<string>? vtxoIdsForm,
        [FromForm(Name = "selectedFlag")] List<string>? selectedFlags)
    {
        // Flags and ids are paired by position, and Zip stops at the shorter list; flags
        // ["false","true"] with ids ["a","b"] select only "b", and only the exact string "true"
        // counts.
        var selectedIds = (selectedFlags ?? new List<string>())
            .Zip(vtxoIdsForm ?? new List<string>())
            .Where(pair => pair.First == "true")
            .Select(pair => pair.Second)
            .ToHashSet();

        await using var apis = await _apiFactory.GetApisAsync(storeId);

        // The wallet list is re-read here, so only ids that still exist in the wallet are exited.
        var vtxoResponse = await apis.Wallet.VtxosAsync();
        var vtxoList = vtxoResponse.Ok()?.Vtxos ?? new List<WalletVtxoInfo>();
        // Every wallet Vtxo whose id is in the selection is exited in one call. Selected ids that
        // are not in the wallet's current list are ignored, and if none match the user gets a
        // warning.
        var vtxoIds = vtxoList.Where(v => selectedIds.Contains(v.Id)).Select(v => v.Id).ToList();
        // An empty result covers both no ticked boxes and ticked ids that are no longer in the
        // wallet.
        if (vtxoIds.Count == 0)
        {
            SetPageState(status: "warning", message: "No matching VTXO found for exit");
            return RedirectToAction(nameof(Dashboard), new { storeId });
        }

        string note;
        try
        {
            // All matched ids are sent in a single call; any exception becomes a note shown after
            // the redirect instead of failing the request.
            await _exitOrchestrator.ExitVtxoAsync(storeId, vtxoIds);
            note = "Exit request submitted";
        }
        catch (Exception ex)
        {
            note = $"Exit unavailable: {ex.Message}";
        }

        SetPageState(note: note);
        return RedirectToAction(nameof(Dashboard), new { storeId });
    }

    /// <summary>
    /// Streams exit progress to the client as server-sent events, so errors are reported as events
    /// rather than as HTTP status codes.
    /// </summary>
    [HttpGet("exit/start")]
    public async Task ExitStart(
        string storeId,
        [FromQuery(Name = "vtxoId")] string[]? vtxoIdsQuery,
        CancellationToken cancellationToken)
    {
        const string operationName = "Bark.ExitStart";
        const string contentType = "text/event-stream";

        // These headers must be set before the first write, because writing the body starts the
        // response.
        Response.Headers.CacheControl = "no-cache";
        Response.Headers.Connection = "keep-alive";
        Response.ContentType = contentType;

        // The request-abort token is preferred; the bound token is used only when HttpContext is
        // null.
        var clientCt = HttpContext?.RequestAborted ?? cancellationToken;
        var sw = new Stopwatch();
        sw.Start();
        string? err = null;
        Exception? fault = null;
        int eventCount = 0;
        // Blank ids are dropped; a missing or all-blank query leaves the list empty, which selects
        // the exit-all path.
        var vtxoIds = vtxoIdsQuery?.Where(s => !string.IsNullOrWhiteSpace(s)).ToList() ?? [];

        // Serializes an event in camelCase without null properties, writes it as one "data:" frame
        // ended by a blank line, and flushes so the client receives it at once; eventCount counts
        // the frames written.
        async Task WriteEventAsync(BarkExitEvent ev, CancellationToken ct)
        {
            var payload = JsonSerializer.Serialize(ev, new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
            });

            await Response.WriteAsync($"data: {payload}\n\n", ct);
            await Response.Body.FlushAsync(ct);
            eventCount++;
        }

        try
        {
            // With no ids, the orchestrator receives null as the id set, together with StreamEvent
            // as its callback.
            if (vtxoIds.Count == 0)
            {
                await WriteEventAsync(new BarkExitEvent("start", "Exit all Vtxos"), clientCt);
                await _exitOrchestrator.RunExitAsync(storeId, null, StreamEvent, clientCt);
                // Returning here still runs the finally block, so the exit-all path is timed and
                // logged too.
                return;
            }

            await WriteEventAsync(new BarkExitEvent("start", "Exit selected Vtxos"), clientCt);

            // Eligibility predicate shared with the dashboard's `VtxoExitEligible` gate.
            await using var apis = await _apiFactory.GetApisAsync(storeId);
            var vtxosResp = await apis.Wallet.VtxosAsync(clientCt);
            // The same eligibility rule as the dashboard's VtxoExitEligible gate: a positive
            // amount, not OOR, and not labelled as an anchor.
            IsExitEligible eligible = v =>
                v.AmountSat > 0 && !v.IsOor && TxLabel.FromWalletKind(v.Kind) != TxLabel.Anchor;
            // The orchestrator is copied to a local that the exit callback below captures.
            var orchestrator = _exitOrchestrator;
            // Receives the wallet response, the requested ids, the predicate, a callback that
            // exits a given id list, and WriteEventAsync for progress events.
            await RunWithEligibleVtxoFilterAsync(
                vtxosResp,
                vtxoIds,
                eligible,
                async (exitableIds, ct) =>
                    await orchestrator.RunVtxoExitAsync(storeId, exitableIds, ct),
                WriteEventAsync,
                clientCt);
        }
        catch (Exception ex)
        {
            // The exception is not rethrown, because the response has already started streaming;
            // the failure is reported to the client as an event instead.
            err = ex.ToString();
            fault = ex;

            try
            {
                // An error event is attempted only while the client is still connected, and a
                // failure to write it is swallowed.
                if (!clientCt.IsCancellationRequested)
                {
                    await WriteEventAsync(new BarkExitEvent("error", "Could not complete the exit", Error: ex.Message), clientCt);
                }
            }
            catch
            {
                /* ignore secondary failures while reporting the error */
            }
        }
        finally
        {
            // Same slow, error or success classification as Dashboard, measured against the
            // operation timeout.
            sw.Stop();
            double totalMs = sw.Elapsed.TotalMilliseconds;
            double cap = _config.OperationRequestTimeoutSeconds() * 1000.0;
            bool slow = totalMs > cap * 0.75;

            var info = slow ? _log.LogSlowRequest(operationName, totalMs, cap, err, fault)
                : fault != null ? _log.LogError(operationName, totalMs, err, fault) : _log.LogSuccess(operationName, totalMs);
            _diag.Record(info);

            try
            {
                // Final flush with no token; if the client has already gone, the exception is
                // ignored.
                await Response.Body.FlushAsync();
            }
            catch
            {
                // Stream already closed; no-op.
            }
        }
    }

    /// <summary>
    /// WebSocket endpoint for real-time receive notifications.
    /// Client connects via /stores/{storeId}/plugins/bark/ws and is notified when a receive is detected.
    /// </summary>
    [HttpGet("ws")]
    public async Task NotificationsWs(string storeId)
    {
        // Plain HTTP requests to this route get 400 and no upgrade.
        if (!HttpContext.WebSockets.IsWebSocketRequest)
        {
            HttpContext.Response.StatusCode = 400;
            return;
        }

        using var webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync();

        // The completion source is set when the request is aborted; awaiting it keeps the action,
        // and with it the socket, alive until then.
        var tcs = new TaskCompletionSource();
        using var abortRegistration = HttpContext.RequestAborted.Register(() => tcs.TrySetResult());
        // The handler runs for receive events from every store, so it drops events for other
        // stores and does nothing when the socket is not open.
        Func<BarkReceiveEvent, Task> handler = async e =>
        {
            if (e.StoreId != storeId || webSocket.State != WebSocketState.Open)
                return;

            // Only the amount and network are sent; the default serializer keeps the property
            // names AmountSat and Network.
            var message = JsonSerializer.Serialize(new { e.AmountSat, e.Network });
            var bytes = Encoding.UTF8.GetBytes(message);

            // Each send gets its own 5 second limit, so a stalled client cannot hold up the event
            // raiser for longer than that.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            try
            {
                await webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, cts.Token);
            }
            catch (Exception ex)
            {
                // A failed send is logged at debug level and the socket is disposed; errors from
                // disposing are ignored.
                _logger.LogDebug(ex, "WebSocket send failed for store {StoreId}", storeId);
                try { webSocket.Dispose(); }
                catch { /* ignore */ }
            }
        };

        // The handler is subscribed only after the upgrade succeeds, so it never sees a socket
        // that was not accepted.
        _events.OnReceive += handler;

        await tcs.Task;

        // Unsubscribes once the request is aborted, so the event source no longer holds this
        // handler.
        _events.OnReceive -= handler;
    }

    /// <summary>
    /// Renders the pending Lightning receives at once and starts a separate fetch of label averages
    /// that the page does not wait for.
    /// </summary>
    [HttpGet("lightning/receive")]
    public async Task<IActionResult> LightningReceive(string storeId)
    {
        const string operationName = "Bark.ReceivePage";

        var sw = new Stopwatch();
        sw.Start();
        string? err = null;
        Exception? fault = null;

        try
        {
            await using var apis = await _apiFactory.GetApisAsync(storeId);
            // Only pending receives are requested.
            var response = await apis.AppApi.LightningReceivesAsync(pending: true);
            var settings = await _dataService.GetStoreSettingsAsync(storeId);

            // Phase 1: render immediately without label averages
            var vm = new BarkReceiveViewModel
            {
                StoreId = storeId,
                Invoices = response.Ok()!,
                LightningReceivePeriodDays = settings.LightningReceivePeriodDays
            };

            // Phase 2: kick off background fetch for label averages
            _ = Task.Run(async () =>
            {
                // The background work builds its own API bundle because the request's bundle is
                // disposed when the action returns; the action does not await this task or observe
                // its exceptions.
                await using var backgroundApis = await _apiFactory.GetApisAsync(storeId);
                await _dataService.FetchReceiveLabelAveragesAsync(storeId, backgroundApis);
            });

            return View(vm);
        }
        catch (Exception ex)
        {
            err = ex.ToString();
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            double totalMs = sw.Elapsed.TotalMilliseconds;
            // This page is measured against the receive-approve timeout, not the general operation
            // timeout used by Dashboard.
            double cap = _config.ReceiveApprovePhaseTimeoutSeconds() * 1000.0;
            bool slow = totalMs > cap * 0.75;

            var info = slow ? _log.LogSlowRequest(operationName, totalMs, cap, err, fault)
                : fault != null ? _log.LogError(operationName, totalMs, err, fault) : _log.LogSuccess(operationName, totalMs);
            _diag.Record(info);
        }
    }

    /// <summary>
    /// amountSat comes from the route, and labels from repeated "label" query parameters.
    /// </summary>
    [HttpGet("estimation/{amountSat}")]
    public async Task<IActionResult> Estimation(
        string storeId,
        long amountSat,
        [FromQuery(Name = "label")] IEnumerable<string>? labels)
    {
        const string operationName = "Bark.EstimationPage";

        var sw = new Stopwatch();
        sw.Start();
        string? err = null;
        Exception? fault = null;

        try
        {
            await using var apis = await _apiFactory.GetApisAsync(storeId);
            var response = await apis.Wallet.EstimationAsync(amountSat, labels);

            // The raw estimation response goes to ViewData; the view model holds only the store
            // and the amount.
            ViewData["ReceiveInfo"] = response;
            return View(new BarkReceiveInfoViewModel
            {
                StoreId = storeId,
                AmountSat = amountSat
            });
        }
        catch (Exception ex)
        {
            err = ex.ToString();
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            double totalMs = sw.Elapsed.TotalMilliseconds;
            double cap = _config.ReceiveApprovePhaseTimeoutSeconds() * 1000.0;
            bool slow = totalMs > cap * 0.75;

            var info = slow ? _log.LogSlowRequest(operationName, totalMs, cap, err, fault)
                : fault != null ? _log.LogError(operationName, totalMs, err, fault) : _log.LogSuccess(operationName, totalMs);
            _diag.Record(info);
        }
    }

    /// <summary>
    /// Creates a Lightning receive invoice and redirects the browser to a bitcoin: URI that carries
    /// it.
    /// </summary>
    [HttpGet("lightning/receive/approve")]
    public async Task<IActionResult> ApproveLightningReceive(
        string storeId,
        [FromQuery(Name = "label")] IEnumerable<string>? labels,
        decimal? priceSats,
        string network = "Bitcoin",
        CancellationToken cancellationToken = default)
    {
        const string operationName = "Bark.ReceiveApproveFire";

        // A cancellable bound token is used first, then the request-abort token, then a token that
        // never cancels.
        var clientCt = cancellationToken.CanBeCanceled ? cancellationToken : (HttpContext?.RequestAborted ?? CancellationToken.None);
        double timeoutSeconds = _config.OperationRequestTimeoutSeconds();
        var applicationTimeout = TimeSpan.FromSeconds(timeoutSeconds);

        var sw = new Stopwatch();
        sw.Start();
        string? err = null;
        Exception? fault = null;

        try
        {
            // The API bundle gets half the operation timeout; a 30 second setting gives it 15
            // seconds.
            await using var apis = await _apiFactory.GetApisAsync(storeId, timeout: applicationTimeout / 2);
            var invoice = await apis.Wallet.BoltzReceiveAsync(priceSats, labels, clientCt);

            // The receive is recorded before the redirect, so it is stored even though the
            // response leaves the page.
            await _dataService.RecordReceiveAsync(invoice, storeId, apis);

            // A bitcoin: URI with an empty address and a lightning parameter, which wallet apps
            // can open as the invoice.
            var location = $"bitcoin:?lightning={invoice.FullInvoice}";
            return Redirect(location);
        }
        catch (Exception ex)
        {
            err = ex.ToString();
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            double totalMs = sw.Elapsed.TotalMilliseconds;
            // The API timeout comes from the operation setting, while slowness is judged against
            // the receive-approve cap.
            double cap = _config.ReceiveApprovePhaseTimeoutSeconds() * 1000.0;
            bool slow = totalMs > cap * 0.75;

            var info = slow ? _log.LogSlowRequest(operationName, totalMs, cap, err, fault)
                : fault != null ? _log.LogError(operationName, totalMs, err, fault) : _log.LogSuccess(operationName, totalMs);
            _diag.Record(info);
        }
    }

    /// <summary>
    /// Returns the send view model as data, keeping the destination, labels, amount and source from
    /// any incoming model and filling in fresh balances, labels and the fiat rate.
    /// </summary>
    [HttpGet("onchain/send")]
    public async Task<BarkSendViewModel> GetSendViewModel(string storeId, BarkSendViewModel? model)
    {
        using var apis = await _apiFactory.GetApisAsync(storeId);

        var ct = HttpContext?.RequestAborted ?? CancellationToken.None;
        var balanceTask = apis.Wallet.BalanceAsync(ct);
        var onchainTask = FetchOnchainAvailableBalanceAsync(apis, storeId, ct);
        var labelsTask = _dataService.GetDistinctSendLabelsAsync(storeId);
        var rateTask = _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, ct);

        // The four lookups run concurrently and are all complete before any result is read.
        await Task.WhenAll(balanceTask, onchainTask, labelsTask, rateTask);

        var balance = await balanceTask;
        var onchainAvailable = await onchainTask;
        var availableLabels = await labelsTask;
        var fiatRate = await rateTask;

        // A null model gives an empty label list and the "ark" source; a failed balance call shows
        // 0 spendable.
        return new BarkSendViewModel
        {
            StoreId = storeId,
            Destination = model?.Destination,
            SelectedLabels = model?.SelectedLabels ?? new List<string>(),
            AmountSat = model?.AmountSat,
            SendSource = model?.SendSource ?? "ark",
            AvailableBalance = balance.Ok()?.SpendableSat ?? 0,
            OnchainAvailableBalance = onchainAvailable,
            AvailableLabels = availableLabels,
            FiatRate = fiatRate.FiatRate,
            FiatCurrency = fiatRate.FiatCurrency
        };
    }

    /// <summary>
    /// Runs a send through the orchestrator and redirects by outcome: to the dashboard, the success
    /// page, or back to a form.
    /// </summary>
    [HttpPost("onchain/send")]
    public async Task<IActionResult> Send(string storeId, BarkSendViewModel model)
    {
        await using var apis = await _apiFactory.GetApisAsync(storeId);
        // The route's store id overrides any StoreId posted in the form.
        model.StoreId = storeId;

        var ct = HttpContext?.RequestAborted ?? CancellationToken.None;
        var balanceTask = apis.Wallet.BalanceAsync(ct);
        var onchainTask = FetchOnchainAvailableBalanceAsync(apis, storeId, ct);
        var labelsTask = _dataService.GetDistinctSendLabelsAsync(storeId);
        var rateTask = _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, ct);

        await Task.WhenAll(balanceTask, onchainTask, labelsTask, rateTask);

        var balance = await balanceTask;
        var onchainAvailable = await onchainTask;
        var availableLabels = await labelsTask;
        var fiatRate = await rateTask;

        model.AvailableBalance = balance.Ok()?.SpendableSat ?? 0;
        model.OnchainAvailableBalance = onchainAvailable;
        model.AvailableLabels = availableLabels;
        model.FiatRate = fiatRate.FiatRate;
        model.FiatCurrency = fiatRate.FiatCurrency;

        // sendMode determines the synthesized send action:
        //   "full" — Ark sendall — every Vtxo spent, BTC sent to destination
        //   "out"  — Lightning out — pay a BOLT-11 invoice
        var sendMode = model.SendMode;
        // Both mode checks ignore case, so "Full" and "OUT" match.
        bool isSendall = string.Equals(sendMode, "full", StringComparison.OrdinalIgnoreCase);
        bool isOut = string.Equals(sendMode, "out", StringComparison.OrdinalIgnoreCase);
        bool useAtomicAmount = string.Equals(model.SendAmountMode, "atomic", StringComparison.OrdinalIgnoreCase);
        // Atoms above int.MaxValue are clamped to 2147483647 before the cast, and zero or negative
        // Atoms give 0.
        var atomicAmount = model.Atoms > 0 ? (ulong)Math.Min(model.Atoms, int.MaxValue) : 0UL;
        // The sat amount is forced to 0 for sendall, for atomic amount mode, or when no amount was
        // posted; for example mode "full" with AmountSat 1000 sends amount 0.
        var amount = (!isSendall && !useAtomicAmount && model.AmountSat.HasValue)
            ? model.AmountSat!.Value
            : 0L;
        IReadOnlyList<string> selectedLabels = model.SelectedLabels ?? new List<string>();

        var input = new BarkSendInput(
            storeId,
            sendMode,
            atomicAmount,
            model.Destination,
            amount,
            selectedLabels);

        var messages = new List<string>();
        try
        {
            // The orchestrator returns display messages; an empty list means it ran without
            // reporting any result.
            messages = await _orchestrator.SendAsync(
                input,
                model.SendSource,
                model.Description,
                model.Comment,
                cancellationToken: HttpContext?.RequestAborted ?? CancellationToken.None);
        }
        catch (Exception ex)
        {
            // Any exception is shown as a danger message on the send form instead of failing the
            // request.
            SetPageState(status: "danger", message: ex.Message);
            return RedirectToAction(nameof(GetSendViewModel));
        }

        // Messages are joined with " | "; with none, the summary reads "Transfer initiated" and
        // the status is warning.
        var summary = messages.Count > 0 ? string.Join(" | ", messages) : "Transfer initiated";
        SetPageState(status: messages.Count > 0 ? "success" : "warning", message: summary);

        if (messages.Count > 0)
        {
            // Sendall has no single amount to show, so it returns to the dashboard instead of the
            // success page.
            if (isSendall)
            {
                return RedirectToAction(nameof(Dashboard), new { storeId });
            }

            // Use the model's amount in atoms for the success page; the orchestrator's
            // message strings are display-only.
            var sentAtoms = isOut
                ? (long)(model.Atoms > 0 ? model.Atoms : amount)
                : amount;
            return RedirectToAction(nameof(SendSuccess), new { amount = sentAtoms, message = summary });
        }

        // A run with no messages returns the user to the form that matches the send mode.
        return isOut
            ? RedirectToAction(nameof(LightningSendForm), new { storeId })
            : RedirectToAction(nameof(GetSendViewModel));
    }

    /// <summary>
    /// Send page tabs: Ark, Lightning Out, On-chain.
    /// get-invoice is a separate page. Lightning In uses a modal (not a tab).
    /// </summary>
    public static readonly string[] SendTabs = ["ark", "lightning-out", "lightning", "offboard"];

    /// <summary>
    /// Renders the tabbed send page, normalising the tab name and mapping it to a send source.
    /// </summary>
    [HttpGet("send-v2")]
    public async Task<IActionResult> SendV2(string storeId, string tab = "ark", string? invoice = null)
    {
        const string operationName = "Bark.SendV2";

        var sw = new Stopwatch();
        sw.Start();
        string? err = null;

        try
        {
            // Normalize legacy "receive" tab to "ark" (Invoice is now a separate page)
            if (tab == "receive")
                tab = "ark";

            // The check is case-sensitive, so "Ark" or any unknown tab falls back to "ark".
            if (!SendTabs.Contains(tab))
                tab = "ark";

            await using var apis = await _apiFactory.GetApisAsync(storeId);

            var ct = HttpContext?.RequestAborted ?? CancellationToken.None;
            var balanceTask = apis.Wallet.BalanceAsync(ct);
            var onchainTask = FetchOnchainAvailableBalanceAsync(apis, storeId, ct);
            var labelsTask = _dataService.GetDistinctSendLabelsAsync(storeId);
            var rateTask = _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, ct);

            await Task.WhenAll(balanceTask, onchainTask, labelsTask, rateTask);

            var balance = await balanceTask;
            var onchainAvailable = await onchainTask;
            var availableLabels = await labelsTask;
            var fiatRate = await rateTask;

            // The "lightning" tab maps to the "lightning-out" source, while ActiveSendTab keeps
            // "lightning" for the view.
            var model = new BarkSendViewModel
            {
                StoreId = storeId,
                Destination = invoice,
                AvailableBalance = balance.Ok()?.SpendableSat ?? 0,
                OnchainAvailableBalance = onchainAvailable,
                SendSource = tab switch
                {
                    "ark" => "ark",
                    "lightning-out" => "lightning-out",
                    "lightning" => "lightning-out",
                    "offboard" => "offboard",
                    _ => "ark"
                },
                AvailableLabels = availableLabels,
                FiatRate = fiatRate.FiatRate,
                FiatCurrency = fiatRate.FiatCurrency
            };

            ViewData["ActiveSendTab"] = tab;
            ViewData["SendPrefilledInvoice"] = invoice;

            return View(model);
        }
        catch (Exception ex)
        {
            // Only the error text is captured, so this action's log is either error or success,
            // with no slow classification.
            err = ex.ToString();
            throw;
        }
        finally
        {
            sw.Stop();
            var info = err != null
                ? _log.LogError(operationName, sw.Elapsed.TotalMilliseconds, err)
                : _log.LogSuccess(operationName, sw.Elapsed.TotalMilliseconds);
            _diag.Record(info);
        }
    }

    // ------------------------------------------------------------------
    //  Lightning In modal data
    // ------------------------------------------------------------------

    [HttpGet("lightning/modal")]
    public async Task<IActionResult> LightningModal(string storeId)
    {
        // Same data as the receive page's first phase, returned as a modal partial without the
        // label-average fetch or the timing log.
        await using var apis = await _apiFactory.GetApisAsync(storeId);
        var response = await apis.AppApi.LightningReceivesAsync(pending: true);
        var settings = await _dataService.GetStoreSettingsAsync(storeId);

        var vm = new BarkReceiveViewModel
        {
            StoreId = storeId,
            Invoices = response.Ok()!,
            LightningReceivePeriodDays = settings.LightningReceivePeriodDays
        };

        return PartialView("_LightningInModal", vm);
    }

    /// <summary>
    /// Side-effect endpoint fired by <c>lightningSubmit</c> in Bark.js
    /// after the user pays. Reads the current Vtxos and balance and queues
    /// a balance snapshot so the savings-curve data stays current.
    /// Empty 200; no body the page reads. Best-effort — failures are
    /// logged but never bubble to the user.
    /// </summary>
    [HttpPost("lightning/snapshot")]
    public async Task<IActionResult> LightningSnapshot(string storeId)
    {
        // Every failure is caught and logged as a warning, so the caller always gets an empty 200
        // response.
        try
        {
            await using var apis = await _apiFactory.GetApisAsync(storeId);
            var vtxos = await apis.Wallet.VtxosAsync();
            var balanceResp = await apis.Wallet.BalanceAsync();
            var vtxoList = vtxos.Ok()?.Vtxos ?? new List<WalletVtxoInfo>();
            // The lightning id resolver runs over the list before it is queued with the spendable
            // balance.
            BarkLightningReceiveResolver.ResolveLightningIds(vtxoList);
            // A failed balance call queues 0 as the spendable amount.
            var spendableSat = balanceResp.Ok()?.SpendableSat ?? 0;
            _balancePusher.QueueSnapshot(storeId, vtxoList, spendableSat);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "/lightning/snapshot failed for {StoreId}", storeId);
        }
        return new EmptyResult();
    }

    /// <summary>
    /// Called from the lightning page's cancel action. Cancels the receive,
    /// queues a balance refresh and returns the refreshed Pending Border
    /// panel partial so the page can replace it in place.
    /// </summary>
    [ValidateAntiForgeryToken]
    [HttpPost("lightning/cancel-receive/{paymentId}")]
    public async Task<IActionResult> LightningCancelReceive(string storeId, string paymentId)
    {
        // Cancels the receive, queues an immediate balance refresh, and returns the rebuilt
        // pending panel for in-place replacement.
        await using var apis = await _apiFactory.GetApisAsync(storeId);
        await apis.AppApi.CancelLightningReceiveAsync(paymentId);

        // Refresh the balance timeline so the Current Balance card + Pending
        // Border panel re-render reflects the cancellation.
        _balancePusher.QueueNow(storeId);

        // The pending invoices are awaited, while the period days are read by blocking on the
        // settings task's Result.
        return PartialView("Views/UIBark/_PendingBorderPanel", new ReceivePendingBorderViewModel
        {
            StoreId = storeId,
            LightningPayments = (await _dataService.GetPendingLightningInvoicesAsync(storeId)).Select(ReceivePendingBorderViewModel.FromDomain).ToList(),
            LightningPeriodDays = _dataService.GetStoreSettingsAsync(storeId).Result.LightningReceivePeriodDays
        });
    }
}
