using System;
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json.Serialization;

using System.Text.Json;
using static System.Net.WebRequestMethods;
using System.Diagnostics.CodeAnalysis;

namespace Second.Elnevan.Client;

/// <summary>
/// Represents a Response to an API call
/// </summary>
public interface IApiResponse : IDisposable
{
    /// <summary>
    /// True if the response was deserialized correctly.
    /// </summary>
    bool IsSuccessStatusCode { get; }

    /// <summary>
    /// Indicates the HttpStatusCode of the response
    /// </summary>
    HttpStatusCode StatusCode { get; }

    /// <summary>
    /// Gets the raw content of the response.
    /// </summary>
    string RawContent { get; }

    /// <summary>
    /// Gets the stream of the raw response.
    /// </summary>
    Stream? ContentStream { get; }

    /// <summary>
    /// Downloaded content time
    /// </summary>
    DateTime DownloadedAt { get; }

    /// <summary>
    /// Gets the <see cref="HttpResponseMessage.Headers"/>
    /// </summary>
    HttpResponseHeaders Headers { get; }

    /// <summary>
    /// Gets the <see cref="HttpResponseMessage.Content"/>'s <see cref="HttpContent.Headers"/>
    /// </summary>
    HttpContentHeaders? ContentHeaders { get; }

    /// <summary>
    /// The Uri if the api endpoint that was requested.
    /// </summary>
    string Path { get; }

    /// <summary>
    /// The reason phrase contained in <see cref="HttpResponseMessage.ReasonPhrase"/>
    /// </summary>
    string ReasonPhrase { get; }

    /// <summary>
    /// Gets the request time
    /// </summary>
    DateTime RequestedAt { get; }

    /// <summary>
    /// Gets the <see cref="HttpResponseMessage.RequestMessage"/>
    /// </summary>
    Uri? RequestUri { get; }
}

/// <summary>
/// Returns true if <see cref="IApiResponse.StatusCode"/> is 200.
/// </summary>
public interface IOk<TType> : IApiResponse
{
    /// <summary>
    /// Gets the result of the response
    /// </summary>
    TType Ok();

    /// <summary>
    /// Attempt to get the result
    /// </summary>
    /// <param name="result"></param>
    /// <returns>True when the result is not null, otherwise false</returns>
    bool TryOk([NotNullWhen(true)] out TType? result);
}

/// <summary>
/// Returns true if <see cref="IApiResponse.StatusCode"/> is 400.
/// </summary>
public interface IBadRequest<TType> : IApiResponse
{
    /// <summary>
    /// Gets the result of the response
    /// </summary>
    TType BadRequest();

    /// <summary>
    /// Attempt to get the result
    /// </summary>
    /// <param name="result"></param>
    /// <returns>True when the result is not null, otherwise false</returns>
    bool TryBadRequest([NotNullWhen(true)] out TType? result);
}

/// <summary>
/// Returns true if <see cref="IApiResponse.StatusCode"/> is 404.
/// </summary>
public interface INotFound<TType> : IApiResponse
{
    /// <summary>
    /// Gets the result of the response
    /// </summary>
    TType NotFound();

    /// <summary>
    /// Attempt to get the result
    /// </summary>
    /// <param name="result"></param>
    /// <returns>True when the result is not null, otherwise false</returns>
    bool TryNotFound([NotNullWhen(true)] out TType? result);
}

/// <summary>
/// Returns true if <see cref="IApiResponse.StatusCode"/> is 401.
/// </summary>
public interface IUnauthorized<TType> : IApiResponse
{
    /// <summary>
    /// Gets the result of the response
    /// </summary>
    TType Unauthorized();

    /// <summary>
    /// Attempt to get the result
    /// </summary>
    /// <param name="result"></param>
    /// <returns>True when the result is not null, otherwise false</returns>
    bool TryUnauthorized([NotNullWhen(true)] out TType? result);
}

/// <summary>
/// Returns true if <see cref="IApiResponse.StatusCode"/> is 422.
/// </summary>
public interface IUnprocessableContent<TType> : IApiResponse
{
    /// <summary>
    /// Gets the result of the response
    /// </summary>
    TType UnprocessableContent();

    /// <summary>
    /// Attempt to get the result
    /// </summary>
    /// <param name="result"></param>
    /// <returns>True when the result is not null, otherwise false</returns>
    bool TryUnprocessableContent([NotNullWhen(true)] out TType? result);
}

/// <summary>
/// Returns true if <see cref="IApiResponse.StatusCode"/> is 500.
/// </summary>
public interface IInternalServerError<TType> : IApiResponse
{
    /// <summary>
    /// Gets the result of the response
    /// </summary>
    TType InternalServerError();

    /// <summary>
    /// Attempt to get the result
    /// </summary>
    /// <param name="result"></param>
    /// <returns>True when the result is not null, otherwise false</returns>
    bool TryInternalServerError([NotNullWhen(true)] out TType? result);
}
