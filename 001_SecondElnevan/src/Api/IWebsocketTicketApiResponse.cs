using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Api;

using Client = Second.Elnevan.Client;

/// <summary>
/// A string
/// </summary>
public interface IWebsocketTicketApiResponse : Client.IApiResponse, Client.IOk<string>, Client.IUnauthorized<string>
{
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 200.
    /// </summary>
    bool IsOk { get; }
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 401.
    /// </summary>
    bool IsUnauthorized { get; }
}
