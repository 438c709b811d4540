/*
 * Runs a store's Bark wallet API calls that offboard VTXOs to an on-chain address or send a plain
 * on-chain amount, and turns every reply or exception into a BarkOffboardOutcome. Each call opens
 * a per-store API set from the factory, writes one structured log line with the elapsed time, and
 * on success records the returned txid as an internal transaction through the optional data
 * service. After the argument check, errors come back as outcomes instead of exceptions, except
 * cancellation requested through the caller's token. RunAsync wraps the offboard path and then
 * sends a store notification, but only when the result is final.
 */
using System.Diagnostics;
using BTCPayServer.Plugins.Bark.Notifications;
using BTCPayServer.Services.Notifications;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Api;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Parked means the server's error text says the operation is still pending. Uncertain means a
/// transport failure or cancellation, where it is unknown whether anything was broadcast.
/// StatusCode is null when an exception ended the call.
/// </summary>
public sealed record BarkOffboardOutcome(
    bool Ok,
    bool Parked,
    string? Txid,
    int? MovementId,
    string? Error,
    int? StatusCode,
    bool Uncertain = false);

/// <summary>
/// Runs the store-level Bark <c>offboard</c> and on-chain send paths and
/// emits a store notification + structured, sensitive-case-free logs.
/// </summary>
public sealed class BarkOffboardOrchestrator
{
    private readonly IElnevanApiFactory _apiFactory;
    private readonly ILogger<BarkOffboardOrchestrator> _logger;
    private readonly NotificationSender? _notificationSender;
    private readonly IBarkDataService? _dataService;

    /// <summary>
    /// The two event names fill the EventName field of each log line, and OffboardSource is the
    /// internal source that RunAsync records.
    /// </summary>
    internal const string OffboardEvent = "bark.vtxo_offboard_job";
    internal const string SendOnchainEvent = "bark.send_onchain_job";
    internal const string OffboardSource = "offboard";
    internal const string BarkWalletDestination = "Bark on-chain wallet";

    public BarkOffboardOrchestrator(
        IElnevanApiFactory apiFactory,
        ILogger<BarkOffboardOrchestrator> logger,
        NotificationSender? notificationSender = null,
        IBarkDataService? dataService = null)
    {
        _apiFactory = apiFactory;
        _logger = logger;
        _notificationSender = notificationSender;
        _dataService = dataService;
    }

    public async Task RunAsync(string storeId, IReadOnlyList<string> vtxoIds, string address, CancellationToken cancellationToken)
    {
        var outcome = await OffboardAsync(storeId, vtxoIds, address, OffboardSource, cancellationToken);
        // Parked and uncertain results have no final answer yet, so no success or failure
        // notification is sent for them.
        if (outcome.Parked || outcome.Uncertain)
            return;
        await SendNotificationAsync(storeId, success: outcome.Ok, destination: DescribeDestination(address));
    }

    /// <summary>
    /// Offboards a set of VTXOs to an on-chain <paramref name="address"/>.
    /// <paramref name="internalSource"/> is recorded for the resulting tx as an internal tx.
    /// </summary>
    public async Task<BarkOffboardOutcome> OffboardAsync(
        string storeId,
        IReadOnlyList<string> vtxoIds,
        string address,
        string internalSource,
        CancellationToken cancellationToken,
        TimeSpan? httpTimeout = null)
    {
        // This is thrown before the try block, so callers get the exception instead of an outcome.
        if (vtxoIds is null || vtxoIds.Count == 0)
            throw new ArgumentException("At least one VTXO id is required", nameof(vtxoIds));

        var sw = Stopwatch.StartNew();
        try
        {
            // A null timeout becomes infinite, which leaves only the cancellation token to bound
            // the call. The API set is disposed when the method returns.
            await using var apis = await _apiFactory.GetApisAsync(storeId, httpTimeout ?? Timeout.InfiniteTimeSpan);
            // When address is null, the option's default is passed instead of a wrapped null. The
            // success log reports this choice as explicit_address.
            using var response = await apis.Wallet.OffboardVtxosAsync(new OffboardVtxosRequest(vtxoIds.ToList(), address is null ? default : new Second.Elnevan.Client.Option<string>(address)), cancellationToken);
            if (!response.IsOk)
            {
                // The error text comes from the bad-request body's Message or from the raw body of
                // a 500 response. Any other status gives null, so the log falls back to a generic
                // phrase.
                var raw = response.IsBadRequest
                    ? response.BadRequest()?.Message
                    : response.IsInternalServerError
                        ? response.RawContent
                        : null;
                // The outcome keeps this one-line text, capped at 300 characters, while the log
                // receives a redacted copy.
                var error = string.IsNullOrWhiteSpace(raw) ? null : BarkLogSanitizer.OneLine(raw, maxLength: 300);
                _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} status={Status} error={Error}",
                    OffboardEvent, storeId, "api_error", sw.ElapsedMilliseconds, (int)response.StatusCode, error is null ? "offboard request failed" : BarkLogSanitizer.RedactLogMessage(error));
                // Parked is decided from the untrimmed text. For example, a 400 whose message
                // contains "remains pending" yields Ok false with Parked true.
                return new BarkOffboardOutcome(Ok: false, Parked: IsParked(raw), Txid: null, MovementId: null, Error: error, StatusCode: (int)response.StatusCode);
            }

