using System.Net.Http;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public partial interface IApi
{
    /// <summary>
    /// Gets the <see cref="HttpClient"/> for this API
    /// </summary>
    HttpClient HttpClient { get; }
}
