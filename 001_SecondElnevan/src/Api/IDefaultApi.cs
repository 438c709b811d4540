using System.Text.Json;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface IDefaultApi : IApi
{
    /// <summary>
    /// An event to be fired before every request that is triggered by this <see cref="IDefaultApi"/>.
    /// </summary>
    DefaultApiEvents Events { get; }

    /// <summary>
    /// Ping the server
    /// </summary>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse (Not when type &gt; null)</returns>
    System.Threading.Tasks.Task<IPingApiResponse?> PingOrDefaultAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Ping the server
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of IPingApiResponse</returns>
    System.Threading.Tasks.Task<IPingApiResponse> PingAsync(CancellationToken cancellationToken = default);
}
