using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// A Api Response with content information for Mnemonic
/// </summary>
public partial interface IMnemonicApiResponse : Second.Elnevan.Client.IApiResponse, Second.Elnevan.Client.IOk<Second.Elnevan.Model.MnemonicResponse>, Second.Elnevan.Client.INotFound<Second.Elnevan.Model.NotFoundError>, Second.Elnevan.Client.IInternalServerError<Second.Elnevan.Model.InternalServerError>
{
    /// <summary>
    /// Indicates whether this instance has a successful response.
    /// </summary>
    /// <returns>True if Ok or Created</returns>
    bool IsOk { get; }
    /// <summary>
    /// Indicates whether this instance has a response with status code 404 - Not found.
    /// </summary>
    bool IsNotFound { get; }
    /// <summary>
    /// Indicates whether this instance has a response with status code 500 - Internal server error.
    /// </summary>
    bool IsInternalServerError { get; }
}
