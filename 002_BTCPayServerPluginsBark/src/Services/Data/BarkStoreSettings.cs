using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// A store's Bark settings: the endpoints and network its daemon runs with, and the switches of
/// the settings page. One row per store, written by setup.
/// </summary>
[Table("bark_store_settings")]
public sealed class BarkStoreSettings
{
	[Key]
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	/// <summary>Null falls back to the server-level Ark server.</summary>
	[Column("ark_server")]
	[MaxLength(256)]
	public string? ArkServer { get; set; }

	/// <summary>Null falls back to the server-level Esplora server.</summary>
	[Column("esplora_server")]
	[MaxLength(256)]
	public string? EsploraServer { get; set; }

	[Column("network")]
	[MaxLength(16)]
	public string? Network { get; set; }

	[Column("refresh_on_receive")]
	public bool RefreshOnReceive { get; set; }

	/// <summary>Null means no threshold was chosen, which is not the same as zero.</summary>
	[Column("auto_refresh_threshold_hours")]
	public int? AutoRefreshThresholdHours { get; set; }

	[Column("setup_complete")]
	public bool SetupComplete { get; set; }

	[Column("movement_labels_migrated")]
	public bool MovementLabelsMigrated { get; set; }

	/// <summary>On by default, as the migration that added it set for existing stores.</summary>
	[Column("branta_verification_enabled")]
	public bool BrantaVerificationEnabled { get; set; } = true;

	/// <summary>On by default, as the migration that added it set for existing stores.</summary>
	[Column("hide_refresh_movements")]
	public bool HideRefreshMovements { get; set; } = true;

	[Column("endpoints_approved")]
	public bool EndpointsApproved { get; set; }

	/// <summary>The fingerprint of the wallet the store was set up with; null until one is written.</summary>
	[Column("wallet_fingerprint")]
	public string? WalletFingerprint { get; set; }
}
