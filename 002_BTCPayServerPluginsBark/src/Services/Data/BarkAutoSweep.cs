using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// Per-store automatic Ark-to-onchain sweep: its settings and the state of its runner. Disabled
/// by default; one row per store once the user saves it.
/// </summary>
[Table("bark_auto_sweep")]
public sealed class BarkAutoSweep
{
	/// <summary>
	/// The store id alone is the key, which holds this table to one row per store. Saving again
	/// must update that row, not insert a second.
	/// </summary>
	[Key]
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	/// <summary>
	/// False on a new row, so nothing is swept until it is turned on.
	/// </summary>
	[Column("enabled")]
	public bool Enabled { get; set; }

	/// <summary>"address" pays this literal address; "xpub" derives the next unused index of the
	/// store's on-chain account for each sweep (see <see cref="XpubNextIndex"/>).</summary>
	[Required]
	[Column("destination_kind")]
	[MaxLength(16)]
	public string DestinationKind { get; set; } = string.Empty;

	/// <summary>An on-chain address (kind=address) or an account xpub/descriptor (kind=xpub).</summary>
	[Column("destination")]
	public string? Destination { get; set; }

	[Column("destination_pin")]
	[MaxLength(128)]
	public string? DestinationPin { get; set; }

	/// <summary>For kind=xpub: the next derivation index to use.</summary>
	[Column("xpub_next_index")]
	public int XpubNextIndex { get; set; }

	/// <summary>The xpub derivation indexes already found used, skipped when picking the next one.</summary>
	[Column("xpub_used_indexes")]
	public string? XpubUsedIndexes { get; set; }

	/// <summary>The sat amount to sweep per run.</summary>
	[Column("amount_sat")]
	public long AmountSat { get; set; }

	/// <summary>
	/// Parts per million: 1,000 ppm of a 1,000,000 sat amount is 1,000 sat.
	/// </summary>
	[Column("max_ppm")]
	public long MaxPpm { get; set; }

	/// <summary>
	/// Basis points are hundredths of a percent: 10 bps of 1,000,000 sat is 1,000 sat, the same
	/// share as 1,000 ppm.
	/// </summary>
	[Column("max_fee_bps")]
	public int MaxFeeBps { get; set; }

	/// <summary>Minimum Ark balance to keep in bark after a sweep.</summary>
	[Column("reserve_sat")]
	public long ReserveSat { get; set; }

	/// <summary>
	/// Starts as an empty string rather than null, unlike ObservedScheduleHash.
	/// </summary>
	[Required]
	[Column("schedule_hash")]
	[MaxLength(64)]
	public string ScheduleHash { get; set; } = string.Empty;

	/// <summary>Hash of the schedule last observed by the runner; null when none has been recorded.</summary>
	[Column("observed_schedule_hash")]
	[MaxLength(64)]
	public string? ObservedScheduleHash { get; set; }

	/// <summary>Why the sweep is paused; null when it is not.</summary>
	[Column("pause_reason")]
	[MaxLength(32)]
	public string? PauseReason { get; set; }

	/// <summary>Failed attempts in a row; reset by a success.</summary>
	[Column("consecutive_failures")]
	public int ConsecutiveFailures { get; set; }

	/// <summary>Earliest time the next attempt may run. Null = no backoff pending.</summary>
	[Column("next_attempt_at")]
	public DateTimeOffset? NextAttemptAt { get; set; }

	/// <summary>The destination address of the attempt in flight.</summary>
	[Column("pending_address")]
	[MaxLength(128)]
	public string? PendingAddress { get; set; }

	/// <summary>When the current in-flight sweep attempt was recorded.</summary>
	[Column("pending_since")]
	public DateTimeOffset? PendingSince { get; set; }

	/// <summary>Whether a sweep attempt is in flight.</summary>
	[Column("pending_in_flight")]
	public bool PendingInFlight { get; set; }

	/// <summary>The destination key of the schedule the in-flight attempt was made for.</summary>
	[Column("pending_destination_key")]
	[MaxLength(64)]
	public string? PendingDestinationKey { get; set; }

	[Column("pending_vtxos")]
	public string? PendingVtxos { get; set; }

	[Column("pending_split")]
	public bool PendingSplit { get; set; }

	/// <summary>
	/// Not nullable, so a row never confirmed holds default(DateTimeOffset) rather than null.
	/// </summary>
	[Column("confirmed_at")]
	public DateTimeOffset ConfirmedAt { get; set; }

	[MaxLength(50)]
	[Column("confirmed_by")]
	public string? ConfirmedBy { get; set; }

	[Column("updated_at")]
	public DateTimeOffset UpdatedAt { get; set; }
}
