/*
 * Destination checks for auto-sweeps. ValidateAsync checks raw form input of a given kind against
 * a network, starting from an index. CheckStoredAsync rechecks the destination already saved on a
 * BarkAutoSweep, and NextAddressAsync yields a string address for a saved sweep.
 */
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.Services.Data;

namespace BTCPayServer.Plugins.Bark.Services.AutoSweep;

public interface IBarkAutoSweepDestinations
{
    Task<BarkSweepDestinationCheck> ValidateAsync(
        string storeId,
        string kind,
        string input,
        int startIndex,
        string network,
        CancellationToken cancellationToken = default);

    Task<BarkSweepDestinationCheck> CheckStoredAsync(
        BarkAutoSweep sweep,
        string network,
        CancellationToken cancellationToken = default);

    Task<string> NextAddressAsync(
        BarkAutoSweep sweep,
        string network,
        CancellationToken cancellationToken = default);
}
