using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Abstractions.Constants;
using BTCPayServer.Abstractions.Contracts;
using BTCPayServer.Plugins.Bark.Lightning;
using BTCPayServer.Client;
using BTCPayServer.Client.JsonConverters;
using BTCPayServer;
using BTCPayServer.Payouts;
using BTCPayServer.Plugins.Bark.Services;
using BTCPayServer.Plugins.Bark.Services.AutoSweep;
using BTCPayServer.Plugins.Bark.Services.Data;
using BTCPayServer.Plugins.Bark.Services.Ledger;
using BTCPayServer.Services;
using BTCPayServer.Services.Invoices;
using BTCPayServer.Services.Rates;
using BTCPayServer.Services.Stores;
using BTCPayServer.Services.Wallets;
using BTCPayServer.Data;
using BTCPayServer.Lightning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Collections.Generic;
using System.Security.Claims;
using NBitcoin;
using Second.Elnevan.Api;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Controllers;

/// <summary>
/// Main controller for Bark plugin store-level UI.
/// Handles wallet setup, balance display and transaction history.
/// </summary>
[Authorize(Policy = Policies.CanViewStoreSettings, AuthenticationSchemes = AuthenticationSchemes.Cookie)]
[AutoValidateAntiforgeryToken]
[BarkExceptionGuard]
[Route("stores/{storeId}/plugins/bark")]
public partial class UIBarkController : Controller
{
    private readonly IElnevanApiFactory _apiFactory;
    private readonly IBarkDataService _dataService;
    private readonly StoreRepository _storeRepository;
    private readonly PaymentMethodHandlerDictionary _handlers;
    private readonly BarkFiatFormatter _fiatFormatter;
    private readonly BarkLedgerService _ledgerService;
    private readonly ILogger<UIBarkController> _logger;
    private readonly IBackgroundJobClient _backgroundJobClient;
    private readonly BarkArkInfoCache _arkInfoCache;
    private readonly EventAggregator _eventAggregator;
    private readonly BarkExitOrchestrator? _exitOrchestrator;
    private readonly BarkOffboardOrchestrator? _offboardOrchestrator;
    private readonly BarkExitStatusService _exitStatusService;
    private readonly BarkTransactionLabelService? _transactionLabels;
    private readonly IBarkEndpointValidator _endpointValidator;
    private readonly ElnevanConfiguration _config;
    private readonly BarkLightningCapabilityService _lightningCapabilityService;
    private readonly PoliciesSettings _policiesSettings;
    private readonly IAuthorizationService _authorizationService;
    private readonly IBarkBrantaVerifier? _brantaVerifier;
    private readonly IBarkWalletRestorer? _walletRestorer;
    private readonly BTCPayWalletProvider? _walletProvider;
    private readonly BarkTransactionTagService? _transactionTagService;
    private readonly IBarkInvoiceRateSource? _invoiceRateSource;
    private readonly LinkGenerator? _linkGenerator;
    private readonly BarkStoreEndpointPolicy _endpointPolicy;
    private readonly BarkAutoSweepService? _autoSweep;

    private const string LightningLeftAloneMessage =
        "This store's Bitcoin Lightning method already points at another node, so it was left as it is " +
        "and Lightning payments do not go through Bark. To change that, set its connection string from " +
        "Settings > Lightning > Custom node > Bark.";

    // --- Automatic sweeps (JSON) --------------------------------------------
    // These endpoints are what the Settings tab calls. They are deliberately thin:
    // every rule lives in BarkAutoSweepService and the option constructors, so the
    // site can never accept values the engine would later refuse.

