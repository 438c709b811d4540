namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// elnevan's estimate for an emergency exit. The on-chain wallet must hold the broadcast fee before
/// an exit starts.
/// </summary>
public sealed record BarkExitFeeEstimate(
	long ExitBroadcastFeeSat,
	long ClaimFeeSat,
	long TotalFeeSat,
	double FeeRateSatPerVb,
	int TxsToBroadcast);
