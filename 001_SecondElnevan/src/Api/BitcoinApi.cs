#pragma warning disable 1591

#nullable enable
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Http;
using System.Net.Mime;
using Second.Elnevan;

namespace Second.Elnevan.Api
{
    [GeneratedCode("Second.Elnevan", "0.9.0.0")]
    public class BitcoinApiEvents
    {
        /// <summary>
        /// Raised when /api/v1/bitcoin/tip returns an ApiResponse.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnTip;

        internal void ExecuteOnTip(BitcoinApi.TipApiResponse apiResponse)
        {
            OnTip?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Raised when an exception occurs during the execution of /api/v1/bitcoin/tip.
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorTip;

        internal void ExecuteOnErrorTip(Exception exception)
        {
            OnErrorTip?.Invoke(this, new ExceptionEventArgs(exception));
        }

    }

    [GeneratedCode("Second.Elnevan", "0.9.0.0")]
    public sealed class BitcoinApi : IBitcoinApi
    {
        private JsonSerializerOptions _jsonSerializerOptions;

        /// <summary>
        /// The logger.
        /// </summary>
        public ILogger<BitcoinApi> Logger { get; }

        /// <summary>
        /// The HttpClient.
        /// </summary>
        public HttpClient HttpClient { get; }

        /// <summary>
        /// The events holder.
        /// </summary>
        public BitcoinApiEvents Events { get; }

        /// <summary>
        /// Provides tokens for the api call.
        /// </summary>
        public TokenProvider<BearerToken> BearerTokenProvider { get; }



        /// <param name="logger"></param>
        /// <param name="httpClient"></param>
        /// <param name="jsonSerializerOptionsProvider"></param>
        /// <param name="bitcoinApiEvents"></param>
        /// <param name="bearerTokenProvider"></param>
        public BitcoinApi(ILogger<BitcoinApi> logger, HttpClient httpClient, JsonSerializerOptionsProvider jsonSerializerOptionsProvider, BitcoinApiEvents bitcoinApiEvents, TokenProvider<BearerToken> bearerTokenProvider)
        {
            _jsonSerializerOptions = jsonSerializerOptionsProvider.Options;
            Logger = logger;
            HttpClient = httpClient;
            Events = bitcoinApiEvents;
            BearerTokenProvider = bearerTokenProvider;
        }

        private void AfterTipDefaultImplementation(ITipApiResponse apiResponseLocalVar)
        {
            Logger.LogInformation(RestLogEvents.ApiRequestCompleted, "{0,-9} | {1} | {2}", (apiResponseLocalVar.DownloadedAt - apiResponseLocalVar.RequestedAt).TotalSeconds, apiResponseLocalVar.StatusCode, apiResponseLocalVar.Path);
        }

        private void OnErrorTipDefaultImplementation(Exception exceptionLocalVar, string pathFormatLocalVar, string pathLocalVar)
        {
            Logger.LogError(RestLogEvents.ApiRequestFailed, exceptionLocalVar, "An error occurred while sending the request to the server.");
        }

