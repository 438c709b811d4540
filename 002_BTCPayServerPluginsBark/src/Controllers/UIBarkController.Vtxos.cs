/*
 * Serves the VTXO page and receive flow of the Bark plugin. It handles bulk actions on selected
 * VTXOs (refresh, offboard to an on-chain address, emergency exit) and has JSON endpoints for an
 * offboard fee estimate, a destination address and a Lightning invoice with a BIP21 URI. Each
 * action times itself with a Stopwatch and sets an outcome string before each early return. A
 * finally block logs that outcome, so every exit path, exceptions included, produces one log line.
 * Before acting, bulk actions call RejectSelectionAsync, which reloads the wallet's VTXOs and exit
 * statuses and refuses any id that is not currently selectable. Offboard and emergency exit run as
 * background jobs scheduled with zero delay, and the user is told a notification will follow.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BTCPayServer.Abstractions.Constants;
using BTCPayServer.Client;
using BTCPayServer.Data;
using BTCPayServer.Plugins.Bark.PaymentHandlers;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Wallets;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Controllers;

public partial class UIBarkController
{
    /// <summary>
    /// Form post from the VTXO list. Every handled branch redirects back to VTXOs with a TempData
    /// message; exceptions are recorded and rethrown. A command other than "refresh", "offboard" or
    /// "emergency-exit", including null, falls to the default branch.
    /// </summary>
    [HttpPost("vtxos/action")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> VtxoMassAction(string storeId, List<string> selectedItems, string command, string? offboardAddress = null)
    {
        var sw = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;
        // Holds a non-exception cause, such as a selection rejection's error, for the log line; if
        // an exception occurred, its type name is logged instead.
        string? errorType = null;
        // Hyphens become underscores, so "emergency-exit" logs as "bark.vtxo_emergency_exit", and
        // a null command logs as "bark.vtxo_unknown".
        var eventName = "bark.vtxo_" + (command?.Replace("-", "_") ?? "unknown");

        try
        {
            // A non-null result is an already-built response and is returned unchanged, with
            // outcome "not_setup".
            var setupResult = await RequireSetupAsync(storeId, allowStoppedWallet: true);
            if (setupResult != null)
            {
                outcome = "not_setup";
                return setupResult;
            }

            if (CurrentStore is null)
            {
                outcome = "not_found";
                return NotFound();
            }

            // An empty or missing selection is rejected before any API client is created.
            if (selectedItems == null || selectedItems.Count <= 0)
            {
                outcome = "no_selection";
                TempData[TempDataConstant.ErrorMessage] = "No VTXOs selected.";
                return RedirectToAction(nameof(VTXOs), new { storeId });
            }

            // The API clients stay alive until the method returns, so every switch branch can use
            // them.
            using var apis = await _apiFactory.GetApisAsync(storeId);

            switch (command)
            {
                case "refresh":
                    {
                        // Validates the posted ids against the live wallet before asking Bark to
                        // refresh them.
                        var rejection = await RejectSelectionAsync(apis, selectedItems);
                        if (rejection is not null)
                        {
                            outcome = rejection.Outcome;
                            errorType = rejection.ErrorType;
                            TempData[TempDataConstant.ErrorMessage] = rejection.Message;
                            return RedirectToAction(nameof(VTXOs), new { storeId });
                        }

                        // A failed refresh gives only a generic message; the response details are
                        // not shown to the user.
                        var response = await apis.Wallet.RefreshVtxosAsync(new RefreshRequest(selectedItems));
                        if (!response.IsOk)
                        {
                            outcome = "api_error";
                            TempData[TempDataConstant.ErrorMessage] = "Failed to refresh VTXOs.";
                            return RedirectToAction(nameof(VTXOs), new { storeId });
                        }

                        TempData[TempDataConstant.SuccessMessage] = $"{selectedItems.Count} {BarkApiHelper.Pluralize(selectedItems.Count, "VTXO")} queued for refresh in next round.";
                        return RedirectToAction(nameof(VTXOs), new { storeId });
                    }
                case "offboard":
                    {
                        var rejection = await RejectSelectionAsync(apis, selectedItems);
                        if (rejection is not null)
                        {
                            outcome = rejection.Outcome;
                            errorType = rejection.ErrorType;
                            TempData[TempDataConstant.ErrorMessage] = rejection.Message;
                            return RedirectToAction(nameof(VTXOs), new { storeId });
                        }

                        // The offboard orchestrator may be absent. This check comes after
                        // selection validation, so an invalid selection is reported first.
                        if (_offboardOrchestrator == null)
                        {
                            outcome = "unavailable";
                            TempData[TempDataConstant.ErrorMessage] = "Offboard is not available.";
                            return RedirectToAction(nameof(VTXOs), new { storeId });
                        }

                        var offboardSettings = await _dataService.GetStoreSettingsAsync(storeId);
                        // The store's network, or null when there are no settings, decides which
                        // addresses are valid. On failure, the parser's message is shown as is.
                        if (!BarkOnchainAddressParser.TryNormalize(
                                offboardAddress,
                                offboardSettings?.Network,
                                out var address,
                                out var addressError))
                        {
                            outcome = "invalid_address";
                            TempData[TempDataConstant.ErrorMessage] = addressError;
                            return RedirectToAction(nameof(VTXOs), new { storeId });
                        }

                        // Copying the field and the list into locals means the scheduled lambda
                        // refers only to these locals, not to the controller instance.
                        var orchestrator = _offboardOrchestrator;
                        var vtxoIds = selectedItems.ToList();
                        // With zero delay the job is queued to run at once. It takes its
                        // cancellation token from the job client, not from RequestAborted, so it
                        // is not tied to this request.
                        _backgroundJobClient.Schedule(
                            cancellationToken => orchestrator.RunAsync(
                                storeId,
                                vtxoIds,
                                address,
                                cancellationToken),
                            TimeSpan.Zero);
                        // Runs after scheduling. If this call throws, the job has already been
                        // queued, and the catch block logs the outcome as "error".
                        await orchestrator.SendPendingNotificationAsync(storeId, address);

                        TempData[TempDataConstant.SuccessMessage] = $"Offboard started for {selectedItems.Count} {BarkApiHelper.Pluralize(selectedItems.Count, "VTXO")} to {BarkOffboardOrchestrator.DescribeDestination(address)}. You'll receive a notification when it completes.";
                        return RedirectToAction(nameof(VTXOs), new { storeId });
                    }
                case "emergency-exit":
                    {
                        var rejection = await RejectSelectionAsync(apis, selectedItems);
                        if (rejection is not null)
                        {
                            outcome = rejection.Outcome;
                            errorType = rejection.ErrorType;
                            TempData[TempDataConstant.ErrorMessage] = rejection.Message;
                            return RedirectToAction(nameof(VTXOs), new { storeId });
                        }

                        if (_exitOrchestrator == null)
                        {
                            outcome = "unavailable";
                            TempData[TempDataConstant.ErrorMessage] = "Emergency exit is not available.";
                            return RedirectToAction(nameof(VTXOs), new { storeId });
                        }

                        var orchestrator = _exitOrchestrator;
                        var vtxoIds = selectedItems.ToList();
                        // Ordinal set used to keep only the selected VTXOs from the full wallet
                        // list.
                        var selectedVtxoIds = selectedItems.ToHashSet(StringComparer.Ordinal);
                        // If this call fails, an empty list is used instead of aborting, and the
                        // summary is still computed with the selected ids.
                        var vtxosResult = await apis.Wallet.VtxosAsync(cancellationToken: RequestAborted);
                        var allVtxos = vtxosResult.IsOk
                            ? (vtxosResult.Ok() ?? new List<WalletVtxoInfo>()).Where(v => selectedVtxoIds.Contains(v.Id)).ToList()
                            : [];
                        // Of the summary, only HasSufficientOnchainBalance and RequiredOnchainSat
                        // are used here, as a fee pre-check before any exit is scheduled.
                        var exitStatus = await _exitStatusService.GetSummaryAsync(
                            apis,
                            null,
                            allVtxos,
                            true,
                            vtxoIds,
                            cancellationToken: RequestAborted);
                        if (!exitStatus.HasSufficientOnchainBalance)
                        {
                            outcome = "insufficient_onchain_balance";
                            // N0 adds group separators and no decimals, e.g. 25000 shows as
                            // "25,000" under an en-US culture.
                            TempData[TempDataConstant.ErrorMessage] = $"Emergency exit requires at least {exitStatus.RequiredOnchainSat:N0} sats in the on-chain wallet for fees.";
                            return RedirectToAction(nameof(VTXOs), new { storeId });
                        }

                        _backgroundJobClient.Schedule(
                            cancellationToken => orchestrator.StartAsync(
                                storeId,
                                vtxoIds,
                                cancellationToken),
                            TimeSpan.Zero);
                        // Unlike the offboard notification, this one takes only the store id.
                        await orchestrator.SendPendingNotificationAsync(storeId);

                        TempData[TempDataConstant.SuccessMessage] = $"Emergency exit started for {selectedItems.Count} {BarkApiHelper.Pluralize(selectedItems.Count, "VTXO")}. You'll receive a notification when it completes.";
                        return RedirectToAction(nameof(VTXOs), new { storeId });
                    }
                // Also reached for a null command, after setup and selection checks have passed.
                default:
                    outcome = "unknown_command";
                    TempData[TempDataConstant.ErrorMessage] = "Unknown action.";
                    return RedirectToAction(nameof(VTXOs), new { storeId });
            }
        }
        catch (Exception ex)
        {
            // Sets outcome and fault for the finally block; a bare throw keeps the original stack
            // trace.
            outcome = "error";
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            // VtxoCount uses a null-conditional because selectedItems can be null when the action
            // exits early.
            _logger.LogInformation(
                "[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} vtxo_count={VtxoCount} error_type={ErrorType}",
                eventName, storeId, outcome, sw.ElapsedMilliseconds, selectedItems?.Count ?? 0, fault?.GetType().Name ?? errorType);
        }
    }

    /// <summary>
    /// Fee estimate endpoint. Failures return 400 with an error field; success returns feeSat,
    /// netAmountSat and grossAmountSat.
    /// </summary>
    [HttpGet("vtxos/offboard-fee")]
    public async Task<IActionResult> OffboardFee(string storeId, string? address, [FromQuery] List<string> vtxoIds)
    {
        var sw = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;

        try
        {
            var setupResult = await RequireSetupAsync(storeId, allowStoppedWallet: true);
            // The setup response itself is discarded and replaced by a JSON 400 suited to this
            // endpoint.
            if (setupResult != null) { outcome = "not_setup"; return BadRequest(new { error = "Bark is not set up for this store." }); }

            if (vtxoIds == null || vtxoIds.Count <= 0)
            {
                outcome = "no_selection";
                return BadRequest(new { error = "No VTXOs selected." });
            }

            var storeSettings = await _dataService.GetStoreSettingsAsync(storeId);
            // A null normalized address is rejected even if the parser reports success; with no
            // parser message, a generic "required" error is used.
            if (!BarkOnchainAddressParser.TryNormalize(address, storeSettings?.Network, out var normalized, out var error) || normalized == null)
            {
                outcome = "invalid_address";
                return BadRequest(new { error = error ?? "Destination address is required." });
            }

            using var apis = await _apiFactory.GetApisAsync(storeId);
            // Sends the normalized address and the raw ids; RequestAborted cancels the call if the
            // client disconnects.
            var estimateResult = await apis.Fees.OffboardFeeAsync(new OffboardFeeEstimateRequest(normalized, vtxoIds), RequestAborted);

            // A successful response with a null body also counts as a failure.
            if (!estimateResult.IsOk || estimateResult.Ok() is not { } fee)
            {
                outcome = "api_error";
                // Only a 400 from the Bark API has its message passed on; any other failure gets
                // the generic text.
                var apiError = estimateResult.IsBadRequest ? estimateResult.BadRequest()?.Message : null;
                return BadRequest(new { error = apiError ?? "Could not estimate the fee." });
            }

            return Ok(new { feeSat = fee.FeeSat, netAmountSat = fee.NetAmountSat, grossAmountSat = fee.GrossAmountSat });
        }
        catch (Exception ex)
        {
            outcome = "error";
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            // Logged at Debug level, unlike the other actions here, which log at Information.
            _logger.LogDebug("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} vtxo_count={VtxoCount} error_type={ErrorType}",
                "bark.vtxo_offboard_fee", storeId, outcome, sw.ElapsedMilliseconds, vtxoIds?.Count ?? 0, fault?.GetType().Name);
        }
    }

    /// <summary>
    /// Supplies an offboard destination from source "bark" (Bark's own on-chain wallet) or "btcpay"
    /// (the store's BTCPay Bitcoin wallet), returned as JSON with a readable label.
    /// </summary>
    [HttpPost("vtxos/offboard-address")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> OffboardAddress(string storeId, string? source)
    {
        var sw = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;

        try
        {
            var setupResult = await RequireSetupAsync(storeId, allowStoppedWallet: true);
            if (setupResult != null) { outcome = "not_setup"; return BadRequest(new { error = "Bark is not set up for this store." }); }

            var settings = await _dataService.GetStoreSettingsAsync(storeId);
            string address;
            string label;

            switch (source)
            {
                case "bark":
                    label = "Bark on-chain wallet";
                    // This API scope is released at the end of the block, before the final
                    // normalization.
                    using (var apis = await _apiFactory.GetApisAsync(storeId))
                    {
                        var addressResult = await apis.Onchain.OnchainAddressAsync(cancellationToken: RequestAborted);
                        // A failed call, a null body or a null address all become an empty string,
                        // which the next check rejects.
                        address = (addressResult.IsOk ? addressResult.Ok()?.VarAddress : null) ?? string.Empty;
                        if (string.IsNullOrWhiteSpace(address))
                        {
                            outcome = "api_error";
                            return BadRequest(new { error = $"Could not get an address from the {label}." });
                        }
                    }
                    break;
                case "btcpay":
                    label = "BTCPay Server wallet";
                    if (!TryGetBtcpayOnchainWallet(out var wallet, out var derivation))
                    {
                        outcome = "no_btcpay_wallet";
                        return BadRequest(new { error = "This store has no BTCPay Server Bitcoin wallet." });
                    }

                    // The network is checked before an address is reserved, so a wallet on the
                    // wrong network never has an address reserved.
                    if (!BarkNetworks.GetCandidateNetworks(settings?.Network).Contains(wallet.Network.NBitcoinNetwork))
                    {
                        outcome = "network_mismatch";
                        return BadRequest(new { error = $"The {label} is on {wallet.Network.NBitcoinNetwork.Name}, which is not the Bark network." });
                    }

                    var reservation = await wallet.ReserveAddressAsync(storeId, derivation.AccountDerivation, "bark-offboard");
                    // Uses the reservation's Address when present; otherwise derives one from its
                    // ScriptPubKey on the wallet's own network.
                    address = (reservation.Address?.ToString()) ?? reservation.ScriptPubKey?.GetDestinationAddress(wallet.Network.NBitcoinNetwork)?.ToString() ?? string.Empty;
                    if (string.IsNullOrWhiteSpace(address))
                    {
                        outcome = "reserve_failed";
                        return BadRequest(new { error = $"Could not get an address from the {label}." });
                    }
                    break;
                default:
                    outcome = "unknown_source";
                    return BadRequest(new { error = "Unknown address source." });
            }

            // Both sources go through the same check. The parser's error text is dropped, and any
            // failure is reported as a network mismatch.
            if (!BarkOnchainAddressParser.TryNormalize(address, settings?.Network, out var normalized, out _) || normalized == null)
            {
                outcome = "network_mismatch";
                return BadRequest(new { error = $"The {label} address is not valid on the Bark network." });
            }

            return Ok(new { address = normalized, source = label });
        }
        catch (Exception ex)
        {
            outcome = "error";
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} source={Source} error_type={ErrorType}",
                "bark.vtxo_offboard_address", storeId, outcome, sw.ElapsedMilliseconds, source, fault?.GetType().Name);
        }
    }

    /// <summary>
    /// Returns true only when the wallet provider, the current store, a BTC wallet and a derivation
    /// with an AccountDerivation all exist. NotNullWhen lets callers use both outputs without null
    /// checks after true. After false, wallet may still be set when only the derivation is missing.
    /// </summary>
    private bool TryGetBtcpayOnchainWallet([NotNullWhen(true)] out BTCPayWallet? wallet, [NotNullWhen(true)] out DerivationSchemeSettings? derivation)
    {
        wallet = null;
        derivation = null;

        if (_walletProvider is null || CurrentStore is not { } store)
            return false;

        wallet = _walletProvider.GetWallet("BTC");
        if (wallet is null)
            return false;

        derivation = store.GetDerivationSchemeSettings(_handlers, "BTC");
        return derivation?.AccountDerivation is not null;
    }

    /// <summary>
    /// Outcome goes to the log, Message to TempData, and ErrorType to the log's error_type field.
    /// </summary>
    private sealed record SelectionRejection(string Outcome, string Message, string? ErrorType = null);

    /// <summary>Verifies every selected id is a real, currently spendable VTXO, so a crafted POST cannot make the action treat fabricated ids as selected VTXOs.</summary>
    private async Task<(SelectionCheck Check, string? Error)> CheckSelectionAsync(ElnevanApis apis, IReadOnlyCollection<string> selectedItems)
    {
        // If the list request fails, the result is Unavailable with the HTTP status in the error
        // text, e.g. "vtxos HTTP 503".
        var result = await apis.Wallet.VtxosAsync(new Option<bool>(true));
        if (!result.IsOk)
            return (SelectionCheck.Unavailable, $"vtxos HTTP {(int)result.StatusCode}");

        // A null body is treated as an empty list, so any non-empty selection then comes out
        // Invalid.
        var allVtxos = result.Ok() ?? [];
        // When exit statuses cannot be read, the selection is reported as unverifiable rather than
        // approved.
        var exitStatus = await _exitStatusService.GetSummaryAsync(apis, null, allVtxos, false);
        if (!exitStatus.HasExitStatuses)
            return (SelectionCheck.Unavailable, exitStatus.ExitStatusError);

        // VTXOs with an active exit are excluded even if BarkApiHelper considers them spendable.
        var activeExitIds = exitStatus.ExitRows.Where(row => row.IsActive).Select(row => row.VtxoId).ToHashSet(StringComparer.Ordinal);
        var selectableIds = allVtxos
            .Where(vtxo => !activeExitIds.Contains(vtxo.Id) && BarkApiHelper.IsSpendable(vtxo))
            .Select(vtxo => vtxo.Id)
            .ToHashSet(StringComparer.Ordinal);

        // Example: selected {a, b} against selectable {a, c}; b is missing, so the result is
        // Invalid. Duplicate ids do no harm. An empty selection would be Valid, but callers reject
        // it earlier.
        return (selectedItems.Any(id => !selectableIds.Contains(id)) ? SelectionCheck.Invalid : SelectionCheck.Valid, null);
    }

    /// <summary>
    /// Returns null when the action may go ahead. Otherwise it returns a rejection whose message
    /// tells the user either that the check could not run or that the selection was invalid.
    /// </summary>
    private async Task<SelectionRejection?> RejectSelectionAsync(ElnevanApis apis, IReadOnlyCollection<string> selectedItems)
    {
        var (check, error) = await CheckSelectionAsync(apis, selectedItems);
        return check switch
        {
            SelectionCheck.Valid => null,
            SelectionCheck.Unavailable => new("selection_unverifiable", "Could not check the selected VTXOs against the Bark wallet, so nothing was changed. Check the BTCPay Server logs for the cause.", error),
            _ => new("invalid_selection", "Only spendable VTXOs can be selected.")
        };
    }

    /// <summary>
    /// Creates a Lightning invoice for AmountSat and returns the bolt11 string with a BIP21 URI
    /// built from it.
    /// </summary>
    [HttpPost("receive/invoice")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> CreateReceiveInvoice(string storeId, [FromBody] CreateInvoiceRequest request)
    {
        var sw = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;

        try
        {
            var setupResult = await RequireSetupAsync(storeId, allowStoppedWallet: true);
            if (setupResult != null) { outcome = "not_setup"; return BadRequest(new { error = "Bark is not set up for this store." }); }

            // The body is null when the request has no content or cannot be bound to
            // CreateInvoiceRequest.
            if (request == null)
            {
                outcome = "validation_error";
                return BadRequest(new { error = "Request body is required" });
            }

            // Zero and negative amounts are refused before any API client is created.
            if (request.AmountSat <= 0)
            {
                outcome = "validation_error";
                return BadRequest(new { error = "Amount must be greater than 0" });
            }

            using var apis = await _apiFactory.GetApisAsync(storeId);
            var invoiceResult = await apis.Lightning.GenerateInvoiceAsync(new(request.AmountSat));

            // Fails on an error response, a null body or a body with no Invoice string; in every
            // case the API's detail is not passed on.
            if (!invoiceResult.IsOk || invoiceResult.Ok() is not { } invoice || invoice.Invoice is not { } bolt11)
            {
                outcome = "invoice_failed";
                return BadRequest(new { error = "Failed to create invoice" });
            }

            // Decimal division keeps satoshi precision, e.g. 150000 sats gives exactly 0.0015 BTC.
            var amountBtc = request.AmountSat / 100_000_000m;
            // The on-chain and Ark addresses come straight from the request body; whatever
            // TryBuild returns is sent back as bip21 next to the bolt11.
            var bip21 = BarkBip21Builder.Create()
                .WithOnchainAddress(request.OnchainAddress)
                .WithArkAddress(request.ArkAddress)
                .WithAmount(amountBtc)
                .WithLightning(bolt11)
                .TryBuild();

            return Ok(new
            {
                paymentRequest = bolt11,
                bip21
            });
        }
        catch (Exception ex)
        {
            outcome = "error";
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            // Same log pattern as the other actions, with no VTXO count because invoices are not
            // tied to a selection.
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.receive_invoice", storeId, outcome, sw.ElapsedMilliseconds, fault?.GetType().Name);
        }
    }
}
