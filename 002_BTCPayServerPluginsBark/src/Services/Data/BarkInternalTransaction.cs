using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// A txid the plugin itself produced (an offboard, an exit, a sweep), so the ledger can tell it
/// from outside payments. One row per store, txid and source.
/// </summary>
[Table("bark_internal_transactions")]
public sealed class BarkInternalTransaction
{
	[Key]
	[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
	[Column("id")]
	public long Id { get; set; }

	[Required]
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	[Required]
	[Column("txid")]
	public string Txid { get; set; } = string.Empty;

	/// <summary>What produced the transaction.</summary>
	[Required]
	[Column("source")]
	[MaxLength(32)]
	public string Source { get; set; } = string.Empty;

	[Column("created_at")]
	public DateTimeOffset CreatedAt { get; set; }
}
