using System;
using System.Globalization;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>
/// Pure text-derivation helpers that turn an auto-sweep row, plan, or activity entry into the
/// human strings the page's status card and history rows show.
/// </summary>
internal static class BarkAutoSweepText
{
	/// <summary>
	/// A null amount prints as "0 sats". The invariant N0 format gives "1,234 sats" whatever the
	/// server culture.
	/// </summary>
	internal static string Sats(long? value) => value.GetValueOrDefault().ToString("N0", Invariant) + " sats";

	internal static string Rules(BarkAutoSweep sweep)
	{
		// Converts basis points to percent: 50 bps becomes 0.5, printed as "0.5%".
		decimal feeCap = sweep.MaxFeeBps / 100m;
		string trigger = sweep.ReserveSat > 0
			? $"Bark leaves {Sats(sweep.ReserveSat)} in Ark as a reserve. A sweep runs when {Sats(sweep.AmountSat)} of the balance above it has reached the {BarkAutoSweepService.PercentOfPpm(sweep.MaxPpm)} fee tier, and sends all of that balance."
			: $"A sweep runs when {Sats(sweep.AmountSat)} of your Ark balance has reached the {BarkAutoSweepService.PercentOfPpm(sweep.MaxPpm)} fee tier." +
			  " Each sweep sends all of your Ark balance that has reached this fee tier.";
		return trigger + " A sweep that costs more than " + feeCap.ToString("0.##", Invariant) + "% in fees waits for lower on-chain fees.";
	}

	internal static BarkAutoSweepLastSweep? LastSweep(BarkAutoSweepEvent e)
	{
		BarkAutoSweepEventDetails d = BarkAutoSweepEventDetails.FromJson(e.Details);
		return new BarkAutoSweepLastSweep(e.CreatedAt, d.AmountSat, d.Txid);
	}

	internal static BarkAutoSweepActivityItem Activity(BarkAutoSweepEvent e)
	{
		BarkAutoSweepEventDetails d = BarkAutoSweepEventDetails.FromJson(e.Details);
		string destination = d.Destination ?? "the sweep destination";
		// An unrecognized event kind shows its raw kind string instead of failing.
		string text = e.Kind switch
		{
			"enabled" => $"Turned on. Sweeps are sent to {destination}.",
			"disabled" => "Turned off.",
			"settings_changed" => "Rules changed. " + d.Reason,
			"destination_changed" => $"Destination changed from {d.PreviousDestination ?? "none"} to {destination}." + (d.Reason is null ? "" : " " + d.Reason),
			"swept" => $"Swept {Sats(d.AmountSat)} to {destination}" +
				(d.FeeSat is { } fee ? ", fee " + Sats(fee) : "") +
				(d.Trigger switch { "manual" => " (Sweep now).", "deadline" => " (sent before refresh).", _ => "." }),
			"submitted" => $"Sweep of {Sats(d.AmountSat)} to {destination} is pending. Bark completes it automatically.",
			"failed" => "Sweep failed. " + (d.Error ?? "Unknown error."),
			"paused" => "Paused: " + BarkAutoSweepService.PauseText(d.Reason ?? "") + ".",
			"resumed" => d.Reason is null ? "Resumed." : "Resumed: " + d.Reason + ".",
			"fees_changed" => "The Ark server changed its on-chain payment fees.",
			"skipped_fee_cap" => "Sweep delayed: " + d.Reason + ".",
			_ => e.Kind
		};
		return new BarkAutoSweepActivityItem(e.CreatedAt, text, d.Actor, d.Txid);
	}

	/// <summary>
	/// Layers the current "why" reason on top of the resolved status view. The caller passes the
	/// plan it already derived from (sweep, balance) so the band/wait derivation does not have to
	/// be duplicated here.
	/// </summary>
	internal static BarkAutoSweepStatusView WithReason(BarkAutoSweepStatusView view, BarkAutoSweep sweep, BarkSweepPlan plan, DateTimeOffset now)
	{
		// The checks run in priority order: off, paused, in flight, blocked destination, retry
		// delay, fee cap, then the plan's wait state. Reordering them changes which single reason
		// the card shows.
		if (!sweep.Enabled)
			return view with { State = "off", ReasonKind = "off" };
		if (sweep.PauseReason is { } pause)
			return view with
			{
				State = "paused",
				ReasonKind = "paused",
				Reason = "Paused: " + BarkAutoSweepService.PauseText(pause) + "."
			};
		if (sweep.PendingInFlight)
			return view with { State = "sweeping", ReasonKind = "in_flight" };
		// A destination this server can no longer send to is a stop, not a wait: left to the
		// scanner, it retries forever and never says why the auto-sweep is not working.
		if (view.DestinationError is { } blocked)
			return view with { State = "paused", ReasonKind = "destination", Reason = blocked };
		// A retry time that has already passed no longer holds the sweep.
		if (sweep.NextAttemptAt is { } delayedUntil && delayedUntil > now)
			return view with { State = "waiting", ReasonKind = "retrying" };
		// This is fee / on > MaxFeeBps / 10000 in integer form, with no division. With on =
		// 200,000 sats and MaxFeeBps 50, any fee above 1,000 sats waits. Only a quoted estimate
		// counts, and on > 0 keeps a zero amount from triggering the wait.
		if (plan.Due &&
			view is { EstimateIsQuote: true, EstimatedFeeSat: { } fee, EstimatedOnSat: { } on } &&
			on > 0 && fee * 10_000L > on * sweep.MaxFeeBps)
			return view with { State = "waiting", ReasonKind = "fee_cap" };
		return plan.Wait switch
		{
			BarkSweepWait.BelowAmount => view with { State = "waiting", ReasonKind = "below_amount" },
			BarkSweepWait.WaitingForBand => view with { State = "waiting", ReasonKind = "waiting_band" },
			BarkSweepWait.Collecting => view with { State = "waiting", ReasonKind = "collecting" },
			_ => view with { State = "ready", ReasonKind = "ready" },
		};
	}

	private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
}
