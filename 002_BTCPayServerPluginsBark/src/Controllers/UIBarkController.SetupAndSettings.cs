/*
 * Runs the Bark plugin's store setup, settings, server-approval, recovery-phrase and
 * transaction-filter pages. Setup validates the posted form and the chosen endpoints, saves the
 * store settings, optionally restores a wallet from a seed, and marks setup complete. The GET and
 * POST Settings actions load live wallet data for display and check the auto-refresh threshold
 * against options built from Ark server info. Setup and the Settings POST both call
 * ApplyBarkCheckoutPaymentSettings, which changes the store in memory, and then persist it with
 * UpdateStore. Changing endpoints also invalidates the Ark info cache so later reads use the new
 * server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Client;
using BTCPayServer.Data;
using BTCPayServer.Lightning;
using BTCPayServer.Payments;
using BTCPayServer.Payments.Lightning;
using BTCPayServer.Plugins.Bark.Lightning;
using BTCPayServer.Plugins.Bark.PaymentHandlers;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Model;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.AutoSweep;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Stores;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace BTCPayServer.Plugins.Bark.Controllers;

public partial class UIBarkController : Controller
{
    /// <summary>
    /// Checks run in order and collect field errors in ModelState. The view comes back before
    /// anything is saved, so a rejected post leaves no partial settings.
    /// </summary>
    [HttpPost("setup")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public async Task<IActionResult> Setup(string storeId, BarkSetupViewModel model)
    {
        var savedSettings = await _dataService.GetStoreSettingsAsync(storeId);
        // Once setup is complete, a repeated post goes to Settings instead of running setup again
        // over the saved endpoints.
        if (savedSettings?.SetupComplete == true)
            return RedirectToAction(nameof(Settings), new { storeId });

        // CanCreateWallet is read only after this call has filled the model, so the view returned
        // below carries those populated values.
        await PopulateSetupDefaultsAsync(model);
        if (!model.CanCreateWallet)
            return View(model);

        // mnemonic stays null unless the user chose Restore and the phrase parsed. Later code
        // reads null as "create a new wallet" and skips the restorer.
        string? mnemonic = null;
        if (model.WalletSource == BarkWalletSource.Restore &&
            !BarkSeedPhrase.TryParse(model.SeedWords, out mnemonic))
        {
            ModelState.AddModelError(nameof(model.SeedWords),
                "Invalid seed phrase. Check that all words are correct and in order.");
        }

        // For users who are not server admins, the posted endpoint fields are checked against the
        // saved settings before ModelState is read.
        if (!IsServerAdmin)
            RejectEndpointChanges(model, savedSettings);

        if (!ModelState.IsValid)
            return View(model);

        var store = CurrentStore;
        if (store is null)
            return NotFound();

        var arkServer = string.IsNullOrWhiteSpace(model.BarkServerAddress) ? null : model.BarkServerAddress.Trim();
        var esploraServer = string.IsNullOrWhiteSpace(model.BitcoinNodeAddress) ? null : model.BitcoinNodeAddress.Trim();
        // The saved Network and server values come from this resolved config, not straight from
        // the posted fields.
        BarkStoreConfig setupConfig = _config.ResolveStoreConfig(new BarkStoreSettings
        {
            ArkServer = arkServer,
            EsploraServer = esploraServer
        });
        // The probe uses the request's abort token, so a client that disconnects cancels endpoint
        // validation.
        BarkEndpointValidationResult endpointValidation =
            await _endpointValidator.ValidateSetupEndpointsAsync(arkServer, esploraServer, HttpContext.RequestAborted);
        if (!endpointValidation.IsValid)
        {
            // Each error is attached to its own field, so the Ark and Esplora errors can both show
            // at once.
            if (endpointValidation.ArkError is not null)
                ModelState.AddModelError(nameof(model.BarkServerAddress), endpointValidation.ArkError);
            if (endpointValidation.EsploraError is not null)
                ModelState.AddModelError(nameof(model.BitcoinNodeAddress), endpointValidation.EsploraError);
            return View(model);
        }

        // Settings are written before the wallet restore. If the restore fails, SetupComplete is
        // still unset, so the guard at the top lets the user post again.
        await _dataService.SaveStoreSettingsAsync(new BarkStoreSettings
        {
            StoreId = storeId,
            Network = setupConfig.Network,
            ArkServer = setupConfig.ArkServer,
            EsploraServer = setupConfig.EsploraServer
        });

        // Server admins implicitly approve the endpoints they chose.
        if (IsServerAdmin)
            await _dataService.SetEndpointsApprovedAsync(storeId);

        // This short-circuits when mnemonic is null and the restorer is never called. The restore
        // runs with CancellationToken.None so a client disconnect does not abort it halfway.
        var walletRestored = mnemonic is null ||
                             await TryRestoreWalletAsync(storeId, nameof(model.SeedWords),
                                 restorer => restorer.RestoreWalletAsync(storeId, mnemonic, CancellationToken.None));
        if (!walletRestored)
            return View(model);

        // Setup is marked complete only after the wallet step has succeeded.
        await _dataService.SetSetupCompleteAsync(storeId);

        // Seed the first snapshot so the overview has data right away
        await _dataService.RecordBalanceSnapshotAsync(storeId, BarkBalanceTotals.Empty, "USD", null, CancellationToken.None);

        // atSetup forces the payment methods to be reconciled even when the toggle matches the
        // current state. The store is only changed in memory here, and the next line saves it.
        var claimedLightning = ApplyBarkCheckoutPaymentSettings(store, model.PaymentsEnabled, atSetup: true);
        await _storeRepository.UpdateStore(store);
        // Cached Ark info may come from before the endpoints were chosen, so it is dropped here.
        _arkInfoCache.Invalidate(storeId);
        _logger.LogInformation("[bark] {EventName} store_id={StoreId}", "bark.setup_complete", storeId);

        var notices = new List<string>();
        if (mnemonic is not null)
            notices.Add("Wallet restored from your seed phrase. Balances appear once the wallet has synced with the Ark server.");
        // Payments were requested, but the BTC Lightning method belongs to another node and was
        // left as it is.
        if (!claimedLightning && model.PaymentsEnabled)
            notices.Add(LightningLeftAloneMessage);
        // The two notices are joined with a space into one success message. No message is set when
        // neither applies.
        if (notices.Count > 0)
            TempData["SuccessMessage"] = string.Join(" ", notices);

        return RedirectToAction(nameof(Index), new { storeId });
    }

    /// <summary>
    /// Creates the store's wallet from the supplied seed phrase and reports the outcome on the relevant
    /// field. Returns false (with the reason on that field) when the plugin has no way to restore
    /// directly or the operation fails.
    /// </summary>
    private async Task<bool> TryRestoreWalletAsync(string storeId, string field, Func<IBarkWalletRestorer, Task> restore,
        string failureMessage = "Could not restore the wallet from this seed phrase. Check the server logs for details.")
    {
        // With no restorer registered, the error goes on the given field and the caller returns
        // the form.
        if (_walletRestorer is null)
        {
            ModelState.AddModelError(field, "Wallet restore is not available on this server.");
            return false;
        }

        try
        {
            // The caller supplies the restore call, so this method only handles outcome reporting.
            // Every failure path returns false instead of throwing.
            await restore(_walletRestorer);
            return true;
        }
        catch (BarkWalletRestoreException ex)
        {
            // A restore exception's message is shown to the user as it is.
            ModelState.AddModelError(field, ex.Message);
            return false;
        }
        catch (Exception ex)
        {
            // Any other failure is logged with the store id, and the user sees only the generic
            // failureMessage.
            _logger.LogError(ex, "[bark] {EventName} store_id={StoreId}",
                "bark.wallet_restore_failed", storeId);
            ModelState.AddModelError(field, failureMessage);
            return false;
        }
    }

    [HttpGet("settings")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> Settings(string storeId)
    {
        // Timing, outcome and exception type are recorded here and logged once in the finally
        // block, whichever way the action ends.
        var stopwatch = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;
        try
        {
            // A non-null result from the setup check is returned directly and logged as
            // "not_setup".
            var setupResult = await RequireSetupAsync(storeId, true);
            if (setupResult is not null)
            {
                outcome = "not_setup";
                return setupResult;
            }

            var store = CurrentStore;
            if (store is null)
            {
                outcome = "not_found";
                return NotFound();
            }

            var settings = await _dataService.GetStoreSettingsAsync(storeId);
            // When no settings row exists, RefreshOnReceive defaults to off and Branta
            // verification defaults to on.
            var model = new BarkSettingsViewModel
            {
                StoreId = storeId,
                // Either the current or the legacy method id counts.
                PaymentsEnabled = IsArkPaymentEnabled(store),
                BarkServerAddress = settings?.ArkServer,
                BitcoinNodeAddress = settings?.EsploraServer,
                RefreshOnReceive = settings?.RefreshOnReceive ?? false,
                AutoRefreshThresholdHours = settings?.AutoRefreshThresholdHours,
                BrantaVerificationEnabled = settings?.BrantaVerificationEnabled ?? true
            };
            await PopulateSettingsDisplayAsync(model, storeId, settings);
            return View(model);
        }
        catch (Exception ex)
        {
            outcome = "error";
            fault = ex;
            // The bare throw keeps the original stack trace. The finally block still logs "error"
            // and the exception type.
            throw;
        }
        finally
        {
            stopwatch.Stop();
            _logger.LogDebug("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.settings_view", storeId, outcome, stopwatch.ElapsedMilliseconds, fault?.GetType().Name);
        }
    }

    /// <summary>
    /// Loads the wallet data shown beside the settings form. It is used by the GET action and again
    /// when a POST fails validation.
    /// </summary>
    private async Task PopulateSettingsDisplayAsync(BarkSettingsViewModel model, string storeId, BarkStoreSettings? settings)
    {
        BarkExitStatusSummary? onchainSummary = null;
        BarkRefreshThresholdInfo? thresholdInfo = null;
        var hasSpendableVtxos = false;
        try
        {
            // Balance, VTXO list and threshold info are requested at the same time and awaited
            // together, and the results are then read from the finished tasks.
            using var apis = await _apiFactory.GetApisAsync(storeId);
            var balanceTask = apis.Wallet.BalanceAsync();
            var vtxosTask = apis.Wallet.VtxosAsync();
            var thresholdTask = _arkInfoCache.GetRefreshThresholdInfoAsync(storeId, apis.Wallet,
                HttpContext.RequestAborted);
            await Task.WhenAll(balanceTask, vtxosTask, thresholdTask);
            var balanceResponse = await balanceTask;
            var vtxosResponse = await vtxosTask;
            thresholdInfo = await thresholdTask;
            var balance = ResolveBalance(balanceResponse);
            // A failed or null VTXO response becomes an empty list, so hasSpendableVtxos stays
            // false.
            var vtxos = vtxosResponse.IsOk
                ? vtxosResponse.Ok() ?? new List<WalletVtxoInfo>()
                : new List<WalletVtxoInfo>();
            hasSpendableVtxos = vtxos.Any(BarkApiHelper.IsSpendable);
            onchainSummary = await _exitStatusService.GetSummaryAsync(
                apis,
                balance,
                vtxos,
                estimateExitFee: true,
                exitVtxoIds: null,
                onchainTransactions: null,
                onchainUtxos: null,
                RequestAborted);
        }
        catch (Exception ex)
        {
            // Any failure while loading wallet data is logged as a warning and does not fail the
            // page. Values gathered before the failure, such as thresholdInfo, are kept.
            _logger.LogWarning(ex, "Could not load Bark wallet data for the settings page of store {StoreId}", storeId);
            onchainSummary = null;
        }

        model.DataDirectory = _config.GetStoreDataDir(storeId);
        model.WalletProblem = _walletRestorer?.GetWalletProblem(storeId, settings);
        model.AutoRefreshThresholdOptions = BarkRefreshThresholdHelper.GetOptions(thresholdInfo, settings?.AutoRefreshThresholdHours);
        model.MaxAutoRefreshThresholdHours = BarkRefreshThresholdHelper.GetMaxHours(thresholdInfo);
        model.SetupComplete = settings?.SetupComplete == true;
        // Without a summary, the balances show as 0 and the emergency exit is reported as
        // underfunded against the service's minimum on-chain balance.
        model.OnchainBalanceSat = onchainSummary?.Totals.OnchainTotalSat ?? 0;
        model.OnchainSpendableSat = onchainSummary?.ConfirmedOnchainSat ?? 0;
        model.MinimumEmergencyExitOnchainBalanceSat = onchainSummary?.RequiredOnchainSat ?? BarkExitStatusService.MinimumOnchainBalanceSat;
        model.HasSufficientEmergencyExitBalance = onchainSummary?.HasSufficientOnchainBalance ?? false;
        model.EmergencyExitFeeEstimate = onchainSummary?.ExitFeeEstimate;
        model.HasSpendableVtxos = hasSpendableVtxos;
        model.HasEmergencyExitInProgress = onchainSummary?.HasExitInProgress ?? false;
        // Reading from TempData marks the entry for removal, so the "exit started" notice shows
        // only on the first view after it was set.
        model.ShowEmergencyExitInProgress = TempData["BarkEmergencyExitStarted"] is not null;
    }

    /// <summary>
    /// Saves the checkout toggle and the refresh and Branta options. Endpoints and network are
    /// carried over and cannot be changed from this form.
    /// </summary>
    [HttpPost("settings")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> Settings(string storeId, BarkSettingsViewModel model)
    {
        var stopwatch = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;
        try
        {
            var setupResult = await RequireSetupAsync(storeId, true);
            if (setupResult is not null)
            {
                outcome = "not_setup";
                return setupResult;
            }

            var store = CurrentStore;
            if (store is null)
            {
                outcome = "not_found";
                return NotFound();
            }

            var previousSettings = await _dataService.GetStoreSettingsAsync(storeId);
            var previousThreshold = previousSettings?.AutoRefreshThresholdHours;
            // This returns null if the Ark server cannot be reached, so validation works with
            // whatever options and limit the helper builds from null.
            var thresholdInfo = await GetRefreshThresholdInfoAsync(storeId);
            IReadOnlyList<RefreshThresholdOption> allowedOptions =
                BarkRefreshThresholdHelper.GetOptions(thresholdInfo, previousThreshold);
            // A null threshold skips every check, so the value can be cleared. The checks run in
            // order. A value of 0 fails the first. With options of 24 and 72, a value of 48 fails
            // the second. With no options and a maximum of 36, a value of 48 fails the third.
            if (model.AutoRefreshThresholdHours is { } postedHours)
            {
                if (postedHours < 1)
                {
                    ModelState.AddModelError(nameof(model.AutoRefreshThresholdHours),
                        "Auto-refresh threshold must be at least 1 hour.");
                }
                else if (allowedOptions.Count > 0 && !allowedOptions.Any(o => o.Hours == postedHours))
                {
                    ModelState.AddModelError(nameof(model.AutoRefreshThresholdHours),
                        "Selected auto-refresh threshold is not an allowed value.");
                }
                else if (BarkRefreshThresholdHelper.GetMaxHours(thresholdInfo) is { } maxHours &&
                         postedHours > maxHours)
                {
                    ModelState.AddModelError(nameof(model.AutoRefreshThresholdHours),
                        $"Auto-refresh threshold must not exceed {maxHours} hours for this Ark server.");
                }
            }

            if (!ModelState.IsValid)
            {
                // The form is shown again with the posted values, and the display data comes from
                // the settings saved before this post.
                await PopulateSettingsDisplayAsync(model, storeId, previousSettings);
                return View(model);
            }

            // Payment methods are updated and the store saved before the plugin settings are
            // written.
            var claimedLightning = ApplyBarkCheckoutPaymentSettings(store, model.PaymentsEnabled);
            await _storeRepository.UpdateStore(store);

            // Network and endpoints are copied from the previous settings and are null when none
            // existed. Only the three option fields come from the post.
            await _dataService.SaveStoreSettingsAsync(new BarkStoreSettings
            {
                StoreId = storeId,
                Network = previousSettings?.Network,
                ArkServer = previousSettings?.ArkServer,
                EsploraServer = previousSettings?.EsploraServer,
                RefreshOnReceive = model.RefreshOnReceive,
                AutoRefreshThresholdHours = model.AutoRefreshThresholdHours,
                BrantaVerificationEnabled = model.BrantaVerificationEnabled
            });

            var saved = claimedLightning || !model.PaymentsEnabled
                ? "Bark settings saved."
                : $"Bark settings saved. {LightningLeftAloneMessage}";
            // This notice is advisory: settings are already saved, and the note is only appended
            // when the sweep check returns an explicit false.
            TempData["SuccessMessage"] = await AutoSweepBandUnreachableAsync(storeId)
                ? $"{saved} With this auto-refresh threshold, Bark refreshes VTXOs before they qualify " +
                  "for the automatic sweep fee tier, so automatic sweeps are paused. Lower the threshold or " +
                  "choose another fee tier."
                : saved;
            _arkInfoCache.Invalidate(storeId);
            return RedirectToAction(nameof(Settings), new { storeId });
        }
        catch (Exception ex)
        {
            outcome = "error";
            fault = ex;
            throw;
        }
        finally
        {
            stopwatch.Stop();
            // PaymentsEnabled is the posted value, so it is logged even when the action failed or
            // redirected early.
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} payments_enabled={PaymentsEnabled} error_type={ErrorType}",
                "bark.settings_update",
                storeId,
                outcome,
                stopwatch.ElapsedMilliseconds,
                model.PaymentsEnabled,
                fault?.GetType().Name);
        }
    }

    [HttpGet("servers")]
    public async Task<IActionResult> Servers(string storeId)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId);
        // Stores that have not finished setup are sent to Setup.
        if (settings is null || !settings.SetupComplete)
            return RedirectToAction(nameof(Setup), new { storeId });

        // A null result means no endpoint is waiting for approval, so the user goes straight to
        // Index.
        var unapprovedEndpoints = _endpointPolicy.GetUnapprovedEndpoints(storeId, settings);
        if (unapprovedEndpoints is null)
            return RedirectToAction(nameof(Index), new { storeId });

        return View(new BarkServersViewModel
        {
            StoreId = storeId,
            UnapprovedServers = unapprovedEndpoints,
            CanApproveServers = IsServerAdmin
        });
    }

    /// <summary>
    /// This action requires the server-settings policy, which is stricter than the store-settings
    /// policy used elsewhere here.
    /// </summary>
    [HttpPost("servers/approve")]
    [Authorize(Policy = Policies.CanModifyServerSettings)]
    public async Task<IActionResult> ApproveServers(string storeId)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId);
        if (settings is null || !settings.SetupComplete)
            return RedirectToAction(nameof(Setup), new { storeId });

        // Approval is recorded for the endpoints in the current settings.
        await _endpointPolicy.ApproveAsync(storeId, settings, RequestAborted);
        _logger.LogInformation("[bark] {EventName} store_id={StoreId}", "bark.servers_approved", storeId);
        TempData["SuccessMessage"] = "Servers approved. The Bark wallet can start again.";
        return RedirectToAction(nameof(Index), new { storeId });
    }

    [HttpGet("settings/seed")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public async Task<IActionResult> Seed(string storeId, CancellationToken cancellationToken)
    {
        var setupResult = await RequireSetupAsync(storeId, false);
        if (setupResult is not null)
            return setupResult;

        using var apis = await _apiFactory.GetApisAsync(storeId);
        var response = await apis.Wallet.MnemonicAsync(cancellationToken);
        // When the phrase cannot be fetched, an error notice is set and the user returns to
        // Settings instead of seeing an empty view.
        if (!response.IsOk)
        {
            TempData["ErrorMessage"] = "The recovery phrase is not available. Restarting the Bark plugin's Settings page may be required after an upgrade.";
            return RedirectToAction(nameof(Settings), new { storeId });
        }

        return View(new BarkSeedViewModel
        {
            StoreId = storeId,
            Mnemonic = response.Ok().Mnemonic,
            DataDirectory = _config.GetStoreDataDir(storeId),
            ReturnUrl = $"/stores/{storeId}/plugins/bark/settings"
        });
    }

    /// <summary>
    /// Turns Bark on or off at checkout and, when the store's BTC Lightning method is unset or already
    /// points at Bark, points it at Bark with a per-store connection string. Returns false when the
    /// Lightning method belongs to another node and was left as it is.
    /// </summary>
    internal bool ApplyBarkCheckoutPaymentSettings(StoreData store, bool paymentsEnabled, bool atSetup = false)
    {
        // claimedLightning stays true unless an existing Lightning config for another node is
        // found. It is also true when no BTC Lightning handler is registered. Example: Ark already
        // on and re-enabled outside setup gives toggle false and enablingArk false. Lightning is
        // then rewritten only if Bark already holds it, and exclusions are left alone.
        bool claimedLightning = true;
        var blob = store.GetStoreBlob();
        // Reconcile at setup or whenever what the store asks for differs from what it has.
        bool checkoutToggleChanged = atSetup || paymentsEnabled != IsArkPaymentEnabled(store);
        bool enablingArk = paymentsEnabled && checkoutToggleChanged;

        // The Ark config is written only when its handler is registered, but its exclusion flag is
        // always updated.
        if (_handlers.TryGetValue(BarkPlugin.ArkPaymentMethodId, out var arkHandler))
            store.SetPaymentMethodConfig(arkHandler, new BarkPaymentMethodConfig { Enabled = paymentsEnabled });
        blob.SetExcluded(BarkPlugin.ArkPaymentMethodId, !paymentsEnabled);

        // The legacy payment method id is retired so it no longer competes with the current one.
        store.SetPaymentMethodConfig(BarkPlugin.LegacyPaymentMethodId, null);
        blob.SetExcluded(BarkPlugin.LegacyPaymentMethodId, false);

        PaymentMethodId lightningPaymentMethodId = PaymentTypes.LN.GetPaymentMethodId("BTC");
        if (_handlers.TryGetValue(lightningPaymentMethodId, out var lightningHandler))
        {
            var existing = store.GetPaymentMethodConfig<LightningPaymentMethodConfig>(
                lightningPaymentMethodId, _handlers);
            // A method pointing anywhere else belongs to the store owner and is never overwritten.
            if (IsBarkOrUnset(existing))
            {
                // Write a fresh per-store connection string when the toggle changed or Bark already
                // holds the method.
                if (checkoutToggleChanged || !string.IsNullOrWhiteSpace(existing?.GetExternalLightningUrl()))
                {
                    // Each time this branch runs it writes a freshly created connection string for
                    // this store.
                    string connectionString = _lightningCapabilityService.CreateConnectionString(store.Id);
                    store.SetPaymentMethodConfig(lightningHandler, new LightningPaymentMethodConfig
                    {
                        ConnectionString = connectionString
                    });
                }
                // Lightning exclusion follows the toggle only when the toggle changed, so enabling
                // also un-excludes Lightning and disabling excludes it.
                if (checkoutToggleChanged)
                    blob.SetExcluded(lightningPaymentMethodId, !paymentsEnabled);
                if (enablingArk)
                    blob.OnChainWithLnInvoiceFallback = true;
            }
            else
            {
                claimedLightning = false;
            }
        }

        // Bark becomes the default when it is being turned on, or when the default still points at
        // the legacy id.
        if (enablingArk || store.GetDefaultPaymentId() == BarkPlugin.LegacyPaymentMethodId)
            store.SetDefaultPaymentId(BarkPlugin.ArkPaymentMethodId);

        // Blob changes take effect on the store only here. The caller must still save the store
        // for them to be persisted.
        store.SetStoreBlob(blob);
        return claimedLightning;
    }

    /// <summary>Whether the store has Bark configured under the current or the legacy payment method id.</summary>
    internal static bool IsArkPaymentEnabled(StoreData store) =>
        store.GetPaymentMethodConfig(BarkPlugin.ArkPaymentMethodId, true) is not null ||
        store.GetPaymentMethodConfig(BarkPlugin.LegacyPaymentMethodId, true) is not null;

    /// <summary>
    /// True when the store's Lightning method has nothing configured or already points at Bark.
    /// </summary>
    internal static bool IsBarkOrUnset(LightningPaymentMethodConfig? config)
    {
        // Checks run in order: no config counts as unset, the server's internal node counts as
        // foreign, and an empty external URL counts as unset.
        if (config is null)
            return true;
        // The internal node is the server's own Lightning node and is never claimed for Bark.
        if (config.IsInternalNode)
            return false;
        var url = config.GetExternalLightningUrl();
        if (string.IsNullOrWhiteSpace(url))
            return true;
        // Only the type value from the connection string matters. "type=bark;…" and "type=BARK;…"
        // both match, and "type=lnd-rest;…" does not.
        LightningConnectionStringHelper.ExtractValues(url, out var type);
        return string.Equals(type, "bark", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>True when the automatic sweep reports that its fee tier cannot be reached with the
    /// store's auto-refresh threshold. Advisory only: the settings are saved either way.</summary>
    private async Task<bool> AutoSweepBandUnreachableAsync(string storeId)
    {
        // Without an automatic-sweep service there is nothing to warn about, so this returns
        // false.
        if (_autoSweep is null)
            return false;
        try
        {
            // Only an explicit false counts as unreachable.
            return await _autoSweep.IsBandReachableAsync(storeId, RequestAborted) == false;
        }
        catch (Exception ex) when (!(ex is OperationCanceledException && RequestAborted.IsCancellationRequested))
        {
            _logger.LogDebug(ex, "Could not check the automatic sweep's band for store {StoreId}", storeId);
            return false;
        }
    }

    /// <summary>
    /// Used by the Settings POST for validation. A failure is logged and returns null instead of
    /// blocking the save.
    /// </summary>
    private async Task<BarkRefreshThresholdInfo?> GetRefreshThresholdInfoAsync(string storeId)
    {
        try
        {
            using var apis = await _apiFactory.GetApisAsync(storeId);
            return await _arkInfoCache.GetRefreshThresholdInfoAsync(storeId, apis.Wallet,
                HttpContext.RequestAborted);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not fetch Ark server info for auto-refresh threshold validation for store {StoreId}", storeId);
            return null;
        }
    }

    [HttpPost("transactions/filters")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> SaveTransactionFilters(string storeId, bool hideRefreshes)
    {
        var setupResult = await RequireSetupAsync(storeId, false);
        if (setupResult is not null)
            return setupResult;
        // Stores the "hide refreshes" preference for the transaction list, then returns to the
        // overview page.
        await _dataService.SetHideRefreshMovementsAsync(storeId, hideRefreshes, RequestAborted);
        return RedirectToAction(nameof(Index), new { storeId });
    }
}
