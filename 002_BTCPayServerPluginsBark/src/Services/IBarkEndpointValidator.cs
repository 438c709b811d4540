/*
 * Checks the Ark and Esplora servers given at setup in one call that returns a single
 * BarkEndpointValidationResult.
 */
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace BTCPayServer.Plugins.Bark.Services;

public interface IBarkEndpointValidator
{
    Task<BarkEndpointValidationResult> ValidateSetupEndpointsAsync(
        string arkServer,
        string esploraServer,
        CancellationToken cancellationToken = default);
}
