using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;

#nullable enable

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public sealed partial class WalletApi : IWalletApi
    {
        /// <summary>
        /// The <see cref="CreateWalletApiResponse"/>
        /// </summary>
        public partial class CreateWalletApiResponse : ApiResponse, ICreateWalletApiResponse
        {
            #region Constructors
            /// <summary>
            /// Constructs from a content stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public CreateWalletApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Logger is touched only on the deserialization-error path. If it is null, the
                // catch blocks in the Try* methods would themselves fail while logging.
                Logger = logger;
            }
            #endregion

            #region Implementation of IApiResponse
            /// <summary>
            /// True if the response returns a 200 response
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.CreateWalletResponse Ok()
            {
                // The loop runs case 0 exactly once, storing DefaultOk's result and bumping i, and
                // the next pass takes the default branch and returns it. The net effect is one
                // deserialization per call, with nothing run before or after it.
                int i = 0;
                Second.Elnevan.Model.CreateWalletResponse resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Nothing is cached here, so each call to Ok() parses RawContent again
                            // and returns a new object. Callers that need the value more than once
                            // should keep their own reference.
                            resultValue = DefaultOk();
                            i++;
                            continue;
                        default:
                            // Whatever DefaultOk produced comes back as is, null included. A
                            // non-200 status therefore yields null rather than an exception.
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.CreateWalletResponse? DefaultOk()
            {
                // The status is checked first, so a body that came with any other code is never
                // parsed as CreateWalletResponse. A 200 body that does not fit the model throws
                // from JsonSerializer out through Ok(), because only TryOk catches it.
                return !IsOk ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.CreateWalletResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 200 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out Second.Elnevan.Model.CreateWalletResponse result)
            {
                // The out parameter is assigned before the try so it has a definite value even
                // when Ok() throws. A failed parse therefore leaves result as null.
                result = null;
                try
                {
                    // JsonSerializer reports malformed or mismatched JSON by throwing, which lands
                    // in the catch below.
                    result = Ok();
                }
                catch (Exception e)
                {
                    // The exception is logged with the status it was parsed under and is not
                    // rethrown. A parse failure looks like a plain false to the caller.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // False covers three cases: the status was not 200, the body parsed to null (for
                // example a literal JSON null), or parsing threw. Check IsOk to tell a wrong
                // status apart from a bad body. True guarantees result is non-null, which matches
                // the NotNullWhen(true) annotation.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 500 response
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                // The same single-pass loop as Ok(): DefaultInternalServerError runs once and its
                // value, possibly null, is returned.
                int i = 0;
                Second.Elnevan.Model.InternalServerError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // This parses the body afresh each time. Repeated calls return
                            // separate InternalServerError instances.
                            resultValue = DefaultInternalServerError();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.InternalServerError? DefaultInternalServerError()
            {
                // A 500 body is only parsed when the status really is 500. On any other status
                // this returns null without reading RawContent.
                return !IsInternalServerError ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 500 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                // Cleared up front so that an exception from InternalServerError() still leaves
                // the out value null.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logged under InternalServerError so the log shows which model the body
                    // failed to fit.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                // False does not mean the status was not 500. A 500 whose body fails to parse also
                // gives false, so IsInternalServerError must be read separately.
                return result != null;
            }

            /// <summary>
            /// Used when the response content cannot be deserialized.
            /// Logs the exception.
            /// </summary>
            /// <param name="exception"></param>
            /// <param name="httpStatusCode"></param>
            void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // {code} is a structured-logging placeholder filled with the HttpStatusCode value,
                // and enum values are rendered by name, for example OK or InternalServerError. The
                // event id lets log filters single out deserialization failures across every
                // response type.
                Logger.LogError(Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion
        }
        /// <summary>
        /// The <see cref="DebugInfoApiResponse"/>
        /// </summary>
        public class DebugInfoApiResponse : ApiResponse, IDebugInfoApiResponse
        {
            #region Properties
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }
            #endregion

            #region Constructors
            /// <summary>
            /// Constructs from RawContent
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public DebugInfoApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // This overload receives the body already read as a string. The stream overload
                // below differs only in what it hands to the base, and Logger is set the same way
                // in both.
                Logger = logger;
            }
            /// <summary>
            /// Constructs from a content stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public DebugInfoApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Logger must be assigned in every constructor, because the error handler below
                // dereferences it with no null check.
                Logger = logger;
            }
            #endregion

            #region Implementation of IApiResponse
            /// <summary>
            /// True if the response returns a 200 response
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.DebugInfo Ok()
            {
                // This runs DefaultOk exactly once and then returns its result. The loop never
                // repeats the parse.
                int i = 0;
                Second.Elnevan.Model.DebugInfo resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Every call re-reads RawContent, so two calls to Ok() give two
                            // distinct DebugInfo objects.
                            resultValue = DefaultOk();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.DebugInfo? DefaultOk()
            {
                // This returns null for any status other than 200. A 200 body that cannot be read
                // as DebugInfo throws from here and out of Ok().
                return !IsOk ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.DebugInfo>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 200 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out Second.Elnevan.Model.DebugInfo result)
            {
                // Set before the try so an exception from Ok() leaves the out value null rather
                // than unassigned.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // The failure is logged, not rethrown, so TryOk does not raise for a body that
                    // does not fit.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // This returns true only with a non-null result. Wrong status, JSON null and parse
                // failure all come back as false.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 500 response
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                // A single pass: DefaultInternalServerError is called once and its value is
                // returned, null included.
                int i = 0;
                Second.Elnevan.Model.InternalServerError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            resultValue = DefaultInternalServerError();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.InternalServerError? DefaultInternalServerError()
            {
                // Parsing happens only under a 500 status. Otherwise this returns null and the
                // body is left unread.
                return !IsInternalServerError ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 500 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                // The early null keeps the out value defined when InternalServerError() throws.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Tagged with InternalServerError so the log entry names the status whose body
                    // failed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                // A 500 with an unreadable body also ends here as false, so use
                // IsInternalServerError to learn the status itself.
                return result != null;
            }

            /// <summary>
            /// Used when the response content cannot be deserialized.
            /// Logs the exception.
            /// </summary>
            /// <param name="exception"></param>
            /// <param name="httpStatusCode"></param>
            void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // The exception is passed as the exception argument, so its stack and message go
                // to the log alongside the status name.
                Logger.LogError(Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion
        }
        /// <summary>
        /// The <see cref="GetVtxoApiResponse"/>
        /// </summary>
        public class GetVtxoApiResponse : ApiResponse, IGetVtxoApiResponse
        {
            #region Properties
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }
            #endregion

            #region Constructors
            /// <summary>
            /// Constructs from RawContent
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public GetVtxoApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // This constructor takes the body as a string. The next one takes a stream, and
                // both set Logger identically.
                Logger = logger;
            }
            /// <summary>
            /// Constructs from a content stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public GetVtxoApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Logger is needed by every Try* method's catch path, so it must not be left null.
                Logger = logger;
            }
            #endregion

            #region Implementation of IApiResponse
            /// <summary>
            /// True if the response returns a 200 response
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.WalletVtxoInfo Ok()
            {
                // DefaultOk runs once, and the default branch returns its result on the next pass.
                int i = 0;
                Second.Elnevan.Model.WalletVtxoInfo resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // There is no caching, so each Ok() call deserializes RawContent into
                            // a new WalletVtxoInfo.
                            resultValue = DefaultOk();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.WalletVtxoInfo? DefaultOk()
            {
                // Each status maps to exactly one model type. A 400 or 404 body is never parsed as
                // WalletVtxoInfo, because IsOk is false then.
                return !IsOk ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.WalletVtxoInfo>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 200 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out Second.Elnevan.Model.WalletVtxoInfo result)
            {
                // Cleared first so that a throwing Ok() leaves result null.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // Logged under OK, which is the status whose model failed to match the body.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // False means a non-200 status, a JSON null body or a logged parse failure. IsOk
                // separates the first case from the others.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 400 response
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 400 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.BadRequestError BadRequest()
            {
                // A single call to DefaultBadRequest; the loop exits on its second pass.
                int i = 0;
                Second.Elnevan.Model.BadRequestError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Each call parses anew, so callers wanting one BadRequestError should
                            // keep it.
                            resultValue = DefaultBadRequest();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 400 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.BadRequestError? DefaultBadRequest()
            {
                // Calling BadRequest() on a 404 or 500 returns null here instead of reading that
                // body as BadRequestError.
                return !IsBadRequest ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 400 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryBadRequest([NotNullWhen(true)] out Second.Elnevan.Model.BadRequestError result)
            {
                // Set before the try so the out value is defined on the exception path.
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (Exception e)
                {
                    // Logged under BadRequest so the entry shows the 400 body was the one that
                    // failed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }

                // True guarantees a non-null BadRequestError. False mixes a wrong status with a
                // bad or null body.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 404 response
            /// </summary>
            public bool IsNotFound => System.Net.HttpStatusCode.NotFound == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 404 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.NotFoundError NotFound()
            {
                // Runs DefaultNotFound once and returns its result, which may be null.
                int i = 0;
                Second.Elnevan.Model.NotFoundError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // A fresh parse on every call, so results are not shared between
                            // calls.
                            resultValue = DefaultNotFound();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 404 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.NotFoundError? DefaultNotFound()
            {
                // Only a 404 status reaches the parser. Every other status returns null.
                return !IsNotFound ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.NotFoundError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 404 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryNotFound([NotNullWhen(true)] out Second.Elnevan.Model.NotFoundError result)
            {
                // This keeps the out value null if NotFound() throws.
                result = null;
                try
                {
                    result = NotFound();
                }
                catch (Exception e)
                {
                    // Logged under NotFound so the failing status is recorded with the exception.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
                }

                // A 404 with an unreadable body still yields false, so IsNotFound is the reliable
                // status check.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 500 response
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                // A single pass: DefaultInternalServerError is called once and its value is
                // returned.
                int i = 0;
                Second.Elnevan.Model.InternalServerError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Every call re-reads the body, and nothing is memoized.
                            resultValue = DefaultInternalServerError();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.InternalServerError? DefaultInternalServerError()
            {
                // Parsing occurs only under a 500 status. Otherwise the result is null.
                return !IsInternalServerError ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 500 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                // Cleared first so that a throw leaves result null.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logged under InternalServerError and not rethrown.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                // True only when a non-null InternalServerError was produced.
                return result != null;
            }

            /// <summary>
            /// Used when the response content cannot be deserialized.
            /// Logs the exception.
            /// </summary>
            /// <param name="exception"></param>
            /// <param name="httpStatusCode"></param>
            void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // The status appears by enum name in the {code} placeholder of the log message.
                Logger.LogError(Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion
        }
        /// <summary>
        /// The <see cref="GetVtxoEncodedApiResponse"/>
        /// </summary>
        public class GetVtxoEncodedApiResponse : ApiResponse, IGetVtxoEncodedApiResponse
        {
            #region Properties
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }
            #endregion

            #region Constructors
            /// <summary>
            /// Constructs from RawContent
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public GetVtxoEncodedApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // Both constructors forward everything except logger to the base and differ only
                // in whether the body arrives as a string or a stream.
                Logger = logger;
            }
            /// <summary>
            /// Constructs from a content stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public GetVtxoEncodedApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Logger has to be set here as well, because the Try* catch paths use it
                // unconditionally.
                Logger = logger;
            }
            #endregion

            #region Implementation of IApiResponse
            /// <summary>
            /// True if the response returns a 200 response
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.EncodedVtxoResponse Ok()
            {
                // DefaultOk is invoked once, and the second pass returns its value.
                int i = 0;
                Second.Elnevan.Model.EncodedVtxoResponse resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Each Ok() call deserializes again and yields a new
                            // EncodedVtxoResponse.
                            resultValue = DefaultOk();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.EncodedVtxoResponse? DefaultOk()
            {
                // Under a non-200 status this returns null without parsing. A 200 body that does
                // not match throws out of Ok().
                return !IsOk ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.EncodedVtxoResponse>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 200 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out Second.Elnevan.Model.EncodedVtxoResponse result)
            {
                // The early assignment gives the out value a definite null if Ok() throws.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // The parse error is logged under OK and swallowed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // False can mean a wrong status, a null body or a parse failure. Read IsOk to
                // distinguish them.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 400 response
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 400 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.BadRequestError BadRequest()
            {
                // One call to DefaultBadRequest, then an immediate return of its result.
                int i = 0;
                Second.Elnevan.Model.BadRequestError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Not cached; repeated calls parse the body again.
                            resultValue = DefaultBadRequest();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 400 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.BadRequestError? DefaultBadRequest()
            {
                // A 400 body is parsed only when the status is exactly 400.
                return !IsBadRequest ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 400 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryBadRequest([NotNullWhen(true)] out Second.Elnevan.Model.BadRequestError result)
            {
                // This keeps the out value null when BadRequest() throws.
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (Exception e)
                {
                    // Logged under BadRequest and not rethrown.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }

                // True guarantees a non-null BadRequestError.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 404 response
            /// </summary>
            public bool IsNotFound => System.Net.HttpStatusCode.NotFound == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 404 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.NotFoundError NotFound()
            {
                // DefaultNotFound runs once per call, and its result is returned as is.
                int i = 0;
                Second.Elnevan.Model.NotFoundError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Each call yields a freshly parsed NotFoundError.
                            resultValue = DefaultNotFound();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 404 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.NotFoundError? DefaultNotFound()
            {
                // Only a 404 is parsed as NotFoundError. Any other status returns null.
                return !IsNotFound ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.NotFoundError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 404 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryNotFound([NotNullWhen(true)] out Second.Elnevan.Model.NotFoundError result)
            {
                // Cleared so that a throwing NotFound() still leaves the out value null.
                result = null;
                try
                {
                    result = NotFound();
                }
                catch (Exception e)
                {
                    // The 404 parse failure is logged and then swallowed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.NotFound);
                }

                // False also covers a 404 whose body did not parse.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 500 response
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                // A single pass that calls DefaultInternalServerError once.
                int i = 0;
                Second.Elnevan.Model.InternalServerError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // A new parse on every call.
                            resultValue = DefaultInternalServerError();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.InternalServerError? DefaultInternalServerError()
            {
                // Parsing happens only for a 500. Other statuses return null.
                return !IsInternalServerError ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 500 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                // This ensures the out value is null if InternalServerError() throws.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logged under InternalServerError and not rethrown.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                // Returns true only when a non-null result exists.
                return result != null;
            }

            /// <summary>
            /// Used when the response content cannot be deserialized.
            /// Logs the exception.
            /// </summary>
            /// <param name="exception"></param>
            /// <param name="httpStatusCode"></param>
            void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // The failing status is written by name into the log entry.
                Logger.LogError(Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion
        }
        /// <summary>
        /// The <see cref="HistoryApiResponse"/>
        /// </summary>
        public class HistoryApiResponse : ApiResponse, IHistoryApiResponse
        {
            #region Properties
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }
            #endregion

            #region Constructors
            /// <summary>
            /// Constructs from RawContent
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public HistoryApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The body arrives as a string in this overload and as a stream in the next, and
                // Logger is set identically in both.
                Logger = logger;
            }
            /// <summary>
            /// Constructs from a content stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public HistoryApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Logger must be non-null, or the catch paths below fail while logging.
                Logger = logger;
            }
            #endregion

            #region Implementation of IApiResponse
            /// <summary>
            /// True if the response returns a 200 response
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public List<Second.Elnevan.Model.Movement> Ok()
            {
                // DefaultOk runs once and the resulting list is returned, null included.
                int i = 0;
                List<Second.Elnevan.Model.Movement> resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Each call builds a new list from RawContent, so mutating one
                            // returned list does not affect the next call.
                            resultValue = DefaultOk();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            List<Second.Elnevan.Model.Movement>? DefaultOk()
            {
                // An empty JSON array gives an empty list, not null. Only a non-200 status or a
                // literal JSON null yields null.
                return !IsOk ? null : JsonSerializer.Deserialize<List<Second.Elnevan.Model.Movement>>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 200 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out List<Second.Elnevan.Model.Movement> result)
            {
                // Set before the try so that a throwing Ok() leaves the out value null.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // The parse error is logged under OK and swallowed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // An empty history still returns true, because only a null list counts as failure.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 500 response
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                // One call to DefaultInternalServerError, then a return of its value.
                int i = 0;
                Second.Elnevan.Model.InternalServerError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Parsed again on every call.
                            resultValue = DefaultInternalServerError();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.InternalServerError? DefaultInternalServerError()
            {
                // Returns null unless the status is 500.
                return !IsInternalServerError ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 500 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                // This keeps the out value null when InternalServerError() throws.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logged under InternalServerError and not rethrown.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                // False also covers a 500 whose body did not parse.
                return result != null;
            }

            /// <summary>
            /// Used when the response content cannot be deserialized.
            /// Logs the exception.
            /// </summary>
            /// <param name="exception"></param>
            /// <param name="httpStatusCode"></param>
            void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // The exception goes into the log with the status name in place of {code}.
                Logger.LogError(Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion
        }
        /// <summary>
        /// The <see cref="ImportVtxoApiResponse"/>
        /// </summary>
        public class ImportVtxoApiResponse : ApiResponse, IImportVtxoApiResponse
        {
            #region Properties
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }
            #endregion

            #region Constructors
            /// <summary>
            /// Constructs from RawContent
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public ImportVtxoApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The string-body overload. The stream overload below is the same apart from the
                // body parameter.
                Logger = logger;
            }
            /// <summary>
            /// Constructs from a content stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public ImportVtxoApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                // Logger is required by all four Try* catch paths.
                Logger = logger;
            }
            #endregion

            #region Implementation of IApiResponse
            /// <summary>
            /// True if the response returns a 200 response
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public List<Second.Elnevan.Model.WalletVtxoInfo> Ok()
            {
                // DefaultOk is called once, and its list, possibly null, is returned.
                int i = 0;
                List<Second.Elnevan.Model.WalletVtxoInfo> resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // A fresh list is built on every call.
                            resultValue = DefaultOk();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            List<Second.Elnevan.Model.WalletVtxoInfo>? DefaultOk()
            {
                // An empty JSON array parses to an empty list, which TryOk treats as success.
                return !IsOk ? null : JsonSerializer.Deserialize<List<Second.Elnevan.Model.WalletVtxoInfo>>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 200 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryOk([NotNullWhen(true)] out List<Second.Elnevan.Model.WalletVtxoInfo> result)
            {
                // Cleared so that a throw leaves result null.
                result = null;
                try
                {
                    result = Ok();
                }
                catch (Exception e)
                {
                    // Logged under OK and swallowed.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.OK);
                }

                // True even for an empty list; false only for null or a failure.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 400 response
            /// </summary>
            public bool IsBadRequest => System.Net.HttpStatusCode.BadRequest == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 400 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.BadRequestError BadRequest()
            {
                // A single pass through DefaultBadRequest.
                int i = 0;
                Second.Elnevan.Model.BadRequestError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Parsed anew on every call.
                            resultValue = DefaultBadRequest();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 400 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.BadRequestError? DefaultBadRequest()
            {
                // Only a 400 status reaches the parser.
                return !IsBadRequest ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.BadRequestError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 400 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryBadRequest([NotNullWhen(true)] out Second.Elnevan.Model.BadRequestError result)
            {
                // This keeps the out value null when BadRequest() throws.
                result = null;
                try
                {
                    result = BadRequest();
                }
                catch (Exception e)
                {
                    // Logged under BadRequest and not rethrown.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.BadRequest);
                }

                // True guarantees a non-null BadRequestError.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 422 response
            /// </summary>
            public bool IsUnprocessableContent => System.Net.HttpStatusCode.UnprocessableEntity == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 422 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.UnprocessableEntityError UnprocessableContent()
            {
                // DefaultUnprocessableContent runs once and its value is returned.
                int i = 0;
                Second.Elnevan.Model.UnprocessableEntityError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Not cached; each call parses again.
                            resultValue = DefaultUnprocessableContent();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 422 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.UnprocessableEntityError? DefaultUnprocessableContent()
            {
                // IsUnprocessableContent compares against HttpStatusCode.UnprocessableEntity, and
                // both names refer to status 422. No other status is parsed as
                // UnprocessableEntityError.
                return !IsUnprocessableContent ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.UnprocessableEntityError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 422 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryUnprocessableContent([NotNullWhen(true)] out Second.Elnevan.Model.UnprocessableEntityError result)
            {
                // Set early so that the out value is null if UnprocessableContent() throws.
                result = null;
                try
                {
                    result = UnprocessableContent();
                }
                catch (Exception e)
                {
                    // The enum member UnprocessableEntity is what shows in the {code} placeholder,
                    // not the method name.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.UnprocessableEntity);
                }

                // False also covers a 422 whose body did not parse.
                return result != null;
            }

            /// <summary>
            /// True if the response returns a 500 response
            /// </summary>
            public bool IsInternalServerError => System.Net.HttpStatusCode.InternalServerError == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.InternalServerError InternalServerError()
            {
                // One call to DefaultInternalServerError, then a return of its result.
                int i = 0;
                Second.Elnevan.Model.InternalServerError resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // A fresh parse on every call.
                            resultValue = DefaultInternalServerError();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 500 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.InternalServerError? DefaultInternalServerError()
            {
                // Returns null unless the status is 500.
                return !IsInternalServerError ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.InternalServerError>(RawContent, _jsonSerializerOptions);
            }

            /// <summary>
            /// Returns if the server returns a 500 response; the data could be null.
            /// </summary>
            /// <param name="result"></param>
            /// <returns></returns>
            public bool TryInternalServerError([NotNullWhen(true)] out Second.Elnevan.Model.InternalServerError result)
            {
                // This keeps the out value null on the exception path.
                result = null;
                try
                {
                    result = InternalServerError();
                }
                catch (Exception e)
                {
                    // Logged under InternalServerError and not rethrown.
                    OnDeserializationErrorDefaultImplementation(e, System.Net.HttpStatusCode.InternalServerError);
                }

                // True only with a non-null InternalServerError.
                return result != null;
            }

            /// <summary>
            /// Used when the response content cannot be deserialized.
            /// Logs the exception.
            /// </summary>
            /// <param name="exception"></param>
            /// <param name="httpStatusCode"></param>
            void OnDeserializationErrorDefaultImplementation(Exception exception, System.Net.HttpStatusCode httpStatusCode)
            {
                // The log entry carries the exception and the status name.
                Logger.LogError(Logging.RestLogEvents.ApiDeserializationFailed, exception, "An error occurred while deserializing the {code} response.", httpStatusCode);
            }
            #endregion
        }
        /// <summary>
        /// The <see cref="MnemonicApiResponse"/>
        /// </summary>
        public partial class MnemonicApiResponse : ApiResponse, IMnemonicApiResponse
        {
            #region Properties
            /// <summary>
            /// The logger
            /// </summary>
            public ILogger<WalletApi> Logger { get; }
            #endregion

            #region Constructors
            /// <summary>
            /// Constructs from RawContent
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="rawContent"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public MnemonicApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, string rawContent, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, rawContent, path, requestedAt, jsonSerializerOptions)
            {
                // The string-body overload. The stream overload below sets Logger the same way.
                Logger = logger;
            }
            /// <summary>
            /// Constructs from a content stream
            /// </summary>
            /// <param name="logger"></param>
            /// <param name="httpRequestMessage"></param>
            /// <param name="httpResponseMessage"></param>
            /// <param name="contentStream"></param>
            /// <param name="path"></param>
            /// <param name="requestedAt"></param>
            /// <param name="jsonSerializerOptions"></param>
            public MnemonicApiResponse(ILogger<WalletApi> logger, HttpRequestMessage httpRequestMessage, HttpResponseMessage httpResponseMessage, System.IO.Stream contentStream, string path, DateTime requestedAt, JsonSerializerOptions jsonSerializerOptions) : base(httpRequestMessage, httpResponseMessage, contentStream, path, requestedAt, jsonSerializerOptions)
            {
                Logger = logger;
            }
            #endregion

            #region Implementation of IApiResponse
            /// <summary>
            /// True if the response returns a 200 response
            /// </summary>
            public bool IsOk => System.Net.HttpStatusCode.OK == this.StatusCode;

            /// <summary>
            /// Returns the data if the server returns a 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            public Second.Elnevan.Model.MnemonicResponse Ok()
            {
                // Ok() has no catch, so a 200 body that cannot be read as MnemonicResponse throws
                // from here to the caller.
                int i = 0;
                Second.Elnevan.Model.MnemonicResponse resultValue = null;

                do
                {
                    switch (i)
                    {
                        case 0:
                            // Each call parses RawContent again, so every call yields a separate
                            // MnemonicResponse instance.
                            resultValue = DefaultOk();
                            i++;
                            continue;
                        default:
                            return resultValue;
                    }
                } while (true);
            }

            /// <summary>
            /// Returns the data if the server returns 200 response; otherwise it returns null.
            /// </summary>
            /// <returns></returns>
            Second.Elnevan.Model.MnemonicResponse? DefaultOk()
            {
                // Under any status other than 200 this returns null without reading the body.
                return !IsOk ? null : JsonSerializer.Deserialize<Second.Elnevan.Model.MnemonicResponse>(RawContent, _jsonSerializerOptions);
            }
            #endregion
        }
    }
}
