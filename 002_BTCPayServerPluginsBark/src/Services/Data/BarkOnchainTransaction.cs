using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// When the store's wallet first saw an on-chain transaction, and the block it confirmed in. Keyed
/// by store and txid (see <see cref="BarkDbContext"/>).
/// </summary>
[Table("bark_onchain_transactions")]
public sealed class BarkOnchainTransaction
{
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	[Column("txid")]
	public string Txid { get; set; } = string.Empty;

	/// <summary>Kept from the first sighting; later sightings only update the height.</summary>
	[Column("first_seen_at")]
	public DateTimeOffset FirstSeenAt { get; set; }

	/// <summary>Null while the transaction is unconfirmed.</summary>
	[Column("block_height")]
	public int? BlockHeight { get; set; }
}