    [HttpGet("settings/auto-sweep/status")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public Task<IActionResult> AutoSweepStatus(string storeId)
        => AutoSweepJsonAsync(storeId, "bark.auto_sweep_status", async sweep =>
        {
            var status = await sweep.GetStatusAsync(storeId, RequestAborted);
            return Json(status);
        });

    [HttpGet("settings/auto-sweep/options")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public Task<IActionResult> AutoSweepOptions(string storeId)
        => AutoSweepJsonAsync(storeId, "bark.auto_sweep_options", async sweep =>
        {
            // Blocked states must be readable: a store mid-exit (or stuck behind a
            // multisig wallet) still owns sweeps configured before that, and saying
            // nothing at all looks like the feature vanished.
            var options = await sweep.GetOptionsAsync(storeId, RequestAborted);
            // A null result means the wallet or Ark server could not be reached. A blocked state
            // still comes back as options.
            if (options is null)
                return Unavailable("The Bark wallet or the Ark server is not reachable right now.");

            // The rate and currency travel with the options so the site never has to
            // render a quote in a stale or guessed fiat code.
            var (rate, code) = await _fiatFormatter.FetchFiatRateAsync(storeId, CurrentStore, RequestAborted);
            // The rate and code are fetched on every call, after the options, so both reach the
            // client in the same response.
            return Json(new { options, fiatRate = rate, fiatCurrency = code });
        });

    [HttpPost("settings/auto-sweep/validate")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public Task<IActionResult> AutoSweepValidate(string storeId, [FromBody] AutoSweepValidateRequest? request)
        => AutoSweepJsonAsync(storeId, "bark.auto_sweep_validate", async sweep =>
        {
            // A missing body becomes an empty kind, a null destination and index 0. The service
            // decides whether that is acceptable.
            var check = await sweep.ValidateDestinationAsync(
                storeId,
                request?.Kind ?? "",
                request?.Destination,
                request?.StartIndex ?? 0,
                RequestAborted);

            // Both halves ride along with the verdict, so accepting a bare xpub can
            // reveal its credentials card in the same round trip. Nothing here adds a
            // network call: the same derivation that validated the key produced them.
            return Json(new
            {
                check.Ok,
                check.Error,
                value = check.Value,
                check.Display,
                check.Pin,
                preview = check.PreviewAddresses,
                nextIndex = check.NextIndex,
                walletLabel = check.WalletLabel,
                fingerprints = check.Fingerprints ?? Array.Empty<string>()
            });
        });

    [HttpPost("settings/auto-sweep")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public Task<IActionResult> AutoSweepSave(string storeId, [FromBody] BarkAutoSweepSaveRequest? request)
        => AutoSweepJsonAsync(storeId, "bark.auto_sweep_save", async sweep =>
        {
            // A missing body is refused here, before the service is called. The other endpoints
            // pass empty defaults on instead.
            if (request is null)
                return BadRequest(new { success = false, error = "Nothing to save." });

            var result = await sweep.SaveAsync(storeId, request, Actor(), RequestAborted);
            return Result(result);
        });

    [HttpPost("settings/auto-sweep/state")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public Task<IActionResult> AutoSweepState(string storeId, [FromBody] AutoSweepStateRequest? request)
        => AutoSweepJsonAsync(storeId, "bark.auto_sweep_state", async sweep =>
        {
            // A missing action is passed on as an empty string for the service to refuse.
            var result = await sweep.SetStateAsync(storeId, request?.Action ?? "", Actor(), RequestAborted);
            return Result(result);
        });

    /// <summary>
    /// The void size and Ark fee the "sweep now" dialog asks about before committing.
    /// Read-only: requesting a quote locks nothing and spends nothing.
    /// </summary>
    [HttpGet("settings/auto-sweep/sweep-now-quote")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public Task<IActionResult> AutoSweepSweepNowQuote(string storeId)
        => AutoSweepJsonAsync(storeId, "bark.auto_sweep_now_quote", async sweep =>
        {
            var quote = await sweep.QuoteSweepNowAsync(storeId, RequestAborted);
            return Json(quote);
        });

    [HttpPost("settings/auto-sweep/sweep-now")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public Task<IActionResult> AutoSweepSweepNow(string storeId, [FromBody] AutoSweepSweepNowRequest? request)
        => AutoSweepJsonAsync(storeId, "bark.auto_sweep_now", async sweep =>
        {
            // A missing body means no VTXO ids and no version, fee or amount. The service decides
            // what an empty selection does.
            var result = await sweep.SweepNowAsync(
                storeId,
                request?.VtxoIds ?? new List<string>(),
                request?.Version,
                request?.FeeSat,
                Actor(),
                RequestAborted,
                request?.AmountSat);
            return Result(result);
        });

    /// <summary>
    /// Runs an auto-sweep endpoint behind its own setup guard and error boundary.
    /// A damaged sweep configuration degrades to "unavailable" rather than taking
    /// the Bark settings screen down with it.
    /// </summary>
    private async Task<IActionResult> AutoSweepJsonAsync(string storeId, string eventName,
        Func<BarkAutoSweepService, Task<IActionResult>> action)
    {
        var stopwatch = Stopwatch.StartNew();
        // Each early exit overwrites this before returning, so the finally block logs the actual
        // outcome.
        var outcome = "success";
        try
        {
            if (_autoSweep is null)
            {
                outcome = "unavailable";
                return Unavailable("Automatic sweeps are not available.");
            }

            // With allowStoppedWallet set, only SetupComplete is checked, so a store with
            // unapproved endpoints or a damaged wallet can still reach these endpoints. The
            // redirect returned here is discarded: a JSON caller gets a 400 instead.
            if (await RequireSetupAsync(storeId, allowStoppedWallet: true) is not null)
            {
                outcome = "not_setup";
                return BadRequest(new { success = false, error = "Bark is not set up for this store." });
            }

            return await action(_autoSweep);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !RequestAborted.IsCancellationRequested)
        {
            // The filter lets a cancellation through only when the client has actually aborted the
            // request. Any other exception, including a cancellation raised while the request is
            // still live, is logged and turned into a 503 instead of escaping.
            outcome = "error";
            _logger.LogWarning(ex, "[bark] {EventName} store_id={StoreId} outcome={Outcome}",
                eventName, storeId, outcome);
            return Unavailable("Something went wrong. Check the BTCPay Server logs.");
        }
        finally
        {
            // Written for every call, at Debug, including failures that were already logged as
            // warnings above.
            _logger.LogDebug(
                "[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs}",
                eventName, storeId, outcome, stopwatch.ElapsedMilliseconds);
        }
    }

    private IActionResult Result(BarkAutoSweepResult result)
    {
        if (result.Ok)
            return Json(new { success = true, ok = true, message = result.Message });

        // A concurrent sweep is a retryable condition for the client, not a fault.
        return StatusCode(result.Conflict ? 409 : 400, new { success = false, error = result.Error });
    }

    /// <summary>
    /// Failures share the success/error shape, so the client reads one field whatever the status.
    /// </summary>
    private IActionResult Unavailable(string error)
        => StatusCode(503, new { success = false, error });

    /// <summary>
    /// Either value may be null: a user without a NameIdentifier claim, or with no identity name,
    /// still yields an actor.
    /// </summary>
    private BarkAutoSweepActor Actor()
        => new(User.FindFirstValue(ClaimTypes.NameIdentifier), User.Identity?.Name);

    /// <summary>
    /// Without an HttpContext, as when the controller is built directly, calls get a token that
    /// never cancels.
    /// </summary>
    private CancellationToken RequestAborted =>
        HttpContext?.RequestAborted ?? CancellationToken.None;

    public UIBarkController(
        IElnevanApiFactory apiFactory,
        IBarkDataService dataService,
        StoreRepository storeRepository,
        PaymentMethodHandlerDictionary handlers,
        RateFetcher rateFetcher,
        DisplayFormatter displayFormatter,
        DefaultRulesCollection defaultRules,
        CurrencyNameTable currencies,
        ILogger<UIBarkController> logger,
        IBackgroundJobClient backgroundJobClient,
        BarkArkInfoCache arkInfoCache,
        EventAggregator eventAggregator,
        ElnevanConfiguration config,
        IBarkEndpointValidator endpointValidator,
        BarkLightningCapabilityService lightningCapabilityService,
        PoliciesSettings policiesSettings,
        IAuthorizationService authorizationService,
        BarkExitOrchestrator? exitOrchestrator = null,
        BarkOffboardOrchestrator? offboardOrchestrator = null,
        BarkTransactionLabelService? transactionLabels = null,
        BarkExitStatusService? exitStatusService = null,
        IBarkBrantaVerifier? brantaVerifier = null,
        IBarkWalletRestorer? walletRestorer = null,
        BTCPayWalletProvider? walletProvider = null,
        BarkTransactionTagService? transactionTagService = null,
        LinkGenerator? linkGenerator = null,
        BarkStoreEndpointPolicy? endpointPolicy = null,
        BarkFiatFormatter? fiatFormatter = null,
        BarkLedgerService? ledgerService = null,
        IBarkInvoiceRateSource? invoiceRateSource = null,
        BarkAutoSweepService? autoSweep = null)
    {
        _autoSweep = autoSweep;
        _transactionTagService = transactionTagService;
        _invoiceRateSource = invoiceRateSource;
        _linkGenerator = linkGenerator;
        _apiFactory = apiFactory;
        _dataService = dataService;
        _storeRepository = storeRepository;
        _handlers = handlers;
        // Every test in the suite constructs this controller with the historical
        // arguments and no formatter, so an inline fallback keeps fiat rendering on
        // the intended path rather than on the raise-BTC path.
        _fiatFormatter = fiatFormatter ?? new BarkFiatFormatter(
            storeRepository, rateFetcher, displayFormatter, defaultRules, currencies,
            NullLogger<BarkFiatFormatter>.Instance);
        // Only the test suite leaves this null: production always injects it. The
        // empty cache makes a direct call degrade to blank fees instead of throwing.
        _ledgerService = ledgerService ?? new BarkLedgerService(
            apiFactory, dataService, new MemoryCache(new MemoryCacheOptions()));
        _logger = logger;
        _backgroundJobClient = backgroundJobClient;
        _arkInfoCache = arkInfoCache;
        _eventAggregator = eventAggregator;
        _endpointValidator = endpointValidator;
        _lightningCapabilityService = lightningCapabilityService;
        _policiesSettings = policiesSettings;
        _authorizationService = authorizationService;
        _exitStatusService = exitStatusService ?? new(null);
        _exitOrchestrator = exitOrchestrator;
        _offboardOrchestrator = offboardOrchestrator;
        _transactionLabels = transactionLabels;
        _config = config;
        _brantaVerifier = brantaVerifier;
        _walletRestorer = walletRestorer;
        _walletProvider = walletProvider;
        // Constructed directly in the test suite (which does not exercise this
        // path), so fall back to an equivalent instance keyed on the passed config.
        _endpointPolicy = endpointPolicy
            ?? new BarkStoreEndpointPolicy(config, dataService, NullLogger<BarkStoreEndpointPolicy>.Instance);
    }

    /// <summary>
    /// Null when there is no HttpContext or no store data is attached to the request.
    /// </summary>
    private StoreData? CurrentStore => HttpContext?.GetStoreData();

    /// <summary>
    /// Ensures Bark is set up for this store. Returns a redirect if not.
    /// </summary>
    private async Task<IActionResult?> RequireSetupAsync(string storeId, bool allowStoppedWallet = false)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId);
        // A missing settings row and a half-finished setup both send the user back to Setup.
        if (settings is null || !settings.SetupComplete)
            return RedirectToAction(nameof(Setup), new { storeId });
        // allowStoppedWallet lets the settings page render while the wallet thread
        // is down: that is precisely when restarting it is the user's remedy.
        if (allowStoppedWallet)
            return null;
        // Endpoint approval is checked before wallet health, so a store with both problems lands
        // on Servers first.
        if (_endpointPolicy.GetUnapprovedEndpoints(storeId, settings) is not null)
            return RedirectToAction(nameof(Servers), new { storeId });

        // Every wallet-bound screen reuses this one guard so a damaged wallet path
        // always lands on the recovery screen instead of a raw exception.
        var problem = _walletRestorer?.GetWalletProblem(storeId, settings);
        // With no wallet restorer registered, problem stays null and this check never redirects.
        if (problem.HasValue)
            return RedirectToAction(nameof(RestoreWallet), new { storeId });
        return null;
    }

    [HttpGet("dashboard/recent-transactions")]
    public IActionResult RecentTransactionsDashboard(string storeId)
    {
        // The widget is rendered with linkTitle off.
        return ViewComponent("BarkRecentTransactionsDashboardWidget", new { storeId, linkTitle = false });
    }

    /// <summary>
    /// Starts the store's emergency exit: reduces every Ark position back to on-chain coins.
    ///
    /// The request deliberately does not wait for the mass exit to start before answering. An
    /// exit can involve many talks with the Ark server, which would leave this POST hanging for
    /// minutes, and a hung request invites a second submit from the user.
    /// </summary>
    [HttpPost("emergency-exit")]
    [Authorize(Policy = Policies.CanModifyStoreSettings)]
    public async Task<IActionResult> EmergencyExit(string storeId)
    {
        var stopwatch = Stopwatch.StartNew();
        var outcome = "success";
        Exception? fault = null;
        try
        {
            // Unlike the sweep endpoints, this uses the full guard: the wallet must be running,
            // every endpoint approved and the wallet path healthy.
            var setup = await RequireSetupAsync(storeId);
            if (setup is not null) { outcome = "not_setup"; return setup; }
            // Reached only after the setup guard passed, so a missing store here means the store
            // data was not resolved for this request.
            if (CurrentStore is null) { outcome = "not_found"; return NotFound(); }
            // Without an orchestrator the user is sent back to Settings with a readable error
            // rather than a failed request.
            if (_exitOrchestrator is null) { outcome = "unavailable"; TempData["ErrorMessage"] = "Emergency exit is not available."; return RedirectToAction(nameof(Settings), new { storeId }); }

            // Refuse up front when the wallet plainly cannot cover the exit's own
            // Bitcoin network fees, rather than discovering that later as a failed
            // exit after coins have already started moving. Treating the known
            // on-chain balance as the floor is deliberately loose: it will not
            // catch every edge case (a concurrent spend, an underestimated fee),
            // but it does stop the most common one, an empty wallet, with a
            // readable message instead of whatever the procedure happens to
            // surface first.
            using var apis = await _apiFactory.GetApisAsync(storeId);
            var vtxosResult = await apis.Wallet.VtxosAsync(cancellationToken: RequestAborted);
            // A failed listing, or an Ok result carrying null, counts as no VTXOs. The summary is
            // still told they were loaded, so the balance check rests on the rest of what it
            // reads.
            var vtxos = vtxosResult.IsOk ? vtxosResult.Ok() ?? new List<WalletVtxoInfo>() : new List<WalletVtxoInfo>();
            var summary = await _exitStatusService.GetSummaryAsync(apis, vtxos: vtxos, estimateExitFee: true, cancellationToken: RequestAborted);
            // An exit the wallet cannot pay on-chain fees for is refused before anything is
            // scheduled or any notification is sent.
            if (!summary.HasSufficientOnchainBalance)
            {
                outcome = "insufficient_onchain_balance";
                // TempData carries this flag across the redirect to the next request only.
                TempData["BarkEmergencyExitInsufficient"] = "true";
                return RedirectToAction(nameof(Settings), new { storeId });
            }

            // The mass exit is long-running, so it never runs inside this request: it is
            // scheduled in the background and the store is notified that it is pending.
            var orchestrator = _exitOrchestrator;
            // The lambda captures the local, which the null check above already covered, rather
            // than reading the nullable field later when the job runs. TimeSpan.Zero asks for the
            // job to start as soon as the scheduler can take it.
            _backgroundJobClient.Schedule(ct => orchestrator.RunFullExitAsync(storeId, ct), TimeSpan.Zero);
            // The notification is sent only after the job is scheduled. If sending throws, the
            // exit is already queued, and the catch below records the error and rethrows it.
            await orchestrator.SendPendingNotificationAsync(storeId);
            TempData["BarkEmergencyExitStarted"] = "true";
            return RedirectToAction(nameof(Settings), new { storeId });
        }
        catch (Exception ex) { outcome = "error"; fault = ex; throw; }
        finally
        {
            // Logged once per call at Information. error_type is empty unless an exception
            // escaped.
            stopwatch.Stop();
            _logger.LogInformation("[bark] {EventName} store_id={StoreId} outcome={Outcome} duration_ms={DurationMs} error_type={ErrorType}",
                "bark.emergency_exit", storeId, outcome, stopwatch.ElapsedMilliseconds, fault?.GetType().Name);
        }
    }
}
