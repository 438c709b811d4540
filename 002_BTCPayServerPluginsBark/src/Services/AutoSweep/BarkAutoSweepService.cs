/*
 * Runs automatic sweeps of a store's Ark balance to an on-chain destination and builds the data
 * the settings card shows about them. Each call reads the wallet afresh through the API factory:
 * spendable VTXOs with their blocks to expiry, the server's offboard fee schedule and bands, and
 * the refresh deadline. It then plans a batch with BarkAutoSweepPlanner, asks the server for a fee
 * quote, and sends through BarkOffboardOrchestrator. A per-store SemaphoreSlim serialises saves,
 * state changes, Sweep now and the background tick. A send is saved as pending before it goes out,
 * and later ticks settle it once a pending coin is no longer spendable, or after a day. Changes
 * are recorded as event rows, and most are also sent as notifications.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Notifications;
using BTCPayServer.Plugins.Bark.Services.Data;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>
/// The status card's data, built in stages by GetStatusAsync: From copies the stored row, a `with`
/// adds the wallet-derived figures, and BarkAutoSweepText.WithReason takes the result. Properties
/// left unset keep the defaults shown here.
/// </summary>
public sealed record BarkAutoSweepStatusView
{
    /// <summary>
    /// Here this is set to "not_set_up" (the default), "waiting" or "off" by From, or "unavailable"
    /// when the wallet can't be read.
    /// </summary>
    public string State { get; init; } = "not_set_up";
    public string? ReasonKind { get; init; }
    public string? Reason { get; init; }
    public bool Enabled { get; init; }
    public string? PauseReason { get; init; }
    public bool CanResume { get; init; }
    public string? DestinationDisplay { get; init; }
    public string? DestinationError { get; init; }
    /// <summary>
    /// The balance threshold in sats, as saved. SaveAsync refuses anything below 1.
    /// </summary>
    public long AmountSat { get; init; }
    /// <summary>
    /// The chosen fee tier in parts per million, so 2500 is 0.25%. BandPercent holds the same value
    /// as text.
    /// </summary>
    public long MaxPpm { get; init; }
    public string? BandPercent { get; init; }
    /// <summary>
    /// The limit on the total fee in basis points of the swept amount: 100 is 1%.
    /// </summary>
    public int MaxFeeBps { get; init; }
    public long ReserveSat { get; init; }
    public long SpendableSat { get; init; }
    public long ReadySat { get; init; }
    /// <summary>
    /// Due, ReadySat, NextQualifies* and DeadlineAt come from the plan and stay at their defaults
    /// when the wallet can't be read.
    /// </summary>
    public bool Due { get; init; }
    public DateTimeOffset? NextQualifiesAt { get; init; }
    public long NextQualifiesSat { get; init; }
    public DateTimeOffset? DeadlineAt { get; init; }
    /// <summary>
    /// A server quote when the plan is due and the destination checks out, otherwise the offline
    /// estimate for EstimatedOnSat. EstimateIsQuote tells the two apart.
    /// </summary>
    public long? EstimatedFeeSat { get; init; }
    public long? EstimatedOnSat { get; init; }
    public bool EstimateIsQuote { get; init; }
    public long SweepNowSat { get; init; }
    public bool FeesChanged { get; init; }
    public bool InFlight { get; init; }
    public string? PendingAddress { get; init; }
    public DateTimeOffset? NextAttemptAt { get; init; }
    public int ConsecutiveFailures { get; init; }
    /// <summary>
    /// Defaults to the service's limit, so the card can show the failure count against the point at
    /// which it pauses.
    /// </summary>
    public int MaxConsecutiveFailures { get; init; } = BarkAutoSweepService.MaxConsecutiveFailures;
    public BarkAutoSweepLastSweep? LastSweep { get; init; }
    public IReadOnlyList<BarkAutoSweepActivityItem> Activity { get; init; } = Array.Empty<BarkAutoSweepActivityItem>();

    /// <summary>
    /// Only the activity list is filled; every other property keeps its default, including the
    /// "not_set_up" state.
    /// </summary>
    public static BarkAutoSweepStatusView NotSetUp(IReadOnlyList<BarkAutoSweepActivityItem> activity)
        => new() { Activity = activity };

    /// <summary>
    /// Resuming is offered only for a pause caused by failures. The pending address is exposed only
    /// while a sweep is in flight, even if the row still holds one.
    /// </summary>
    public static BarkAutoSweepStatusView From(BarkAutoSweep sweep, IReadOnlyList<BarkAutoSweepActivityItem> activity, BarkAutoSweepLastSweep? last)
        => new()
        {
            State = sweep.Enabled ? "waiting" : "off",
            Enabled = sweep.Enabled,
            PauseReason = sweep.PauseReason,
            CanResume = sweep.PauseReason == "failures",
            DestinationDisplay = BarkAutoSweepService.DisplayFor(sweep, sweep.Destination),
            AmountSat = sweep.AmountSat,
            MaxPpm = sweep.MaxPpm,
            BandPercent = BarkAutoSweepService.PercentOfPpm(sweep.MaxPpm),
            MaxFeeBps = sweep.MaxFeeBps,
            ReserveSat = sweep.ReserveSat,
            InFlight = sweep.PendingInFlight,
            PendingAddress = sweep.PendingInFlight ? sweep.PendingAddress : null,
            NextAttemptAt = sweep.NextAttemptAt,
            ConsecutiveFailures = sweep.ConsecutiveFailures,
            LastSweep = last,
            Activity = activity
        };
}

/// <summary>
/// WindowBlocks is null when Reach reports int.MaxValue, which GetOptionsAsync treats as an
/// open-ended window.
/// </summary>
public sealed record BarkAutoSweepBandOption(long Ppm, string Percent, bool Reachable, int EnterAfterBlocks, int? WindowBlocks);

/// <summary>
/// Automatic sweeps of the Ark balance to an on-chain destination: the settings card's reads and
/// writes, Sweep now, and the background check (<see cref="TickAsync"/>) that sweeps once the
/// balance in the chosen fee tier passes the threshold. One check or sweep runs per store at a time.
/// </summary>
public sealed class BarkAutoSweepService
{
    /// <summary>
    /// The fee limit is allowed from 10 to 2000 basis points (0.1% to 20%), with 100 (1%) offered
    /// as the default.
    /// </summary>
    internal const int DefaultMaxFeeBps = 100;
    internal const int MinMaxFeeBps = 10;
    internal const int MaxMaxFeeBps = 2000;
    /// <summary>
    /// Automatic attempts that fail this many times in a row pause the sweep. Failed manual sweeps
    /// never count.
    /// </summary>
    internal const int MaxConsecutiveFailures = 5;
    /// <summary>
    /// How many of the newest events the status card lists as activity.
    /// </summary>
    private const int ActivityCount = 20;
    /// <summary>
    /// The source tag handed to the orchestrator for every send made by this service.
    /// </summary>
    private const string InternalSource = "auto-sweep";
    private const string Unreachable = "The Bark wallet or the Ark server is not reachable right now.";
    /// <summary>
    /// Used to turn block counts into clock estimates, so 6 blocks is shown as one hour ahead.
    /// </summary>
    private static readonly TimeSpan BlockTime = TimeSpan.FromMinutes(10);
    private static readonly TimeSpan ApiTimeout = TimeSpan.FromSeconds(30);
    /// <summary>
    /// How long a pending sweep is waited for before SettlePendingAsync gives it up as failed.
    /// </summary>
    private static readonly TimeSpan PendingTimeout = TimeSpan.FromDays(1);

    private readonly IBarkAutoSweepStore _store;
    private readonly IBarkAutoSweepDestinations _destinations;
    private readonly IElnevanApiFactory _apiFactory;
    private readonly IBarkDataService _dataService;
    private readonly BarkOffboardOrchestrator _offboard;
    private readonly BarkArkInfoCache _arkInfoCache;
    private readonly IBarkNotificationSender _notifications;
    private readonly ILogger<BarkAutoSweepService> _logger;
    /// <summary>
    /// One semaphore per store, created on first use and kept for the life of the service. Store
    /// ids are compared ordinally.
    /// </summary>
    private readonly ConcurrentDictionary<string, SemaphoreSlim> _gates = new(StringComparer.Ordinal);

    public BarkAutoSweepService(IBarkAutoSweepStore store, IBarkAutoSweepDestinations destinations,
        IElnevanApiFactory apiFactory, IBarkDataService dataService, BarkOffboardOrchestrator offboard,
        BarkArkInfoCache arkInfoCache, IBarkNotificationSender notifications, ILogger<BarkAutoSweepService> logger)
    {
        _store = store;
        _destinations = destinations;
        _apiFactory = apiFactory;
        _dataService = dataService;
        _offboard = offboard;
        _arkInfoCache = arkInfoCache;
        _notifications = notifications;
        _logger = logger;
    }

    /// <summary>What the sweep works from: the server's offboard fees, the deadline before the
    /// auto-refresh takes the VTXOs, and the spendable VTXOs with their blocks to expiry.</summary>
    private sealed record SweepWallet(string Network, BarkOffboardSchedule Schedule, IReadOnlyList<BarkSweepBand> Bands,
        int DeadlineBlocks, IReadOnlyList<BarkSweepVtxo> Vtxos);

    /// <summary>
    /// The store's own wallet is shown by a fixed label rather than by its stored value. A null
    /// destination of any other kind gives null.
    /// </summary>
    public static string? DisplayFor(BarkAutoSweep sweep, string? destination)
        => sweep.DestinationKind == BarkSweepDestinationKinds.BtcpayWallet
            ? BarkAutoSweepDestinations.WalletDisplay
            : destination is null ? null : BarkOffboardOrchestrator.DescribeDestination(destination);

    /// <summary>Changes with every save of the row, so a quote or an editor opened before it is stale.</summary>
    public static string Version(BarkAutoSweep sweep)
        => sweep.UpdatedAt.ToUnixTimeMilliseconds().ToString("x", CultureInfo.InvariantCulture);

    /// <summary>10,000 ppm is 1%: 2500 reads "0.25%".</summary>
    public static string PercentOfPpm(long ppm)
        => (ppm / 10_000m).ToString("0.####", CultureInfo.InvariantCulture) + "%";

    /// <summary>
    /// Turns a pause reason code into the sentence fragment used in notifications. A code not
    /// listed here is passed through as it is.
    /// </summary>
    public static string PauseText(string reason) => reason switch
    {
        BarkAutoSweepPauseReasons.Failures => $"{MaxConsecutiveFailures} sweeps in a row failed",
        BarkAutoSweepPauseReasons.DestinationStale => "the sweep destination is no longer valid",
        BarkAutoSweepPauseReasons.BandUnreachable => "with the auto-refresh threshold, Bark refreshes VTXOs before they reach the fee tier",
        _ => reason
    };

    /// <summary>
    /// The activity list is loaded before the row, so even a store that isn't set up gets its
    /// history. A wallet that can't be read still returns the stored settings, marked unavailable.
    /// </summary>
    public async Task<BarkAutoSweepStatusView> GetStatusAsync(string storeId, CancellationToken cancellationToken)
    {
        var events = await _store.GetEventsAsync(storeId, ActivityCount, cancellationToken);
        var activity = events.Select(BarkAutoSweepText.Activity).ToList();
        var sweep = await _store.GetAsync(storeId, cancellationToken);
        if (sweep is null)
            return BarkAutoSweepStatusView.NotSetUp(activity);

        // The newest Swept event feeds the "last sweep" summary, independently of the activity
        // list's length.
        var last = await _store.GetLastEventAsync(storeId, BarkAutoSweepEventKinds.Swept, cancellationToken);
        var view = BarkAutoSweepStatusView.From(sweep, activity, last is null ? null : BarkAutoSweepText.LastSweep(last));
        var wallet = await TryReadWalletAsync(storeId, cancellationToken);
        if (wallet is null)
            return view with { State = "unavailable", ReasonKind = "unavailable", Reason = Unreachable };

        // Recomputed on every read from the live VTXOs and the saved rules; the plan is never
        // stored.
        var plan = PlanFor(sweep, wallet);
        // Checks the stored destination against the wallet's network. Its QuoteAddress is what the
        // fee quote is priced against.
        var check = await _destinations.CheckStoredAsync(sweep, wallet.Network, cancellationToken);
        // A due round is quoted by the server; otherwise the offline formula prices a sweep of the threshold.
        var on = plan.SplitSat ?? (plan.Due ? plan.Batch.Sum(v => v.AmountSat) : sweep.AmountSat);
        // The server is only asked when a sweep is actually due and has a valid destination. A
        // failed quote comes back null and falls back to the offline estimate.
        var quoted = plan.Due && check.Ok
            ? await QuoteFeeAsync(storeId, plan.Batch.Select(v => v.Id).ToList(), plan.SplitSat, check.QuoteAddress, cancellationToken)
            : null;
        // Taken once, so both time estimates share one starting point.
        var now = DateTimeOffset.UtcNow;
        // NextQualifiesAt and DeadlineAt are block counts times ten minutes from now; for example,
        // 3 blocks gives now plus 30 minutes. FeesChanged compares the schedule hash accepted at
        // the last save with the server's current one. SweepNowSat uses the Sweep now planner,
        // which ignores the fee tier and respects only the reserve and the input limit.
        view = view with
        {
            DestinationError = check.Ok ? null : check.Error,
            SpendableSat = plan.SpendableSat,
            ReadySat = plan.ReadySat,
            Due = plan.Due,
            NextQualifiesAt = plan.BlocksUntilNextQualifies is { } next ? now + next * BlockTime : null,
            NextQualifiesSat = plan.NextQualifiesSat,
            DeadlineAt = plan.BlocksUntilDeadline is { } deadline ? now + deadline * BlockTime : null,
            EstimatedOnSat = on,
            EstimatedFeeSat = quoted ?? BarkAutoSweepBands.EstimateFeeSat(wallet.Schedule, on, sweep.MaxPpm),
            EstimateIsQuote = quoted is not null,
            SweepNowSat = BarkAutoSweepPlanner.SweepNow(wallet.Vtxos, sweep.ReserveSat, wallet.Schedule.MaxInputs).Sat,
            FeesChanged = sweep.ScheduleHash != wallet.Schedule.Hash
        };
        // The same `now` is passed on, so any times worked out there match the estimates above.
        return BarkAutoSweepText.WithReason(view, sweep, plan, now);
    }

    /// <summary>
    /// Returns null when the wallet can't be read, because the tiers and fee figures all come from
    /// the live schedule.
    /// </summary>
    public async Task<BarkAutoSweepOptionsView?> GetOptionsAsync(string storeId, CancellationToken cancellationToken)
    {
        var wallet = await TryReadWalletAsync(storeId, cancellationToken);
        if (wallet is null)
            return null;
        // May be null; the editor then gets no current settings, but it still gets the tiers.
        var sweep = await _store.GetAsync(storeId, cancellationToken);
        // Within one fee, reachable bands sort first because true orders above false under
        // OrderByDescending. For example, an unreachable 2500 ppm band and one reachable after 100
        // blocks collapse to the reachable one.
        var schedule = wallet.Schedule;
        // The editor keys a tier by its fee, so of bands with one fee the one reached soonest stands for it.
        var bands = wallet.Bands
            .Select(b => BarkAutoSweepBands.Reach(b, wallet.DeadlineBlocks, schedule.VtxoLifetimeBlocks))
            .GroupBy(r => r.Band.Ppm)
            .Select(g => g.OrderByDescending(r => r.Reachable).ThenBy(r => r.EnterAfterBlocks).First())
            .Select(r => new BarkAutoSweepBandOption(r.Band.Ppm, PercentOfPpm(r.Band.Ppm), r.Reachable, r.EnterAfterBlocks,
                r.WindowBlocks == int.MaxValue ? null : r.WindowBlocks))
            .ToList();
        // A check of the store's own wallet with an empty destination and index 0, telling the
        // editor whether that option can be offered at all.
        var walletCheck = await _destinations.ValidateAsync(storeId, BarkSweepDestinationKinds.BtcpayWallet, "", 0,
            wallet.Network, cancellationToken);
        // The suggested tier is the cheapest reachable band by ppm, or null when none is
        // reachable.
        return new BarkAutoSweepOptionsView(
            bands,
            bands.Where(b => b.Reachable).OrderBy(b => b.Ppm).Select(b => (long?)b.Ppm).FirstOrDefault(),
            schedule.BaseFeeSat,
            schedule.FixedAdditionalVb,
            schedule.FeerateSatPerKvb,
            schedule.VtxoLifetimeBlocks,
            walletCheck.Ok,
            walletCheck.Ok ? null : walletCheck.Error,
            sweep is null ? null : BarkAutoSweepCurrent.From(sweep),
            DefaultMaxFeeBps,
            MinMaxFeeBps,
            MaxMaxFeeBps);
    }

    /// <summary>
    /// When the store has no settings, the network passed on is an empty string. A null destination
    /// is passed on as an empty string too.
    /// </summary>
    public async Task<BarkSweepDestinationCheck> ValidateDestinationAsync(string storeId, string kind, string? destination,
        int startIndex, CancellationToken cancellationToken)
    {
        var settings = await _dataService.GetStoreSettingsAsync(storeId, cancellationToken);
        return await _destinations.ValidateAsync(storeId, kind, destination ?? "", startIndex, settings?.Network ?? "",
            cancellationToken);
    }

    /// <summary>
    /// The cheap range checks run before the gate is taken. For example, a MaxFeeBps of 5 is
    /// refused with the message "between 0.1% and 20%".
    /// </summary>
    public async Task<BarkAutoSweepResult> SaveAsync(string storeId, BarkAutoSweepSaveRequest request, BarkAutoSweepActor actor,
        CancellationToken cancellationToken)
    {
        if (request.AmountSat <= 0)
            return BarkAutoSweepResult.Fail("Enter a balance threshold of at least 1 sat.");
        if (request.ReserveSat < 0)
            return BarkAutoSweepResult.Fail("The reserve must be 0 sats or more.");
        if (request.MaxFeeBps is < MinMaxFeeBps or > MaxMaxFeeBps)
            return BarkAutoSweepResult.Fail($"The total fee limit must be between {MinMaxFeeBps / 100m}% and {MaxMaxFeeBps / 100m}%.");

        // Unlike Sweep now and the tick, a save waits its turn for the gate instead of giving up.
        var gate = Gate(storeId);
        await gate.WaitAsync(cancellationToken);
        try
        {
            var existing = await _store.GetAsync(storeId, cancellationToken);
            // Optimistic concurrency: the editor must send the version it loaded, or null when it
            // loaded no row. Any save in between changes UpdatedAt and so the version.
            if (request.ExpectedVersion != (existing is null ? null : Version(existing)))
                return BarkAutoSweepResult.Stale("The automatic sweep was changed in the meantime. Reload it and try again.");

            var wallet = await TryReadWalletAsync(storeId, cancellationToken);
            if (wallet is null)
                return BarkAutoSweepResult.Fail(Unreachable);
            // The tier must be exactly one of the reachable bands' ppm values. The tick's
            // BandReachable check is looser and accepts any reachable band at or below the tier.
            if (!wallet.Bands.Any(b => b.Ppm == request.MaxPpm && BarkAutoSweepBands.Reach(b, wallet.DeadlineBlocks, wallet.Schedule.VtxoLifetimeBlocks).Reachable))
                return BarkAutoSweepResult.Fail("Choose one of the offered fee tiers.");
            var check = await _destinations.ValidateAsync(storeId, request.Kind, request.Destination ?? "", request.StartIndex,
                wallet.Network, cancellationToken);
            if (!check.Ok)
                return BarkAutoSweepResult.Fail(check.Error);
            // Only the store's own, unchanged wallet goes without the merchant confirming the destination.
            var replaced = existing?.DestinationKind == BarkSweepDestinationKinds.BtcpayWallet && existing.DestinationPin != check.Pin;
            // Confirmation is needed for every kind other than the store wallet, and for the store
            // wallet when its pin differs from the one saved. For example, a saved pin A against a
            // checked pin B counts as replaced.
            if ((request.Kind != BarkSweepDestinationKinds.BtcpayWallet || replaced) && !request.Confirmed)
                return BarkAutoSweepResult.Fail("Confirm that the destination is yours before saving.");

            var now = DateTimeOffset.UtcNow;
            // A first save creates the row already enabled.
            var sweep = existing ?? new BarkAutoSweep { StoreId = storeId, Enabled = true };
            // Taken before any field is overwritten, so the DestinationChanged event can show the
            // old and the new destination.
            var previous = existing is null ? null : DisplayFor(existing, existing.Destination);
            // False for a new row, so a first save records Enabled rather than DestinationChanged.
            var destinationChanged = existing is not null && (existing.DestinationKind != request.Kind || existing.DestinationPin != check.Pin);
            var indexChanged = request.Kind == BarkSweepDestinationKinds.Xpub && existing?.XpubNextIndex != request.StartIndex;
            var rulesChanged = existing is not null && (existing.AmountSat != request.AmountSat || existing.MaxPpm != request.MaxPpm ||
                existing.MaxFeeBps != request.MaxFeeBps || existing.ReserveSat != request.ReserveSat);
            // A new destination also drops the record of used xpub indexes, which belonged to the
            // old key.
            if (existing is null || destinationChanged)
            {
                sweep.DestinationKind = request.Kind;
                sweep.Destination = check.Value;
                sweep.DestinationPin = check.Pin;
                sweep.XpubUsedIndexes = null;
            }
            // A new start index on the same key keeps the indexes already paid to, which stay skipped.
            if (existing is null || destinationChanged || indexChanged)
                sweep.XpubNextIndex = check.NextIndex ?? 0;
            sweep.AmountSat = request.AmountSat;
            sweep.MaxPpm = request.MaxPpm;
            sweep.MaxFeeBps = request.MaxFeeBps;
            sweep.ReserveSat = request.ReserveSat;
            // Saving is the merchant's answer to whatever paused the sweep, and to changed fees.
            sweep.ScheduleHash = wallet.Schedule.Hash;
            // The observed hash is reset as well, so the next tick doesn't report a fee change
            // that this save already accepted.
            sweep.ObservedScheduleHash = wallet.Schedule.Hash;
            // Clearing the pause, the failure count and the backoff lets the next tick try right
            // away.
            sweep.PauseReason = null;
            sweep.ConsecutiveFailures = 0;
            sweep.NextAttemptAt = null;
            sweep.ConfirmedAt = now;
            // Prefers the user id over the display name, cut to 50 characters.
            sweep.ConfirmedBy = Truncate(actor.UserId ?? actor.Name, 50);
            // Bumping UpdatedAt changes Version, so any quote or editor opened before this save is
            // refused as stale.
            sweep.UpdatedAt = now;
            await _store.SaveAsync(sweep, cancellationToken);

            // Events and notifications follow the save, so they describe the row as stored.
            var display = DisplayFor(sweep, sweep.Destination);
            if (existing is null)
            {
                await AddEventAsync(storeId, BarkAutoSweepEventKinds.Enabled, new() { Destination = display, Actor = actor.Name }, actor, cancellationToken);
                await NotifyAsync(storeId, new() { Kind = BarkAutoSweepNotification.Kinds.Enabled, Destination = display, Actor = actor.Name });
            }
            if (destinationChanged)
            {
                await AddEventAsync(storeId, BarkAutoSweepEventKinds.DestinationChanged,
                    new() { Destination = display, PreviousDestination = previous, Actor = actor.Name }, actor, cancellationToken);
                await NotifyAsync(storeId, new() { Kind = BarkAutoSweepNotification.Kinds.DestinationChanged, Destination = display, Actor = actor.Name });
            }
            // Only recorded for an existing row; a first save reports just Enabled.
            if (rulesChanged)
                await AddEventAsync(storeId, BarkAutoSweepEventKinds.SettingsChanged,
                    new() { Reason = BarkAutoSweepText.Rules(sweep), Actor = actor.Name }, actor, cancellationToken);
            return BarkAutoSweepResult.Success;
        }
        finally
        {
            // Released in finally, so every early return above also frees the store for the next
            // caller.
            gate.Release();
        }
    }

    /// <summary>"on"/"enable", "off"/"disable" and "resume".</summary>
    public async Task<BarkAutoSweepResult> SetStateAsync(string storeId, string action, BarkAutoSweepActor actor,
        CancellationToken cancellationToken)
    {
        // Waits for the gate like SaveAsync, so a state change queues behind a running check
        // instead of failing.
        var gate = Gate(storeId);
        await gate.WaitAsync(cancellationToken);
        try
        {
            var sweep = await _store.GetAsync(storeId, cancellationToken);
            if (sweep is null)
                return BarkAutoSweepResult.Fail("Set up automatic sweeps first.");
            var display = DisplayFor(sweep, sweep.Destination);
            string kind;
            switch (action)
            {
                // Enabling also clears any pause, the failure count and the backoff, just as
                // resume does.
                case "on" or "enable":
                    sweep.Enabled = true;
                    sweep.PauseReason = null;
                    sweep.ConsecutiveFailures = 0;
                    sweep.NextAttemptAt = null;
                    kind = BarkAutoSweepEventKinds.Enabled;
                    await NotifyAsync(storeId, new() { Kind = BarkAutoSweepNotification.Kinds.Enabled, Destination = display, Actor = actor.Name });
                    break;
                // Disabling leaves the pause reason and the failure count as they were, so they
                // still apply after re-enabling unless cleared.
                case "off" or "disable":
                    sweep.Enabled = false;
                    kind = BarkAutoSweepEventKinds.Disabled;
                    await NotifyAsync(storeId, new() { Kind = BarkAutoSweepNotification.Kinds.Disabled, Actor = actor.Name });
                    break;
                case "resume":
                    // Resuming a sweep that isn't paused returns success without saving or
                    // recording an event.
                    if (sweep.PauseReason is null)
                        return BarkAutoSweepResult.Success;
                    sweep.PauseReason = null;
                    sweep.ConsecutiveFailures = 0;
                    sweep.NextAttemptAt = null;
                    kind = BarkAutoSweepEventKinds.Resumed;
                    break;
                default:
                    return BarkAutoSweepResult.Fail("Unknown action.");
            }
            // Any accepted action bumps UpdatedAt, which makes quotes and editors opened earlier
            // stale.
            sweep.UpdatedAt = DateTimeOffset.UtcNow;
            await _store.SaveAsync(sweep, cancellationToken);
            // Only an Enabled event carries the destination; the others record just the actor.
            await AddEventAsync(storeId, kind, new()
            {
                Destination = kind == BarkAutoSweepEventKinds.Enabled ? display : null,
                Actor = actor.Name
            }, actor, cancellationToken);
            return BarkAutoSweepResult.Success;
        }
        finally
        {
            gate.Release();
        }
    }

    /// <summary>
    /// Returns only the quote. The row and the wallet read alongside it are discarded.
    /// </summary>
    public async Task<BarkSweepNowQuote> QuoteSweepNowAsync(string storeId, CancellationToken cancellationToken)
        => (await QuoteAsync(storeId, cancellationToken)).Quote;

    /// <summary>Sends what the merchant was quoted, refusing as stale when the settings, the coins,
    /// the amount or a higher fee no longer match that quote.</summary>
    public async Task<BarkAutoSweepResult> SweepNowAsync(string storeId, List<string> vtxoIds, string? version, long? feeSat,
        BarkAutoSweepActor actor, CancellationToken cancellationToken, long? amountSat = null)
    {
        // Takes the gate without waiting: a running tick, save or other sweep makes this return
        // stale at once.
        var gate = Gate(storeId);
        if (!await gate.WaitAsync(0, cancellationToken))
            return BarkAutoSweepResult.Stale("A sweep is already running for this store. Try again in a moment.");
        try
        {
            // Quotes again under the gate and compares the result with what the merchant accepted,
            // so the send uses current figures.
            var (quote, sweep, wallet) = await QuoteAsync(storeId, cancellationToken);
            // When no row exists, this check is skipped and the failed quote below reports it
            // instead.
            if (sweep is not null && version != Version(sweep))
                return BarkAutoSweepResult.Stale("The automatic sweep settings changed after this quote. Get a new quote.");
            if (!quote.Ok)
                return BarkAutoSweepResult.Fail(quote.Error!);
            // The coins must match as a set, ignoring order and duplicates. The amount is compared
            // only when one was sent, and a fee must always be given. A lower fee than the one
            // accepted passes: an accepted 350 with a new quote of 300 goes ahead, while a quote
            // of 400 is refused.
            if (!quote.VtxoIds.ToHashSet().SetEquals(vtxoIds) || (amountSat is { } amount && amount != quote.AmountSat) ||
                feeSat is not { } accepted || quote.FeeSat > accepted)
                return BarkAutoSweepResult.Stale("The balance or the fee changed after this quote. Get a new quote.");
            // A successful quote comes only after both the row and the wallet were read, so
            // neither is null here.
            return await SendAsync(sweep!, wallet!, quote.VtxoIds, quote.AmountSat, quote.FeeSat, "manual", actor, cancellationToken);
        }
        finally
        {
            gate.Release();
        }
    }

    /// <summary>Null when unknown: no enabled sweep, or the wallet can't be read.</summary>
    public async Task<bool?> IsBandReachableAsync(string storeId, CancellationToken cancellationToken)
    {
        // Absent or disabled sweeps give null rather than false.
        var sweep = await _store.GetAsync(storeId, cancellationToken);
        if (sweep is not { Enabled: true })
            return null;
        var wallet = await TryReadWalletAsync(storeId, cancellationToken);
        return wallet is null ? null : BandReachable(sweep, wallet);
    }

    /// <summary>
    /// The background check of one store, run by the auto-refresh pass before it refreshes: settles
    /// a pending sweep, pauses on a stale destination or an unreachable fee tier, and sweeps when the
    /// plan is due and its quoted fee is within the limit. Busy means a sweep is still in flight (or
    /// another check holds the store), so the refresh waits; Taken are the VTXOs this check sent.
    /// </summary>
    public async Task<BarkAutoSweepTick> TickAsync(string storeId, CancellationToken cancellationToken)
    {
        // Never waits: if a save, Sweep now or another tick holds the store, this returns Held.
        var gate = Gate(storeId);
        if (!await gate.WaitAsync(0, cancellationToken))
            return BarkAutoSweepTick.Held;
        try
        {
            var sweep = await _store.GetAsync(storeId, cancellationToken);
            // Nothing to do for a store without a row or with sweeps turned off.
            if (sweep is not { Enabled: true })
                return BarkAutoSweepTick.Nothing;
            var wallet = await TryReadWalletAsync(storeId, cancellationToken);
            // When the wallet can't be read, Held is returned only if a sweep is pending.
            if (wallet is null)
                return sweep.PendingInFlight ? BarkAutoSweepTick.Held : BarkAutoSweepTick.Nothing;
            // A pending sweep that is still unresolved keeps the store held. Once settled, either
            // way, the check goes on in the same tick.
            if (sweep.PendingInFlight && !await SettlePendingAsync(sweep, wallet, cancellationToken))
                return BarkAutoSweepTick.Held;
            // A paused sweep or one in backoff does nothing. A null NextAttemptAt compares as
            // false, so it doesn't block.
            if (sweep.PauseReason is not null || sweep.NextAttemptAt > DateTimeOffset.UtcNow)
                return BarkAutoSweepTick.Nothing;

            // The first hash seen is stored without an event. A later change records one
            // FeesChanged event and notification, then stores the new hash so the same change
            // isn't reported twice.
            if (sweep.ObservedScheduleHash != wallet.Schedule.Hash)
            {
                var changed = sweep.ObservedScheduleHash is not null;
                sweep.ObservedScheduleHash = wallet.Schedule.Hash;
                await _store.SaveAsync(sweep, cancellationToken);
                if (changed)
                {
                    await AddEventAsync(storeId, BarkAutoSweepEventKinds.FeesChanged, new(), null, cancellationToken);
                    await NotifyAsync(storeId, new() { Kind = BarkAutoSweepNotification.Kinds.FeesChanged });
                }
            }
            // An unreachable tier pauses the sweep until a save or resume.
            if (!BandReachable(sweep, wallet))
            {
                await PauseAsync(sweep, BarkAutoSweepPauseReasons.BandUnreachable, cancellationToken);
                return BarkAutoSweepTick.Nothing;
            }
            // A destination that no longer checks out pauses the sweep rather than counting as a
            // failed attempt.
            var check = await _destinations.CheckStoredAsync(sweep, wallet.Network, cancellationToken);
            if (!check.Ok)
            {
                await PauseAsync(sweep, BarkAutoSweepPauseReasons.DestinationStale, cancellationToken);
                return BarkAutoSweepTick.Nothing;
            }

            var plan = PlanFor(sweep, wallet);
            if (!plan.Due)
                return BarkAutoSweepTick.Nothing;
            var ids = plan.Batch.Select(v => v.Id).ToList();
            // A split round sends the planned amount; otherwise the batch's coins are swept whole.
            var amount = plan.SplitSat ?? plan.Batch.Sum(v => v.AmountSat);
            // A missing quote skips this tick without adding to the failure count, so the next
            // tick simply tries again.
            if (await QuoteFeeAsync(storeId, ids, plan.SplitSat, check.QuoteAddress, cancellationToken) is not { } fee)
                return BarkAutoSweepTick.Nothing;
            // fee / amount > MaxFeeBps / 10,000, without the division. The sweep waits for lower fees.
            if (fee * 10_000L > amount * sweep.MaxFeeBps)
            {
                // A SkippedFeeCap event is added only if the newest event isn't one already, so a
                // run of skipped ticks shows once. For example, a fee of 150 on 10,000 with a 1%
                // limit gives 1,500,000 > 1,000,000 and is skipped.
                var last = (await _store.GetEventsAsync(storeId, 1, cancellationToken)).FirstOrDefault();
                if (last?.Kind != BarkAutoSweepEventKinds.SkippedFeeCap)
                    await AddEventAsync(storeId, BarkAutoSweepEventKinds.SkippedFeeCap, new()
                    {
                        Reason = $"the fee of {BarkAutoSweepText.Sats(fee)} is above {sweep.MaxFeeBps / 100m}% of {BarkAutoSweepText.Sats(amount)}"
                    }, null, cancellationToken);
                return BarkAutoSweepTick.Nothing;
            }

            // A split round sends an amount, not coins: the whole batch stands in for what it spends.
            await SendAsync(sweep, wallet, plan.SplitSat is null ? ids : [], amount, fee,
                plan.AtDeadline ? "deadline" : "auto", null, cancellationToken, ids);
            // SendAsync's result is not looked at: the batch ids are returned as taken whether the
            // send succeeded, was submitted or failed.
            return new BarkAutoSweepTick(false, ids.ToHashSet());
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            // A failed check never holds back the refresh that runs after it.
            _logger.LogWarning(ex, "[bark] {EventName} store_id={StoreId} outcome={Outcome}", "bark.auto_sweep_tick", storeId, "exception");
            // Cancellation through the caller's own token is not caught here and propagates.
            return BarkAutoSweepTick.Nothing;
        }
        finally
        {
            // Released in finally, so every return above, including the exception path, frees the
            // store.
            gate.Release();
        }
    }

    /// <summary>
    /// Each semaphore admits one holder at a time, which is what serialises all work for a store.
    /// </summary>
    private SemaphoreSlim Gate(string storeId) => _gates.GetOrAdd(storeId, _ => new SemaphoreSlim(1, 1));

    private async Task<(BarkSweepNowQuote Quote, BarkAutoSweep? Sweep, SweepWallet? Wallet)> QuoteAsync(string storeId,
        CancellationToken cancellationToken)
    {
        // A failed quote carries zero amounts, no coins and no version.
        static BarkSweepNowQuote None(string error) => new(false, error, 0, 0, 0, null, Array.Empty<string>(), null);
        var sweep = await _store.GetAsync(storeId, cancellationToken);
        if (sweep is null)
            return (None("Set up automatic sweeps first: Sweep now sends to their destination."), null, null);
        // A pending sweep blocks Sweep now, so the same coins aren't sent twice.
        if (sweep.PendingInFlight)
            return (None("A sweep is still pending. Bark completes it automatically."), sweep, null);
        var wallet = await TryReadWalletAsync(storeId, cancellationToken);
        if (wallet is null)
            return (None(Unreachable), sweep, null);
        var check = await _destinations.CheckStoredAsync(sweep, wallet.Network, cancellationToken);
        if (!check.Ok)
            return (None(check.Error), sweep, wallet);

        // Sweep now ignores the fee tier and the threshold. It takes everything above the reserve,
        // up to the server's input limit.
        var plan = BarkAutoSweepPlanner.SweepNow(wallet.Vtxos, sweep.ReserveSat, wallet.Schedule.MaxInputs);
        if (plan.Sat <= 0)
            return (None(sweep.ReserveSat > 0 ? "There is nothing above the reserve to sweep." : "There is nothing to sweep."), sweep, wallet);
        var ids = plan.Batch.Select(v => v.Id).ToList();
        var fee = await QuoteFeeAsync(storeId, ids, plan.SplitSat, check.QuoteAddress, cancellationToken);
        if (fee is null)
            return (None("The Ark server gave no fee for this sweep. Try again later."), sweep, wallet);
        // Refused when the fee would take the whole amount: for example, a fee of 500 on 500 sats.
        if (fee >= plan.Sat)
            return (None("The fee would take the whole amount."), sweep, wallet);
        // What stays after the sweep, counting only unexpired coins and including the reserve. For
        // example, 80,000 unexpired with 50,000 swept leaves 30,000.
        var keep = wallet.Vtxos.Where(v => v.BlocksToExpiry > 0).Sum(v => v.AmountSat) - plan.Sat;
        return (new BarkSweepNowQuote(true, null, plan.Sat, fee.Value, keep, DisplayFor(sweep, sweep.Destination), ids,
            Version(sweep), sweep.ReserveSat), sweep, wallet);
    }

    /// <summary>
    /// Offboards the coins, or sends the amount when there are none (a split round), to the
    /// destination's next address. The attempt is saved as in flight first, so a crash or an
    /// unknown outcome leaves it pending rather than forgotten.
    /// </summary>
    private async Task<BarkAutoSweepResult> SendAsync(BarkAutoSweep sweep, SweepWallet wallet, IReadOnlyList<string> vtxoIds,
        long amountSat, long feeSat, string trigger, BarkAutoSweepActor? actor, CancellationToken cancellationToken,
        IReadOnlyList<string>? pendingIds = null)
    {
        // The trigger ("manual", "auto" or "deadline") decides whether a failure counts towards
        // pausing.
        var storeId = sweep.StoreId;
        string address;
        try
        {
            // If no address can be had, the attempt fails before anything is marked pending.
            address = await _destinations.NextAddressAsync(sweep, wallet.Network, cancellationToken);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            return await FailAsync(sweep, trigger, actor, "No address from the sweep destination: " + ex.Message, null, cancellationToken);
        }

        // An empty coin list is how callers ask for a split round, which sends an amount instead
        // of coins.
        var split = vtxoIds.Count == 0;
        sweep.PendingInFlight = true;
        sweep.PendingAddress = address;
        sweep.PendingSince = DateTimeOffset.UtcNow;
        sweep.PendingSplit = split;
        sweep.PendingDestinationKey = sweep.DestinationPin;
        // The ids SettlePendingAsync watches. For a split round these are the batch ids, or every
        // spendable coin when none were given.
        sweep.PendingVtxos = string.Join(',', split ? pendingIds ?? wallet.Vtxos.Select(v => v.Id).ToList() : vtxoIds);
        sweep.UpdatedAt = DateTimeOffset.UtcNow;
        // Saved before the call to the server, so a crash during the send still leaves the attempt
        // pending.
        await _store.SaveAsync(sweep, cancellationToken);

        // A split round sends amountSat on-chain; otherwise the listed coins are offboarded whole.
        var outcome = split
            ? await _offboard.SendOnchainAsync(storeId, amountSat, address, InternalSource, cancellationToken)
            : await _offboard.OffboardAsync(storeId, vtxoIds, address, InternalSource, cancellationToken);
        var destination = BarkOffboardOrchestrator.DescribeDestination(address);
        var details = new BarkAutoSweepEventDetails
        {
            AmountSat = amountSat, FeeSat = feeSat, NetSat = amountSat - feeSat, VtxoCount = split ? null : vtxoIds.Count,
            Txid = outcome.Txid, Destination = destination, Trigger = trigger, Actor = actor?.Name
        };
        // A parked or uncertain outcome stays pending. A later tick settles it by looking at which
        // coins were spent.
        if (outcome.Parked || outcome.Uncertain)
        {
            await AddEventAsync(storeId, BarkAutoSweepEventKinds.Submitted, details, actor, cancellationToken);
            return BarkAutoSweepResult.Done("The sweep was submitted. Bark completes it automatically.");
        }
        // A refused send goes to FailAsync, which clears the pending state before recording the
        // failure.
        if (!outcome.Ok)
            return await FailAsync(sweep, trigger, actor, outcome.Error ?? "The sweep was refused.", destination, cancellationToken);

        // A success clears the pending state and the backoff, and resets the failure count.
        ClearPending(sweep);
        sweep.ConsecutiveFailures = 0;
        sweep.NextAttemptAt = null;
        await _store.SaveAsync(sweep, cancellationToken);
        await AddEventAsync(storeId, BarkAutoSweepEventKinds.Swept, details, actor, cancellationToken);
        await NotifyAsync(storeId, new() { Kind = BarkAutoSweepNotification.Kinds.Swept, AmountSat = amountSat, FeeSat = feeSat, Destination = destination });
        return BarkAutoSweepResult.Done($"Swept {BarkAutoSweepText.Sats(amountSat)} to {destination}.");
    }

    /// <summary>A failed automatic attempt backs off 5, 10, 20, 40 minutes and pauses at the fifth;
    /// a failed Sweep now is only recorded.</summary>
    private async Task<BarkAutoSweepResult> FailAsync(BarkAutoSweep sweep, string trigger, BarkAutoSweepActor? actor, string error,
        string? destination, CancellationToken cancellationToken)
    {
        // Any failure clears the pending state, manual or not.
        ClearPending(sweep);
        int? retryMinutes = null;
        if (trigger != "manual")
        {
            sweep.ConsecutiveFailures++;
            if (sweep.ConsecutiveFailures >= MaxConsecutiveFailures)
                sweep.PauseReason = BarkAutoSweepPauseReasons.Failures;
            else
            {
                // Doubles from 5 minutes: failures 1 to 4 give 5, 10, 20 and 40. The fifth pauses
                // instead and sets no retry time.
                retryMinutes = 5 << (sweep.ConsecutiveFailures - 1);
                sweep.NextAttemptAt = DateTimeOffset.UtcNow.AddMinutes(retryMinutes.Value);
            }
        }
        await _store.SaveAsync(sweep, cancellationToken);
        await AddEventAsync(sweep.StoreId, BarkAutoSweepEventKinds.Failed,
            new() { Error = error, Destination = destination, Trigger = trigger, Actor = actor?.Name }, actor, cancellationToken);
        // RetryInMinutes stays null for manual failures and for the failure that pauses.
        await NotifyAsync(sweep.StoreId, new() { Kind = BarkAutoSweepNotification.Kinds.Failed, Destination = destination, RetryInMinutes = retryMinutes });
        // The Paused event and notification follow the Failed ones, so activity reads in order.
        if (sweep.PauseReason == BarkAutoSweepPauseReasons.Failures)
            await PausedAsync(sweep, cancellationToken);
        return BarkAutoSweepResult.Fail(error);
    }

    /// <summary>A pending sweep is done once any of its coins is spent, and given up after a day.</summary>
    private async Task<bool> SettlePendingAsync(BarkAutoSweep sweep, SweepWallet wallet, CancellationToken cancellationToken)
    {
        // Only coins the wallet currently reports as spendable count as unspent.
        var spendable = wallet.Vtxos.Select(v => v.Id).ToHashSet();
        // Done as soon as any watched id is missing: with a and b pending and only b still
        // spendable, the sweep counts as swept.
        var spent = (sweep.PendingVtxos ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Any(id => !spendable.Contains(id));
        // A missing PendingSince falls back to MinValue, so such a pending sweep is treated as
        // expired at once.
        var expired = DateTimeOffset.UtcNow - (sweep.PendingSince ?? DateTimeOffset.MinValue) > PendingTimeout;
        if (!spent && !expired)
            return false;

        // The Swept event reuses the amounts from the last Submitted event. The destination is
        // taken from the pending address when one was saved.
        var submitted = await _store.GetLastEventAsync(sweep.StoreId, BarkAutoSweepEventKinds.Submitted, cancellationToken);
        var details = BarkAutoSweepEventDetails.FromJson(submitted?.Details);
        var destination = sweep.PendingAddress is null ? details.Destination : BarkOffboardOrchestrator.DescribeDestination(sweep.PendingAddress);
        ClearPending(sweep);
        // Only a completed sweep resets the failure count; an expired one neither resets it nor
        // adds to it.
        if (spent)
            sweep.ConsecutiveFailures = 0;
        await _store.SaveAsync(sweep, cancellationToken);
        // An expired sweep is recorded as failed without a notification and without counting
        // towards a pause. Returning true lets the tick carry on.
        if (!spent)
        {
            await AddEventAsync(sweep.StoreId, BarkAutoSweepEventKinds.Failed,
                new() { Error = "The pending sweep did not complete.", Destination = destination }, null, cancellationToken);
            return true;
        }
        await AddEventAsync(sweep.StoreId, BarkAutoSweepEventKinds.Swept, details with { Destination = destination }, null, cancellationToken);
        await NotifyAsync(sweep.StoreId, new() { Kind = BarkAutoSweepNotification.Kinds.Swept, AmountSat = details.AmountSat, FeeSat = details.FeeSat, Destination = destination });
        return true;
    }

    /// <summary>
    /// Saves the reason first, then records the event and the notification.
    /// </summary>
    private async Task PauseAsync(BarkAutoSweep sweep, string reason, CancellationToken cancellationToken)
    {
        sweep.PauseReason = reason;
        sweep.UpdatedAt = DateTimeOffset.UtcNow;
        await _store.SaveAsync(sweep, cancellationToken);
        await PausedAsync(sweep, cancellationToken);
    }

    /// <summary>
    /// Callers set PauseReason before calling, which PauseText relies on.
    /// </summary>
    private async Task PausedAsync(BarkAutoSweep sweep, CancellationToken cancellationToken)
    {
        await AddEventAsync(sweep.StoreId, BarkAutoSweepEventKinds.Paused, new() { Reason = sweep.PauseReason }, null, cancellationToken);
        await NotifyAsync(sweep.StoreId, new() { Kind = BarkAutoSweepNotification.Kinds.Paused, Reason = PauseText(sweep.PauseReason!) });
    }

    /// <summary>
    /// Also bumps UpdatedAt, so clearing the pending state changes the version too.
    /// </summary>
    private static void ClearPending(BarkAutoSweep sweep)
    {
        sweep.PendingInFlight = false;
        sweep.PendingAddress = null;
        sweep.PendingSince = null;
        sweep.PendingVtxos = null;
        sweep.PendingSplit = false;
        sweep.PendingDestinationKey = null;
        sweep.UpdatedAt = DateTimeOffset.UtcNow;
    }

    /// <summary>
    /// The rules passed to the planner are the threshold, the tier and the reserve. Bands, the
    /// deadline and the input limit come from the wallet.
    /// </summary>
    private static BarkSweepPlan PlanFor(BarkAutoSweep sweep, SweepWallet wallet)
        => BarkAutoSweepPlanner.Plan(wallet.Vtxos, new BarkSweepRules(sweep.AmountSat, sweep.MaxPpm, sweep.ReserveSat),
            wallet.Bands, wallet.DeadlineBlocks, wallet.Schedule.MaxInputs);

    /// <summary>Some band at or below the fee tier lies between the refresh deadline and the VTXO lifetime.</summary>
    private static bool BandReachable(BarkAutoSweep sweep, SweepWallet wallet)
        => wallet.Bands.Any(b => b.Ppm <= sweep.MaxPpm &&
            BarkAutoSweepBands.Reach(b, wallet.DeadlineBlocks, wallet.Schedule.VtxoLifetimeBlocks).Reachable);

    /// <summary>Null when the wallet, the Ark server's info or the chain tip can't be read.</summary>
    private async Task<SweepWallet?> TryReadWalletAsync(string storeId, CancellationToken cancellationToken)
    {
        // Any failing step, other than cancellation by the caller's token, gives null rather than
        // an exception.
        try
        {
            var settings = await _dataService.GetStoreSettingsAsync(storeId, cancellationToken);
            // One set of API clients serves all three requests and is disposed when the method
            // returns.
            await using var apis = await _apiFactory.GetApisAsync(storeId, ApiTimeout);
            using var infoResponse = await apis.Wallet.ArkInfoAsync(cancellationToken);
            using var tipResponse = await apis.Bitcoin.TipAsync(cancellationToken);
            using var vtxosResponse = await apis.Wallet.VtxosAsync(cancellationToken: cancellationToken);
            // A response that isn't OK, or info without offboard fees, means the wallet can't be
            // used for a sweep.
            if (!infoResponse.TryOk(out var info) || info.Fees?.Offboard is not { } fees ||
                !tipResponse.TryOk(out var tip) || !vtxosResponse.TryOk(out var vtxos))
                return null;

            // The store's configured network wins over the one the server reports.
            var network = settings?.Network ?? info.Network;
            var threshold = await _arkInfoCache.GetRefreshThresholdInfoAsync(storeId, apis.Wallet, cancellationToken);
            var schedule = new BarkOffboardSchedule(fees.BaseFeeSat, fees.FixedAdditionalVb,
                fees.PpmExpiryTable ?? new List<PpmExpiryFeeEntry>(), info.OffboardFeerateSatPerKvb, info.MaxOffboardInputs,
                info.VtxoLifetime, info.MaxVtxoExitDepth);
            // The refresh threshold is resolved from the store's hours setting and the server's
            // threshold info, then turned into the block deadline before which the auto-refresh
            // acts.
            var deadline = BarkAutoSweepBands.DeadlineBlocks(
                BarkRefreshThresholdHelper.ResolveThresholdBlocks(settings?.AutoRefreshThresholdHours, threshold), network);
            // Blocks to expiry are the expiry height minus the tip: 900,100 at a tip of 900,000
            // gives 100. Expired coins give zero or less.
            var spendable = vtxos.Where(BarkApiHelper.IsSpendable)
                .Select(v => new BarkSweepVtxo(v.Id, v.AmountSat, v.ExpiryHeight - tip.TipHeight))
                .ToList();
            // The bands come from the schedule's ppm-by-expiry table, which is empty when the
            // server sends none.
            return new SweepWallet(network, schedule, BarkAutoSweepBands.GetBands(schedule.PpmExpiryTable), deadline, spendable);
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            // Logged at debug level only, since an unreachable wallet is reported to callers as
            // null.
            _logger.LogDebug(ex, "Could not read the wallet for the automatic sweep of store {StoreId}", storeId);
            return null;
        }
    }

    /// <summary>The server's quote: an offboard of the coins, or an on-chain send of a split amount.</summary>
    private async Task<long?> QuoteFeeAsync(string storeId, List<string> vtxoIds, long? splitSat, string address,
        CancellationToken cancellationToken)
    {
        // Quote failures, other than cancellation by the caller's token, become null, which
        // callers treat as "no quote".
        try
        {
            await using var apis = await _apiFactory.GetApisAsync(storeId, ApiTimeout);
            // A split amount is priced as an on-chain send to the address; otherwise the listed
            // coins are priced as an offboard.
            if (splitSat is { } amount)
            {
                using var send = await apis.Fees.SendOnchainFeeAsync(amount, address, cancellationToken);
                return send.TryOk(out var sendFee) ? sendFee.FeeSat : null;
            }
            using var offboard = await apis.Fees.OffboardFeeAsync(new OffboardFeeEstimateRequest(address, vtxoIds), cancellationToken);
            return offboard.TryOk(out var fee) ? fee.FeeSat : null;
        }
        catch (Exception ex) when (ex is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            _logger.LogDebug(ex, "Could not quote the automatic sweep of store {StoreId}", storeId);
            return null;
        }
    }

    /// <summary>
    /// UserId is null when there is no actor, as for tick events, and is cut to 50 characters
    /// otherwise.
    /// </summary>
    private Task AddEventAsync(string storeId, string kind, BarkAutoSweepEventDetails details, BarkAutoSweepActor? actor,
        CancellationToken cancellationToken)
        => _store.AddEventAsync(new BarkAutoSweepEvent
        {
            StoreId = storeId,
            Kind = kind,
            CreatedAt = DateTimeOffset.UtcNow,
            Details = details.ToJson(),
            UserId = Truncate(actor?.UserId, 50)
        }, cancellationToken);

    /// <summary>A notification that can't be sent never undoes what it reports.</summary>
    private async Task NotifyAsync(string storeId, BarkAutoSweepNotification notification)
    {
        // The store id is stamped on the notification here, so callers don't set it.
        notification.StoreId = storeId;
        try
        {
            // Every exception from sending is caught and logged, so a notification failure never
            // fails the operation that caused it.
            await _notifications.SendToSettingsManagers(storeId, notification);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not send the automatic sweep notification {Kind} for store {StoreId}", notification.Kind, storeId);
        }
    }

    /// <summary>
    /// Null, empty or short values are returned unchanged; a 60-character value keeps its first 50
    /// characters.
    /// </summary>
    private static string? Truncate(string? value, int max) => value is { Length: > 0 } v && v.Length > max ? v[..max] : value;
}
