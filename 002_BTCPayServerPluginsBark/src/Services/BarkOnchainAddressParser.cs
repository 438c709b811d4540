/*
 * Validates an on-chain address and returns it in canonical form by trying to parse it against
 * each candidate network for the configured network name. Blank input counts as valid, with no
 * normalized address.
 */
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.Services;

internal static class BarkOnchainAddressParser
{
    public static bool TryNormalize(string? address, string? configuredNetwork, out string? normalized, out string? error)
    {
        normalized = null;
        error = null;

        var trimmed = address?.Trim();
        if (string.IsNullOrEmpty(trimmed))
            return true;

        // The first network that parses the address wins. A FormatException only moves on to the
        // next candidate.
        foreach (var network in BarkNetworks.GetCandidateNetworks(configuredNetwork))
        {
            try
            {
                normalized = BitcoinAddress.Create(trimmed, network).ToString();
                return true;
            }
            catch (FormatException)
            {
            }
        }

        error = "This is not a valid on-chain address for the current network.";
        return false;
    }
}
