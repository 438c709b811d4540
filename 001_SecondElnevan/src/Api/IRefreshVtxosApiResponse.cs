using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Api;

using Client = Second.Elnevan.Client;

/// <summary>
/// A PendingRoundInfo
/// </summary>
public interface IRefreshVtxosApiResponse : Client.IApiResponse, Client.IOk<Model.PendingRoundInfo>, Client.IBadRequest<Model.BadRequestError>, Client.INotFound<Model.NotFoundError>, Client.IInternalServerError<Model.InternalServerError>
{
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 200.
    /// </summary>
    bool IsOk { get; }
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 400.
    /// </summary>
    bool IsBadRequest { get; }
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 404.
    /// </summary>
    bool IsNotFound { get; }
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 500.
    /// </summary>
    bool IsInternalServerError { get; }
}
