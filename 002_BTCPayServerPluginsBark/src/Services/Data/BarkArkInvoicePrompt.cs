using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// Record that a BTCPay invoice was created with an Ark address as the BIP-21 destination (the
/// "invoice with Ark destination" option). Without this record there is no way to tell, from the
/// address and the amount alone, that an incoming Ark payment belongs to BTCPay - and so nothing
/// to drive automatic invoice settlement from.
/// </summary>
[Table("bark_ark_invoice_prompts")]
public sealed class BarkArkInvoicePrompt
{
	/// <summary>
	/// Assigned by the database on insert, so a new row leaves it at zero.
	/// </summary>
	[Key]
	[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
	[Column("id")]
	public long Id { get; set; }

	/// <summary>The store whose Ark account produced <see cref="ArkAddress"/>.</summary>
	[Required]
	[Column("store_id")]
	public string StoreId { get; set; } = string.Empty;

	/// <summary>The invoice the address was created for.</summary>
	[Required]
	[Column("invoice_id")]
	public string InvoiceId { get; set; } = string.Empty;

	/// <summary>The Ark address (the BIP-21 fragment after <c>ark=</c>).</summary>
	[Required]
	[Column("ark_address")]
	public string ArkAddress { get; set; } = string.Empty;

	/// <summary>
	/// No default is given, so a row saved without setting this holds default(DateTimeOffset), not
	/// the insert time.
	/// </summary>
	[Column("created_at")]
	public DateTimeOffset CreatedAt { get; set; }

	/// <summary>
	/// When the invoice stopped being watchable: it expired unpaid or was archived. Null while
	/// the invoice is still open.
	/// </summary>
	[Column("closed_at")]
	public DateTimeOffset? ClosedAt { get; set; }
}
