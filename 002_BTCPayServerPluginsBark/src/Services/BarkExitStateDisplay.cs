namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The stage of an exit as text. SortOrder runs with the stages; Txid is the transaction to link,
/// when the stage has one.
/// </summary>
public sealed record BarkExitStateDisplay(
	BarkExitStateKind Kind,
	string Status,
	string Detail,
	int SortOrder = 0,
	string? Txid = null);
