namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

/// <summary>
/// A spendable VTXO as the planner sees it: its value and how many blocks remain before it expires.
/// </summary>
public sealed record BarkSweepVtxo(string Id, long AmountSat, int BlocksToExpiry);
