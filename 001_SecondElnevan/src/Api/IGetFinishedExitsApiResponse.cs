using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// A Api Response with content information for GetFinishedExits
/// </summary>
public partial interface IGetFinishedExitsApiResponse : Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<System.Collections.Generic.List<Second.Elnevan.Model.ExitTransactionStatus>>, Second.Elnevan.Client.IInternalServerError<Second.Elnevan.Model.InternalServerError>
{
    /// <summary>
    /// Indicates whether this instance has a successful response.
    /// </summary>
    /// <returns>True if Ok or Created</returns>
    bool IsOk { get; }
    /// <summary>
    /// Indicates whether this instance has a response with status code 500 - Internal server error.
    /// </summary>
    bool IsInternalServerError { get; }
}
