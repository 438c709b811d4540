namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Published on the host's event aggregator when a store's wallet receives funds. Network is the
/// label the receive notification shows ("Ark" or "Lightning").
/// </summary>
public sealed record BarkReceiveEvent(string StoreId, long AmountSat, string Network);
