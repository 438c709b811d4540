using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface INwcApi : IApi
{
    /// <summary>
    /// Events
    /// </summary>
    NwcApiEvents Events { get; }
    /// <summary>
    /// Adds a relay for connecting to external Nostr Wallet Connect (NWC) clients.
    /// </summary>
    /// <remarks>
    /// This will add the URL of the relay.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IAddRelayApiResponse"/></returns>
    System.Threading.Tasks.Task<IAddRelayApiResponse> AddRelayAsync(NwcRelayRequest nwcRelayRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Adds a relay for connecting to external Nostr Wallet Connect (NWC) clients.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IAddRelayApiResponse"/></returns>
    System.Threading.Tasks.Task<IAddRelayApiResponse> AddRelayOrDefaultAsync(NwcRelayRequest nwcRelayRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Create a new connection to a Nostr Wallet Connect (NWC) client.
    /// </summary>
    /// <remarks>
    /// This will create a connection to a Nostr Wallet Connect (NWC) client.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ICreateConnectionApiResponse"/></returns>
    System.Threading.Tasks.Task<ICreateConnectionApiResponse> CreateConnectionAsync(NwcConnectionRequest nwcConnectionRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Create a new connection to a Nostr Wallet Connect (NWC) client.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="ICreateConnectionApiResponse"/></returns>
    System.Threading.Tasks.Task<ICreateConnectionApiResponse> CreateConnectionOrDefaultAsync(NwcConnectionRequest nwcConnectionRequest, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// List all connections.
    /// </summary>
    /// <remarks>
    /// This will list all connections.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IListConnectionsApiResponse"/></returns>
    System.Threading.Tasks.Task<IListConnectionsApiResponse> ListConnectionsAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// List all connections.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IListConnectionsApiResponse"/></returns>
    System.Threading.Tasks.Task<IListConnectionsApiResponse> ListConnectionsOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// List relays that are used for connecting to external Nostr Wallet Connect (NWC) clients.
    /// </summary>
    /// <remarks>
    /// This will list the relays.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IListRelaysApiResponse"/></returns>
    System.Threading.Tasks.Task<IListRelaysApiResponse> ListRelaysAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// List relays that are used for connecting to external Nostr Wallet Connect (NWC) clients.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IListRelaysApiResponse"/></returns>
    System.Threading.Tasks.Task<IListRelaysApiResponse> ListRelaysOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Removes a relay used for connecting to external Nostr Wallet Connect (NWC) clients.
    /// </summary>
    /// <remarks>
    /// This will remove a relay, so that no more connections will be made to it.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IRemoveRelayApiResponse"/></returns>
    System.Threading.Tasks.Task<IRemoveRelayApiResponse> RemoveRelayAsync(string relay, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Removes a relay used for connecting to external Nostr Wallet Connect (NWC) clients.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IRemoveRelayApiResponse"/></returns>
    System.Threading.Tasks.Task<IRemoveRelayApiResponse> RemoveRelayOrDefaultAsync(string relay, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Revokes a connection to a Nostr Wallet Connect (NWC) client.
    /// </summary>
    /// <remarks>
    /// This will revoke a connection to a Nostr Wallet Connect (NWC) client.
    /// </remarks>
    /// <exception cref="Second.Elnevan.Client.ApiException">A server side error occurred.</exception>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IRevokeConnectionApiResponse"/></returns>
    System.Threading.Tasks.Task<IRevokeConnectionApiResponse> RevokeConnectionAsync(string clientPubkey, System.Threading.CancellationToken cancellationToken = default);

    /// <summary>
    /// Revokes a connection to a Nostr Wallet Connect (NWC) client.
    /// </summary>
    /// <returns>A <see cref="System.Threading.Tasks.Task"/> containing an <see cref="IRevokeConnectionApiResponse"/></returns>
    System.Threading.Tasks.Task<IRevokeConnectionApiResponse> RevokeConnectionOrDefaultAsync(string clientPubkey, System.Threading.CancellationToken cancellationToken = default);

}
