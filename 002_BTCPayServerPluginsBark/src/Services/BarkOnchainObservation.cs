using System;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// One on-chain wallet transaction as seen now: its block height once confirmed, and when the
/// plugin first saw it.
/// </summary>
public sealed record BarkOnchainObservation(string Txid, int? BlockHeight, DateTimeOffset FirstSeenAt);
