/*
 * Provides two store-scoped GET actions of the Bark controller: a JSON fee preview for a send and
 * the setup page. PreviewSendFee checks setup through RequireSetupAsync and reads the store
 * settings for the network. It then resolves the destination and amount and branches on the
 * resolved kind, calling the store's API set from _apiFactory. Every path sets an outcome string
 * that the finally block logs at debug level, together with the elapsed time. Setup redirects once
 * setup is complete, and otherwise reuses saved endpoints only for server admins or when the
 * endpoints were approved.
 */
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text.Json;
using BTCPayServer.Data;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Stores;
using BTCPayServer.Payments;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Controllers;

public partial class UIBarkController : Controller
{
    [HttpGet("send-fee")]
    public async Task<IActionResult> PreviewSendFee(
        string storeId,
        [FromQuery] string? destination,
        [FromQuery] long? amountSat)
    {
        // Starts as success and is overwritten by each failing branch just before it returns, so
        // the finally log names the path that was taken.
        var outcome = "success";
        Exception? error = null;
        var sw = Stopwatch.StartNew();
        try
        {
            // Passing allowStoppedWallet: true lets a preview run while the wallet is stopped. Any
            // non-null requirement ends in a 400, and the requirement itself is not returned.
            var requirement = await RequireSetupAsync(storeId, allowStoppedWallet: true);
            if (requirement is not null)
            {
                outcome = "not_setup";
                return BadRequest(new { error = "Bark is not set up for this store." });
            }

            var settings = await _dataService.GetStoreSettingsAsync(storeId);
            // The resolver gets the raw query values, the literal "ark" and the store network,
            // which is null when the store has no settings.
            var resolved = BarkSendDestinationResolver.Resolve(
                destination,
                amountSat,
                "ark",
                settings?.Network);
            // Rejects an invalid resolution, an amount that is missing or not positive (for
            // example amountSat=0) and an unknown kind.
            if (resolved is not { IsValid: true } ||
                resolved.AmountSat is not > 0 ||
                resolved.Kind == BarkSendDestinationKind.Unknown)
            {
                outcome = "invalid_destination";
                return BadRequest(new { error = resolved.ValidationError ?? "Enter a destination and an amount to see the fee." });
            }

            // The check above guarantees AmountSat holds a positive value here.
            var amount = resolved.AmountSat!.Value;
            var kind = resolved.Kind.ToString();

            using var apis = await _apiFactory.GetApisAsync(storeId);
            // Ark sends skip the fee API. The reported fee is 0 and the gross amount equals the
            // requested amount.
            if (resolved.Kind == BarkSendDestinationKind.Ark)
            {
                var balance = ResolveBalance(await apis.Wallet.BalanceAsync(RequestAborted));
                if (balance is null)
                {
                    outcome = "api_error";
                    return BadRequest(new { error = "Could not check the Ark balance." });
                }

                // Compares the spendable balance with the amount. For example, 50,000 sat
                // spendable against 40,000 requested gives true, and 20,000 spendable against
                // 30,000 gives false.
                return Ok(new
                {
                    kind,
                    feeSat = 0L,
                    grossAmountSat = amount,
                    willSelfSpendRound = balance.SpendableSat >= amount
                });
            }

            if (resolved.Kind == BarkSendDestinationKind.Onchain)
            {
                // Normalizes the address against the store network. A parse failure or a null
                // address returns the parser's message, or a fallback message when the parser
                // gives none.
                if (!BarkOnchainAddressParser.TryNormalize(resolved.Destination, settings?.Network, out var address, out var addressError) ||
                    address is null)
                {
                    outcome = "invalid_address";
                    return BadRequest(new { error = addressError ?? "Destination address is required." });
                }

                var feeApiResponse = await apis.Fees.SendOnchainFeeAsync(amount, address, RequestAborted);
                FeeEstimateResponse? est = null;
                string? apiErr = null;
                // When the call does not succeed, a message is taken only from a 400 or 500
                // response. Any other status leaves apiErr null, so the generic message is used.
                if (feeApiResponse.TryOk(out est) == false)
                {
                    if (feeApiResponse.IsBadRequest is true)
                        apiErr = feeApiResponse.BadRequest()?.Message;
                    else if (feeApiResponse.IsInternalServerError is true)
                        apiErr = feeApiResponse.InternalServerError()?.Message;
                }

                if (est is null)
                {
                    outcome = "api_error";
                    return BadRequest(new { error = apiErr ?? "Could not estimate the fee." });
                }

                // Here willSelfSpendRound is true when the estimate lists at least one spent VTXO.
                return Ok(new
                {
                    kind,
                    feeSat = est.FeeSat,
                    grossAmountSat = est.GrossAmountSat,
                    willSelfSpendRound = est.VtxosSpent is { Count: > 0 }
                });
            }

            // Every kind other than Ark and Onchain falls through to the Lightning fee estimate.
            var lnFeeApiResponse = await apis.Fees.LightningSendFeeAsync(amount, RequestAborted);
            FeeEstimateResponse? lnEst = null;
            string? lnApiErr = null;
            if (lnFeeApiResponse.TryOk(out lnEst) == false)
            {
                if (lnFeeApiResponse.IsBadRequest is true)
                    lnApiErr = lnFeeApiResponse.BadRequest()?.Message;
                else if (lnFeeApiResponse.IsInternalServerError is true)
                    lnApiErr = lnFeeApiResponse.InternalServerError()?.Message;
            }

            if (lnEst is null)
            {
                outcome = "api_error";
                return BadRequest(new { error = lnApiErr ?? "Could not estimate the fee." });
            }

            return Ok(new
            {
                kind,
                feeSat = lnEst.FeeSat,
                grossAmountSat = lnEst.GrossAmountSat,
                willSelfSpendRound = lnEst.VtxosSpent is { Count: > 0 }
            });
        }
        catch (Exception ex)
        {
            // The exception is kept for the log and rethrown unchanged, so callers still see the
            // failure.
            outcome = "error";
            error = ex;
            throw;
        }
        finally
        {
            sw.Stop();
            // Logs only the exception's type name, never its message.
            _logger.LogDebug(
                "[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.send_fee",
                storeId,
                outcome,
                sw.ElapsedMilliseconds,
                error?.GetType().Name);
        }
    }

