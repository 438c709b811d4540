using System.Text.Json;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface IBoardsApi : IApi
{
    /// <summary>
    /// An event to be fired before every request that is triggered by this <see cref="IBoardsApi"/>.
    /// </summary>
    BoardsApiEvents Events { get; }

    /// <summary>
    /// Progress all current board operations.
    /// </summary>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse (Not when type &gt; null)</returns>
    System.Threading.Tasks.Task<IBoardAllApiResponse?> BoardAllOrDefaultAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Progress all current board operations.
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of IBoardAllApiResponse</returns>
    System.Threading.Tasks.Task<IBoardAllApiResponse> BoardAllAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Board a specific amount
    /// </summary>
    /// <param name="boardRequest"></param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse (Not when type &gt; null)</returns>
    System.Threading.Tasks.Task<IBoardAmountApiResponse?> BoardAmountOrDefaultAsync(BoardRequest boardRequest, CancellationToken cancellationToken = default);

    /// <summary>
    /// Board a specific amount
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="boardRequest"></param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of IBoardAmountApiResponse</returns>
    System.Threading.Tasks.Task<IBoardAmountApiResponse> BoardAmountAsync(BoardRequest boardRequest, CancellationToken cancellationToken = default);

    /// <summary>
    /// Get status of all pending board operations
    /// </summary>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse (Not when type &gt; null)</returns>
    System.Threading.Tasks.Task<IGetPendingBoardsApiResponse?> GetPendingBoardsOrDefaultAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Get status of all pending board operations
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of IGetPendingBoardsApiResponse</returns>
    System.Threading.Tasks.Task<IGetPendingBoardsApiResponse> GetPendingBoardsAsync(CancellationToken cancellationToken = default);
}
