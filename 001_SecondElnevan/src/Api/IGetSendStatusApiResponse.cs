using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// A Api Response with content information for GetSendStatus
/// </summary>
public partial interface IGetSendStatusApiResponse : Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<Second.Elnevan.Model.LightningSendInfo>, Second.Elnevan.Client.IBadRequest<Second.Elnevan.Model.BadRequestError>, Second.Elnevan.Client.IInternalServerError<Second.Elnevan.Model.InternalServerError>
{
    /// <summary>
    /// Indicates whether this instance has a successful response.
    /// </summary>
    /// <returns>True if Ok or Created</returns>
    bool IsOk { get; }
    /// <summary>
    /// Indicates whether this instance has a response with status code 400 - Bad request.
    /// </summary>
    bool IsBadRequest { get; }
    /// <summary>
    /// Indicates whether this instance has a response with status code 500 - Internal server error.
    /// </summary>
    bool IsInternalServerError { get; }
}
