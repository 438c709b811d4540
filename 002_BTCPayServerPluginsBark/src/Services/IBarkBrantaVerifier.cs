/*
 * Checks a send destination: VerifyAsync gets both the raw text entered and its resolved
 * BarkResolvedSendDestination, plus the network, and returns a BarkBrantaVerificationResult.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Client;
using BTCPayServer.Lightning;
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.Services;

public interface IBarkBrantaVerifier
{
    Task<BarkBrantaVerificationResult> VerifyAsync(
        string rawInput,
        BarkResolvedSendDestination resolved,
        string network,
        CancellationToken cancellationToken = default);
}
