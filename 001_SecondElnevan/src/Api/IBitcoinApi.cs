using System.Text.Json;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface IBitcoinApi : IApi
{
    /// <summary>
    /// An event to be fired before every request that is triggered by this <see cref="IBitcoinApi"/>.
    /// </summary>
    BitcoinApiEvents Events { get; }

    /// <summary>
    /// Fetch the current tip from bitcoind
    /// </summary>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse (Not when type &gt; null)</returns>
    System.Threading.Tasks.Task<ITipApiResponse?> TipOrDefaultAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Fetch the current tip from bitcoind
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ITipApiResponse</returns>
    System.Threading.Tasks.Task<ITipApiResponse> TipAsync(CancellationToken cancellationToken = default);
}
