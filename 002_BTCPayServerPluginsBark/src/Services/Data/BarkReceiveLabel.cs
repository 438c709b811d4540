using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// Labels the user put on a receive destination before anything arrived there.
/// </summary>
[Table("bark_receive_labels")]
public sealed class BarkReceiveLabel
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

	/// <summary>"ark", "onchain" or "lightning".</summary>
	[Required]
	[Column("destination_type")]
	[MaxLength(16)]
	public string DestinationType { get; set; } = string.Empty;

	/// <summary>Comma-joined labels.</summary>
	[Column("labels")]
	public string? Labels { get; set; }

	[Column("created_at")]
	public DateTimeOffset CreatedAt { get; set; }

	/// <summary>The wallet movement the labels were matched to; null until then.</summary>
	[Column("movement_id")]
	public int? MovementId { get; set; }
}
