using System;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface INotificationsApi : IApi
{
    /// <summary>
    /// Events
    /// </summary>
    NotificationsApiEvents Events { get; }
    /// <summary>
    /// Wait until there are new notifications
    /// </summary>
    /// <remarks>
    /// Returns a snapshot of all notifications after &#x60;since&#x60;. Returning no items is expected the client can simply call this endpoint again.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IWaitNotificationApiResponse"/></returns>
    System.Threading.Tasks.Task<IWaitNotificationApiResponse> WaitNotificationAsync(Second.Elnevan.Client.Option<DateTime> since = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Wait until there are new notifications
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IWaitNotificationApiResponse"/></returns>
    System.Threading.Tasks.Task<IWaitNotificationApiResponse> WaitNotificationOrDefaultAsync(Second.Elnevan.Client.Option<DateTime> since = default, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a new websocket ticket
    /// </summary>
    /// <remarks>
    /// These can be used once and have a lifetime of 30 seconds
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IWebsocketTicketApiResponse"/></returns>
    System.Threading.Tasks.Task<IWebsocketTicketApiResponse> WebsocketTicketAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a new websocket ticket
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IWebsocketTicketApiResponse"/></returns>
    System.Threading.Tasks.Task<IWebsocketTicketApiResponse> WebsocketTicketOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default);

}
