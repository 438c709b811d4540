using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents the API client events, if any.
    /// </summary>
    public class MessageApiEvents
    {
        /// <summary>
        /// Raised when the signMessage request has been completed.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnSignMessage;
        /// <summary>
        /// Raised when an error occurs during signMessage.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorSignMessage;

        /// <summary>
        /// Internal, so only this assembly can raise the event. If there are no subscribers,
        /// nothing happens.
        /// </summary>
        internal void ExecuteOnSignMessage(MessageApi.SignMessageApiResponse apiResponse)
        {
            // Handlers run synchronously on the caller's thread, and an exception from a handler
            // propagates to the API call.
            OnSignMessage?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorSignMessage(Exception exception)
        {
            OnErrorSignMessage?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when the verifyMessage request has been completed.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnVerifyMessage;
        /// <summary>
        /// Raised when an error occurs during verifyMessage.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorVerifyMessage;

        internal void ExecuteOnVerifyMessage(MessageApi.VerifyMessageApiResponse apiResponse)
        {
            OnVerifyMessage?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        internal void ExecuteOnErrorVerifyMessage(Exception exception)
        {
            OnErrorVerifyMessage?.Invoke(this, new ExceptionEventArgs(exception));
        }
    }

    /// <inheritdoc />
    public sealed class MessageApi : IMessageApi
    {
        private JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// The logger
        /// </summary>
        public ILogger<MessageApi> Logger { get; }

        /// <summary>
        /// The <see cref="HttpClient" />.
        /// </summary>
        public HttpClient HttpClient { get; }

        /// <summary>
        /// Provides a TokenProvider for BearerToken
        /// </summary>
        public TokenProvider<BearerToken> BearerTokenProvider { get; }

        /// <summary>
        /// An event to track the health of Api
        /// </summary>
        public MessageApiEvents Events { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageApi"/> class
        /// using Configuration object
        /// </summary>
        public MessageApi(ILogger<MessageApi> logger, HttpClient httpClient, JsonSerializerOptionsProvider jsonSerializerOptionsProvider, MessageApiEvents messageApiEvents, TokenProvider<Second.Elnevan.Client.BearerToken> bearerTokenProvider)
        {
            // The options object is captured once. Assigning a different object to the provider
            // later does not affect this client.
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;

            Logger = logger;
            HttpClient = httpClient;
            Events = messageApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        private void ValidateSignMessage(SignMessageRequest? signMessageRequest)
        {
            if (signMessageRequest == null)
                throw new ArgumentNullException(nameof(signMessageRequest));
        }

        private void AfterSignMessageDefaultImplementation(ISignMessageApiResponse apiResponseLocalVar, SignMessageRequest? signMessageRequest)
        {
            // Logs the elapsed seconds left-aligned in at least nine characters, then the status
            // and path. For example, 0.25 s gives "0.25      | OK | /api/v1/message/sign".
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}",
                (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorSignMessageDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar,
            SignMessageRequest? signMessageRequest)
        {
            // Only the exception is written. The path and request arguments do not appear in the
            // log.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        public async Task<ISignMessageApiResponse?> SignMessageOrDefaultAsync(SignMessageRequest? signMessageRequest, CancellationToken cancellationToken = default)
        {
            try
            {
                // Turns every failure into null, including a null request and cancellation. The
                // error has already been logged and the error event raised by SignMessageAsync.
                return await SignMessageAsync(signMessageRequest, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Signs a message.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="signMessageRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SignMessageApiResponse)</returns>
        public async Task<ISignMessageApiResponse?> SignMessageAsync(SignMessageRequest? signMessageRequest, CancellationToken cancellationToken = default)
        {
            // Declared outside the try so the catch can log its Path even when the failure happens
            // before the path is set, in which case it still holds the UriBuilder default of "/".
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
                // Validation runs inside the try, so a null request is logged and raises
                // OnErrorSignMessage before the ArgumentNullException reaches the caller.
                ValidateSignMessage(signMessageRequest);

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    // Only scheme, host, port and path are taken from BaseAddress, so any query or
                    // fragment on it is dropped. BaseAddress must be set; if it is null, this line
                    // throws NullReferenceException, which goes through the catch below.
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? $"/api/v1/message/sign" : $"{HttpClient.BaseAddress.AbsolutePath.TrimEnd('\u002F')}/api/v1/message/sign";
                    // A request that is a FileParameter is sent as its raw stream. Anything else
                    // is serialized as JSON with the same options used to read replies.
                    httpRequestMessageLocalVar.Content = signMessageRequest is FileParameter signMessageRequestAsFileParameter
                        ? new StreamContent(signMessageRequestAsFileParameter.Content)
                        : new StringContent(JsonSerializer.Serialize(signMessageRequest, _jsonSerializerOptions));
                    // Collects every token used on this call so a 429 reply can put each of them
                    // into rate limiting.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is fetched for every call. This happens after the URI is built and
                    // before any header is set, and cancellation is honoured while waiting for it.
                    BearerToken tokenLocalVar = (BearerToken)await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(tokenLocalVar);
                    tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    // Replaces the text/plain type that StringContent sets by default, so the body
                    // is labelled as JSON whether it is a string or a stream.
                    String? acceptLocalVar = ClientUtils.SelectHeaderContentType(new String[] { "application/json" });
                    if (acceptLocalVar != null && httpRequestMessageLocalVar.Content != null)
                    {
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(acceptLocalVar);
                    }

                    foreach (MediaTypeWithQualityHeaderValue contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(new String[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = HttpMethod.Post;

                    // Taken after the request is fully built and the token fetched, so the logged
                    // duration does not include that work.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    // The response is disposed when this block ends. The body has already been
                    // copied into a string by then, so the returned object does not depend on the
                    // open stream.
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                        // SendAsync does not throw on 4xx or 5xx, so 400, 429 and 500 replies all
                        // come back through here. Only transport failures, cancellation and
                        // similar errors reach the catch.
                        string contentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        MessageApi.SignMessageApiResponse apiResponseLocalVar = new MessageApi.SignMessageApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, contentLocalVar, "/api/v1/message/sign", requestedAtLocalVar, _jsonSerializerOptions);

                        // Logging and the completed event run for every status code, including
                        // 429, before rate limiting is applied.
                        AfterSignMessageDefaultImplementation(apiResponseLocalVar, signMessageRequest);

                        // Handlers run synchronously inside the try. An exception thrown by a
                        // subscriber is therefore logged as a failed request, raises the error
                        // event and is rethrown to the caller.
                        Events.ExecuteOnSignMessage(apiResponseLocalVar);

                        // A 429 does not throw. The response is still returned to the caller, and
                        // the tokens used are marked so the provider can take them into account.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Cancellation also ends up here, so an OperationCanceledException is logged as an
                // error and raises the error event. The rethrow keeps the original stack trace.
                OnErrorSignMessageDefaultImplementation(e, "/api/v1/message/sign", uriBuilderLocalVar.Path, signMessageRequest);
                Events.ExecuteOnErrorSignMessage(e);
                throw;
            }
        }

        private void ValidateVerifyMessage(VerifyMessageRequest? verifyMessageRequest)
        {
            if (verifyMessageRequest == null)
                throw new ArgumentNullException(nameof(verifyMessageRequest));
        }

        private void AfterVerifyMessageDefaultImplementation(IVerifyMessageApiResponse apiResponseLocalVar, VerifyMessageRequest? verifyMessageRequest)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}",
                (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorVerifyMessageDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar,
            VerifyMessageRequest? verifyMessageRequest)
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <inheritdoc />
        public async Task<IVerifyMessageApiResponse?> VerifyMessageOrDefaultAsync(VerifyMessageRequest? verifyMessageRequest, CancellationToken cancellationToken = default)
        {
            try
            {
                // Returns null on any exception, after VerifyMessageAsync has already logged it
                // and raised the error event.
                return await VerifyMessageAsync(verifyMessageRequest, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Verifies a message signature.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="verifyMessageRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (VerifyMessageApiResponse)</returns>
        public async Task<IVerifyMessageApiResponse?> VerifyMessageAsync(VerifyMessageRequest? verifyMessageRequest, CancellationToken cancellationToken = default)
        {
            // Same flow as SignMessageAsync, but posts to /api/v1/message/verify. The builder sits
            // outside the try so the catch can still read its path.
            UriBuilder uriBuilderLocalVar = new UriBuilder();
            try
            {
                ValidateVerifyMessage(verifyMessageRequest);

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {

                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // A root base address gives "/api/v1/message/verify". Any other base path is
                    // trimmed of trailing slashes before the route is appended.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? $"/api/v1/message/verify" : $"{HttpClient.BaseAddress.AbsolutePath.TrimEnd('\u002F')}/api/v1/message/verify";
                    httpRequestMessageLocalVar.Content = verifyMessageRequest is FileParameter verifyMessageRequestAsFileParameter
                        ? new StreamContent(verifyMessageRequestAsFileParameter.Content)
                        : new StringContent(JsonSerializer.Serialize(verifyMessageRequest, _jsonSerializerOptions));
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    // A token is fetched per call and recorded so that a 429 reply can start its
                    // rate limit.
                    BearerToken tokenLocalVar = (BearerToken)await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                    tokenBaseLocalVars.Add(tokenLocalVar);
                    tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    String? acceptLocalVar = ClientUtils.SelectHeaderContentType(new String[] { "application/json" });
                    if (acceptLocalVar != null && httpRequestMessageLocalVar.Content != null)
                    {
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(acceptLocalVar);
                    }

                    foreach (MediaTypeWithQualityHeaderValue contentTypeLocalVar in ClientUtils.SelectHeaderAcceptArray(new String[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(contentTypeLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = HttpMethod.Post;

                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        HttpStatusCode statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                        string contentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        MessageApi.VerifyMessageApiResponse apiResponseLocalVar = new MessageApi.VerifyMessageApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, contentLocalVar, "/api/v1/message/verify", requestedAtLocalVar, _jsonSerializerOptions);

                        AfterVerifyMessageDefaultImplementation(apiResponseLocalVar, verifyMessageRequest);

                        // A subscriber that throws here sends the call through the catch, where it
                        // is logged as a request failure and rethrown.
                        Events.ExecuteOnVerifyMessage(apiResponseLocalVar);

                        // A 429 is returned like any other reply, after the tokens used are told
                        // to begin their rate limit.
                        if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBase in tokenBaseLocalVars)
                            {
                                tokenBase.BeginRateLimit();
                            }
                        }

                        return apiResponseLocalVar;
                    }
                }
            }
            catch(Exception e)
            {
                // Every failure, cancellation included, is logged and raised as an event before
                // being rethrown unchanged.
                OnErrorVerifyMessageDefaultImplementation(e, "/api/v1/message/verify", uriBuilderLocalVar.Path, verifyMessageRequest);
                Events.ExecuteOnErrorVerifyMessage(e);
                throw;
            }
        }

        /// <summary>
        /// A Api Response
        /// </summary>
        public class SignMessageApiResponse : ApiResponse, ISignMessageApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<MessageApi> Logger { get; }

            /// <summary>
            /// Constructs the Api Response
            /// </summary>
            /// <remarks>
            /// In most cases, you should use the value deserialized via <see cref="Ok"/>.
            /// If you need to get the response content regardless of the status code,
            /// read it from the <see cref="RawContent"/> property.
            /// </remarks>
            public SignMessageApiResponse(ILogger<MessageApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Constructs the Api Response
            /// </summary>
            /// <remarks>
            /// In most cases, you should use the value deserialized via <see cref="Ok"/>.
            /// If you need to get the response content regardless of the status code,
            /// buffer and read the <paramref name="contentStream"/>.
            /// </remarks>
            public SignMessageApiResponse(ILogger<MessageApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="HttpStatusCode.OK"/> was returned from the server
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the content for <see cref="IsOk"/>
            /// </summary>
            public SignedMessage Ok()
            {
                // Any status other than 200 returns null without reading the body. For 200, a
                // malformed or empty body throws JsonException, and a body of JSON null returns
                // null.
                switch(StatusCode)
                {
                    case HttpStatusCode.OK: return DefaultOk();
                    default: return default;
                }
            }

            private SignedMessage? DefaultOk()
            {
                if (!IsOk)
                    return null;

                return JsonSerializer.Deserialize<SignedMessage>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns the content for <see cref="IsOk"/> and returns true if not null.
            /// </summary>
            public bool TryOk([NotNullWhen(true)]out SignedMessage? result)
            {
                result = null;
                // Parse errors are logged and swallowed. False therefore covers a non-200 status,
                // an unparseable body and a JSON null body alike; check IsOk to tell them apart.
                try
                {
                    result = Ok();
                }
                catch(Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }
                return result != null;
            }
            /// <summary>
            /// Returns true if <see cref="HttpStatusCode.BadRequest"/> was returned from the server
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Returns the content for <see cref="IsBadRequest"/>
            /// </summary>
            public BadRequestError BadRequest()
            {
                // Returns null unless the status is 400. A body that is not valid JSON for
                // BadRequestError throws here.
                switch(StatusCode)
                {
                    case HttpStatusCode.BadRequest: return DefaultBadRequest();
                    default: return default;
                }
            }

            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                    return null;

                return JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns the content for <see cref="IsBadRequest"/> and returns true if not null.
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)]out BadRequestError? result)
            {
                // Returns false on any status but 400, or when the 400 body cannot be read, in
                // which case the error is logged.
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch(Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.BadRequest);
                }
                return result != null;
            }
            /// <summary>
            /// Returns true if <see cref="HttpStatusCode.InternalServerError"/> was returned from the server
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the content for <see cref="IsInternalServerError"/>
            /// </summary>
            public InternalServerError InternalServerError()
            {
                // Returns null unless the status is 500. Parse errors propagate to the caller.
                switch(StatusCode)
                {
                    case HttpStatusCode.InternalServerError: return DefaultInternalServerError();
                    default: return default;
                }
            }

            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns the content for <see cref="IsInternalServerError"/> and returns true if not null.
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)]out InternalServerError? result)
            {
                // Returns false on any status but 500, or when the 500 body fails to deserialize,
                // in which case the error is logged.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            /// <summary>
            /// The status code is logged as the structured property "code".
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response."
                    , httpStatusCode);
            }
        }



        /// <summary>
        /// A Api Response
        /// </summary>
        public class VerifyMessageApiResponse : ApiResponse, IVerifyMessageApiResponse
        {
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<MessageApi> Logger { get; }

            /// <summary>
            /// Constructs the Api Response
            /// </summary>
            /// <remarks>
            /// In most cases, you should use the value deserialized via <see cref="Ok"/>.
            /// If you need to get the response content regardless of the status code,
            /// read it from the <see cref="RawContent"/> property.
            /// </remarks>
            public VerifyMessageApiResponse(ILogger<MessageApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Constructs the Api Response
            /// </summary>
            /// <remarks>
            /// In most cases, you should use the value deserialized via <see cref="Ok"/>.
            /// If you need to get the response content regardless of the status code,
            /// buffer and read the <paramref name="contentStream"/>.
            /// </remarks>
            public VerifyMessageApiResponse(ILogger<MessageApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// Returns true if <see cref="HttpStatusCode.OK"/> was returned from the server
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the content for <see cref="IsOk"/>
            /// </summary>
            public MessageVerification Ok()
            {
                // Returns null for any status but 200. A 200 body that is malformed throws, and a
                // body of JSON null returns null.
                switch(StatusCode)
                {
                    case HttpStatusCode.OK: return DefaultOk();
                    default: return default;
                }
            }

            private MessageVerification? DefaultOk()
            {
                if (!IsOk)
                    return null;

                return JsonSerializer.Deserialize<MessageVerification>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns the content for <see cref="IsOk"/> and returns true if not null.
            /// </summary>
            public bool TryOk([NotNullWhen(true)]out MessageVerification? result)
            {
                // Swallows and logs parse errors, so false means either a non-200 reply or a 200
                // body that gave no value.
                result = null;
                try
                {
                    result = Ok();
                }
                catch(Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.OK);
                }
                return result != null;
            }
            /// <summary>
            /// Returns true if <see cref="HttpStatusCode.BadRequest"/> was returned from the server
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Returns the content for <see cref="IsBadRequest"/>
            /// </summary>
            public BadRequestError BadRequest()
            {
                // Returns null unless the status is 400, and reads the body only in that case.
                switch(StatusCode)
                {
                    case HttpStatusCode.BadRequest: return DefaultBadRequest();
                    default: return default;
                }
            }

            private BadRequestError? DefaultBadRequest()
            {
                if (!IsBadRequest)
                    return null;

                return JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns the content for <see cref="IsBadRequest"/> and returns true if not null.
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)]out BadRequestError? result)
            {
                // A false result after a 400 means the body could not be read or was JSON null.
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch(Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.BadRequest);
                }
                return result != null;
            }
            /// <summary>
            /// Returns true if <see cref="HttpStatusCode.InternalServerError"/> was returned from the server
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the content for <see cref="IsInternalServerError"/>
            /// </summary>
            public InternalServerError InternalServerError()
            {
                // Returns null unless the status is 500. Parse errors propagate.
                switch(StatusCode)
                {
                    case HttpStatusCode.InternalServerError: return DefaultInternalServerError();
                    default: return default;
                }
            }

            private InternalServerError? DefaultInternalServerError()
            {
                if (!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns the content for <see cref="IsInternalServerError"/> and returns true if not null.
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)]out InternalServerError? result)
            {
                // A false result after a 500 means the body could not be deserialized or was JSON
                // null.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch(Exception e)
                {
                    OnDeserializationErrorDefaultImplementation(e, HttpStatusCode.InternalServerError);
                }
                return result != null;
            }

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response."
                    , httpStatusCode);
            }
        }
    }
}
