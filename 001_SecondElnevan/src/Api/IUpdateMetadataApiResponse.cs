using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Api;

using Client = Second.Elnevan.Client;

/// <summary>
/// A IUpdateMetadataApiResponse
/// </summary>
public interface IUpdateMetadataApiResponse : Client.IApiResponse, Client.IInternalServerError<Model.InternalServerError>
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
