using System.Diagnostics;
using BTCPayServer.Plugins.Bark.Notifications;
using BTCPayServer.Services.Notifications;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Starts the store-level unilateral exits (the whole wallet or a selection) and emits a store
/// notification + structured, sensitive-case-free logs. BarkExitClaimService claims the exits
/// once they are claimable and reports the completion through this class.
/// </summary>
public sealed class BarkExitOrchestrator
{
    private readonly IElnevanApiFactory _apiFactory;
    private readonly ILogger<BarkExitOrchestrator> _logger;
    private readonly NotificationSender? _notificationSender;

    internal const string FullExitEvent = "bark.emergency_exit_job";
    internal const string VtxoExitEvent = "bark.vtxo_exit_job";

    public BarkExitOrchestrator(
        IElnevanApiFactory apiFactory,
        ILogger<BarkExitOrchestrator> logger,
        NotificationSender? notificationSender = null)
    {
        _apiFactory = apiFactory;
        _logger = logger;
        _notificationSender = notificationSender;
    }

    /// <summary>Starts the exit of every VTXO in the wallet.</summary>
    public Task RunFullExitAsync(string storeId, CancellationToken cancellationToken)
        => RunAsync(storeId, null, cancellationToken);

    /// <summary>Starts the exit of the given VTXOs.</summary>
    public Task StartAsync(string storeId, List<string> vtxoIds, CancellationToken cancellationToken)
        => RunAsync(storeId, vtxoIds, cancellationToken);

    private async Task RunAsync(string storeId, List<string>? vtxoIds, CancellationToken cancellationToken)
    {
        var eventName = vtxoIds is null ? FullExitEvent : VtxoExitEvent;
        var sw = Stopwatch.StartNew();
        var notifyFailure = false;
        try
        {
            // Starting only marks the VTXOs and queues their transactions; it does not wait for
            // the chain, so the call is bounded by the factory's timeout.
            await using var apis = await _apiFactory.GetApisAsync(storeId);
            using Second.Elnevan.Client.IApiResponse response = vtxoIds is null
                ? await apis.Exits.ExitStartAllAsync(cancellationToken)
                : await apis.Exits.ExitStartVtxosAsync(new ExitStartRequest(vtxoIds), cancellationToken);
            if (response.IsSuccessStatusCode)
            {
                _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} vtxo_count={VtxoCount}",
                    eventName, storeId, "success", sw.ElapsedMilliseconds, vtxoIds?.Count);
                // Success is not final: the claim service sends the completion notice.
                return;
            }

            var raw = response.RawContent;
            var error = string.IsNullOrWhiteSpace(raw) ? "exit request failed" : BarkLogSanitizer.RedactLogMessage(BarkLogSanitizer.OneLine(raw, maxLength: 300));
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} status={Status} error={Error}",
                eventName, storeId, "api_error", sw.ElapsedMilliseconds, (int)response.StatusCode, error);
            notifyFailure = true;
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            _logger.LogError(ex, "[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs}",
                eventName, storeId, "exception", sw.ElapsedMilliseconds);
            // Cancellation, transport and IO errors can happen after the request reached the
            // daemon, so the exits may have started: no failure notice is sent for those.
            notifyFailure = ex is not (OperationCanceledException or HttpRequestException or IOException);
        }

        if (notifyFailure)
            await SendNotificationAsync(storeId, success: false);
    }

    /// <summary>Notification for an exit whose outcome is not yet known.</summary>
    public Task SendPendingNotificationAsync(string storeId)
        => SendNotificationAsync(storeId, success: null);

    /// <summary>Notification for exits whose outputs were claimed into the Bark on-chain wallet.</summary>
    internal Task SendCompletedNotificationAsync(string storeId)
        => SendNotificationAsync(storeId, success: true);

    private async Task SendNotificationAsync(string storeId, bool? success)
    {
        // Without a sender, notifying is skipped silently.
        if (_notificationSender is null)
            return;
        await _notificationSender.SendNotification(
            new StoreScope(storeId),
            new BarkExitNotification { StoreId = storeId, ExitSuccess = success });
    }
}
