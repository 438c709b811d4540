using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed class NotificationsApi : INotificationsApi, IApi
    {
        /// <summary>
        /// Passed to each response object so that its typed accessors parse the body with this
        /// client's settings.
        /// </summary>
        private JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// The logger
        /// </summary>
        public ILogger<NotificationsApi> Logger { get; }

        /// <summary>
        /// The <see cref="HttpClient" />
        /// </summary>
        public HttpClient HttpClient { get; }

        /// <summary>
        /// Provides all logic for constructing a new <see cref="NotificationsApi"/>.
        /// Create a new instance only once per <see cref="HttpClient" />!
        /// </summary>
        /// <param name="logger">The <see cref="ILogger{NotificationsApi}"/></param>
        /// <param name="httpClient">An <see cref="HttpClient" /> instance, pre-configured with the base URL and security.</param>
        /// <param name="jsonSerializerOptionsProvider">A provider for JSON serialization-deserialization. <see cref="JsonSerializerOptions"/></param>
        /// <param name="notificationsApiEvents">the events that can be triggered on a <see cref="NotificationsApi"/></param>
        /// <param name="bearerTokenProvider">A token provider</param>
        public NotificationsApi(ILogger<NotificationsApi> logger, HttpClient httpClient, JsonSerializerOptionsProvider jsonSerializerOptionsProvider, NotificationsApiEvents notificationsApiEvents, TokenProvider<BearerToken> bearerTokenProvider)
        {
            // The options are read from the provider only here, at construction. Every request and
            // response of this client then uses this one instance.
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
            Logger = logger;
            HttpClient = httpClient;
            Events = notificationsApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        private void AfterWaitNotificationDefaultImplementation(IWaitNotificationApiResponse apiResponseLocalVar, Option<DateTime> since)
        {
            // Logs the elapsed seconds left-aligned in at least 9 characters, then the status and
            // the path. For example, 0.25 seconds becomes "0.25" followed by five spaces.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorWaitNotificationDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, Option<DateTime> since)
        {
            // The message text is fixed, and the logged exception carries the details.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Monitors the notification service for new events.
        /// </summary>
        /// <remarks>
        /// Provide an optional &#x60;since&#x60; timestamp to resume monitoring from a specific time. Example: /notifications/wait?since&#x3D;1640995200
        /// </remarks>
        /// <exception cref="ApiException">A server-side error occurred.</exception>
        /// <param name="since">The timestamp from which to resume monitoring for events (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public async Task<IWaitNotificationApiResponse?> WaitNotificationOrDefaultAsync(Option<DateTime> since = default, CancellationToken cancellationToken = default)
        {
            // Every exception becomes null, cancellation included. WaitNotificationAsync has
            // already logged it and raised the error event before rethrowing. A null result
            // therefore means the call failed, not that there were no events.
            try
            {
                return await WaitNotificationAsync(since, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // suppress exception
                return null;
            }
        }

        /// <summary>
        /// Monitors the notification service for new events.
        /// </summary>
        /// <remarks>
        /// Provide an optional &#x60;since&#x60; timestamp to resume monitoring from a specific time. Example: /notifications/wait?since&#x3D;1640995200
        /// </remarks>
        /// <exception cref="ApiException">A server-side error occurred.</exception>
        /// <param name="since">The timestamp from which to resume monitoring for events (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IWaitNotificationApiResponse</returns>
        public async Task<IWaitNotificationApiResponse?> WaitNotificationAsync(Option<DateTime> since = default, CancellationToken cancellationToken = default)
        {
            // Declared outside the try so that the catch can report whatever path had been set
            // before the failure.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    // HttpClient.BaseAddress must be set. If it is null, this dereference throws,
                    // and the catch logs the error and rethrows it. Only the scheme, host, port
                    // and path of the base address are copied, so any query on it is dropped.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    // Appends the endpoint to any base path after trimming trailing slashes. A
                    // base path of /wallet/ gives /wallet/api/v1/notifications/wait, and a base
                    // path of / gives /api/v1/notifications/wait.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/notifications/wait" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/notifications/wait";
                    // create query parameter collection
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(String.Empty);
                    // The since parameter is sent only when the option is set, and it is formatted
                    // with the round-trip format string "o". An unset option leaves the query
                    // empty.
                    if (since.IsSet)
                        parseQueryStringLocalVar["since"] = ClientUtils.ParameterToString(since.Value, "o");
                    // to determine the Security
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    // Assigned only after all parameters are added. An empty collection gives an
                    // empty query, so the URI has no question-mark part.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is fetched for every request, using an empty key and honouring
                    // cancellation. It is kept in the list so that a 429 reply can start its rate
                    // limit.
                    BearerToken tokenBearerLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(tokenBearerLocalVar);
                    tokenBearerLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    foreach (MediaTypeWithQualityHeaderValue acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);

                    httpRequestMessageLocalVar.Method = HttpMethod.Get;

                    // UTC timestamp taken just before sending. The logged duration is measured
                    // from here.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        // The body is read into a string before the response is disposed. A
                        // response object is built for any status code, because SendAsync does not
                        // throw on error statuses.
                        WaitNotificationApiResponse apiResponseLocalVar = new WaitNotificationApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/notifications/wait", requestedAtLocalVar, _jsonSerializerOptions);

                        // Order: log, raise the event, then check the rate limit. The response
                        // event fires for every reply, whatever its status. If a handler throws,
                        // the rate-limit step is skipped and control reaches the catch below,
                        // which logs it as a request failure.
                        AfterWaitNotificationDefaultImplementation(apiResponseLocalVar, since);

                        Events.ExecuteOnWaitNotification(apiResponseLocalVar);

                        // Only a 429 starts a rate limit, and it starts one on every token used
                        // for this request.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Any failure is logged and reported through the error event, then rethrown with
                // its original stack. This includes cancellation and transport errors.
                OnErrorWaitNotificationDefaultImplementation(e, "/api/v1/notifications/wait", uriBuilderLocalVar.Path, since);
                Events.ExecuteOnErrorWaitNotification(e);
                throw;
            }
        }

        /// <summary>
        /// The class containing the events
        /// </summary>
        public NotificationsApiEvents Events { get; }
        /// <summary>
        /// The token provider
        /// </summary>
        public TokenProvider<BearerToken> BearerTokenProvider { get; }

        private void AfterWebsocketTicketDefaultImplementation(IWebsocketTicketApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorWebsocketTicketDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Generates a websocket ticket that can be used to establish a secure websocket connection with the server.
        /// </summary>
        /// <remarks>
        /// Obtain and immediately use a ticket when opening a websocket connection with the server.
        /// </remarks>
        /// <exception cref="ApiException">A server-side error occurred.</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public async Task<IWebsocketTicketApiResponse?> WebsocketTicketOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Any exception yields null. The inner call has already logged it and raised the
                // error event.
                return await WebsocketTicketAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // suppress exception
                return null;
            }
        }

        /// <summary>
        /// Generates a websocket ticket that can be used to establish a secure websocket connection with the server.
        /// </summary>
        /// <remarks>
        /// Obtain and immediately use a ticket when opening a websocket connection with the server.
        /// </remarks>
        /// <exception cref="ApiException">A server-side error occurred.</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IWebsocketTicketApiResponse</returns>
        public async Task<IWebsocketTicketApiResponse?> WebsocketTicketAsync(CancellationToken cancellationToken = default)
        {
            // Declared outside the try so that the catch can report the path set so far.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    // Same path rule as the wait call. A base path of /wallet gives
                    // /wallet/api/v1/notifications/ws/ticket.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/notifications/ws/ticket" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/notifications/ws/ticket";

                    // to determine the Security
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    // This endpoint takes no query parameters, so the URI is used as built.
                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // As in the wait call, a fresh token is fetched per request and remembered for
                    // a possible 429.
                    BearerToken tokenBearerLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(tokenBearerLocalVar);
                    tokenBearerLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    foreach (MediaTypeWithQualityHeaderValue acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "text/plain" }))
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);

                    httpRequestMessageLocalVar.Method = HttpMethod.Get;

                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {

                        WebsocketTicketApiResponse apiResponseLocalVar = new WebsocketTicketApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false), "/api/v1/notifications/ws/ticket", requestedAtLocalVar, _jsonSerializerOptions);

                        // Same order as the wait call: log, raise the event, then check for a 429.
                        AfterWebsocketTicketDefaultImplementation(apiResponseLocalVar);

                        Events.ExecuteOnWebsocketTicket(apiResponseLocalVar);

                        // Only a 429 rate-limits the tokens used here.
                        if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                                tokenBaseLocalVar.BeginRateLimit();
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Logs, raises the error event and rethrows. WebsocketTicketOrDefaultAsync relies
                // on the rethrow to turn the failure into null.
                OnErrorWebsocketTicketDefaultImplementation(e, "/api/v1/notifications/ws/ticket", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorWebsocketTicket(e);
                throw;
            }
        }
        /// <summary>
        /// A Response for the <see cref="IWaitNotificationApi.WaitNotificationAsync"/> to enhance IntelliSense.
        /// </summary>
        public class WaitNotificationApiResponse : ApiResponse, IWaitNotificationApiResponse, IApiResponse, IOk<WaitNotificationResponse>, IBadRequest<BadRequestError>, IInternalServerError<InternalServerError>
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<NotificationsApi> Logger { get; }

            /// <inheritdoc cref="ApiResponse(HttpRequestMessage, HttpResponseMessage, string, string, DateTime, JsonSerializerOptions)"/>
            public WaitNotificationApiResponse(ILogger<NotificationsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <inheritdoc cref="ApiResponse(HttpRequestMessage, HttpResponseMessage, Stream, string, DateTime, JsonSerializerOptions)"/>
            public WaitNotificationApiResponse(ILogger<NotificationsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            #region Ok

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is <see cref="System.Net.HttpStatusCode.OK"/>
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// A Connection has been successfully established.
            /// </summary>
            /// <returns>Returns the data if <see cref="IsOk"/> is true.</returns>
            public WaitNotificationResponse? Ok()
            {
                WaitNotificationResponse? result;
#pragma warning disable CS0612, CS0618
                result = DefaultOk();
#pragma warning restore CS0612, CS0618

                return result;
            }

            private WaitNotificationResponse? DefaultOk()
            {
                // A different status gives null rather than an exception, so callers can try each
                // typed accessor in turn.
                if (!IsOk)
                    return null;

                // Parse failures throw from here, and TryOk catches and logs them. A body of JSON
                // null also gives null.
                return JsonSerializer.Deserialize<WaitNotificationResponse>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return a typed response if possible.
            /// </summary>
            /// <param name="result">The result either null or an object.</param>
            /// <returns>Whether it was possible to interpret the result.</returns>
            public bool TryOk([NotNullWhen(true)] out WaitNotificationResponse? result)
            {
                // Cleared first so that the out value is null when Ok throws.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // Returns false for another status, a JSON null body or a parse failure. Only the
                // parse failure is logged.
                return result != null;
            }

            #endregion Ok

            #region BadRequest

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is <see cref="System.Net.HttpStatusCode.BadRequest"/>
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// The request was invalid or incomplete.
            /// </summary>
            /// <returns>Returns the data if <see cref="IsBadRequest"/> is true.</returns>
            public BadRequestError? BadRequest()
            {
                BadRequestError? result;
#pragma warning disable CS0612, CS0618
                result = DefaultBadRequest();
#pragma warning restore CS0612, CS0618

                return result;
            }

            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                    return null;

                // Same contract as DefaultOk, applied to the 400 body.
                return JsonSerializer.Deserialize<BadRequestError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return a typed response if possible.
            /// </summary>
            /// <param name="result">The result either null or an object.</param>
            /// <returns>Whether it was possible to interpret the result.</returns>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError? result)
            {
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }

                // Returns false for a non-400 status, a null body or a parse failure. Only the
                // failure is logged.
                return result != null;
            }

            #endregion BadRequest

            #region InternalServerError

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is <see cref="System.Net.HttpStatusCode.InternalServerError"/>
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Indicates a server-side error.
            /// </summary>
            /// <returns>Returns the data if <see cref="IsInternalServerError"/> is true.</returns>
            public InternalServerError? InternalServerError()
            {
                InternalServerError? result;
#pragma warning disable CS0612, CS0618
                result = DefaultInternalServerError();
#pragma warning restore CS0612, CS0618

                return result;
            }

            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                // Same contract as DefaultOk, applied to the 500 body.
                return JsonSerializer.Deserialize<InternalServerError>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return a typed response if possible.
            /// </summary>
            /// <param name="result">The result either null or an object.</param>
            /// <returns>Whether it was possible to interpret the result.</returns>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError? result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                return result != null;
            }

            #endregion InternalServerError

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // The status is logged as the structured property code, for example code =
                // BadRequest.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }

        /// <summary>
        /// A Response for the <see cref="IWebsocketTicketApi.WebsocketTicketAsync"/> to enhance IntelliSense.
        /// </summary>
        public class WebsocketTicketApiResponse : ApiResponse, IWebsocketTicketApiResponse, IApiResponse, IOk<string>, IUnauthorized<string>
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<NotificationsApi> Logger { get; }

            /// <inheritdoc cref="ApiResponse(HttpRequestMessage, HttpResponseMessage, string, string, DateTime, JsonSerializerOptions)"/>
            public WebsocketTicketApiResponse(ILogger<NotificationsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <inheritdoc cref="ApiResponse(HttpRequestMessage, HttpResponseMessage, Stream, string, DateTime, JsonSerializerOptions)"/>
            public WebsocketTicketApiResponse(ILogger<NotificationsApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            #region Ok

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is <see cref="System.Net.HttpStatusCode.OK"/>
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Websocket ticket response
            /// </summary>
            /// <returns>Returns the data if <see cref="IsOk"/> is true.</returns>
            public string? Ok()
            {
                string? result;
#pragma warning disable CS0612, CS0618
                result = DefaultOk();
#pragma warning restore CS0612, CS0618

                return result;
            }

            private string? DefaultOk()
            {
                if (!IsOk)
                    return null;

                // The body is parsed as JSON, so it must be a quoted string. A body of "abc" in
                // quotes yields abc, while a bare abc throws, and TryOk then logs it and returns
                // false.
                return JsonSerializer.Deserialize<string>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return a typed response if possible.
            /// </summary>
            /// <param name="result">The result either null or an object.</param>
            /// <returns>Whether it was possible to interpret the result.</returns>
            public bool TryOk([NotNullWhen(true)] out string? result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // Returns false for a non-200 status, a JSON null body or an unquoted body.
                return result != null;
            }

            #endregion Ok

            #region Unauthorized

            /// <summary>
            /// Returns true if <see cref="StatusCode"/> is <see cref="System.Net.HttpStatusCode.Unauthorized"/>
            /// </summary>
            public bool IsUnauthorized => System.Net.HttpStatusCode.Unauthorized == StatusCode;

            /// <summary>
            /// The ticket could not be generated because the user is not authenticated.
            /// </summary>
            /// <returns>Returns the data if <see cref="IsUnauthorized"/> is true.</returns>
            public string? Unauthorized()
            {
                string? result;
#pragma warning disable CS0612, CS0618
                result = DefaultUnauthorized();
#pragma warning restore CS0612, CS0618

                return result;
            }

            private string? DefaultUnauthorized()
            {
                if (!IsUnauthorized)
                    return null;

                // The 401 body must also be a quoted JSON string to yield a value.
                return JsonSerializer.Deserialize<string>(RawContent!, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return a typed response if possible.
            /// </summary>
            /// <param name="result">The result either null or an object.</param>
            /// <returns>Whether it was possible to interpret the result.</returns>
            public bool TryUnauthorized([NotNullWhen(true)] out string? result)
            {
                result = null;
                try
                {
                    result = Unauthorized();
                }
                catch (Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.Unauthorized);
                }

                // Returns false for a non-401 status or an unparsable body. Only the parse failure
                // is logged.
                return result != null;
            }

            #endregion Unauthorized

            private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // The status is logged as the structured property code, for example code =
                // Unauthorized.
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
    }
}