    [HttpGet("setup")]
    public async Task<IActionResult> Setup(string storeId)
    {
        var existing = await _dataService.GetStoreSettingsAsync(storeId);
        // A store whose setup is complete is sent to Index instead of the setup form.
        if (existing?.SetupComplete == true)
            return RedirectToAction(nameof(Index), new { storeId });
        // Non-admins get saved endpoints only after they were approved. Otherwise the config is
        // resolved from null settings.
        var requestedStoreSettings = IsServerAdmin || existing?.EndpointsApproved == true
            ? existing
            : null;
        var config = _config.ResolveStoreConfig(requestedStoreSettings);
        // Blank config values become null, so the view gets no default server in that case.
        var arkServerOverride = string.IsNullOrWhiteSpace(config.ArkServer) ? null : config.ArkServer;
        var esploraServerOverride = string.IsNullOrWhiteSpace(config.EsploraServer) ? null : config.EsploraServer;
        // Saved store endpoints take precedence over the config defaults when prefilling the
        // addresses, and only server admins may edit them.
        var model = new BarkSetupViewModel
        {
            StoreId = storeId,
            PaymentsEnabled = true,
            Network = config.Network,
            DefaultArkServer = arkServerOverride,
            DefaultEsploraServer = esploraServerOverride,
            BarkServerAddress = requestedStoreSettings?.ArkServer ?? arkServerOverride,
            BitcoinNodeAddress = requestedStoreSettings?.EsploraServer ?? esploraServerOverride,
            CanEditEndpoints = IsServerAdmin,
            CanCreateWallet = await CanCreateHotWalletAsync()
        };
        return View(model);
    }
}
