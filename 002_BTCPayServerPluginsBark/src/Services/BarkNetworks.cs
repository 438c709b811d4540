using System.Collections.Generic;
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// The NBitcoin networks a Bark network's addresses and invoices are read with. Mutinynet is a
/// signet, so it shares signet's prefixes.
/// </summary>
public static class BarkNetworks
{
    /// <summary>
    /// A null or unknown network gives every candidate, mainnet first.
    /// </summary>
    public static IEnumerable<Network> GetCandidateNetworks(string? configuredNetwork = null)
        => configuredNetwork?.Trim().ToLowerInvariant() switch
        {
            "mainnet" or "bitcoin" => [Network.Main],
            "testnet" => [Network.TestNet],
            "signet" or "mutinynet" => [Bitcoin.Instance.Signet],
            "regtest" => [Network.RegTest],
            _ => [Network.Main, Network.TestNet, Bitcoin.Instance.Signet, Network.RegTest]
        };
}
