using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface IHistoryApi : IApi
{
    /// <summary>
    /// Events
    /// </summary>
    HistoryApiEvents Events { get; }
    /// <summary>
    /// Get wallet history
    /// </summary>
    /// <remarks>
    /// This will return the movement history, by default this will return all available history.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IListApiResponse"/></returns>
    System.Threading.Tasks.Task<IListApiResponse> ListAsync(Second.Elnevan.Client.Option<string> type = default, Second.Elnevan.Client.Option<string> value = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Get wallet history
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IListApiResponse"/></returns>
    System.Threading.Tasks.Task<IListApiResponse> ListOrDefaultAsync(Second.Elnevan.Client.Option<string> type = default, Second.Elnevan.Client.Option<string> value = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Update the metadata of an item in the wallet history
    /// </summary>
    /// <remarks>
    /// This will update the metadata of the provided history item.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IUpdateMetadataApiResponse"/></returns>
    System.Threading.Tasks.Task<IUpdateMetadataApiResponse> UpdateMetadataAsync(int id, object? body = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Update the metadata of an item in the wallet history
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IUpdateMetadataApiResponse"/></returns>
    System.Threading.Tasks.Task<IUpdateMetadataApiResponse> UpdateMetadataOrDefaultAsync(int id, object? body = default, System.Threading.CancellationToken cancellationToken = default);

}
