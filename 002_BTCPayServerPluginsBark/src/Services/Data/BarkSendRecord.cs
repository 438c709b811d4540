using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// One send made from the store's wallet through the plugin, with the labels the user gave it.
/// </summary>
[Table("bark_send_records")]
public sealed class BarkSendRecord
{
	[Key]
	[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
	[Column("id")]
	public long Id { get; set; }

	[Required]
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	[Required]
	[Column("destination")]
	public string Destination { get; set; } = string.Empty;

	[Column("amount_sat")]
	public long? AmountSat { get; set; }

	/// <summary>Comma-joined labels; null when the send has none.</summary>
	[Column("labels")]
	public string? Labels { get; set; }

	[Column("created_at")]
	public DateTimeOffset CreatedAt { get; set; }

	/// <summary>"Success", "Pending" or "Failed".</summary>
	[Required]
	[Column("status")]
	[MaxLength(16)]
	public string Status { get; set; } = string.Empty;

	[Column("response_message")]
	public string? ResponseMessage { get; set; }

	/// <summary>The wallet movement this send became, once it is known.</summary>
	[Column("movement_id")]
	public int? MovementId { get; set; }

	[Column("movement_key")]
	public string? MovementKey { get; set; }
}