            var result = response.Ok();
            var txid = result?.OffboardTxid;
            // The txid is recorded before the success log. A null or blank txid skips recording
            // but still counts as success.
            await RecordInternalAsync(storeId, txid, internalSource, cancellationToken);
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} vtxo_count={VtxoCount} explicit_address={ExplicitAddress} movement_id={MovementId}",
                OffboardEvent, storeId, "success", sw.ElapsedMilliseconds, vtxoIds.Count, address is not null, result?.MovementId);
            return new BarkOffboardOutcome(Ok: true, Parked: false, Txid: txid, MovementId: result?.MovementId, Error: null, StatusCode: 200);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            // The filter lets cancellation requested by the caller propagate. An
            // OperationCanceledException that arrives without the token being cancelled, such as
            // an HTTP timeout, ends up here and is marked uncertain.
            return Thrown(ex, OffboardEvent, storeId, sw);
        }
    }

    /// <summary>Sends a plain on-chain <paramref name="amountSat"/> to <paramref name="address"/> from the Bark on-chain wallet.</summary>
    public async Task<BarkOffboardOutcome> SendOnchainAsync(
        string storeId,
        long amountSat,
        string address,
        string internalSource,
        CancellationToken cancellationToken,
        TimeSpan? httpTimeout = null)
    {
        var sw = Stopwatch.StartNew();
        try
        {
            await using var apis = await _apiFactory.GetApisAsync(storeId, httpTimeout ?? Timeout.InfiniteTimeSpan);
            using var response = await apis.Wallet.SendOnchainAsync(new SendOnchainRequest(amountSat, address), cancellationToken);
            if (!response.TryOk(out var result))
            {
                // Only the 500 body's Message is tried first. Every other non-OK reply, including
                // bad requests, uses the raw content.
                var message = (response.TryInternalServerError(out var ie) ? ie.Message : null) ?? response.RawContent;
                var error = string.IsNullOrWhiteSpace(message) ? null : BarkLogSanitizer.OneLine(message, maxLength: 300);
                _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} status={Status} error={Error}",
                    SendOnchainEvent, storeId, "api_error", sw.ElapsedMilliseconds, (int)response.StatusCode, error is null ? "send-onchain request failed" : BarkLogSanitizer.RedactLogMessage(error));
                return new BarkOffboardOutcome(Ok: false, Parked: IsParked(message), Txid: null, MovementId: null, Error: error, StatusCode: (int)response.StatusCode);
            }

            // TryOk returned true here, so result is set.
            await RecordInternalAsync(storeId, result!.OffboardTxid, internalSource, cancellationToken);
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} amount_sat={AmountSat} movement_id={MovementId}",
                SendOnchainEvent, storeId, "success", sw.ElapsedMilliseconds, amountSat, result.MovementId);
            return new BarkOffboardOutcome(Ok: true, Parked: false, Txid: result.OffboardTxid, MovementId: result.MovementId, Error: null, StatusCode: 200);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            return Thrown(ex, SendOnchainEvent, storeId, sw);
        }
    }

    private async Task RecordInternalAsync(string storeId, string? txid, string internalSource, CancellationToken cancellationToken)
    {
        // Recording is skipped when there is no txid or no data service was injected.
        if (string.IsNullOrWhiteSpace(txid) || _dataService is null)
            return;
        try
        {
            await _dataService.RecordInternalTransactionAsync(storeId, txid!, internalSource, cancellationToken);
        }
        catch (OperationCanceledException)
        {
            // Rethrowing lets cancellation reach the caller's exception filter, so it is not
            // logged as a warning.
            throw;
        }
        catch (Exception ex)
        {
            // Already broadcast — don't fail the user's request just because the internal-tx record didn't persist.
            _logger.LogWarning(ex, "Failed to record internal offboard transaction for store {StoreId}", storeId);
        }
    }

    private BarkOffboardOutcome Thrown(Exception ex, string eventName, string storeId, Stopwatch sw)
    {
        _logger.LogError(ex, "[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs}",
            eventName, storeId, "exception", sw.ElapsedMilliseconds);
        // Cancellation, HTTP and I/O exceptions may have happened after the request reached the
        // server, so they are marked uncertain. Any other exception is a plain failure.
        var uncertain = ex is OperationCanceledException or HttpRequestException or IOException;
        // Only the exception's type name is exposed as the error, never its message.
        return new BarkOffboardOutcome(Ok: false, Parked: false, Txid: null, MovementId: null,
            Error: ex.GetType().Name, StatusCode: null, Uncertain: uncertain);
    }

    /// <summary>
    /// This is a case-insensitive substring match on either phrase, and a null error is never
    /// parked.
    /// </summary>
    internal static bool IsParked(string? error)
        => error is not null &&
           (error.Contains("remains pending", StringComparison.OrdinalIgnoreCase) ||
            error.Contains("could not complete yet", StringComparison.OrdinalIgnoreCase));

    /// <summary>Notification for an offboard whose outcome is not yet known.</summary>
    public Task SendPendingNotificationAsync(string storeId, string? address)
        => SendNotificationAsync(storeId, success: null, destination: DescribeDestination(address));

    internal static string DescribeDestination(string? address)
    {
        // A null address means the wallet's own on-chain address was used.
        if (address is null)
            return BarkWalletDestination;
        // Shown truncated — full on-chain addresses are long.
        return address.Length <= 16 ? address : $"{address[..8]}\u2026{address[^6..]}";
    }

    private async Task SendNotificationAsync(string storeId, bool? success, string? destination)
    {
        // A null success value marks the notification as pending.
        if (_notificationSender is null)
            return;
        await _notificationSender.SendNotification(
            new StoreScope(storeId),
            new BarkOffboardNotification { StoreId = storeId, OffboardSuccess = success, Destination = destination });
    }
}
