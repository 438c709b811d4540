/*
 * Serves the receive, restore and send pages of a store's Bark wallet. The receive actions mint an
 * Ark address and, unless Ark-only, an on-chain address and a Lightning invoice, then join them
 * into one BIP-21 string; labels are saved per address kind. Both restore actions and the
 * admin-only replace action first run PrepareRestoreWalletAsync, which redirects elsewhere unless
 * setup is complete, endpoints are approved and the restorer reports a wallet problem. The send
 * actions build the form from balances, labels and a fiat rate fetched concurrently, and answer
 * live destination parsing and Branta lookups. Several actions time themselves and log an event
 * name, outcome and exception type in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Models;
using BTCPayServer.Client;
using BTCPayServer.Plugins.Bark.PaymentHandlers;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Plugins.Bark.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Controllers;

public partial class UIBarkController : Controller
{
    /// <summary>
    /// Validates a submitted Ark/chain endpoint against the value the store already uses and the
    /// server's defaults. Anyone may keep what is in place or re-enter the server's default;
    /// anything else is an account protection change that is left to a server admin.
    /// </summary>
    private static string? EndpointChangeError(string name, string? submitted, string? serverDefault, string? saved, string? network)
    {
        // When the field came back empty the save path substitutes a default, so there is
        // nothing that could be treated as an endpoint change.
        if (string.IsNullOrWhiteSpace(submitted))
            return serverDefault is null
                ? $"No {name} is set up for {network}. Ask a server admin to set one."
                : null;

        // A non-empty value passes when it matches either the server default or the saved value.
        // When the caller passes no saved value, only the default can match.
        if (BarkEndpointValidator.IsSameEndpoint(submitted, serverDefault) ||
            BarkEndpointValidator.IsSameEndpoint(submitted, saved))
            return null;

        // Reached only for a non-empty value that matches neither comparison. The name argument
        // becomes part of the message, so each field gets its own wording.
        return $"Only a server admin can change the {name}.";
    }

    /// <summary>
    /// Regenerates the unified BIP-21 QR code with a freshly minted Ark address, Bitcoin address,
    /// and Lightning invoice.
    /// </summary>
    [HttpPost("receive/addresses")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> RegenerateReceiveAddresses(
        string storeId,
        [FromBody] RegenerateAddressesRequest request)
    {
        // The timer starts before any check, so logged durations include the setup lookup. Every
        // early return below overwrites outcome, and the catch sets "error", so the finally block
        // logs the branch that was actually taken.
        var sw = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;
        try
        {
            // Any non-null result from the setup check is not returned as is. It is replaced with
            // a JSON 400 that suits this fetch-style endpoint.
            if (await RequireSetupAsync(storeId, allowStoppedWallet: true) is { })
            {
                outcome = "not_setup";
                return BadRequest(new { error = "Bark is not set up for this store." });
            }

            if (request is null)
            {
                outcome = "validation_error";
                return BadRequest(new { error = "Request body is required" });
            }

            // Zero is accepted. It yields addresses with no amount and no invoice.
            if (request.AmountSat < 0)
            {
                outcome = "validation_error";
                return BadRequest(new { error = "Amount cannot be negative" });
            }

            // The API handle is disposed when the try block exits, including on early returns.
            using var elnevan = await _apiFactory.GetApisAsync(storeId);
            // Both address requests are started before either is awaited, so they run
            // concurrently. The on-chain request is never started for Ark-only requests.
            var arkAddressTask = elnevan.Wallet.AddressAsync();
            var onchainTask = request.ArkOnly ? null : elnevan.Onchain.OnchainAddressAsync();
            // A response that is not OK becomes a null address instead of an error. Exceptions
            // thrown by the call still reach the catch.
            var arkAddressResponse = await arkAddressTask;
            var arkAddress = arkAddressResponse.IsOk
                ? arkAddressResponse.Ok()?.Address
                : null;

            string? onchainAddress = null;
            if (onchainTask is not null)
            {
                var onchainAddressResponse = await onchainTask;
                onchainAddress = onchainAddressResponse.IsOk
                    ? onchainAddressResponse.Ok()?.VarAddress
                    : null;
            }

            // One usable address is enough to continue. With ArkOnly the on-chain address is
            // always null, so the Ark address alone decides the outcome.
            if (string.IsNullOrWhiteSpace(arkAddress) && string.IsNullOrWhiteSpace(onchainAddress))
            {
                outcome = "address_failed";
                return BadRequest(new { error = "Failed to generate a new address" });
            }

            string? bolt11 = null;
            // An invoice is requested only when an amount is known and the request is not
            // Ark-only. A failed invoice leaves bolt11 null, and the QR is still built without it.
            if (!request.ArkOnly && request.AmountSat > 0)
            {
                var invoiceResponse = await elnevan.Lightning.GenerateInvoiceAsync(new LightningInvoiceRequest(request.AmountSat));
                if (invoiceResponse.IsOk)
                    bolt11 = invoiceResponse.Ok()?.Invoice;
            }

            // The amount is converted from sats to BTC. For example, 150000 sat / 100_000_000
            // gives 0.0015. A zero amount passes null so the URI carries no amount. bip21 is
            // whatever TryBuild returns.
            var bip21 = BarkBip21Builder.Create()
                .WithOnchainAddress(onchainAddress)
                .WithArkAddress(arkAddress)
                .WithAmount(request.AmountSat is > 0 ? request.AmountSat / 100_000_000m : null)
                .WithLightning(bolt11)
                .TryBuild();

            // The parts are returned alongside the combined string so the client can show each one
            // separately.
            return Ok(new
            {
                arkAddress,
                onchainAddress,
                bolt11,
                bip21
            });
        }
        catch (Exception ex)
        {
            // The exception is only recorded and then rethrown, so normal error handling still
            // applies. The finally block logs it by type name.
            outcome = "error";
            fault = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            // This action logs at Information level, while the send actions below log at Debug.
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.receive_regenerate", storeId, outcome, sw.ElapsedMilliseconds, fault?.GetType().Name);
        }
    }

    /// <summary>
    /// Saves user-defined labels for receive addresses, one entry per address kind that was submitted.
    /// </summary>
    [HttpPost("receive/labels")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> SaveReceiveLabels(
        string storeId,
        [FromBody] SaveReceiveLabelsRequest request)
    {
        // Unlike the regenerate action, this one does no setup check before saving.
        if (request is null)
            return BadRequest(new { error = "Request body is required" });

        var tasks = new List<Task>();
        // A null label list becomes empty, so each submitted address is still saved, just with no
        // labels.
        var labels = request.Labels ?? [];

        // Each non-empty field is saved under its own kind string with the same label list. If all
        // fields are empty, no save runs and 200 is still returned.
        if (!string.IsNullOrEmpty(request.ArkAddress))
            tasks.Add(_dataService.SaveReceiveLabelAsync(storeId, request.ArkAddress, "ark", labels));
        if (!string.IsNullOrEmpty(request.OnchainAddress))
            tasks.Add(_dataService.SaveReceiveLabelAsync(storeId, request.OnchainAddress, "onchain", labels));
        if (!string.IsNullOrEmpty(request.Bolt11))
            tasks.Add(_dataService.SaveReceiveLabelAsync(storeId, request.Bolt11, "lightning", labels));

        // The saves run concurrently. If any of them fails, the exception surfaces here after all
        // have finished.
        await Task.WhenAll(tasks);
        return Ok();
    }

    /// <summary>
    /// Recovers the store's wallet from its recovery phrase, or shows the option to replace or remove
    /// the wallet first.
    /// </summary>
    [HttpGet("settings/restore")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public async Task<IActionResult> RestoreWallet(string storeId)
    {
        // Prepare either returns a redirect or fills the problem, store name, data directory and
        // permission flags into this fresh model.
        var model = new BarkRestoreWalletViewModel { StoreId = storeId };
        if (await PrepareRestoreWalletAsync(storeId, model) is { } result)
            return result;
        return View(model);
    }

    /// <summary>
    /// Recovers the store's wallet from the words the operator typed.
    /// </summary>
    [HttpPost("settings/restore")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public async Task<IActionResult> RestoreWallet(string storeId, BarkRestoreWalletViewModel model)
    {
        // Prepare runs again on POST and overwrites Problem, StoreName and the permission flags
        // from server state, so posted values for those fields are not used.
        if (await PrepareRestoreWalletAsync(storeId, model) is { } earlyResult)
            return earlyResult;
        // Without hot-wallet permission the page is redisplayed and no restore is attempted.
        if (!model.CanRestoreWallet)
            return View(model);

        // On success, TryParse yields the mnemonic used below. Any invalid phrase is reported
        // against the seed-word field.
        if (!BarkSeedPhrase.TryParse(model.SeedWords, out var mnemonic))
        {
            ModelState.AddModelError(nameof(model.SeedWords), "Invalid seed phrase. Check that all words are correct and in order.");
            return View(model);
        }

        // The helper receives the field to attach its error to, the restore call, and a fallback
        // message; false means the page is shown again. CancellationToken.None keeps the recovery
        // going even if the client disconnects.
        if (!await TryRestoreWalletAsync(storeId, nameof(model.SeedWords),
                restorer => restorer.RecoverWalletAsync(storeId, mnemonic, CancellationToken.None),
                "Could not restore the wallet from this seed phrase. Check the server logs for details."))
            return View(model);

        // Cached Ark info is dropped so the Index page reads the restored wallet's state rather
        // than stale data.
        _arkInfoCache.Invalidate(storeId);
        TempData[WellKnownTempData.SuccessMessage] =
            "Wallet restored from your seed phrase. Balances appear once the wallet has synced with the Ark server.";
        return RedirectToAction(nameof(Index), new { storeId });
    }

    /// <summary>
    /// Restores this store's wallet from a recovery phrase, or replaces the wallet altogether. Server
    /// administrators only.
    /// </summary>
    [HttpPost("settings/restore/replace")]
    [Authorize(Policy = Policies.CanModifyServerSettings)]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public async Task<IActionResult> ReplaceWallet(string storeId, BarkRestoreWalletViewModel model)
    {
        // Prepare also overwrites StoreName with the store's current name, which is why the
        // confirmation check below compares against that name.
        if (await PrepareRestoreWalletAsync(storeId, model) is { } earlyResult)
            return earlyResult;

        string? mnemonic = null;
        // An empty field means "generate a new phrase"; anything that was typed has to be valid.
        if (model.SeedWords.Any(word => !string.IsNullOrWhiteSpace(word)))
        {
            // A phrase that is partly typed but invalid adds an error and leaves mnemonic null.
            // The ModelState check below then stops the replace before it runs.
            if (BarkSeedPhrase.TryParse(model.SeedWords, out var parsed))
                mnemonic = parsed;
            else
                ModelState.AddModelError(nameof(model.SeedWords), "Invalid seed phrase. Check that all words are correct and in order.");
        }

        // Checked against the store's real name, whatever was submitted with the form.
        if (string.IsNullOrEmpty(model.StoreName) ||
            !string.Equals(model.ConfirmStoreName?.Trim(), model.StoreName, StringComparison.Ordinal))
        {
            // The comparison trims the typed name and is case-sensitive. When the store name is
            // empty, this check fails for any input.
            ModelState.AddModelError(nameof(model.ConfirmStoreName),
                "Type the store name exactly as shown.");
        }

        // Short-circuiting means the replace is never attempted while any error is present, so
        // phrase and name errors are shown together. The view is named explicitly because this
        // action renders the restore page.
        if (!ModelState.IsValid ||
            !await TryRestoreWalletAsync(storeId, nameof(model.ConfirmStoreName),
                restorer => restorer.ReplaceWalletAsync(storeId, mnemonic, CancellationToken.None),
                "Could not replace the wallet. Check the server logs for details."))
            return View(nameof(RestoreWallet), model);

        _arkInfoCache.Invalidate(storeId);
        // A non-null mnemonic means an existing wallet was restored, so the user goes to Index.
        // Otherwise a new wallet was created and the user is sent to the Seed page to record its
        // phrase.
        if (mnemonic is not null)
        {
            TempData[WellKnownTempData.SuccessMessage] =
                "This store now uses the wallet of this seed phrase. Balances appear once the wallet has synced with the Ark server.";
            return RedirectToAction(nameof(Index), new { storeId });
        }

        TempData[WellKnownTempData.SuccessMessage] =
            "This store has a new Bark wallet. Write down its recovery phrase now: it is the only way to restore the wallet.";
        return RedirectToAction(nameof(Seed), new { storeId });
    }

    /// <summary>
    /// Establishes what the restore page is about, and turns the page away when there is nothing it
    /// could apply to: a wallet without a problem, or no configured wallet at all.
    /// </summary>
    private async Task<IActionResult?> PrepareRestoreWalletAsync(string storeId, BarkRestoreWalletViewModel model)
    {
        // The checks run in order: a missing or incomplete setup goes to Setup, unapproved
        // endpoints go to Servers, and only then is the wallet examined.
        var settings = await _dataService.GetStoreSettingsAsync(storeId, RequestAborted);
        if (settings is null || !settings.SetupComplete)
            return RedirectToAction(nameof(Setup), new { storeId });
        if (_endpointPolicy.GetUnapprovedEndpoints(storeId, settings) is not null)
            return RedirectToAction(nameof(Servers), new { storeId });

        // When no restorer is available, the problem is null and the user is sent to Index, so the
        // restore page is never shown.
        BarkWalletProblem? problem = _walletRestorer?.GetWalletProblem(storeId, settings);
        if (problem is null)
            return RedirectToAction(nameof(Index), new { storeId });

        model.Problem = problem.Value;
        // Falls back to an empty string when there is no current store or name. An empty name
        // makes the replace confirmation fail.
        model.StoreName = CurrentStore?.StoreName?.Trim() ?? string.Empty;
        model.DataDirectory = _config.GetStoreDataDir(storeId);
        // Restore depends on hot-wallet permission, while replace depends on the admin role; the
        // replace action's own policy enforces the latter on POST.
        model.CanRestoreWallet = await CanCreateHotWalletAsync();
        model.CanReplaceWallet = IsServerAdmin;
        return null;
    }

    /// <summary>
    /// Renders the send form with the current wallet state.
    /// </summary>
    [HttpGet("send")]
    public async Task<IActionResult> Send(string storeId)
    {
        var sw = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;
        try
        {
            // Unlike the JSON endpoints, this page returns the setup check's own result directly.
            if (await RequireSetupAsync(storeId, allowStoppedWallet: true) is { } errorResult)
            {
                outcome = "not_setup";
                return errorResult;
            }

            var viewModel = await BuildSendViewModelAsync(storeId);
            return View(viewModel);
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
            _logger.LogDebug("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.send_form", storeId, outcome, sw.ElapsedMilliseconds, fault?.GetType().Name);
        }
    }

    /// <summary>
    /// Checks a pasted send destination before form submission and returns contract-owned parsing feedback.
    /// </summary>
    [HttpGet("send/resolve-destination")]
    public async Task<IActionResult> ResolveSendDestination(
        string storeId,
        string? destination,
        string? sendSource,
        long? amountSat)
    {
        if (await RequireSetupAsync(storeId, allowStoppedWallet: true) is { })
            return BadRequest(new { error = "Bark is not set up for this store." });

        // Settings can be null here, in which case the resolver receives a null network.
        var settings = await _dataService.GetStoreSettingsAsync(storeId);
        var resolved = BarkSendDestinationResolver.Resolve(
            destination,
            amountSat,
            sendSource,
            settings?.Network);

        // The hint depends only on whether sendSource is exactly "onchain", not on the parse
        // result.
        return Ok(new
        {
            isValid = resolved.IsValid,
            error = resolved.ValidationError,
            errorField = resolved.ValidationField,
            destination = resolved.Destination,
            kind = resolved.Kind.ToString(),
            source = resolved.Source,
            amountSat = resolved.AmountSat,
            allowsSourceSelection = resolved.SupportsInsufficientBalanceReceipt,
            hint = sendSource == "onchain"
                ? "This must be an on-chain address."
                : "This can be Ark address, Lightning address, Lightning invoice, on-chain address, or BIP-321."
        });
    }

    /// <summary>
    /// Looks up any Branta proof published for a pasted destination.
    /// </summary>
    [HttpGet("send/verify-destination")]
    public async Task<IActionResult> VerifySendDestination(
        string storeId,
        string? destination,
        string? sendSource,
        long? amountSat)
    {
        var sw = Stopwatch.StartNew();
        var outcome = "not_found";
        Exception? fault = null;
        try
        {
            if (await RequireSetupAsync(storeId, allowStoppedWallet: true) is { })
            {
                outcome = "not_setup";
                return BadRequest(new { error = "Bark is not set up for this store." });
            }

            var settings = await _dataService.GetStoreSettingsAsync(storeId);

            // A missing verifier, missing settings, or a disabled flag all produce the same
            // disabled reply, and no lookup is made.
            if (_brantaVerifier is null || settings?.BrantaVerificationEnabled != true)
            {
                outcome = "disabled";
                return Ok(new
                {
                    enabled = false,
                    verified = false,
                    tampered = false
                });
            }

            // Settings is known to be non-null here, because a null value failed the != true check
            // above.
            var resolved = BarkSendDestinationResolver.Resolve(
                destination,
                amountSat,
                sendSource,
                settings.Network);
            // An unusable destination is reported as enabled but not verified, and no lookup is
            // made.
            if (!BarkBrantaVerificationService.IsDestinationUsable(resolved))
            {
                outcome = "invalid_destination";
                return Ok(new
                {
                    enabled = true,
                    verified = false,
                    tampered = false
                });
            }

            // Both the raw text and its parsed form are passed on.
            var verification = await _brantaVerifier.VerifyAsync(
                destination,
                resolved,
                settings.Network,
                RequestAborted);

            // Tampered takes precedence over incomplete, which takes precedence over verified; for
            // example, a result marked both tampered and verified is logged as "tampered".
            outcome = verification.Tampered ? "tampered" :
                verification.Incomplete ? "incomplete" :
                verification.Verified ? "verified" : "not_found";
            return Ok(new
            {
                enabled = true,
                verified = verification.Verified,
                tampered = verification.Tampered,
                incomplete = verification.Incomplete,
                platform = verification.Platform,
                platformLogoUrl = verification.PlatformLogoUrl,
                platformLogoLightUrl = verification.PlatformLogoLightUrl,
                description = verification.Description,
                verifyUrl = verification.VerifyUrl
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
            _logger.LogDebug("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.send_branta_verify", storeId, outcome, sw.ElapsedMilliseconds, fault?.GetType().Name);
        }
    }

    /// <summary>
    /// The optional model carries submitted form values when the page is redisplayed; without it
    /// the form starts empty with "ark" as the source.
    /// </summary>
    private async Task<BarkSendViewModel> BuildSendViewModelAsync(string storeId, BarkSendViewModel? model = null)
    {
        using var apis = await _apiFactory.GetApisAsync(storeId);

        // Falls back to CancellationToken.None when there is no HttpContext.
        var ct = HttpContext?.RequestAborted ?? CancellationToken.None;
        var balanceTask = apis.Wallet.BalanceAsync(ct);
        var onchainTask = FetchOnchainAvailableBalanceAsync(apis, storeId, ct);
        var labelsTask = _dataService.GetDistinctSendLabelsAsync(storeId);
        var rateTask = _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, ct);

        // All four fetches run at once. WhenAll throws if any of them faults; the on-chain fetch
        // catches its own errors except for the request's own cancellation.
        await Task.WhenAll(balanceTask, onchainTask, labelsTask, rateTask);

        // These tasks have already completed, so awaiting them only unwraps their results.
        var balance = await balanceTask;
        var fiatRate = await rateTask;

        // A balance response that is not OK yields a spendable balance of 0 rather than an error.
        return new BarkSendViewModel
        {
            StoreId = storeId,
            Destination = model?.Destination,
            SelectedLabels = model?.SelectedLabels ?? new List<string>(),
            AmountSat = model?.AmountSat,
            FiatAmount = model?.FiatAmount,
            SendSource = model?.SendSource ?? "ark",
            AvailableBalance = balance.Ok()?.SpendableSat ?? 0,
            OnchainAvailableBalance = await onchainTask,
            AvailableLabels = await labelsTask,
            FiatRate = fiatRate.Rate,
            FiatCurrency = fiatRate.Currency
        };
    }

    /// <summary>
    /// Fetches the on-chain trusted spendable balance. Returns zero on failure.
    /// </summary>
    private async Task<long> FetchOnchainAvailableBalanceAsync(ElnevanApis apis, string storeId, CancellationToken cancellationToken)
    {
        // The filter rethrows cancellation only when this token was cancelled. Other errors, and
        // cancellations from other sources, are logged and reported as 0.
        try
        {
            var balanceResponse = await apis.Onchain.OnchainBalanceAsync(cancellationToken);
            // An empty OK payload is also treated as 0.
            return balanceResponse.Ok()?.TrustedSpendableSat ?? 0L;
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            _logger.LogDebug(ex, "Failed to fetch Bark on-chain balance for store {StoreId}", storeId);
            return 0;
        }
    }

    /// <summary>
    /// Finds the sent movement by listing history filtered on "bitcoin" and the address, then
    /// matching its id. Returns null if the movement is not found, if labels were given but the
    /// label service is absent, or on any exception.
    /// </summary>
    private async Task<Movement?> LabelSentMovementAsync(ElnevanApis apis, string storeId, int movementId, string address, string? labelsStr)
    {
        try
        {
            var response = await apis.History.ListAsync(new Option<string>("bitcoin"), new Option<string>(address), CancellationToken.None);
            var movement = response.IsOk
                ? response.Ok()?.FirstOrDefault(m => m.Id == movementId)
                : null;

            if (movement is null)
                return null;

            // Entries are trimmed and empty ones dropped, so "a, ,b" becomes ["a","b"]. A null or
            // blank string leaves the movement unlabelled but still returns it.
            var labels = labelsStr?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) ?? [];
            if (labels.Length > 0)
            {
                if (_transactionLabels is null)
                    return null;
                await _transactionLabels.SetAsync(storeId, movement, labels);
            }

            return movement;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "[bark] {EventName} store_id={StoreId}", "bark.send_movement_label_failed", storeId);
            return null;
        }
    }

    /// <summary>
    /// Attaches labels to an on-chain transaction by txid. Returns true when the
    /// label was saved; false if labels are unavailable or an error occurred.
    /// </summary>
    private async Task<bool> LabelSentTransactionAsync(string storeId, string txid, string labelsStr)
    {
        // Without a label service the method returns false before parsing anything.
        if (_transactionLabels is null)
            return false;

        try
        {
            // Splitting may leave an empty array; it is still passed to SetTransactionAsync, and
            // true is returned.
            var labels = labelsStr.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            await _transactionLabels.SetTransactionAsync(storeId, txid, labels);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "[bark] {EventName} store_id={StoreId}", "bark.send_transaction_label_failed", storeId);
            return false;
        }
    }

    /// <summary>
    /// Failures are logged as warnings and never rethrown, so callers never see an exception from
    /// this method.
    /// </summary>
    private async Task RecordInternalSendAsync(string storeId, string txid)
    {
        try
        {
            await _dataService.RecordInternalTransactionAsync(storeId, txid, "send_onchain");
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "[bark] {EventName} store_id={StoreId}", "bark.send_internal_record_failed", storeId);
        }
    }

    private async Task PopulateSetupDefaultsAsync(BarkSetupViewModel model)
    {
        // Resolved with no store id. Blank defaults become null, which EndpointChangeError reports
        // as "no endpoint set up" when its field is left empty.
        var storeConfig = _config.ResolveStoreConfig(null);
        model.Network = storeConfig.Network;
        model.DefaultArkServer = string.IsNullOrWhiteSpace(storeConfig.ArkServer) ? null : storeConfig.ArkServer;
        model.DefaultEsploraServer = string.IsNullOrWhiteSpace(storeConfig.EsploraServer) ? null : storeConfig.EsploraServer;
        model.CanEditEndpoints = IsServerAdmin;
        model.CanCreateWallet = await CanCreateHotWalletAsync();
    }

    /// <summary>
    /// Returns false when there is no user.
    /// </summary>
    private bool IsServerAdmin => User?.IsInRole(Roles.ServerAdmin) ?? false;

    /// <summary>
    /// A store that already set up Bark may use the server defaults or keep its own settings.
    /// Anything else is an account protection setting that is left to a server admin.
    /// </summary>
    private void RejectEndpointChanges(BarkSetupViewModel model, BarkStoreSettings? savedSettings)
    {
        // Saved endpoints count only once they were approved. Otherwise only the server default is
        // accepted, so re-submitting an unapproved saved address fails.
        var recorded = savedSettings?.EndpointsApproved == true ? savedSettings : null;

        // Each endpoint is checked on its own, and any error is attached to that endpoint's form
        // field.
        var arkError = EndpointChangeError("Ark server", model.BarkServerAddress, model.DefaultArkServer, recorded?.ArkServer, model.Network);
        if (arkError is not null)
            ModelState.AddModelError(nameof(BarkSetupViewModel.BarkServerAddress), arkError);

        var esploraError = EndpointChangeError("chain source", model.BitcoinNodeAddress, model.DefaultEsploraServer, recorded?.EsploraServer, model.Network);
        if (esploraError is not null)
            ModelState.AddModelError(nameof(BarkSetupViewModel.BitcoinNodeAddress), esploraError);
    }

    /// <summary>
    /// Asks the authorization service whether the current user may create a hot wallet under the
    /// server's policy settings.
    /// </summary>
    private async Task<bool> CanCreateHotWalletAsync()
        => (await _authorizationService.CanUseHotWallet(_policiesSettings, User)).CanCreateHotWallet;
}
