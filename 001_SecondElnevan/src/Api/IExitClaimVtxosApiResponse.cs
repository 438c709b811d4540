using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <inheritdoc cref="IApiResponse" />
    public interface IExitClaimVtxosApiResponse : Client.IApiResponse, Client.IOk<ExitClaimResponse>, Client.IBadRequest<BadRequestError>, Client.IInternalServerError<InternalServerError>
    {
        /// <summary>
        /// Returns true if the response is 200 OK.
        /// IsOk may return false and RawContent contain a valid response from the server.
        /// IsOk is false when Status Code is other than 200.
        /// </summary>
        bool IsOk { get; }

        /// <summary>
        /// Returns true if the response is 400 Bad Request.
        /// IsBadRequest may return false and RawContent contain a valid response from the server.
        /// IsBadRequest is false when Status Code is other than 400.
        /// </summary>
        bool IsBadRequest { get; }

        /// <summary>
        /// Returns true if the response is 500 InternalServerError.
        /// IsInternalServerError may return false and RawContent contain a valid response from the server.
        /// IsInternalServerError is false when Status Code is other than 500.
        /// </summary>
        bool IsInternalServerError { get; }
    }
}
