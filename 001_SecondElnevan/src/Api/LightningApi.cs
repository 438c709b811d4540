using System.ComponentModel.DataAnnotations;

using Microsoft.Extensions.Logging;

using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public sealed class LightningApi : ILightningApi, IApi
{
    private readonly System.Text.Json.JsonSerializerOptions _jsonSerializerOptions;

    /// <summary>
    /// The logger.
    /// </summary>
    public Microsoft.Extensions.Logging.ILogger<LightningApi> Logger { get; }

    /// <summary>
    /// The <see cref="System.Net.Http.HttpClient"/>.
    /// </summary>
    public System.Net.Http.HttpClient HttpClient { get; }

    /// <summary>
    /// Provides the API events.
    /// </summary>
    public LightningApiEvents Events { get; }

    /// <summary>
    /// Configure BearerToken token for this operation.
    /// </summary>
    public TokenProvider<BearerToken> BearerTokenProvider { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LightningApi" /> class.
    /// </summary>
    public LightningApi(
        ILogger<LightningApi> logger,
        System.Net.Http.HttpClient httpClient,
        JsonSerializerOptionsProvider jsonSerializerOptionsProvider,
        LightningApiEvents lightningApiEvents,
        TokenProvider<BearerToken> bearerTokenProvider)
    {
        _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
        Logger = logger;
        HttpClient = httpClient;
        Events = lightningApiEvents;
        BearerTokenProvider = bearerTokenProvider;
    }

    /// <summary>
    /// Validates the request parameters
    /// </summary>
    private void ValidateCancelReceive(string identifier)
    {
        if (identifier == null)
            throw new System.ArgumentNullException(nameof(identifier));
    }

    /// <summary>
    /// Processes the server response
    /// </summary>
    private void AfterCancelReceiveDefaultImplementation(ICancelReceiveApiResponse apiResponseLocalVar, string identifier)
    {
        Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
    }

    /// <summary>
    /// Processes the server error response
    /// </summary>
    private void OnErrorCancelReceiveDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string identifier)
    {
        Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
    }

    /// <inheritdoc/>
    public async System.Threading.Tasks.Task<ICancelReceiveApiResponse?> CancelReceiveOrDefaultAsync(string identifier, System.Threading.CancellationToken cancellationToken = default)
    {
        try
        {
            return await CancelReceiveAsync(identifier, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Cancel BOLT11 lightning receive.
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="identifier"></param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse</returns>
    public async System.Threading.Tasks.Task<ICancelReceiveApiResponse?> CancelReceiveAsync(string identifier, System.Threading.CancellationToken cancellationToken = default)
    {
        var uriBuilderLocalVar = new UriBuilder();

        try
        {
            ValidateCancelReceive(identifier);

            using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/lightning/receives/{identifier}" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/lightning/receives/{identifier}";
                uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bidentifier%7D", System.Uri.EscapeDataString(identifier.ToString()));

                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                var bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);
                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                foreach (var httpHeaderAcceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string?[] { "application/json" }))
                {
                    httpRequestMessageLocalVar.Headers.Accept.Add(httpHeaderAcceptLocalVar);
                }
                httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Delete;

                var requestedAtLocalVar = System.DateTime.UtcNow;

                using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                    var rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    var apiResponseLocalVar = new CancelReceiveApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/lightning/receives/{identifier}", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterCancelReceiveDefaultImplementation(apiResponseLocalVar, identifier);

                    Events.ExecuteOnCancelReceive(apiResponseLocalVar);

                    if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
        }
        catch (Exception e)
        {
            OnErrorCancelReceiveDefaultImplementation(e, "/api/v1/lightning/receives/{identifier}", uriBuilderLocalVar.Path, identifier);
            Events.ExecuteOnErrorCancelReceive(e);
            throw;
        }
    }

    /// <summary>
    /// Validates the request parameters
    /// </summary>
    private void ValidateGenerateInvoice(LightningInvoiceRequest lightningInvoiceRequest)
    {
        if (lightningInvoiceRequest == null)
            throw new System.ArgumentNullException(nameof(lightningInvoiceRequest));
    }

    /// <summary>
    /// Processes the server response
    /// </summary>
    private void AfterGenerateInvoiceDefaultImplementation(IGenerateInvoiceApiResponse apiResponseLocalVar, LightningInvoiceRequest lightningInvoiceRequest)
    {
        Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
    }

    /// <summary>
    /// Processes the server error response
    /// </summary>
    private void OnErrorGenerateInvoiceDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, LightningInvoiceRequest lightningInvoiceRequest)
    {
        Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
    }

    /// <inheritdoc/>
    public async System.Threading.Tasks.Task<IGenerateInvoiceApiResponse?> GenerateInvoiceOrDefaultAsync(LightningInvoiceRequest lightningInvoiceRequest, System.Threading.CancellationToken cancellationToken = default)
    {
        try
        {
            return await GenerateInvoiceAsync(lightningInvoiceRequest, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Generate a BOLT11 lightning invoice. Once the invoice is received, you can
    /// check the status using the statuses endpoint.
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="lightningInvoiceRequest"></param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse</returns>
    public async System.Threading.Tasks.Task<IGenerateInvoiceApiResponse?> GenerateInvoiceAsync(LightningInvoiceRequest lightningInvoiceRequest, System.Threading.CancellationToken cancellationToken = default)
    {
        var uriBuilderLocalVar = new UriBuilder();

        try
        {
            ValidateGenerateInvoice(lightningInvoiceRequest);

            using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/lightning/receives/invoice" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/lightning/receives/invoice";
                httpRequestMessageLocalVar.Content = (lightningInvoiceRequest as object is FileParameter fileParameter)
                    ? new System.Net.Http.StreamContent(fileParameter.Content)
                    : new System.Net.Http.StringContent(System.Text.Json.JsonSerializer.Serialize(lightningInvoiceRequest, _jsonSerializerOptions));

                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                var bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);
                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                var uriRequestBodyType = ClientUtils.SelectHeaderContentType(new string?[] { "application/json" });
                if (uriRequestBodyType != null && httpRequestMessageLocalVar.Content != null)
                {
                    httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(uriRequestBodyType);
                }

                foreach (var httpHeaderAcceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string?[] { "application/json" }))
                {
                    httpRequestMessageLocalVar.Headers.Accept.Add(httpHeaderAcceptLocalVar);
                }
                httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;

                var requestedAtLocalVar = System.DateTime.UtcNow;

                using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                    var rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    var apiResponseLocalVar = new GenerateInvoiceApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/lightning/receives/invoice", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterGenerateInvoiceDefaultImplementation(apiResponseLocalVar, lightningInvoiceRequest);

                    Events.ExecuteOnGenerateInvoice(apiResponseLocalVar);

                    if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
        }
        catch(Exception e)
        {
            OnErrorGenerateInvoiceDefaultImplementation(e, "/api/v1/lightning/receives/invoice", uriBuilderLocalVar.Path, lightningInvoiceRequest);
            Events.ExecuteOnErrorGenerateInvoice(e);
            throw;
        }
    }

    /// <summary>
    /// Validates the request parameters
    /// </summary>
    private void ValidateGenerateInvoiceForAddress(LightningInvoiceForAddressRequest lightningInvoiceForAddressRequest)
    {
        if (lightningInvoiceForAddressRequest == null)
            throw new System.ArgumentNullException(nameof(lightningInvoiceForAddressRequest));
    }

    /// <summary>
    /// Processes the server response
    /// </summary>
    private void AfterGenerateInvoiceForAddressDefaultImplementation(IGenerateInvoiceForAddressApiResponse apiResponseLocalVar, LightningInvoiceForAddressRequest lightningInvoiceForAddressRequest)
    {
        Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
    }

    /// <summary>
    /// Processes the server error response
    /// </summary>
    private void OnErrorGenerateInvoiceForAddressDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, LightningInvoiceForAddressRequest lightningInvoiceForAddressRequest)
    {
        Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
    }

    /// <inheritdoc/>
    public async System.Threading.Tasks.Task<IGenerateInvoiceForAddressApiResponse?> GenerateInvoiceForAddressOrDefaultAsync(LightningInvoiceForAddressRequest lightningInvoiceForAddressRequest, System.Threading.CancellationToken cancellationToken = default)
    {
        try
        {
            return await GenerateInvoiceForAddressAsync(lightningInvoiceForAddressRequest, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Generate a BOLT11 one-off lightning invoice to derive address into.
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="lightningInvoiceForAddressRequest"></param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse</returns>
    public async System.Threading.Tasks.Task<IGenerateInvoiceForAddressApiResponse?> GenerateInvoiceForAddressAsync(LightningInvoiceForAddressRequest lightningInvoiceForAddressRequest, System.Threading.CancellationToken cancellationToken = default)
    {
        var uriBuilderLocalVar = new UriBuilder();

        try
        {
            ValidateGenerateInvoiceForAddress(lightningInvoiceForAddressRequest);

            using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/lightning/receives/invoice/for-address" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/lightning/receives/invoice/for-address";
                httpRequestMessageLocalVar.Content = (lightningInvoiceForAddressRequest as object is FileParameter fileParameter)
                    ? new System.Net.Http.StreamContent(fileParameter.Content)
                    : new System.Net.Http.StringContent(System.Text.Json.JsonSerializer.Serialize(lightningInvoiceForAddressRequest, _jsonSerializerOptions));

                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                var bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);
                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                var uriRequestBodyType = ClientUtils.SelectHeaderContentType(new string?[] { "application/json" });
                if (uriRequestBodyType != null && httpRequestMessageLocalVar.Content != null)
                {
                    httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(uriRequestBodyType);
                }

                foreach (var httpHeaderAcceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string?[] { "application/json" }))
                {
                    httpRequestMessageLocalVar.Headers.Accept.Add(httpHeaderAcceptLocalVar);
                }
                httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;

                var requestedAtLocalVar = System.DateTime.UtcNow;

                using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                    var rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    var apiResponseLocalVar = new GenerateInvoiceForAddressApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/lightning/receives/invoice/for-address", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterGenerateInvoiceForAddressDefaultImplementation(apiResponseLocalVar, lightningInvoiceForAddressRequest);

                    Events.ExecuteOnGenerateInvoiceForAddress(apiResponseLocalVar);

                    if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
        }
        catch(Exception e)
        {
            OnErrorGenerateInvoiceForAddressDefaultImplementation(e, "/api/v1/lightning/receives/invoice/for-address", uriBuilderLocalVar.Path, lightningInvoiceForAddressRequest);
            Events.ExecuteOnErrorGenerateInvoiceForAddress(e);
            throw;
        }
    }

    /// <summary>
    /// Validates the request parameters
    /// </summary>
    private void ValidateGetReceiveStatus(string identifier)
    {
        if (identifier == null)
            throw new System.ArgumentNullException(nameof(identifier));
    }

    /// <summary>
    /// Processes the server response
    /// </summary>
    private void AfterGetReceiveStatusDefaultImplementation(IGetReceiveStatusApiResponse apiResponseLocalVar, string identifier)
    {
        Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
    }

    /// <summary>
    /// Processes the server error response
    /// </summary>
    private void OnErrorGetReceiveStatusDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string identifier)
    {
        Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
    }

    /// <inheritdoc/>
    public async System.Threading.Tasks.Task<IGetReceiveStatusApiResponse?> GetReceiveStatusOrDefaultAsync(string identifier, System.Threading.CancellationToken cancellationToken = default)
    {
        try
        {
            return await GetReceiveStatusAsync(identifier, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns information for given identifier
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="identifier"></param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse</returns>
    public async System.Threading.Tasks.Task<IGetReceiveStatusApiResponse?> GetReceiveStatusAsync(string identifier, System.Threading.CancellationToken cancellationToken = default)
    {
        var uriBuilderLocalVar = new UriBuilder();

        try
        {
            ValidateGetReceiveStatus(identifier);

            using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/lightning/receives/{identifier}" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/lightning/receives/{identifier}";
                uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bidentifier%7D", System.Uri.EscapeDataString(identifier.ToString()));

                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                var bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);
                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                foreach (var httpHeaderAcceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string?[] { "application/json" }))
                {
                    httpRequestMessageLocalVar.Headers.Accept.Add(httpHeaderAcceptLocalVar);
                }
                httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;

                var requestedAtLocalVar = System.DateTime.UtcNow;

                using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                    var rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    var apiResponseLocalVar = new GetReceiveStatusApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/lightning/receives/{identifier}", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterGetReceiveStatusDefaultImplementation(apiResponseLocalVar, identifier);

                    Events.ExecuteOnGetReceiveStatus(apiResponseLocalVar);

                    if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
        }
        catch (Exception e)
        {
            OnErrorGetReceiveStatusDefaultImplementation(e, "/api/v1/lightning/receives/{identifier}", uriBuilderLocalVar.Path, identifier);
            Events.ExecuteOnErrorGetReceiveStatus(e);
            throw;
        }
    }

    /// <summary>
    /// Validates the request parameters
    /// </summary>
    private void ValidateGetSendStatus(string identifier)
    {
        if (identifier == null)
            throw new System.ArgumentNullException(nameof(identifier));
    }

    /// <summary>
    /// Processes the server response
    /// </summary>
    private void AfterGetSendStatusDefaultImplementation(IGetSendStatusApiResponse apiResponseLocalVar, string identifier)
    {
        Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
    }

    /// <summary>
    /// Processes the server error response
    /// </summary>
    private void OnErrorGetSendStatusDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, string identifier)
    {
        Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
    }

    /// <inheritdoc/>
    public async System.Threading.Tasks.Task<IGetSendStatusApiResponse?> GetSendStatusOrDefaultAsync(string identifier, System.Threading.CancellationToken cancellationToken = default)
    {
        try
        {
            return await GetSendStatusAsync(identifier, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns information for given identifier
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="identifier"></param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse</returns>
    public async System.Threading.Tasks.Task<IGetSendStatusApiResponse?> GetSendStatusAsync(string identifier, System.Threading.CancellationToken cancellationToken = default)
    {
        var uriBuilderLocalVar = new UriBuilder();

        try
        {
            ValidateGetSendStatus(identifier);

            using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/lightning/sends/{identifier}" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/lightning/sends/{identifier}";
                uriBuilderLocalVar.Path = uriBuilderLocalVar.Path.Replace("%7Bidentifier%7D", System.Uri.EscapeDataString(identifier.ToString()));

                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                var bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);
                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                foreach (var httpHeaderAcceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string?[] { "application/json" }))
                {
                    httpRequestMessageLocalVar.Headers.Accept.Add(httpHeaderAcceptLocalVar);
                }
                httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;

                var requestedAtLocalVar = System.DateTime.UtcNow;

                using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                    var rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    var apiResponseLocalVar = new GetSendStatusApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/lightning/sends/{identifier}", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterGetSendStatusDefaultImplementation(apiResponseLocalVar, identifier);

                    Events.ExecuteOnGetSendStatus(apiResponseLocalVar);

                    if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
        }
        catch (Exception e)
        {
            OnErrorGetSendStatusDefaultImplementation(e, "/api/v1/lightning/sends/{identifier}", uriBuilderLocalVar.Path, identifier);
            Events.ExecuteOnErrorGetSendStatus(e);
            throw;
        }
    }

    /// <summary>
    /// Processes the server response
    /// </summary>
    private void AfterListReceiveStatusesDefaultImplementation(IListReceiveStatusesApiResponse apiResponseLocalVar)
    {
        Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
    }

    /// <summary>
    /// Processes the server error response
    /// </summary>
    private void OnErrorListReceiveStatusesDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
    {
        Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
    }

    /// <inheritdoc/>
    public async System.Threading.Tasks.Task<IListReceiveStatusesApiResponse?> ListReceiveStatusesOrDefaultAsync(System.Threading.CancellationToken cancellationToken = default)
    {
        try
        {
            return await ListReceiveStatusesAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Get list of all lightning invoices.
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse</returns>
    public async System.Threading.Tasks.Task<IListReceiveStatusesApiResponse?> ListReceiveStatusesAsync(System.Threading.CancellationToken cancellationToken = default)
    {
        var uriBuilderLocalVar = new UriBuilder();

        try
        {
            using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/lightning/receives" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/lightning/receives";

                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                var bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);
                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                foreach (var httpHeaderAcceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string?[] { "application/json" }))
                {
                    httpRequestMessageLocalVar.Headers.Accept.Add(httpHeaderAcceptLocalVar);
                }
                httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Get;

                var requestedAtLocalVar = System.DateTime.UtcNow;

                using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                    var rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    var apiResponseLocalVar = new ListReceiveStatusesApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/lightning/receives", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterListReceiveStatusesDefaultImplementation(apiResponseLocalVar);

                    Events.ExecuteOnListReceiveStatuses(apiResponseLocalVar);

                    if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
        }
        catch (Exception e)
        {
            OnErrorListReceiveStatusesDefaultImplementation(e, "/api/v1/lightning/receives", uriBuilderLocalVar.Path);
            Events.ExecuteOnErrorListReceiveStatuses(e);
            throw;
        }
    }

    /// <summary>
    /// Validates the request parameters
    /// </summary>
    private void ValidatePay(LightningPayRequest lightningPayRequest)
    {
        if (lightningPayRequest == null)
            throw new System.ArgumentNullException(nameof(lightningPayRequest));
    }

    /// <summary>
    /// Processes the server response
    /// </summary>
    private void AfterPayDefaultImplementation(IPayApiResponse apiResponseLocalVar, LightningPayRequest lightningPayRequest)
    {
        Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
    }

    /// <summary>
    /// Processes the server error response
    /// </summary>
    private void OnErrorPayDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar, LightningPayRequest lightningPayRequest)
    {
        Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
    }

    /// <inheritdoc/>
    public async System.Threading.Tasks.Task<IPayApiResponse?> PayOrDefaultAsync(LightningPayRequest lightningPayRequest, System.Threading.CancellationToken cancellationToken = default)
    {
        try
        {
            return await PayAsync(lightningPayRequest, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Pay a lightning invoice.
    /// </summary>
    /// <exception cref="ApiException">Thrown when fails to make API call</exception>
    /// <param name="lightningPayRequest"></param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse</returns>
    public async System.Threading.Tasks.Task<IPayApiResponse?> PayAsync(LightningPayRequest lightningPayRequest, System.Threading.CancellationToken cancellationToken = default)
    {
        var uriBuilderLocalVar = new UriBuilder();

        try
        {
            ValidatePay(lightningPayRequest);

            using (var httpRequestMessageLocalVar = new System.Net.Http.HttpRequestMessage())
            {
                uriBuilderLocalVar.Host = HttpClient.BaseAddress!.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress!.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress!.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress!.AbsolutePath == "/" ? "/api/v1/lightning/pay" : HttpClient.BaseAddress!.AbsolutePath.TrimEnd('/') + "/api/v1/lightning/pay";
                httpRequestMessageLocalVar.Content = (lightningPayRequest as object is FileParameter fileParameter)
                    ? new System.Net.Http.StreamContent(fileParameter.Content)
                    : new System.Net.Http.StringContent(System.Text.Json.JsonSerializer.Serialize(lightningPayRequest, _jsonSerializerOptions));

                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                httpRequestMessageLocalVar.RequestUri = uriBuilderLocalVar.Uri;
                var bearerTokenLocalVar = await BearerTokenProvider.GetAsync("", cancellationToken).ConfigureAwait(false);
                tokenBaseLocalVars.Add(bearerTokenLocalVar);
                bearerTokenLocalVar.UseInHeader(httpRequestMessageLocalVar, "");

                var uriRequestBodyType = ClientUtils.SelectHeaderContentType(new string?[] { "application/json" });
                if (uriRequestBodyType != null && httpRequestMessageLocalVar.Content != null)
                {
                    httpRequestMessageLocalVar.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(uriRequestBodyType);
                }

                foreach (var httpHeaderAcceptLocalVar in ClientUtils.SelectHeaderAcceptArray(new string?[] { "application/json" }))
                {
                    httpRequestMessageLocalVar.Headers.Accept.Add(httpHeaderAcceptLocalVar);
                }
                httpRequestMessageLocalVar.Method = System.Net.Http.HttpMethod.Post;

                var requestedAtLocalVar = System.DateTime.UtcNow;

                using (var httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessageLocalVar, cancellationToken).ConfigureAwait(false))
                {
                    var statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;

                    var rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

                    var apiResponseLocalVar = new PayApiResponse(Logger, httpRequestMessageLocalVar, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/lightning/pay", requestedAtLocalVar, _jsonSerializerOptions);

                    AfterPayDefaultImplementation(apiResponseLocalVar, lightningPayRequest);

                    Events.ExecuteOnPay(apiResponseLocalVar);

                    if (apiResponseLocalVar.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
                    {
                        foreach (var tokenBaseLocalVar in tokenBaseLocalVars)
                        {
                            tokenBaseLocalVar.BeginRateLimit();
                        }
                    }

                    return apiResponseLocalVar;
                }
            }
        }
        catch (Exception e)
        {
            OnErrorPayDefaultImplementation(e, "/api/v1/lightning/pay", uriBuilderLocalVar.Path, lightningPayRequest);
            Events.ExecuteOnErrorPay(e);
            throw;
        }
    }

    /// <inheritdoc />
    public class CancelReceiveApiResponse : ApiResponse, ICancelReceiveApiResponse, IApiResponse, IBadRequest<BadRequestError>, INotFound<NotFoundError>, IInternalServerError<InternalServerError>
    {
        /// <summary>
        /// The logger.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<LightningApi> Logger { get; }

        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public CancelReceiveApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public CancelReceiveApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// OK
        /// </summary>
        /// <returns>bool</returns>
        public bool IsOk
        {
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Bad Request
        /// </summary>
        /// <returns>bool</returns>
        public bool IsBadRequest
        {
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is BadRequest
        /// </summary>
        public BadRequestError? BadRequest()
        {
            return DefaultBadRequest();
        }

        private BadRequestError? DefaultBadRequest()
        {
            if (!IsBadRequest)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was BadRequest
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryBadRequest(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out BadRequestError? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Not Found
        /// </summary>
        /// <returns>bool</returns>
        public bool IsNotFound
        {
            get { return System.Net.HttpStatusCode.NotFound == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is NotFound
        /// </summary>
        public NotFoundError? NotFound()
        {
            return DefaultNotFound();
        }

        private NotFoundError? DefaultNotFound()
        {
            if (!IsNotFound)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<NotFoundError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was NotFound
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryNotFound(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out NotFoundError? result
        )
        {
            result = null;

            try
            {
                result = NotFound();
            }
            catch (Exception e)
            {
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
            }

            return result != null;
        }

        /// <summary>
        /// Internal server error
        /// </summary>
        /// <returns>bool</returns>
        public bool IsInternalServerError
        {
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is InternalServerError
        /// </summary>
        public InternalServerError? InternalServerError()
        {
            return DefaultInternalServerError();
        }

        private InternalServerError? DefaultInternalServerError()
        {
            if (!IsInternalServerError)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was InternalServerError
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryInternalServerError(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InternalServerError? result
        )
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

        private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
        {
            Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
        }
    }

    /// <inheritdoc />
    public class GenerateInvoiceApiResponse : ApiResponse, IGenerateInvoiceApiResponse, IApiResponse, IOk<InvoiceInfo>, IInternalServerError<InternalServerError>
    {
        /// <summary>
        /// The logger.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<LightningApi> Logger { get; }

        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public GenerateInvoiceApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public GenerateInvoiceApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// OK
        /// </summary>
        /// <returns>bool</returns>
        public bool IsOk
        {
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is Ok
        /// </summary>
        public InvoiceInfo? Ok()
        {
            return DefaultOk();
        }

        private InvoiceInfo? DefaultOk()
        {
            if (!IsOk)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InvoiceInfo>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was Ok
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryOk(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InvoiceInfo? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Internal server error
        /// </summary>
        /// <returns>bool</returns>
        public bool IsInternalServerError
        {
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is InternalServerError
        /// </summary>
        public InternalServerError? InternalServerError()
        {
            return DefaultInternalServerError();
        }

        private InternalServerError? DefaultInternalServerError()
        {
            if (!IsInternalServerError)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was InternalServerError
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryInternalServerError(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InternalServerError? result
        )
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

        private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
        {
            Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
        }
    }

    /// <inheritdoc />
    public class GenerateInvoiceForAddressApiResponse : ApiResponse, IGenerateInvoiceForAddressApiResponse, IApiResponse, IOk<InvoiceInfo>, IBadRequest<BadRequestError>, IInternalServerError<InternalServerError>
    {
        /// <summary>
        /// The logger.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<LightningApi> Logger { get; }

        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public GenerateInvoiceForAddressApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public GenerateInvoiceForAddressApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// OK
        /// </summary>
        /// <returns>bool</returns>
        public bool IsOk
        {
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is Ok
        /// </summary>
        public InvoiceInfo? Ok()
        {
            return DefaultOk();
        }

        private InvoiceInfo? DefaultOk()
        {
            if (!IsOk)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InvoiceInfo>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was Ok
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryOk(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InvoiceInfo? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Bad Request
        /// </summary>
        /// <returns>bool</returns>
        public bool IsBadRequest
        {
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is BadRequest
        /// </summary>
        public BadRequestError? BadRequest()
        {
            return DefaultBadRequest();
        }

        private BadRequestError? DefaultBadRequest()
        {
            if (!IsBadRequest)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was BadRequest
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryBadRequest(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out BadRequestError? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Internal server error
        /// </summary>
        /// <returns>bool</returns>
        public bool IsInternalServerError
        {
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is InternalServerError
        /// </summary>
        public InternalServerError? InternalServerError()
        {
            return DefaultInternalServerError();
        }

        private InternalServerError? DefaultInternalServerError()
        {
            if (!IsInternalServerError)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was InternalServerError
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryInternalServerError(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InternalServerError? result
        )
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

        private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
        {
            Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
        }
    }

    /// <inheritdoc />
    public class GetReceiveStatusApiResponse : ApiResponse, IGetReceiveStatusApiResponse, IApiResponse, IOk<LightningReceiveInfo>, IBadRequest<BadRequestError>, INotFound<NotFoundError>, IInternalServerError<InternalServerError>
    {
        /// <summary>
        /// The logger.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<LightningApi> Logger { get; }

        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public GetReceiveStatusApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public GetReceiveStatusApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// OK
        /// </summary>
        /// <returns>bool</returns>
        public bool IsOk
        {
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is Ok
        /// </summary>
        public LightningReceiveInfo? Ok()
        {
            return DefaultOk();
        }

        private LightningReceiveInfo? DefaultOk()
        {
            if (!IsOk)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<LightningReceiveInfo>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was Ok
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryOk(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out LightningReceiveInfo? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Bad Request
        /// </summary>
        /// <returns>bool</returns>
        public bool IsBadRequest
        {
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is BadRequest
        /// </summary>
        public BadRequestError? BadRequest()
        {
            return DefaultBadRequest();
        }

        private BadRequestError? DefaultBadRequest()
        {
            if (!IsBadRequest)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was BadRequest
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryBadRequest(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out BadRequestError? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Not Found
        /// </summary>
        /// <returns>bool</returns>
        public bool IsNotFound
        {
            get { return System.Net.HttpStatusCode.NotFound == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is NotFound
        /// </summary>
        public NotFoundError? NotFound()
        {
            return DefaultNotFound();
        }

        private NotFoundError? DefaultNotFound()
        {
            if (!IsNotFound)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<NotFoundError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was NotFound
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryNotFound(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out NotFoundError? result
        )
        {
            result = null;

            try
            {
                result = NotFound();
            }
            catch (Exception e)
            {
                OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
            }

            return result != null;
        }

        /// <summary>
        /// Internal server error
        /// </summary>
        /// <returns>bool</returns>
        public bool IsInternalServerError
        {
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is InternalServerError
        /// </summary>
        public InternalServerError? InternalServerError()
        {
            return DefaultInternalServerError();
        }

        private InternalServerError? DefaultInternalServerError()
        {
            if (!IsInternalServerError)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was InternalServerError
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryInternalServerError(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InternalServerError? result
        )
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

        private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
        {
            Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
        }
    }

    /// <inheritdoc />
    public class GetSendStatusApiResponse : ApiResponse, IGetSendStatusApiResponse, IApiResponse, IOk<LightningSendInfo>, IBadRequest<BadRequestError>, IInternalServerError<InternalServerError>
    {
        /// <summary>
        /// The logger.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<LightningApi> Logger { get; }

        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public GetSendStatusApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public GetSendStatusApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// OK
        /// </summary>
        /// <returns>bool</returns>
        public bool IsOk
        {
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is Ok
        /// </summary>
        public LightningSendInfo? Ok()
        {
            return DefaultOk();
        }

        private LightningSendInfo? DefaultOk()
        {
            if (!IsOk)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<LightningSendInfo>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was Ok
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryOk(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out LightningSendInfo? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Bad Request
        /// </summary>
        /// <returns>bool</returns>
        public bool IsBadRequest
        {
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is BadRequest
        /// </summary>
        public BadRequestError? BadRequest()
        {
            return DefaultBadRequest();
        }

        private BadRequestError? DefaultBadRequest()
        {
            if (!IsBadRequest)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was BadRequest
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryBadRequest(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out BadRequestError? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Internal server error
        /// </summary>
        /// <returns>bool</returns>
        public bool IsInternalServerError
        {
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is InternalServerError
        /// </summary>
        public InternalServerError? InternalServerError()
        {
            return DefaultInternalServerError();
        }

        private InternalServerError? DefaultInternalServerError()
        {
            if (!IsInternalServerError)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was InternalServerError
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryInternalServerError(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InternalServerError? result
        )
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

        private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
        {
            Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
        }
    }

    /// <inheritdoc />
    public class ListReceiveStatusesApiResponse : ApiResponse, IListReceiveStatusesApiResponse, IApiResponse, IOk<List<LightningReceiveInfo>>, IInternalServerError<InternalServerError>
    {
        /// <summary>
        /// The logger.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<LightningApi> Logger { get; }

        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public ListReceiveStatusesApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public ListReceiveStatusesApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// OK
        /// </summary>
        /// <returns>bool</returns>
        public bool IsOk
        {
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is Ok
        /// </summary>
        public List<LightningReceiveInfo>? Ok()
        {
            return DefaultOk();
        }

        private List<LightningReceiveInfo>? DefaultOk()
        {
            if (!IsOk)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<List<LightningReceiveInfo>>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was Ok
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryOk(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out List<LightningReceiveInfo>? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Internal server error
        /// </summary>
        /// <returns>bool</returns>
        public bool IsInternalServerError
        {
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is InternalServerError
        /// </summary>
        public InternalServerError? InternalServerError()
        {
            return DefaultInternalServerError();
        }

        private InternalServerError? DefaultInternalServerError()
        {
            if (!IsInternalServerError)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was InternalServerError
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryInternalServerError(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InternalServerError? result
        )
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

        private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
        {
            Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
        }
    }

    /// <inheritdoc />
    public class PayApiResponse : ApiResponse, IPayApiResponse, IApiResponse, IOk<LightningPayResponse>, IBadRequest<BadRequestError>, IInternalServerError<InternalServerError>
    {
        /// <summary>
        /// The logger.
        /// </summary>
        public Microsoft.Extensions.Logging.ILogger<LightningApi> Logger { get; }

        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public PayApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, string rawContent, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// The <see cref="ApiResponse"/> for OK.
        /// </summary>
        public PayApiResponse(Microsoft.Extensions.Logging.ILogger<LightningApi> logger, System.Net.Http.HttpRequestMessage httpRequestMessage, System.Net.Http.HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, System.DateTime requestedAt, System.Text.Json.JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
        {
            Logger = logger;
        }
        /// <summary>
        /// OK
        /// </summary>
        /// <returns>bool</returns>
        public bool IsOk
        {
            get { return System.Net.HttpStatusCode.OK == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is Ok
        /// </summary>
        public LightningPayResponse? Ok()
        {
            return DefaultOk();
        }

        private LightningPayResponse? DefaultOk()
        {
            if (!IsOk)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<LightningPayResponse>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was Ok
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryOk(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out LightningPayResponse? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Bad Request
        /// </summary>
        /// <returns>bool</returns>
        public bool IsBadRequest
        {
            get { return System.Net.HttpStatusCode.BadRequest == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is BadRequest
        /// </summary>
        public BadRequestError? BadRequest()
        {
            return DefaultBadRequest();
        }

        private BadRequestError? DefaultBadRequest()
        {
            if (!IsBadRequest)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<BadRequestError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was BadRequest
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryBadRequest(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out BadRequestError? result
        )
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

            return result != null;
        }

        /// <summary>
        /// Internal server error
        /// </summary>
        /// <returns>bool</returns>
        public bool IsInternalServerError
        {
            get { return System.Net.HttpStatusCode.InternalServerError == StatusCode; }
        }

        /// <summary>
        /// Returns the data when status code is InternalServerError
        /// </summary>
        public InternalServerError? InternalServerError()
        {
            return DefaultInternalServerError();
        }

        private InternalServerError? DefaultInternalServerError()
        {
            if (!IsInternalServerError)
                return null;

            return System.Text.Json.JsonSerializer.Deserialize<InternalServerError>(RawContent, _jsonSerializerOptions);
        }

        /// <summary>
        /// Returns the data if the status code was InternalServerError
        //  otherwise null.
        /// </summary>
        /// <param name="result"></param>
        public bool TryInternalServerError(
            #if (NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER)
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)]
            #endif
            out InternalServerError? result
        )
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

        private void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
        {
            Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
        }
    }
}
