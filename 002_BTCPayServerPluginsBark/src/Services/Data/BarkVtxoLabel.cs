using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// A user's label on one VTXO of the store's wallet. Keyed by store and VTXO id (see
/// <see cref="BarkDbContext"/>).
/// </summary>
[Table("bark_vtxo_labels")]
public sealed class BarkVtxoLabel
{
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	[Column("vtxo_id")]
	public string VtxoId { get; set; } = string.Empty;

	[Required]
	[Column("label")]
	public string Label { get; set; } = string.Empty;

	[Column("created_at")]
	public DateTimeOffset CreatedAt { get; set; }
}
