using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// Provides a non-generic contract for the ApiResponse wrapper.
    /// </summary>
    public class ApiResponse : IApiResponse
    {
        /// <summary>
        /// The options used to deserialize the response.
        /// </summary>
        protected JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// True if the status code is 2xx.
        /// </summary>
        public bool IsSuccessStatusCode { get; }

        /// <summary>
        /// The HttpStatusCode of the response.
        /// </summary>
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// The raw content of the response.
        /// </summary>
        public string RawContent { get; } = string.Empty;

        /// <summary>
        /// The stream of the raw response.
        /// </summary>
        public Stream? ContentStream { get; }

        /// <summary>
        /// When the response was received.
        /// </summary>
        public DateTime DownloadedAt { get; } = DateTime.UtcNow;

        /// <summary>
        /// The response headers.
        /// </summary>
        public HttpResponseHeaders Headers { get; }

        /// <summary>
        /// The content headers.
        /// </summary>
        public HttpContentHeaders? ContentHeaders { get; }

        /// <summary>
        /// The path template of the api endpoint.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// The reason phrase of the response.
        /// </summary>
        public string ReasonPhrase { get; }

        /// <summary>
        /// When the request was sent.
        /// </summary>
        public DateTime RequestedAt { get; }

        /// <summary>
        /// The requested Uri.
        /// </summary>
        public Uri? RequestUri { get; }

        /// <param name="httpRequestMessage"></param>
        /// <param name="httpResponseMessage"></param>
        /// <param name="rawContent"></param>
        /// <param name="path"></param>
        /// <param name="requestedAt"></param>
        /// <param name="jsonSerializerOptions"></param>
        public ApiResponse(HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
        {
            StatusCode = httpResponseMessage.StatusCode;
            IsSuccessStatusCode = httpResponseMessage.IsSuccessStatusCode;
            Headers = httpResponseMessage.Headers;
            ContentHeaders = httpResponseMessage.Content?.Headers;
            ReasonPhrase = httpResponseMessage.ReasonPhrase ?? string.Empty;
            RawContent = rawContent;
            Path = path;
            RequestUri = httpRequestMessage.RequestUri;
            RequestedAt = requestedAt;
            _jsonSerializerOptions = jsonSerializerOptions;
        }

        /// <param name="httpRequestMessage"></param>
        /// <param name="httpResponseMessage"></param>
        /// <param name="contentStream"></param>
        /// <param name="path"></param>
        /// <param name="requestedAt"></param>
        /// <param name="jsonSerializerOptions"></param>
        public ApiResponse(HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions)
            : this(httpRequestMessage, httpResponseMessage, string.Empty, path, requestedAt, jsonSerializerOptions)
        {
            ContentStream = contentStream;
        }

        /// <summary>
        /// Disposes the content stream, if any.
        /// </summary>
        public void Dispose() => ContentStream?.Dispose();
    }
}
