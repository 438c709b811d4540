using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// Auto-sweep event trail for a store: configuration transitions and attempt outcomes.
/// </summary>
[Table("bark_auto_sweep_events")]
public sealed class BarkAutoSweepEvent
{
	[Key]
	[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
	[Column("id")]
	public long Id { get; set; }

	/// <summary>
	/// Not set by default, so a row saved without it holds default(DateTimeOffset).
	/// </summary>
	[Column("created_at")]
	public DateTimeOffset CreatedAt { get; set; }

	[Required]
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	[Required]
	[Column("kind")]
	[MaxLength(32)]
	public string Kind { get; set; } = string.Empty;

	/// <summary>
	/// Defaults to an empty JSON object, so an event with no details still holds parseable JSON
	/// rather than an empty string.
	/// </summary>
	[Required]
	[Column("details")]
	public string Details { get; set; } = "{}";

	/// <summary>Null for the scheduled runner and any other system-attributed row; otherwise the
	/// user who initiated the action.</summary>
	[MaxLength(50)]
	[Column("user_id")]
	public string? UserId { get; set; }
}
