using System;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>One line of the auto-sweep activity log, ready to render on the status or
/// settings page. <paramref name="Actor"/> is the raw store user id; the others are
/// pre-formatted strings.</summary>
public sealed record BarkAutoSweepActivityItem(
    DateTimeOffset At,
    string Text,
    string? Actor,
    string? Txid);

/// <summary>Public projection of the last sweep that broadcast, for the widget card "Last
/// sweep" row. <paramref name="AmountSat"/> is null when the original amount was not
/// recorded.</summary>
public sealed record BarkAutoSweepLastSweep(DateTimeOffset At, long? AmountSat, string Txid);
