namespace Second.Elnevan.Api;

/// <summary>
/// A Api Response with content information for GetAllExitStatusDeprecated
/// </summary>
public partial interface IGetAllExitStatusDeprecatedApiResponse : Second.Elnevan.Client.IApiResponse
{
    /// <summary>
    /// Indicates whether this instance has a response with status code 308 - Permanent Redirect.
    /// </summary>
    bool IsPermanentRedirect { get; }
}
