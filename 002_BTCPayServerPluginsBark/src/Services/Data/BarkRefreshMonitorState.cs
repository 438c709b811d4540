using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// What the refresh monitor last saw for a store and which of its alerts are raised, so an alert
/// is sent once rather than on every pass.
/// </summary>
[Table("bark_refresh_monitor_state")]
public sealed class BarkRefreshMonitorState
{
	[Key]
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	/// <summary>Zero until a refresh has failed.</summary>
	[Column("last_failed_refresh_movement_id")]
	public int LastFailedRefreshMovementId { get; set; }

	[Column("last_seen_movement_key")]
	public string? LastSeenMovementKey { get; set; }

	[Column("refresh_failed_alert_active")]
	public bool RefreshFailedAlertActive { get; set; }

	[Column("overdue_alert_active")]
	public bool OverdueAlertActive { get; set; }

	[Column("updated_at")]
	public DateTimeOffset UpdatedAt { get; set; }
}
