using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// One row in the store's balance time-series: the wallet's balance, by category, at the moment
/// <c>BarkBalanceRecorderService</c> sampled it. Only a change of balance produces a row - see
/// that service for why.
///
/// Every category is stored even though the chart only graphs a whole wallet or its Ark slice: the
/// two views share one set of samples rather than needing one table each, so the remaining
/// categories' history exists for whenever a view of them is added.
/// </summary>
[Table("bark_balance_snapshots")]
public sealed class BarkBalanceSnapshot
{
	[Key]
	[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
	[Column("id")]
	public long Id { get; set; }

	/// <summary>
	/// Every sample belongs to one store, and FromTotals copies the id as given.
	/// </summary>
	[Required]
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	/// <summary>
	/// FromTotals sets this to the current UTC time unless one is passed. HasSameBalances ignores
	/// it. The rate and TotalFiat belong to this moment: 2,500,000 sat at a rate of 60,000 gives a
	/// TotalFiat of 1,500.
	/// </summary>
	[Column("timestamp")]
	public DateTimeOffset Timestamp { get; set; }

	/// <summary>Claimable offchain outputs available for outbound Ark or Lightning spending.</summary>
	[Column("spendable_sat")]
	public long SpendableSat { get; set; }

	/// <summary>
	/// HasSameBalances compares each category on its own. Value moving between categories with
	/// TotalSat unchanged still counts as a change and produces a new sample.
	/// </summary>
	[Column("pending_board_sat")]
	public long PendingBoardSat { get; set; }

	[Column("pending_in_round_sat")]
	public long PendingInRoundSat { get; set; }

	[Column("pending_lightning_send_sat")]
	public long PendingLightningSendSat { get; set; }

	[Column("claimable_lightning_receive_sat")]
	public long ClaimableLightningReceiveSat { get; set; }

	/// <summary>
	/// Pending exits stay inside the Ark slice, because ArkBalanceSat removes only OnchainSat and
	/// OnchainPendingSat. FromTotals folds pending exit change into OnchainPendingSat, so that
	/// change falls outside the slice. For a total of 150,000 sat with 40,000 on-chain and 10,000
	/// pending, the Ark slice is 100,000.
	/// </summary>
	[Column("pending_exit_sat")]
	public long PendingExitSat { get; set; }

	/// <summary>Confirmed bark onchain.</summary>
	[Column("onchain_sat")]
	public long OnchainSat { get; set; }

	/// <summary>Onchain pending confirmation, including pending exit change.</summary>
	[Column("onchain_pending_sat")]
	public long OnchainPendingSat { get; set; }

	/// <summary>
	/// The wallet's whole balance, on-chain included.
	/// </summary>
	[Column("total_sat")]
	public long TotalSat { get; set; }

	/// <summary>The fiat display currency in effect when this sample was taken, as an ISO 4217 code.</summary>
	[Column("fiat_currency")]
	[MaxLength(8)]
	public string? FiatCurrency { get; set; }

	/// <summary>BTC/<see cref="FiatCurrency"/> rate used for this sample, or null when the rate was unavailable.</summary>
	[Column("btc_fiat_rate")]
	public decimal? BtcFiatRate { get; set; }

	/// <summary>The whole-wallet total valued at <see cref="BtcFiatRate"/>; null exactly when the rate is.</summary>
	[Column("total_fiat")]
	public decimal? TotalFiat { get; set; }

	/// <summary>
	/// The wallet's Ark slice: the total without the on-chain balances.
	/// </summary>
	[NotMapped]
	public long ArkBalanceSat => TotalSat - OnchainSat - OnchainPendingSat;

	/// <summary>The balance this sample records for <paramref name="series"/>.</summary>
	public long ValueSat(BarkBalanceSeries series)
		=> series switch
		{
			BarkBalanceSeries.Ark => ArkBalanceSat,
			_ => TotalSat
		};

	/// <summary>
	/// Whether the wallet's balances were unchanged from <paramref name="other"/> - the sampler's
	/// "has anything moved since the last sample" test. Every balance, but not the timestamp (the
	/// wallet always differs in that) nor the fiat valuation around it.
	/// </summary>
	public bool HasSameBalances(BarkBalanceSnapshot other)
		=> SpendableSat == other.SpendableSat
			&& PendingBoardSat == other.PendingBoardSat
			&& PendingInRoundSat == other.PendingInRoundSat
			&& PendingLightningSendSat == other.PendingLightningSendSat
			&& ClaimableLightningReceiveSat == other.ClaimableLightningReceiveSat
			&& PendingExitSat == other.PendingExitSat
			&& OnchainSat == other.OnchainSat
			&& OnchainPendingSat == other.OnchainPendingSat
			&& TotalSat == other.TotalSat;

	/// <summary>A sample of <paramref name="totals"/>, valued at <paramref name="btcFiatRate"/>.</summary>
	/// <param name="storeId">The store the wallet belongs to.</param>
	public static BarkBalanceSnapshot FromTotals(
		string storeId,
		BarkBalanceTotals totals,
		string fiatCurrency,
		decimal? btcFiatRate,
		DateTimeOffset? timestamp = null)
		=> new()
		{
			StoreId = storeId,
			Timestamp = timestamp ?? DateTimeOffset.UtcNow,
			SpendableSat = totals.OffchainSat,
			PendingBoardSat = totals.PendingBoardSat,
			PendingInRoundSat = totals.PendingInRoundSat,
			PendingLightningSendSat = totals.PendingLightningSendSat,
			ClaimableLightningReceiveSat = totals.ClaimableLightningReceiveSat,
			PendingExitSat = totals.PendingExitSat,
			OnchainSat = totals.OnchainSat,
			OnchainPendingSat = totals.OnchainPendingSat + totals.ExitChangePendingSat,
			TotalSat = totals.TotalSat,
			// The currency and rate in effect at this sample are kept with it.
			FiatCurrency = fiatCurrency,
			BtcFiatRate = btcFiatRate,
			TotalFiat = btcFiatRate is null ? null : totals.TotalSat / 100_000_000m * btcFiatRate.Value
		};
}