        /// <summary>
        /// Get Bitcoin Tip 
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TipApiResponse</returns>
        public async Task<ITipApiResponse> TipOrDefaultAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                return await TipAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Get Bitcoin Tip 
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TipApiResponse</returns>
        public async Task<ITipApiResponse> TipAsync(CancellationToken cancellationToken = default)
        {
            UriBuilder uriBuilderLocalVar = new UriBuilder();

            try
            {

                using HttpRequestMessage httpRequestMessage = new HttpRequestMessage();

                List<TokenBase> tokenBaseLocalVars = new List<TokenBase>();

                uriBuilderLocalVar.Host = HttpClient.BaseAddress.Host;
                uriBuilderLocalVar.Port = HttpClient.BaseAddress.Port;
                uriBuilderLocalVar.Scheme = HttpClient.BaseAddress.Scheme;
                uriBuilderLocalVar.Path = HttpClient.BaseAddress.AbsolutePath == "/" ? "/api/v1/bitcoin/tip" : HttpClient.BaseAddress.AbsolutePath.TrimEnd('/') + "/api/v1/bitcoin/tip";

                httpRequestMessage.RequestUri = uriBuilderLocalVar.Uri;

                
                tokenBaseLocalVars.Add(
                    await BearerTokenProvider.GetAsync(
                        "",
                        cancellationToken
                    ).ConfigureAwait(false)
                );

                BearerToken bearerTokenBaseLocalVar0 = (BearerToken)tokenBaseLocalVars.Last();

                bearerTokenBaseLocalVar0.UseInHeader(httpRequestMessage, "");
                foreach (MediaTypeWithQualityHeaderValue acceptHeader in ClientUtils.SelectHeaderAcceptArray(new[] { "application/json" })) 
                {
                    httpRequestMessage.Headers.Accept.Add(acceptHeader);
                }
                

                
                httpRequestMessage.Method = new HttpMethod("GET");
                DateTime requestedAtLocalVar = DateTime.UtcNow;

                using HttpResponseMessage httpResponseMessageLocalVar = await HttpClient.SendAsync(httpRequestMessage, cancellationToken).ConfigureAwait(false);

                HttpStatusCode statusCodeLocalVar = httpResponseMessageLocalVar.StatusCode;
                string rawContentLocalVar = await httpResponseMessageLocalVar.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                
                TipApiResponse apiResponseLocalVar = new TipApiResponse(Logger, httpRequestMessage, httpResponseMessageLocalVar, rawContentLocalVar, "/api/v1/bitcoin/tip", requestedAtLocalVar, _jsonSerializerOptions);

                AfterTipDefaultImplementation(apiResponseLocalVar);

                Events.ExecuteOnTip(apiResponseLocalVar);

                if (apiResponseLocalVar.StatusCode == HttpStatusCode.TooManyRequests)
                {
                    foreach (TokenBase? tokenBase in tokenBaseLocalVars)
                    {
                        tokenBase.BeginRateLimit();
                    }
                }

                return apiResponseLocalVar;
            }
            catch(Exception e)
            {
                OnErrorTipDefaultImplementation(e, "/api/v1/bitcoin/tip", uriBuilderLocalVar.Path);
                Events.ExecuteOnErrorTip(e);
                throw;
            }
        }

        /// <summary>
        /// A successful response
        /// </summary>
        [GeneratedCode("Second.Elnevan", "0.9.0.0")]
        public class TipApiResponse : ApiResponse, ITipApiResponse
        {
            /// <summary>
            /// The logger.
            /// </summary>
            public ILogger<BitcoinApi> Logger { get; }

            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="jsonSerializerOptions"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            public TipApiResponse(ILogger<BitcoinApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="jsonSerializerOptions"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            public TipApiResponse(ILogger<BitcoinApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }

            #region IOk
            /// <summary>
            /// True when the response code is OK
            /// </summary>
            [MemberNotNullWhen(true, nameof(Ok))]
            public bool IsOk
            {
                get
                {
                    bool result = HttpStatusCode.OK == StatusCode;

                    return result;
                }
            }

            /// <summary>
            /// Either the contents of the response with status code OK, or null if it's not that code.
            /// </summary>
            public TipResponse? Ok()
            {
                int variableInitializationSwitchDispatch = 0;
                TipResponse? localVarFunctionResult = null;
                if (variableInitializationSwitchDispatch == 0)
                {
                    localVarFunctionResult = DefaultOk();
                }

                return localVarFunctionResult;
            }

            private TipResponse? DefaultOk()
            {
                if(!IsOk)
                    return null;

                return JsonSerializer.Deserialize<TipResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the response value as though it returns with status code OK.
            /// </summary>
            public bool TryOk([NotNullWhen(true)] out TipResponse? result)
            {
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
            #endregion IOk
            #region IInternalServerError
            /// <summary>
            /// True when the response code is InternalServerError
            /// </summary>
            [MemberNotNullWhen(true, nameof(InternalServerError))]
            public bool IsInternalServerError
            {
                get
                {
                    bool result = HttpStatusCode.InternalServerError == StatusCode;

                    return result;
                }
            }

            /// <summary>
            /// Either the contents of the response with status code InternalServerError, or null if it's not that code.
            /// </summary>
            public Second.Elnevan.Model.InternalServerError? InternalServerError()
            {
                int variableInitializationSwitchDispatch = 0;
                Second.Elnevan.Model.InternalServerError? localVarFunctionResult = null;
                if (variableInitializationSwitchDispatch == 0)
                {
                    localVarFunctionResult = DefaultInternalServerError();
                }

                return localVarFunctionResult;
            }

            private Second.Elnevan.Model.InternalServerError? DefaultInternalServerError()
            {
                if(!IsInternalServerError)
                    return null;

                return JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Tries to return the response value as though it returns with status code InternalServerError.
            /// </summary>
            public bool TryInternalServerError([NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError? result)
            {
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
            #endregion IInternalServerError

            private void OnDeserializationErrorDefaultImplementation(Exception exception, HttpStatusCode httpStatusCode)
            {
                Logger.LogError(RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
        }
    }
}

#pragma warning restore 1591
