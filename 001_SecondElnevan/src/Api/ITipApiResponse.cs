using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Api;

using Client = Second.Elnevan.Client;

/// <summary>
/// A TipResponse
/// </summary>
public interface ITipApiResponse : Client.IApiResponse, Client.IOk<Model.TipResponse>, Client.IInternalServerError<Model.InternalServerError>
{
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 200.
    /// </summary>
    bool IsOk { get; }
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 500.
    /// </summary>
    bool IsInternalServerError { get; }
}
