/*
 * Sends an authenticated GET to the ping endpoint under the HttpClient's base address and wraps
 * the reply in a PingApiResponse. PingAsync builds the URI, gets a bearer token from the provider
 * and puts it in the request headers. It then sends the request, reads the body, logs the elapsed
 * time, raises the ping event and starts rate limiting on the token when the server answers 429.
 * On any exception it logs, raises the error event and rethrows. PingOrDefaultAsync wraps the same
 * call and turns every failure into null.
 */
#pragma warning disable CS0618 // Type or member is obsolete
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Mime;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;

namespace Second.Elnevan.Api
{
    /// <inheritdoc cref="IDefaultApi"/>
    public sealed class DefaultApi : IDefaultApi
    {
        /// <summary>
        /// Taken once from the provider in the constructor and passed to every response built here,
        /// so all responses deserialize with the same settings.
        /// </summary>
        private JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// Logger
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<DefaultApi> Logger { get; }

        /// <summary>
        /// The <see cref="System.Net.Http.HttpClient"/>.
        /// </summary>
        public HttpClient HttpClient { get; }

        /// <summary>
        /// Events.
        /// </summary>
        public DefaultApiEvents Events { get; }

        /// <summary>
        /// Bearer token provider
        /// </summary>
        public TokenProvider<BearerToken> BearerTokenProvider { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultApi" />.
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="httpClient">An instance of <see cref="HttpClient"/>.</param>
        /// <param name="jsonSerializerOptionsProvider">An instance of <see cref="JsonSerializerOptionsProvider"/>.</param>
        /// <param name="defaultApiEvents">Events</param>
        /// <param name="bearerTokenProvider"></param>
        public DefaultApi(Microsoft.Extensions.Logging.ILogger<DefaultApi> logger, HttpClient httpClient, Client.JsonSerializerOptionsProvider jsonSerializerOptionsProvider, DefaultApiEvents defaultApiEvents, TokenProvider<BearerToken> bearerTokenProvider)
        {
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
            Logger = logger;
            HttpClient = httpClient;
            Events = defaultApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        /// <summary>
        /// Writes one line per completed call. The first column is the elapsed seconds,
        /// left-aligned and padded to nine characters, so 0.25 becomes "0.25" followed by five
        /// spaces.
        /// </summary>
        private void AfterPingDefaultImplementation(IPingApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Runs before the error event is raised and before the exception is rethrown, so the
        /// failure is logged even when no handler is attached.
        /// </summary>
        private void OnErrorPingDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        public async Task<IPingApiResponse> PingOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            // Any exception, including cancellation, becomes a null result. PingAsync has already
            // logged the error and raised the error event before it rethrows, so callers get null
            // but the failure is still recorded.
            try
            {
                return await PingAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Ping.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IPingApiResponse</returns>
        public async Task<IPingApiResponse> PingAsync(CancellationToken cancellationToken = default)
        {
            // Declared outside the try so the catch block can still report its Path. If the
            // failure happens before the path is assigned, Path still holds the builder's default.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    // Only scheme, host, port and path are copied from the base address, so any
                    // query or fragment on the base address is not carried into the request. A
                    // null BaseAddress fails here and goes through the catch block.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;

                    uriBuilderLocalVar.Path =
                        HttpClient.BaseAddress.AbsolutePath == "/"
                            ? "/ping"
                            : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/ping";

                    // Collects every token attached to this request, so that a 429 reply can put
                    // each of them into rate limiting.
                    List<Client.TokenBase> tokenBaseLocalVars = new List<Client.TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    // The token is awaited before the method is set and the request is sent. If
                    // the provider fails or is cancelled, nothing is sent.
                    BearerToken tokenLocalVar1 = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(tokenLocalVar1);
                    tokenLocalVar1.UseInHeader(httpRequestMessageLocalVar, "");
                    httpRequestMessageLocalVar.Method = HttpMethod.Get;

                    // The UTC timestamp is taken just before sending, so the elapsed time in the
                    // log includes the network round trip and the reading of the body.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode httpStatusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                        PingApiResponse apiResponseLocalVar;

                        // The body is read into a string while the response message is still open.
                        // The response object keeps this raw text after the using block disposes
                        // the message.
                        string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                        apiResponseLocalVar = new PingApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/ping", requestedAtLocalVar, _jsonSerializerOptions);

                        // Logging comes before the event. If a handler of the ping event throws,
                        // the completion line is already written, and the catch block then logs
                        // the error and rethrows without starting the rate limit.
                        AfterPingDefaultImplementation(apiResponseLocalVar);

                        Events.ExecuteOnPing(apiResponseLocalVar);
                        // Only status 429 starts rate limiting. Other failure codes are returned
                        // to the caller as normal responses, without an exception.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (Client.TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception e)
            {
                // The path template and the built path are passed to the error hook along with the
                // exception.
                OnErrorPingDefaultImplementation(e, "/ping", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorPing(e);
                // A bare throw keeps the original stack trace for the caller. PingOrDefaultAsync
                // depends on this rethrow to return null.
                throw;
            }
        }

        /// <inheritdoc/>
        public class PingApiResponse : Client.ApiResponse, IPingApiResponse
        {
            /// <summary>
            /// Logger
            /// </summary>
            public Microsoft.Extensions.Logging.ILogger<DefaultApi> Logger { get; }

            /// <summary>
            /// The <see cref="PingApiResponse" />
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage">The <see cref="System.Net.Http.HttpRequestMessage" />.</param>
            /// <param name="httpResponseMessage">The <see cref="System.Net.Http.HttpResponseMessage" />.</param>
            /// <param name="rawContent">The raw content of the response</param>
            /// <param name="path">The path.</param>
            /// <param name="requestedAt">When the request was sent.</param>
            /// <param name="jsonSerializerOptions">Options for <see cref="JsonSerializer" /></param>
            public PingApiResponse(ILogger<DefaultApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Used by PingAsync, which hands over the body already read as a string. The
                // logger is kept so deserialization errors can be reported from the response
                // itself.
                Logger = logger;
            }

            /// <summary>
            /// The <see cref="PingApiResponse" />
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage">The <see cref="System.Net.Http.HttpRequestMessage" />.</param>
            /// <param name="httpResponseMessage">The <see cref="System.Net.Http.HttpResponseMessage" />.</param>
            /// <param name="contentStream">The content of the response</param>
            /// <param name="path">The path.</param>
            /// <param name="requestedAt">When the request was sent.</param>
            /// <param name="jsonSerializerOptions">Options for <see cref="JsonSerializer" />.</param>
            public PingApiResponse(ILogger<DefaultApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // The same as the string overload, except the body is given as a stream and read
                // by the base class.
                Logger = logger;
            }

            /// <summary>
            /// <see cref="System.Net.HttpStatusCode"/> is OK.
            /// <br/>
            /// <br/>A <see langword="bool" /> indicating if <see cref="System.Net.HttpStatusCode"/> is <see cref="System.Net.HttpStatusCode.OK"/>.
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Logs a deserialization failure with the HTTP status code as the structured value
            /// code, so failures can be grouped by status.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
    }
}
#pragma warning restore CS0618 // Type or member is obsolete
