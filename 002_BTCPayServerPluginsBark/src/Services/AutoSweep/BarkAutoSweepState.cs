/*
 * Defines the plain records that carry auto-sweep state out as JSON. BarkAutoSweepCurrent.From
 * flattens a stored BarkAutoSweep row, taking its display text and version string from
 * BarkAutoSweepService. BarkAutoSweepOptionsView bundles that snapshot with band choices, fee
 * inputs and wallet availability.
 */
using System;
using System.Collections.Generic;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>
/// Plain-data shapes the auto-sweep status, settings, and activity JSON emit.
/// </summary>
public sealed record BarkAutoSweepCurrent(
	bool Enabled,
	string Kind,
	string Destination,
	string Display,
	int StartIndex,
	long AmountSat,
	long MaxPpm,
	int MaxFeeBps,
	long ReserveSat,
	bool InFlight,
	string InFlightDestination,
	string Pin,
	string Version)
{
	/// <summary>
	/// StartIndex comes from XpubNextIndex. InFlightDestination is described only when
	/// PendingInFlight is true and PendingAddress is set; otherwise it is null.
	/// </summary>
	public static BarkAutoSweepCurrent From(BarkAutoSweep sweep) => new(
		sweep.Enabled,
		sweep.DestinationKind,
		sweep.Destination,
		BarkAutoSweepService.DisplayFor(sweep, sweep.Destination),
		sweep.XpubNextIndex,
		sweep.AmountSat,
		sweep.MaxPpm,
		sweep.MaxFeeBps,
		sweep.ReserveSat,
		sweep.PendingInFlight,
		sweep.PendingInFlight && sweep.PendingAddress is { } pending
			? BarkOffboardOrchestrator.DescribeDestination(pending)
			: null,
		sweep.DestinationPin,
		BarkAutoSweepService.Version(sweep));
}

/// <summary>
/// Current is nullable, and BtcpayWalletError is nullable beside BtcpayWalletAvailable.
/// </summary>
public sealed record BarkAutoSweepOptionsView(
	IReadOnlyList<BarkAutoSweepBandOption> Bands,
	long? DefaultPpm,
	long BaseFeeSat,
	long FixedAdditionalVb,
	long FeerateSatPerKvb,
	int? LifetimeBlocks,
	bool BtcpayWalletAvailable,
	string? BtcpayWalletError,
	BarkAutoSweepCurrent? Current,
	int DefaultMaxFeeBps,
	int MinMaxFeeBps,
	int MaxMaxFeeBps);
