using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <inheritdoc cref="IWalletApi" />
    public sealed partial class WalletApi : IWalletApi
    {
        /// <inheritdoc />
        public async Task<IWalletDeleteApiResponse> WalletDeleteAsync(WalletDeleteRequest walletDeleteRequest, System.Threading.CancellationToken cancellationToken = default)
        {
            // Declared outside the try so the catch block can report uriBuilderLocalVar.Path. If
            // validation fails or BaseAddress is null before the path is assigned, the reported
            // path is the UriBuilder default rather than the wallet route.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // Validation runs before any request message is built or token fetched. An invalid
                // request therefore costs no token lookup, and it still reaches the error logging
                // and events in the catch.
                ValidateWalletDelete(walletDeleteRequest);

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    // The wallet route is appended to any path already on BaseAddress, and TrimEnd
                    // stops a doubled slash. A base path of "/" gives "/api/v1/wallet", and a base
                    // path of "/elnevan/" gives "/elnevan/api/v1/wallet". Only scheme, host, port and
                    // path are copied, so a query string on BaseAddress is not sent.
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet";
                    // The cast to object lets the FileParameter test compile whatever the relation
                    // between the two types. A FileParameter is sent as its raw stream, and
                    // anything else is serialized to JSON with the shared serializer options.
                    httpRequestMessageLocalVar.Content = ((object)walletDeleteRequest as FileParameter != null)
                        ? new StreamContent(((object)walletDeleteRequest as FileParameter).Content)
                        : (HttpContent)new StringContent(JsonSerializer.Serialize(walletDeleteRequest, _jsonSerializerOptions));
                    // Every token attached to this request is collected so that a 429 can switch
                    // all of them into rate-limit mode.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    // A token is fetched for each request under the default ("") header, and the
                    // caller's cancellation token is passed to the provider as well.
                    var tokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);

                    tokenBaseLocalVars.Add(tokenLocalVar);
                    tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    string contentTypeLocalVar = ClientUtils.SelectHeaderContentType(new string[] { "application/json" });
                    if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
                    {
                        // StringContent starts with a text/plain content type, and this replaces
                        // it with application/json. The new header value carries no charset
                        // parameter. The step is skipped when the selector returns null or there
                        // is no body.
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(contentTypeLocalVar);
                    }
                    // JSON is requested, but the typed accessors deserialize RawContent as JSON
                    // without checking the content type the server actually returned.
                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = new HttpMethod("DELETE");

                    // This is taken in UTC immediately before SendAsync. The completion log
                    // subtracts it from DownloadedAt, so the elapsed time covers the send and the
                    // body read and is not shifted by local time zone changes.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCode = (int)httpResponseMessageLocalVar.StatusCode;
                        // The body is read into a string before the using block disposes the
                        // response. The typed accessors in the response classes parse RawContent,
                        // not the stream, so they keep working after this method returns.
                        string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        // The route template, not the built URI, is stored as the response path,
                        // so log entries share one path whatever the base address is.
                        var apiResponseLocalVar = new WalletDeleteApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/wallet", requestedAtLocalVar, _jsonSerializerOptions);

                        // The completion entry is logged before the events are raised, so it is
                        // written even if a handler throws.
                        AfterWalletDeleteDefaultImplementation(apiResponseLocalVar, walletDeleteRequest);

                        // Event handlers run before the 429 check. If one throws, the exception
                        // goes to the catch below, where it is logged and rethrown, and the tokens
                        // are never switched into rate-limit mode.
                        Events.ExecuteOnWalletDelete(apiResponseLocalVar);

                        // Only an exact 429 puts the tokens into rate-limit mode. The response is
                        // still returned to the caller afterwards, and no retry happens here.
                        if (httpResponseMessageLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                            {
                                // begin using responses to estimate the rate limit remaining
                                tokenBaseLocalVar.BeginRateLimit();
                            }
                        }

                        // Every status code comes back as a normal response rather than an
                        // exception, including 4xx, 5xx and 429. Callers must test IsOk or the
                        // other Is members before reading the body.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception exceptionLocalVar)
            {
                // This runs for any failure in the try: validation, a null BaseAddress, token
                // lookup, transport errors and cancellation alike. Each one is logged at error
                // level and passed to the error event, then rethrown with its original stack
                // trace.
                OnErrorWalletDeleteDefaultImplementation(exceptionLocalVar, "/api/v1/wallet", uriBuilderLocalVar.Path, walletDeleteRequest);
                Events.ExecuteOnErrorWalletDelete(exceptionLocalVar);
                throw;
            }
        }
        /// <summary>
        /// Processes the server response
        /// </summary>
        /// <param name="apiResponse"></param>
        private void AfterWalletExistsDefaultImplementation(IWalletExistsApiResponse apiResponse)
        {
            // The alignment {0,-9} pads the elapsed seconds on the right to nine characters so the
            // log columns line up. For example, 0.25 seconds with status OK is written as "0.25"
            // followed by five padding spaces, then " | OK | /api/v1/wallet". The path logged is
            // the route template, not the full URI.
            Logger.LogInformation(
                RestLogEvents.ApiRequestCompleted,
                "{0,-9} | {1} | {2}",
                (apiResponse.DownloadedAt - apiResponse.RequestedAt).TotalSeconds,
                apiResponse.StatusCode,
                apiResponse.Path
            );
        }
        private void OnErrorWalletExistsDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar
        )
        {
            Logger.LogError(
                RestLogEvents.ApiRequestFailed,
                exceptionLocalVar,
                "An error occurred while sending the request to the server."
            );
        }
        /// <inheritdoc />
        public async Task<IWalletExistsApiResponse> WalletExistsOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                return await WalletExistsAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Every exception is swallowed here, cancellation included, and null is returned.
                // WalletExistsAsync has already logged the exception and raised the error event
                // before rethrowing, so the failure still reaches the logger. Error statuses do
                // not throw, so null means the request could not be built, sent or read, not that
                // the server answered with an error.
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<IWalletExistsApiResponse> WalletExistsAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // This is declared outside the try for the same reason as in WalletDeleteAsync. The
            // catch reports its path, which is still the UriBuilder default if BaseAddress is
            // null.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/wallet" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/wallet";
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                    var tokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);

                    tokenBaseLocalVars.Add(tokenLocalVar);
                    tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                    // This GET carries no body, so only Accept is set and no Content-Type.
                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    httpRequestMessageLocalVar.Method = new HttpMethod("GET");

                    DateTime requestedAtLocalVar = DateTime.UtcNow;
                    using (HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                    {
                        var statusCode = (int)httpResponseMessageLocalVar.StatusCode;
                        string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                        var apiResponseLocalVar = new WalletExistsApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, responseContentLocalVar, "/api/v1/wallet", requestedAtLocalVar, _jsonSerializerOptions);

                        AfterWalletExistsDefaultImplementation(apiResponseLocalVar);

                        // As in WalletDeleteAsync, a throwing handler skips the 429 handling below
                        // and lands in the catch.
                        Events.ExecuteOnWalletExists(apiResponseLocalVar);

                        if (httpResponseMessageLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            foreach (TokenBase tokenBaseLocalVar in tokenBaseLocalVars)
                            {
                                // begin using responses to estimate the rate limit remaining
                                tokenBaseLocalVar.BeginRateLimit();
                            }
                        }

                        // This is returned for any status code. Only failures to build, send or
                        // read the request raise an exception.
                        return apiResponseLocalVar;
                    }
                }
            }
            catch (Exception exceptionLocalVar)
            {
                // The failure is logged and the error event raised before rethrowing.
                // WalletExistsOrDefaultAsync depends on this, because it discards the exception
                // afterwards.
                OnErrorWalletExistsDefaultImplementation(exceptionLocalVar, "/api/v1/wallet", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorWalletExists(exceptionLocalVar);
                throw;
            }
        }
        /// <summary>
        /// The API response to a successful request. The response body contains two fields: address and public_key, both as Base-58 encoded strings. The address field is the wallet&#39;s generated ARK address, while the public_key is the compressed public key that corresponds to that address.
        /// </summary>
        public class AddressApiResponse : Client.ApiResponse, IAddressApiResponse
        {
            /// <summary>
            /// The logger is kept here so the Try accessors can report body parse failures; the
            /// request itself never uses it.
            /// </summary>
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// The API response to a successful request. The response body contains two fields: address and public_key, both as Base-58 encoded strings. The address field is the wallet&#39;s generated ARK address, while the public_key is the compressed public key that corresponds to that address.
            /// </summary>
            public AddressApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The API response to a successful request. The response body contains two fields: address and public_key, both as Base-58 encoded strings. The address field is the wallet&#39;s generated ARK address, while the public_key is the compressed public key that corresponds to that address.
            /// </summary>
            public AddressApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // With this overload the accessors in this class still parse RawContent, not the
                // stream passed here.
                Logger = logger;
            }

            #region Ok

            /// <summary>
            /// Returns true if the response can be cast to "Ok"
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "Ok", otherwise null
            /// </summary>
            public ArkAddressResponse Ok() => OkDefaultImplementation();

            /// <summary>
            /// Returns the "Ok" cast response
            /// </summary>
            private ArkAddressResponse OkDefaultImplementation() => IsOk ? JsonSerializer.Deserialize<ArkAddressResponse>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out ArkAddressResponse result)
            {
                // Result is set to null first so the out value is defined even when Ok throws.
                result = null;
                try
                {
                    // Ok parses RawContent again on every call. A body that fails to parse throws
                    // here, while a literal JSON null gives null without any exception.
                    result = Ok();
                }
                catch (Exception exception)
                {
                    // Parse failures are logged and swallowed. A status other than 200 never
                    // reaches this point, because Ok returns null without parsing.
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }
                // False covers three cases: a different status, a body that parsed to null, or a
                // parse error. Only the parse error is logged.
                return result is not null;
            }
            #endregion Ok
            #region InternalServerError

            /// <summary>
            /// Returns true if the response can be cast to "InternalServerError"
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "InternalServerError", otherwise null
            /// </summary>
            public InternalServerError InternalServerError() => InternalServerErrorDefaultImplementation();

            /// <summary>
            /// Returns the "InternalServerError" cast response
            /// </summary>
            private InternalServerError InternalServerErrorDefaultImplementation() => IsInternalServerError ? JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                // This follows the same rules as TryOk. It returns false with no log for any
                // status other than 500, and false with a log for a 500 body that cannot be
                // parsed.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }
                return result is not null;
            }
            #endregion InternalServerError

            /// <summary>
            /// The log records which status's body failed to parse, and the {code} placeholder
            /// receives the HttpStatusCode value.
            /// </summary>
            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(
                    RestLogEvents.ApiDeserializationFailed,
                    exception,
                    "An error occurred while deserializing the {code} response.",
                    httpStatusCode
                );
            }
        }
        /// <summary>
        /// The API response to a successful request. The response body contains information about your ARK network.
        /// </summary>
        public class ArkInfoApiResponse : Client.ApiResponse, IArkInfoApiResponse
        {
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// The API response to a successful request. The response body contains information about your ARK network.
            /// </summary>
            public ArkInfoApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The API response to a successful request. The response body contains information about your ARK network.
            /// </summary>
            public ArkInfoApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            #region Ok

            /// <summary>
            /// Returns true if the response can be cast to "Ok"
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "Ok", otherwise null
            /// </summary>
            public ArkInfo Ok() => OkDefaultImplementation();

            /// <summary>
            /// Returns the "Ok" cast response
            /// </summary>
            private ArkInfo OkDefaultImplementation() => IsOk ? JsonSerializer.Deserialize<ArkInfo>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out ArkInfo result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }
                return result is not null;
            }
            #endregion Ok
            #region NotFound

            /// <summary>
            /// Returns true if the response can be cast to "NotFound"
            /// </summary>
            public bool IsNotFound => HttpStatusCode.NotFound == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "NotFound", otherwise null
            /// </summary>
            public NotFoundError NotFound() => NotFoundDefaultImplementation();

            /// <summary>
            /// Returns the "NotFound" cast response
            /// </summary>
            private NotFoundError NotFoundDefaultImplementation() => IsNotFound ? JsonSerializer.Deserialize<NotFoundError>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryNotFound([NotNullWhen(true)] out NotFoundError result)
            {
                result = null;
                try
                {
                    // This is parsed as NotFoundError only when the status is exactly 404; any
                    // other status returns false without logging.
                    result = NotFound();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.NotFound);
                }
                return result is not null;
            }
            #endregion NotFound
            #region InternalServerError

            /// <summary>
            /// Returns true if the response can be cast to "InternalServerError"
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "InternalServerError", otherwise null
            /// </summary>
            public InternalServerError InternalServerError() => InternalServerErrorDefaultImplementation();

            /// <summary>
            /// Returns the "InternalServerError" cast response
            /// </summary>
            private InternalServerError InternalServerErrorDefaultImplementation() => IsInternalServerError ? JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }
                return result is not null;
            }
            #endregion InternalServerError

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(
                    RestLogEvents.ApiDeserializationFailed,
                    exception,
                    "An error occurred while deserializing the {code} response.",
                    httpStatusCode
                );
            }
        }
        /// <summary>
        /// The API response to a successful request. The response body contains information about your wallet&#39;s balance.
        /// </summary>
        public class BalanceApiResponse : Client.ApiResponse, IBalanceApiResponse
        {
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// The API response to a successful request. The response body contains information about your wallet&#39;s balance.
            /// </summary>
            public BalanceApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The API response to a successful request. The response body contains information about your wallet&#39;s balance.
            /// </summary>
            public BalanceApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            #region Ok

            /// <summary>
            /// Returns true if the response can be cast to "Ok"
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "Ok", otherwise null
            /// </summary>
            public Model.Balance Ok() => OkDefaultImplementation();

            /// <summary>
            /// Returns the "Ok" cast response
            /// </summary>
            private Model.Balance OkDefaultImplementation() => IsOk ? JsonSerializer.Deserialize<Model.Balance>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out Model.Balance result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }
                return result is not null;
            }
            #endregion Ok
            #region InternalServerError

            /// <summary>
            /// Returns true if the response can be cast to "InternalServerError"
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "InternalServerError", otherwise null
            /// </summary>
            public InternalServerError InternalServerError() => InternalServerErrorDefaultImplementation();

            /// <summary>
            /// Returns the "InternalServerError" cast response
            /// </summary>
            private InternalServerError InternalServerErrorDefaultImplementation() => IsInternalServerError ? JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }
                return result is not null;
            }
            #endregion InternalServerError

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(
                    RestLogEvents.ApiDeserializationFailed,
                    exception,
                    "An error occurred while deserializing the {code} response.",
                    httpStatusCode
                );
            }
        }
        /// <summary>
        /// The API response to a successful request. The response body contains the BIP321 formatted address.
        /// </summary>
        public class Bip321UriApiResponse : Client.ApiResponse, IBip321UriApiResponse
        {
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// The API response to a successful request. The response body contains the BIP321 formatted address.
            /// </summary>
            public Bip321UriApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// The API response to a successful request. The response body contains the BIP321 formatted address.
            /// </summary>
            public Bip321UriApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            #region Ok

            /// <summary>
            /// Returns true if the response can be cast to "Ok"
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "Ok", otherwise null
            /// </summary>
            public Bip321UriResponse Ok() => OkDefaultImplementation();

            /// <summary>
            /// Returns the "Ok" cast response
            /// </summary>
            private Bip321UriResponse OkDefaultImplementation() => IsOk ? JsonSerializer.Deserialize<Bip321UriResponse>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out Bip321UriResponse result)
            {
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }
                return result is not null;
            }
            #endregion Ok
            #region BadRequest

            /// <summary>
            /// Returns true if the response can be cast to "BadRequest"
            /// </summary>
            public bool IsBadRequest => HttpStatusCode.BadRequest == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "BadRequest", otherwise null
            /// </summary>
            public BadRequestError BadRequest() => BadRequestDefaultImplementation();

            /// <summary>
            /// Returns the "BadRequest" cast response
            /// </summary>
            private BadRequestError BadRequestDefaultImplementation() => IsBadRequest ? JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryBadRequest([NotNullWhen(true)] out BadRequestError result)
            {
                result = null;
                try
                {
                    // This is parsed as BadRequestError only when the status is exactly 400. A 400
                    // whose body is not valid JSON for that type is logged and reported as false.
                    result = BadRequest();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.BadRequest);
                }
                return result is not null;
            }
            #endregion BadRequest
            #region InternalServerError

            /// <summary>
            /// Returns true if the response can be cast to "InternalServerError"
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "InternalServerError", otherwise null
            /// </summary>
            public InternalServerError InternalServerError() => InternalServerErrorDefaultImplementation();

            /// <summary>
            /// Returns the "InternalServerError" cast response
            /// </summary>
            private InternalServerError InternalServerErrorDefaultImplementation() => IsInternalServerError ? JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }
                return result is not null;
            }
            #endregion InternalServerError

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(
                    RestLogEvents.ApiDeserializationFailed,
                    exception,
                    "An error occurred while deserializing the {code} response.",
                    httpStatusCode
                );
            }
        }
        /// <summary>
        /// A successful response from the API means that you are connected to a node. The information provided in the response shows some basic information about the node you&#39;re connected to, such as its IP and port, version information, any errors it&#39;s currently encountering, as well as metrics on how many peers it&#39;s connected to, and how many blocks it&#39;s validated.
        /// </summary>
        public class ConnectedApiResponse : Client.ApiResponse, IConnectedApiResponse
        {
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// A successful response from the API means that you are connected to a node. The information provided in the response shows some basic information about the node you&#39;re connected to, such as its IP and port, version information, any errors it&#39;s currently encountering, as well as metrics on how many peers it&#39;s connected to, and how many blocks it&#39;s validated.
            /// </summary>
            public ConnectedApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <summary>
            /// A successful response from the API means that you are connected to a node. The information provided in the response shows some basic information about the node you&#39;re connected to, such as its IP and port, version information, any errors it&#39;s currently encountering, as well as metrics on how many peers it&#39;s connected to, and how many blocks it&#39;s validated.
            /// </summary>
            public ConnectedApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            #region Ok

            /// <summary>
            /// Returns true if the response can be cast to "Ok"
            /// </summary>
            public bool IsOk => HttpStatusCode.OK == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "Ok", otherwise null
            /// </summary>
            public ConnectedResponse Ok() => OkDefaultImplementation();

            /// <summary>
            /// Returns the "Ok" cast response
            /// </summary>
            private ConnectedResponse OkDefaultImplementation() => IsOk ? JsonSerializer.Deserialize<ConnectedResponse>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out ConnectedResponse result)
            {
                result = null;
                try
                {
                    // This reparses RawContent on every call, so callers reading the body more
                    // than once should keep the returned object rather than calling TryOk again.
                    result = Ok();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.OK);
                }
                return result is not null;
            }
            #endregion Ok
            #region InternalServerError

            /// <summary>
            /// Returns true if the response can be cast to "InternalServerError"
            /// </summary>
            public bool IsInternalServerError => HttpStatusCode.InternalServerError == StatusCode;

            /// <summary>
            /// Returns the response if it can be cast to "InternalServerError", otherwise null
            /// </summary>
            public InternalServerError InternalServerError() => InternalServerErrorDefaultImplementation();

            /// <summary>
            /// Returns the "InternalServerError" cast response
            /// </summary>
            private InternalServerError InternalServerErrorDefaultImplementation() => IsInternalServerError ? JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions) : null;

            /// <summary>
            /// Useful for nuget consumers targeting older nullable reference types
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out InternalServerError result)
            {
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception exception)
                {
                    OnDeserializationErrorDefaultImplementation(exception, HttpStatusCode.InternalServerError);
                }
                return result is not null;
            }
            #endregion InternalServerError

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(
                    RestLogEvents.ApiDeserializationFailed,
                    exception,
                    "An error occurred while deserializing the {code} response.",
                    httpStatusCode
                );
            }
        }
        /// <summary>
        /// The API response to a successful request. The response body contains the wallet&#39;s address, public key, and the encrypted BIP39 passphrase. New wallets are created by default using the first entry in the slips-044.json file.
        /// </summary>
        public partial class CreateWalletApiResponse : Client.ApiResponse, ICreateWalletApiResponse
        {
            public ILogger<WalletApi> Logger { get; }

            /// <summary>
            /// The API response to a successful request. The response body contains the wallet&#39;s address, public key, and the encrypted BIP39 passphrase. New wallets are created by default using the first entry in the slips-044.json file.
            /// </summary>
            public CreateWalletApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }
        }
    }
}
