using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Branta;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Looks up the Branta proofs of a send destination. A payment link is checked as a whole: the
/// destination it pays must be published together with the link's other destinations.
/// </summary>
public sealed class BarkBrantaVerificationService(IBrantaClient branta) : IBarkBrantaVerifier
{
    /// <summary>
    /// Only a valid destination of a known kind can have been published.
    /// </summary>
    public static bool IsDestinationUsable(BarkResolvedSendDestination resolved)
        => resolved.IsValid &&
           resolved.Kind != BarkSendDestinationKind.Unknown &&
           !string.IsNullOrWhiteSpace(resolved.Destination);

    public async Task<BarkBrantaVerificationResult> VerifyAsync(
        string rawInput,
        BarkResolvedSendDestination resolved,
        string network,
        CancellationToken cancellationToken = default)
    {
        var paid = resolved.Destination.Trim();
        var others = LinkDestinations(rawInput)
            .Where(destination => !string.Equals(destination, paid, StringComparison.OrdinalIgnoreCase))
            .ToList();

        // A link whose other destination is vouched for by a proof that leaves out the paid one
        // has had its paid destination swapped.
        var tampered = false;
        foreach (var other in others)
            tampered |= (await branta.GetPaymentsAsync(other, cancellationToken)).Any(proof => !Lists(proof, paid));

        // The newest proof speaks for the destination.
        var found = (await branta.GetPaymentsAsync(paid, cancellationToken)).MaxBy(proof => proof.CreatedAt);
        if (found is null)
            return new BarkBrantaVerificationResult { Tampered = tampered };
        return new BarkBrantaVerificationResult
        {
            Verified = true,
            Tampered = tampered,
            Incomplete = others.Any(other => !Lists(found, other)),
            Platform = found.Platform,
            PlatformLogoUrl = found.PlatformLogoUrl,
            PlatformLogoLightUrl = found.PlatformLogoLightUrl,
            Description = found.Description,
            VerifyUrl = found.VerifyUrl
        };
    }

    private static bool Lists(BrantaPayment proof, string destination)
        => proof.Destinations.Any(d => string.Equals(d.Value.Trim(), destination, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// The on-chain address and the "ark" and "lightning" values of a bitcoin: link; plain input
    /// has none beside itself.
    /// </summary>
    private static IEnumerable<string> LinkDestinations(string rawInput)
    {
        var text = rawInput.Trim();
        if (!text.StartsWith("bitcoin:", StringComparison.OrdinalIgnoreCase))
            return [];
        var parts = text["bitcoin:".Length..].Split('?', 2);
        var destinations = new List<string> { Uri.UnescapeDataString(parts[0]) };
        foreach (var pair in parts.Length > 1 ? parts[1].Split('&') : [])
        {
            if (pair.Split('=', 2) is [var key, var value] && key.ToLowerInvariant() is "ark" or "lightning")
                destinations.Add(Uri.UnescapeDataString(value));
        }
        return destinations.Where(destination => !string.IsNullOrWhiteSpace(destination)).Select(destination => destination.Trim());
    }
}
