/*
 * Persistence for auto-sweep settings and their event log, with event kinds and pause reasons held
 * as plain string constants rather than enums. GetAsync and SaveAsync read and write one
 * BarkAutoSweep for a store, and AddEventAsync appends an event. The two readers fetch a list of
 * events capped by a limit, or the last event of one kind.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

public static class BarkAutoSweepEventKinds
{
    public const string Enabled = "enabled";
    public const string Disabled = "disabled";
    public const string SettingsChanged = "settings_changed";
    public const string DestinationChanged = "destination_changed";
    public const string Swept = "swept";
    public const string Submitted = "submitted";
    public const string Failed = "failed";
    public const string Paused = "paused";
    public const string Resumed = "resumed";
    public const string FeesChanged = "fees_changed";
    public const string SkippedFeeCap = "skipped_fee_cap";
}

/// <summary>
/// String values for pause reasons, kept apart from the event kinds above.
/// </summary>
public static class BarkAutoSweepPauseReasons
{
    public const string Failures = "failures";
    public const string DestinationStale = "destination_stale";
    public const string BandUnreachable = "band_unreachable";
}

public interface IBarkAutoSweepStore
{
    Task<BarkAutoSweep> GetAsync(string storeId, CancellationToken cancellationToken = default);
    Task SaveAsync(BarkAutoSweep sweep, CancellationToken cancellationToken = default);
    Task AddEventAsync(BarkAutoSweepEvent sweepEvent, CancellationToken cancellationToken = default);
    Task<IReadOnlyList<BarkAutoSweepEvent>> GetEventsAsync(string storeId, int limit, CancellationToken cancellationToken = default);
    /// <summary>
    /// The kind is passed as a plain string, such as a BarkAutoSweepEventKinds value.
    /// </summary>
    Task<BarkAutoSweepEvent> GetLastEventAsync(string storeId, string kind, CancellationToken cancellationToken = default);
}
