#nullable enable

using System;
using System.Runtime.CompilerServices;
#pragma warning disable CA2246
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Numerics;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Logging;

using Second.Elnevan.Model;
using Second.Elnevan.Client;
using Second.Elnevan;
using Second.Elnevan.Api;
using Second.Elnevan.Logging;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed partial class WalletApi : IWalletApi
    {
        /// <summary>
        /// JSON settings shared by all calls on this instance. They are set only in the
        /// constructor.
        /// </summary>
        private JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// The logger factory.
        /// </summary>
        public ILogger<WalletApi> Logger { get; }

        /// <summary>
        /// Provides a http client session.
        /// </summary>
        public HttpClient HttpClient { get; }

        /// <summary>
        /// The event runner.
        /// </summary>
        public WalletApiEvents Events { get; }

        /// <summary>
        /// A token provider.
        /// </summary>
        public TokenProvider<BearerToken> BearerTokenProvider { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WalletApi"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public WalletApi(
            ILogger<WalletApi> logger,
            HttpClient httpClient,
            JsonSerializerOptionsProvider jsonSerializerOptionsProvider,
            WalletApiEvents walletApiEvents,
            TokenProvider<BearerToken> bearerTokenProvider
        )
        {
            // The options are read once here and reused to serialize every request body and parse
            // every response.
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
            Logger = logger;
            HttpClient = httpClient;
            Events = walletApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Return a new Ark address and set it to never expire.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>A task to perform this operation asynchronously.</returns>
        private void AfterAddressDefaultImplementation(IAddressApiResponse apiResponseLocalVar)
        {
            // Logs the elapsed seconds left-aligned in a nine-character column, then the status
            // and the path template, e.g. "0.25      | OK | /api/v1/wallet/addresses/next".
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Error hook for the address call. It receives the path template and the path built so
        /// far.
        /// </summary>
        private void OnErrorAddressDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar
        )
        {
            // Logs the exception with a fixed message. The path arguments are not written into the
            // log text.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Return a new Ark address and set it to never expire.
        ///  
        /// If the request does not result in a statusCode 200, OK, then an Exception will be caught and null is returned.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IAddressApiResponse?> AddressOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            // Any exception gives null here, including cancellation and a missing base address.
            // AddressAsync has already logged the failure and raised the error event before it
            // reaches this catch.
            try
            {
                return await AddressAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Return a new Ark address and set it to never expire.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="HttpRequestException">Http Status is not considered a success by HttpResponseMessage.IsSuccessStatusCode.</exception>
        /// <exception cref="JsonException">Thrown when the json could not be parsed.</exception>
        /// <returns><see cref="Task"/>&lt;<see cref="AddressResponse"/>&gt;</returns>
        public async Task<IAddressApiResponse> AddressAsync(CancellationToken cancellationToken = default)
        {
            // This is declared outside the try so the catch block can pass the path built so far
            // to the error handler, even when the failure happens before the path is assigned.
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // The request message is disposed when this block exits, whether by return or by
                // exception.
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/wallet/addresses/next" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/addresses/next";

                    // This collects every token attached to this request, so a too-many-requests
                    // answer can put each of them into back-off.
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    {
                        // The token is awaited with the same cancellation token as the send. It is
                        // recorded in the list before it is written into the request headers.
                        var tokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                        tokenBaseLocalVars.Add(tokenLocalVar);
                        tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    }

                    // Adds each media type that ClientUtils selects to the Accept header. This
                    // endpoint asks only for JSON.
                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    // POST rather than GET, because each call hands out a new address and sets its
                    // expiry on the server.
                    httpRequestMessageLocalVar.Method = HttpMethod.Post;

                    // This is taken after the token is obtained and the headers are built, just
                    // before sending. The logged duration therefore leaves out the wait for the
                    // token.
                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false);

                    // The body is read into a string here because the response message is disposed
                    // when this method returns. The response object keeps the text, not the
                    // stream.
                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    // The path template is passed rather than the built URI path, so logs and
                    // events show the endpoint without any base prefix.
                    AddressApiResponse apiResponseLocalVar = new AddressApiResponse(
                        Logger,
                        httpRequestMessageLocalVar,
                        httpResponseMessageLocalVar,
                        responseContentLocalVar,
                        "/api/v1/wallet/addresses/next",
                        requestedAtLocalVar,
                        _jsonSerializerOptions
                    );

                    // Order matters here: the request is logged first, then subscribers are
                    // notified, then back-off starts. An exception from an event handler falls
                    // into the catch below, is logged as a failed request and skips the back-off.
                    AfterAddressDefaultImplementation(apiResponseLocalVar);

                    Events.ExecuteOnAddress(apiResponseLocalVar);

                    // A too-many-requests answer does not throw here. The response is still
                    // returned to the caller once every token used for this call has begun its
                    // back-off.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
            catch(Exception e)
            {
                OnErrorAddressDefaultImplementation(e, "/api/v1/wallet/addresses/next", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorAddress(e);
                // A bare throw keeps the original stack trace after the failure is logged and the
                // error event is raised. The OrDefault wrappers rely on this to turn the failure
                // into null.
                throw;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Get information on the Ark server configuration.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>A task to perform this operation asynchronously.</returns>
        private void AfterArkInfoDefaultImplementation(IArkInfoApiResponse apiResponseLocalVar)
        {
            // Same log line layout as the other endpoints: seconds, status and path template.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorArkInfoDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar
        )
        {
            // Logs only the exception and a fixed message.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Get information on the Ark server configuration.
        ///  
        /// If the request does not result in a statusCode 200, OK, then an Exception will be caught and null is returned.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IArkInfoApiResponse?> ArkInfoOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Returns null on any failure. ArkInfoAsync has already logged and raised it.
                return await ArkInfoAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Get information on the Ark server configuration.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="HttpRequestException">Http Status is not considered a success by HttpResponseMessage.IsSuccessStatusCode.</exception>
        /// <exception cref="JsonException">Thrown when the json could not be parsed.</exception>
        /// <returns><see cref="Task"/>&lt;<see cref="ArkInfo"/>&gt;</returns>
        public async Task<IArkInfoApiResponse> ArkInfoAsync(CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/wallet/ark-info" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/ark-info";

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    {
                        var tokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                        tokenBaseLocalVars.Add(tokenLocalVar);
                        tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    }

                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    // GET, since reading the server configuration sends no body.
                    httpRequestMessageLocalVar.Method = HttpMethod.Get;

                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false);

                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    ArkInfoApiResponse apiResponseLocalVar = new ArkInfoApiResponse(
                        Logger,
                        httpRequestMessageLocalVar,
                        httpResponseMessageLocalVar,
                        responseContentLocalVar,
                        "/api/v1/wallet/ark-info",
                        requestedAtLocalVar,
                        _jsonSerializerOptions
                    );

                    AfterArkInfoDefaultImplementation(apiResponseLocalVar);

                    Events.ExecuteOnArkInfo(apiResponseLocalVar);

                    // On a too-many-requests answer every token used for this call begins its
                    // back-off, and the response is still returned.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
            catch(Exception e)
            {
                OnErrorArkInfoDefaultImplementation(e, "/api/v1/wallet/ark-info", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorArkInfo(e);
                throw;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Return the total number of Ark Satoshis, grouped by balance type.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>A task to perform this operation asynchronously.</returns>
        private void AfterBalanceDefaultImplementation(IBalanceApiResponse apiResponseLocalVar)
        {
            // Same log line layout: seconds, status and path template.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorBalanceDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Return the total number of Ark Satoshis, grouped by balance type.
        ///  
        /// If the request does not result in a statusCode 200, OK, then an Exception will be caught and null is returned.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IBalanceApiResponse?> BalanceOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Returns null on any failure, including cancellation. BalanceAsync has already
                // logged and raised it.
                return await BalanceAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Return the total number of Ark Satoshis, grouped by balance type.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="HttpRequestException">Http Status is not considered a success by HttpResponseMessage.IsSuccessStatusCode.</exception>
        /// <exception cref="JsonException">Thrown when the json could not be parsed.</exception>
        /// <returns><see cref="Task"/>&lt;<see cref="Balance"/>&gt;</returns>
        public async Task<IBalanceApiResponse> BalanceAsync(CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    // Same path rule as the address call, so a root base gives
                    // "/api/v1/wallet/balance".
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/wallet/balance" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/balance";

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    {
                        var tokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                        tokenBaseLocalVars.Add(tokenLocalVar);
                        tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    }

                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    // GET, since reading the balance sends no body.
                    httpRequestMessageLocalVar.Method = HttpMethod.Get;

                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false);

                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    BalanceApiResponse apiResponseLocalVar = new BalanceApiResponse(
                        Logger,
                        httpRequestMessageLocalVar,
                        httpResponseMessageLocalVar,
                        responseContentLocalVar,
                        "/api/v1/wallet/balance",
                        requestedAtLocalVar,
                        _jsonSerializerOptions
                    );

                    AfterBalanceDefaultImplementation(apiResponseLocalVar);

                    Events.ExecuteOnBalance(apiResponseLocalVar);

                    // Back-off applies to every token used, and the too-many-requests response is
                    // still returned.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
            catch(Exception e)
            {
                OnErrorBalanceDefaultImplementation(e, "/api/v1/wallet/balance", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorBalance(e);
                throw;
            }
        }

        /// <summary>
        /// This runs inside the try of Bip321UriAsync. A null request is therefore logged and
        /// raised as an error event like a send failure, and the OrDefault wrapper turns it into
        /// null.
        /// </summary>
        private void ValidateBip321Uri(Bip321UriRequest bip321UriRequest)
        {
            if (bip321UriRequest == null)
                throw new ArgumentNullException(nameof(bip321UriRequest));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Returns a URI with the given addresses as possible payment destinations.
        /// </remarks>
        /// <param name="bip321UriRequest"></param>
        /// <param name="uppercase">Format into the shortest QR-code-alphanumeric URI variant.  This may not necessarily result in the shortest QR code. Defaults to false.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>A task to perform this operation asynchronously.</returns>
        private void AfterBip321UriDefaultImplementation(IBip321UriApiResponse apiResponseLocalVar, Bip321UriRequest bip321UriRequest, Option<bool> uppercase)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        /// <summary>
        /// Error hook for the payment link call. It also receives the caller's request and flag.
        /// </summary>
        private void OnErrorBip321UriDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar,
            Bip321UriRequest bip321UriRequest, Option<bool> uppercase
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Returns a URI with the given addresses as possible payment destinations.
        ///  
        /// If the request does not result in a statusCode 200, OK, then an Exception will be caught and null is returned.
        /// </remarks>
        /// <param name="bip321UriRequest"></param>
        /// <param name="uppercase">Format into the shortest QR-code-alphanumeric URI variant.  This may not necessarily result in the shortest QR code. Defaults to false.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IBip321UriApiResponse?> Bip321UriOrDefaultAsync(Bip321UriRequest bip321UriRequest, Option<bool> uppercase = default, CancellationToken cancellationToken = default)
        {
            try
            {
                // Any failure gives null once it has been logged and raised, including a null
                // request or cancellation.
                return await Bip321UriAsync(bip321UriRequest, uppercase, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Returns a URI with the given addresses as possible payment destinations.
        /// </remarks>
        /// <param name="bip321UriRequest"></param>
        /// <param name="uppercase">Format into the shortest QR-code-alphanumeric URI variant.  This may not necessarily result in the shortest QR code. Defaults to false.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="HttpRequestException">Http Status is not considered a success by HttpResponseMessage.IsSuccessStatusCode.</exception>
        /// <exception cref="JsonException">Thrown when the json could not be parsed.</exception>
        /// <returns><see cref="Task"/>&lt;<see cref="Bip321UriResponse"/>&gt;</returns>
        public async Task<IBip321UriApiResponse> Bip321UriAsync(Bip321UriRequest bip321UriRequest, Option<bool> uppercase = default, CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                // Validation comes before any request message is built, so a null request sends
                // nothing and fetches no token.
                ValidateBip321Uri(bip321UriRequest);

                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/wallet/bip321" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/bip321";

                    // Starts from an empty collection whose ToString writes URL-encoded name=value
                    // pairs joined by '&'.
                    NameValueCollection parseQueryStringLocalVar = HttpUtility.ParseQueryString(string.Empty);
                    // The flag is sent only when the caller set it. An unset Option leaves the
                    // choice to the server's default.
                    if (uppercase.IsSet)
                        parseQueryStringLocalVar["uppercase"] = ClientUtils.ParameterToString(uppercase.Value);

                    // With nothing set the query is empty, and the URI carries no question mark.
                    uriBuilderLocalVar.Query = parseQueryStringLocalVar.ToString();

                    // The cast to object lets the type test compile for any request type. A
                    // FileParameter body is streamed as it is. Anything else is serialized as JSON
                    // with the same options used to parse responses.
                    httpRequestMessageLocalVar.Content = (bip321UriRequest as object) is FileParameter bip321UriRequestAsFileParameter ? new StreamContent(bip321UriRequestAsFileParameter.Content) : (HttpContent)new StringContent(JsonSerializer.Serialize(bip321UriRequest, _jsonSerializerOptions));
                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    {
                        var tokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                        tokenBaseLocalVars.Add(tokenLocalVar);
                        tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    }

                    // The header lives on the content, so it can only be set once the content
                    // exists. It replaces the text/plain type that StringContent carries by
                    // default. It is skipped when no type is selected or there is no body.
                    string? contentTypeLocalVar = ClientUtils.SelectHeaderContentType(new string[]{"application/json"});
                    if (contentTypeLocalVar != null && httpRequestMessageLocalVar.Content != null)
                    {
                        httpRequestMessageLocalVar.Content.Headers.ContentType = new MediaTypeHeaderValue(contentTypeLocalVar);
                    }

                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    // POST, because the request carries a body.
                    httpRequestMessageLocalVar.Method = HttpMethod.Post;

                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false);

                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    Bip321UriApiResponse apiResponseLocalVar = new Bip321UriApiResponse(
                        Logger,
                        httpRequestMessageLocalVar,
                        httpResponseMessageLocalVar,
                        responseContentLocalVar,
                        "/api/v1/wallet/bip321",
                        requestedAtLocalVar,
                        _jsonSerializerOptions
                    );

                    // The request and flag are passed along, but the default log line records only
                    // timing, status and path.
                    AfterBip321UriDefaultImplementation(apiResponseLocalVar, bip321UriRequest, uppercase);

                    Events.ExecuteOnBip321Uri(apiResponseLocalVar);

                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
            catch(Exception e)
            {
                // The error handler gets the request and flag the call was made with. The default
                // handler logs only the exception.
                OnErrorBip321UriDefaultImplementation(e, "/api/v1/wallet/bip321", uriBuilderLocalVar.Path, bip321UriRequest, uppercase);
                Events.ExecuteOnErrorBip321Uri(e);
                throw;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Check a connection to a server.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>A task to perform this operation asynchronously.</returns>
        private void AfterConnectedDefaultImplementation(IConnectedApiResponse apiResponseLocalVar)
        {
            // Same log line layout: seconds, status and path template.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorConnectedDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar
        )
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Check a connection to a server.
        ///  
        /// If the request does not result in a statusCode 200, OK, then an Exception will be caught and null is returned.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<IConnectedApiResponse?> ConnectedOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Returns null on any failure, so callers cannot tell an unreachable server from
                // cancellation.
                return await ConnectedAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Check a connection to a server.
        /// </remarks>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <exception cref="HttpRequestException">Http Status is not considered a success by HttpResponseMessage.IsSuccessStatusCode.</exception>
        /// <exception cref="JsonException">Thrown when the json could not be parsed.</exception>
        /// <returns><see cref="Task"/>&lt;<see cref="ConnectedResponse"/>&gt;</returns>
        public async Task<IConnectedApiResponse> ConnectedAsync(CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {
                using (HttpRequestMessage httpRequestMessageLocalVar = new HttpRequestMessage())
                {
                    uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                    uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                    uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                    uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/wallet/connected" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/wallet/connected";

                    List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                    httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;

                    {
                        var tokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                        tokenBaseLocalVars.Add(tokenLocalVar);
                        tokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");
                    }

                    foreach (var acceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new[] { "application/json" }))
                    {
                        httpRequestMessageLocalVar.Headers.Accept.Add(acceptLocalVar);
                    }

                    // GET, since checking the connection sends no body.
                    httpRequestMessageLocalVar.Method = HttpMethod.Get;

                    DateTime requestedAtLocalVar = DateTime.UtcNow;

                    using HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false);

                    string responseContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    ConnectedApiResponse apiResponseLocalVar = new ConnectedApiResponse(
                        Logger,
                        httpRequestMessageLocalVar,
                        httpResponseMessageLocalVar,
                        responseContentLocalVar,
                        "/api/v1/wallet/connected",
                        requestedAtLocalVar,
                        _jsonSerializerOptions
                    );

                    AfterConnectedDefaultImplementation(apiResponseLocalVar);

                    Events.ExecuteOnConnected(apiResponseLocalVar);

                    // A too-many-requests answer starts back-off on every token used, and the
                    // response is still returned rather than thrown.
                    if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
            catch(Exception e)
            {
                OnErrorConnectedDefaultImplementation(e, "/api/v1/wallet/connected", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorConnected(e);
                throw;
            }
        }

        /// <summary>
        /// Null guard for the create-wallet request. It throws ArgumentNullException naming the
        /// parameter.
        /// </summary>
        private void ValidateCreateWallet(CreateWalletRequest createWalletRequest)
        {
            if (createWalletRequest == null)
                throw new ArgumentNullException(nameof(createWalletRequest));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Create a wallet on an existing mnemonic.
        /// </remarks>
        /// <param name="createWalletRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>A task to perform this operation asynchronously.</returns>
        private void AfterCreateWalletDefaultImplementation(ICreateWalletApiResponse apiResponseLocalVar, CreateWalletRequest createWalletRequest)
        {
            // The request is passed in but not written to the log. The line holds only timing,
            // status and path.
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorCreateWalletDefaultImplementation(
            Exception exceptionLocalVar,
            string pathFormatLocalVar,
            string pathLocalVar,
            CreateWalletRequest createWalletRequest
        )
        {
            // Logs only the exception and a fixed message. The request is not written to the log.
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }
        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Create a wallet on an existing mnemonic.
        ///  
        /// If the request does not result in a statusCode 200, OK, then an Exception will be caught and null is returned.
        /// </remarks>
        /// <param name="createWalletRequest"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public async Task<ICreateWalletApiResponse?> CreateWalletOrDefaultAsync(CreateWalletRequest createWalletRequest, CancellationToken cancellationToken = default)
        {
            try
            {
                // Returns null on any failure, so a null request and a server error look the same
                // to the caller.
                return await CreateWalletAsync(createWalletRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
