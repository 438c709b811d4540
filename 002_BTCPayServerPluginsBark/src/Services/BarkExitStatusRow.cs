namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// One exit as shown on the VTXO page. An exit is active until it is claimed, swept or canceled.
/// </summary>
public sealed class BarkExitStatusRow
{
	public string VtxoId { get; init; } = "";

	/// <summary>
	/// Null when the VTXO is no longer in the wallet's list.
	/// </summary>
	public long? AmountSat { get; init; }

	public string Status { get; init; } = "";

	public string Detail { get; init; } = "";

	public int SortOrder { get; init; }

	public string? Txid { get; init; }

	public bool IsClaimed { get; init; }

	public bool IsEnded { get; init; }

	public bool IsActive => !IsEnded;
}
