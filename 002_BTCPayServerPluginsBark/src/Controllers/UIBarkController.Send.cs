/*
 * Sends funds from a store's Bark wallet after a form post. The destination is validated and
 * normalized first, and any validation error re-renders the form. Otherwise exactly one of three
 * routes runs: a direct on-chain send, an offboard of Ark funds to an on-chain address, or the
 * default Ark/Lightning send. The attempt is then recorded, settings managers are notified unless
 * the payment is still pending, and the browser is redirected back to the Send page with a status
 * message. The elnevan API bundle is disposed in an inner finally, and an outer finally logs the
 * outcome and duration on every path, including rethrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Extensions;
using BTCPayServer.Abstractions.Models;
using BTCPayServer.Client;
using BTCPayServer.Client.Models;
using BTCPayServer.Plugins.Bark.Notifications;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using BTCPayServer.Plugins.Bark.ViewModels;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Controllers
{
    public partial class UIBarkController : Controller
    {
        [HttpPost("send")]
        public async Task<IActionResult> Send(
            string storeId,
            [FromForm] BarkSendViewModel model,
            [FromServices] IBarkNotificationSender notificationSender)
        {
            // The outcome starts as "validation_error" because the invalid-form return further
            // down never changes it, so that path is logged under this value.
            var sendStopwatch = Stopwatch.StartNew();
            var outcome = "validation_error";
            Exception error = null;
            try
            {
                // A non-null result means the store is not ready for sending, and that result is
                // returned to the caller unchanged.
                var setupGate = await RequireSetupAsync(storeId, false);
                if (setupGate != null)
                {
                    outcome = "not_setup";
                    return setupGate;
                }
                var destination = model.Destination?.Trim();
                var settings = await _dataService.GetStoreSettingsAsync(storeId);

                // Validate + normalize destination.
                var resolved = BarkSendDestinationResolver.Resolve(
                    destination,
                    model.AmountSat,
                    model.SendSource,
                    settings?.Network);
                // The resolved values are written back into the model even when they are invalid,
                // so a re-rendered form shows the normalized destination, amount and source.
                model.Destination = resolved.OriginalDestination;
                model.AmountSat = resolved.AmountSat;
                model.SendSource = resolved.Source;

                if (!resolved.IsValid)
                {
                    // Only "AmountSat" and "SendSource" keep their own key; any other field name,
                    // including null, attaches the error to Destination.
                    var validationField = resolved.ValidationField switch
                    {
                        "AmountSat" => "AmountSat",
                        "SendSource" => "SendSource",
                        _ => "Destination"
                    };
                    ModelState.AddModelError(validationField, resolved.ValidationError);
                }

                // Offboarding Ark funds to an on-chain address needs a normalized address.
                string normalizedOnchain = null;
                // Only a valid on-chain destination paid from the "ark" source is normalized here,
                // and a non-null normalizedOnchain later selects the offboard route.
                if (resolved is { IsValid: true, Kind: BarkSendDestinationKind.Onchain, Source: "ark" })
                {
                    // Normalization uses the store's configured network; a failure adds a
                    // Destination error instead of throwing.
                    if (!BarkOnchainAddressParser.TryNormalize(resolved.Destination, settings?.Network, out normalizedOnchain, out var addressError))
                    {
                        ModelState.AddModelError(nameof(model.Destination), addressError);
                    }
                }

                // This check covers both resolver errors and on-chain address errors.
                if (!ModelState.IsValid)
                {
                    var invalidModel = await BuildSendViewModelAsync(storeId, model);
                    return View(invalidModel);
                }

                // An empty label selection becomes null, which later code treats as "no labels to
                // save".
                string labelsCsv = model.SelectedLabels.Count > 0
                    ? string.Join(",", model.SelectedLabels)
                    : null;
                // The API bundle is disposed in the finally below, whichever route runs and
                // whether or not it throws.
                var apis = await _apiFactory.GetApisAsync(storeId);
                try
                {
                    var sendAmount = resolved.AmountSat;
                    // The normalized on-chain address takes precedence over the resolver's
                    // destination when one was produced.
                    var sendDestination = normalizedOnchain ?? resolved.Destination;

                    bool ok;
                    int status;
                    string message;
                    bool pendingPayment = false;
                    bool labelsLost = false;
                    string txid = null;
                    Movement ledgerMovement = null;

                    // Routes are tried in order. Source "onchain" with an on-chain kind sends
                    // directly. Otherwise a normalized address means an Ark offboard. Everything
                    // else uses the default send.
                    if (resolved is { Kind: BarkSendDestinationKind.Onchain, Source: "onchain" })
                    {
                        // Direct send from the on-chain wallet.
                        var onchainResponse = await apis.Onchain.OnchainSendAsync(
                            new OnchainSendRequest(sendAmount.GetValueOrDefault(), sendDestination));
                        ok = onchainResponse.IsOk;
                        status = (int)onchainResponse.StatusCode;
                        if (onchainResponse.IsOk)
                        {
                            var sentTxid = onchainResponse.Ok()?.Txid;
                            // An empty txid is turned into null so that labeling and the record's
                            // key treat it as absent.
                            txid = string.IsNullOrEmpty(sentTxid) ? null : sentTxid;
                            message = txid != null
                                ? $"Transaction sent: {txid}"
                                : "Transaction sent successfully.";
                            if (labelsCsv != null)
                            {
                                // Labels count as lost when no txid came back or when labeling the
                                // transaction returns false.
                                labelsLost = txid == null || !await LabelSentTransactionAsync(storeId, txid, labelsCsv);
                            }
                        }
                        else if (onchainResponse.IsBadRequest)
                        {
                            // The bad-request message can be null, in which case the error message
                            // falls back to "Send failed".
                            message = onchainResponse.BadRequest()?.Message;
                        }
                        else if (onchainResponse.IsInternalServerError)
                        {
                            message = onchainResponse.InternalServerError()?.Message ?? "elnevan internal error";
                        }
                        else
                        {
                            message = $"Send failed (status {status})";
                        }
                    }
                    else if (normalizedOnchain != null)
                    {
                        // Offboard Ark funds onto an on-chain address.
                        var offboardResponse = await apis.Wallet.SendOnchainAsync(
                            new SendOnchainRequest(sendAmount.GetValueOrDefault(), normalizedOnchain));
                        ok = offboardResponse.IsOk;
                        status = (int)offboardResponse.StatusCode;
                        // On success the offboard result gives an optional txid and a movement id
                        // used for labeling.
                        if (offboardResponse.TryOk(out var offboardResult))
                        {
                            message = !string.IsNullOrEmpty(offboardResult.OffboardTxid)
                                ? $"Transaction sent: {offboardResult.OffboardTxid}"
                                : "Transaction sent successfully.";
                            if (!string.IsNullOrEmpty(offboardResult.OffboardTxid))
                            {
                                // The internal send is recorded only when an offboard txid was
                                // returned.
                                await RecordInternalSendAsync(storeId, offboardResult.OffboardTxid);
                            }
                            // The returned movement, which can be null, later supplies the
                            // record's MovementId and MovementKey.
                            ledgerMovement = await LabelSentMovementAsync(
                                apis, storeId, offboardResult.MovementId,
                                normalizedOnchain, labelsCsv);
                        }
                        else if (offboardResponse.IsInternalServerError)
                        {
                            message = offboardResponse.InternalServerError()?.Message ?? "elnevan internal error";
                            // Bark keeps retrying such a payment, so show it as pending rather than failed.
                            pendingPayment = message.Contains("remains pending", StringComparison.OrdinalIgnoreCase);
                        }
                        else
                        {
                            message = $"Send failed (status {status})";
                        }
                    }
                    else
                    {
                        // Default: Ark / Lightning send.
                        var sendResponse = await apis.Wallet.SendAsync(new SendRequest(sendDestination)
                        {
                            AmountSat = sendAmount
                        });
                        ok = sendResponse.IsOk;
                        status = (int)sendResponse.StatusCode;
                        if (sendResponse.IsOk)
                        {
                            // A null success message is replaced by "Payment sent successfully."
                            // when TempData is set.
                            message = sendResponse.Ok()?.Message;
                        }
                        else if (sendResponse.IsBadRequest)
                        {
                            message = sendResponse.BadRequest()?.Message;
                        }
                        else if (sendResponse.IsInternalServerError)
                        {
                            message = sendResponse.InternalServerError()?.Message ?? "elnevan internal error";
                        }
                        else
                        {
                            message = $"Send failed (status {status})";
                        }
                    }

                    // Only failed sends reach this warning, and a pending payment also counts as
                    // not ok here.
                    if (!ok)
                    {
                        // Only failures are logged here, and the elnevan message is redacted before
                        // it is written.
                        _logger.LogWarning(
                            "[bark] bark.send.detail store_id={StoreId} source={Source} status={Status} message={Message}",
                            storeId, resolved.Source, status, message == null ? null : BarkLogSanitizer.RedactLogMessage(message));
                    }

                    // Status is "Success" when ok, otherwise "Pending" or "Failed". MovementKey
                    // prefers the ledger movement, then the txid, and is null on the default
                    // route, where neither is set.
                    var record = new BarkSendRecord
                    {
                        StoreId = storeId,
                        Destination = sendDestination,
                        AmountSat = sendAmount,
                        Labels = labelsCsv,
                        CreatedAt = DateTimeOffset.UtcNow,
                        Status = ok ? "Success" : (pendingPayment ? "Pending" : "Failed"),
                        ResponseMessage = message,
                        MovementId = ledgerMovement?.Id,
                        MovementKey = ledgerMovement is not null
                            ? BarkLedger.MovementKey(ledgerMovement)
                            : txid is not null
                                ? BarkLedger.TransactionKey(txid)
                                : null
                    };
                    // A failed save is logged and does not stop the notification or the redirect.
                    try
                    {
                        await _dataService.RecordSendAsync(record);
                    }
                    catch (Exception recordError)
                    {
                        // When the save fails and there is neither a movement nor a txid, the
                        // labels existed only in the record. For example, a default send with
                        // labels "a,b" whose save throws ends with labelsLost true.
                        var ledgerLabelsLost = labelsCsv != null && ledgerMovement == null && txid == null;
                        labelsLost = labelsLost || ledgerLabelsLost;
                        _logger.LogWarning(
                            recordError,
                            "[bark] {EventName} store_id={StoreId}",
                            "bark.send_record_failed", storeId);
                    }

                    // A payment that Bark still retries is neither sent nor failed, so it raises no notification.
                    if (!pendingPayment)
                        await notificationSender.SendToSettingsManagers(storeId, new BarkSendNotification
                        {
                            StoreId = storeId,
                            SendSuccess = ok,
                            AmountSat = sendAmount,
                            NetworkLabel = BarkSendNotification.InferNetworkLabel(sendDestination),
                            DestinationHint = BarkSendNotification.TruncateDestination(sendDestination)
                        });

                    // Always redirect to Send page (no custom Processing/result page)
                    outcome = ok ? "success" : pendingPayment ? "send_pending" : "send_failed";
                    // This note is appended to the success and pending messages, never to the
                    // error message.
                    var labelsNotSaved = labelsLost ? "\nThe labels for this payment could not be saved." : "";
                    if (ok)
                        TempData["SuccessMessage"] = (message ?? "Payment sent successfully.") + labelsNotSaved;
                    else if (pendingPayment)
                        TempData.SetStatusMessageModel(new StatusMessageModel
                        {
                            Severity = StatusMessageModel.StatusSeverity.Warning,
                            Message = "The payment started but is not on-chain yet. Bark retries it automatically, " +
                                "so check the wallet before sending again." + labelsNotSaved
                        });
                    else
                        TempData["ErrorMessage"] = message ?? "Send failed";
                    // Every outcome that reaches here redirects to the Send action for the same
                    // store rather than rendering a result view.
                    return RedirectToAction(nameof(Send), new { storeId });
                }
                finally
                {
                    // Runs on both the redirect and any exception thrown by elnevan calls or the
                    // record save.
                    apis.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown after its type is captured, so the outer finally can
                // log it with outcome "error".
                outcome = "error";
                error = ex;
                throw;
            }
            finally
            {
                sendStopwatch.Stop();
                // SendSource is logged from the model, which holds the resolver's value whenever
                // resolution has run.
                _logger.LogInformation(
                    "[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} source={Source} error_type={ErrorType}",
                    "bark.send", storeId, outcome, sendStopwatch.ElapsedMilliseconds, model.SendSource, error?.GetType().Name);
            }
        }
    }
}
