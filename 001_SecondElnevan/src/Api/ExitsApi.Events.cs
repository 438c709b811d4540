#pragma warning disable CS0618 // Type or member is obsolete
using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Provides hooks into the <see cref="ExitsApi"/> events.
    /// </summary>
    public class ExitsApiEvents
    {
        /// <summary>
        /// Raises the event synchronously on the calling thread. The ?. reads the delegate once, so
        /// with no subscribers nothing happens, and a handler removed at the same moment causes no
        /// null reference. If one handler throws, the later handlers do not run and the exception
        /// propagates into the calling API method.
        /// </summary>
        internal void ExecuteOnEmergencyExitFee(ExitsApi.EmergencyExitFeeApiResponse apiResponse)
        {
            // A new args object is built on every call. Every response event uses
            // ApiResponseEventArgs, so the args type alone does not tell handlers which operation
            // raised it.
            OnEmergencyExitFee?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.EmergencyExitFee" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnEmergencyExitFee;

        /// <summary>
        /// Error hooks receive only the exception. No request, path or partial response reaches the
        /// subscriber.
        /// </summary>
        internal void ExecuteOnErrorEmergencyExitFee(Exception exception)
        {
            OnErrorEmergencyExitFee?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.EmergencyExitFee" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorEmergencyExitFee;

        /// <summary>
        /// Internal, so only code in this assembly can raise the event. Outside subscribers can
        /// only add and remove handlers.
        /// </summary>
        internal void ExecuteOnExitCancel(ExitsApi.ExitCancelApiResponse apiResponse)
        {
            OnExitCancel?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.ExitCancel" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnExitCancel;

        /// <summary>
        /// Error events are separate from response events. A subscriber that wants both outcomes of
        /// ExitCancel must attach to both.
        /// </summary>
        internal void ExecuteOnErrorExitCancel(Exception exception)
        {
            OnErrorExitCancel?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.ExitCancel" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorExitCancel;

        /// <summary>
        /// Handlers run in subscription order, and a slow handler delays the return of the API call
        /// that raised it.
        /// </summary>
        internal void ExecuteOnExitClaimAll(ExitsApi.ExitClaimAllApiResponse apiResponse)
        {
            OnExitClaimAll?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.ExitClaimAll" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnExitClaimAll;

        internal void ExecuteOnErrorExitClaimAll(Exception exception)
        {
            OnErrorExitClaimAll?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.ExitClaimAll" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorExitClaimAll;

        /// <summary>
        /// Each operation has its own event pair, so attaching to ExitClaimAll does not report
        /// ExitClaimVtxos calls.
        /// </summary>
        internal void ExecuteOnExitClaimVtxos(ExitsApi.ExitClaimVtxosApiResponse apiResponse)
        {
            OnExitClaimVtxos?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.ExitClaimVtxos" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnExitClaimVtxos;

        internal void ExecuteOnErrorExitClaimVtxos(Exception exception)
        {
            OnErrorExitClaimVtxos?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.ExitClaimVtxos" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorExitClaimVtxos;

        internal void ExecuteOnExitPresign(ExitsApi.ExitPresignApiResponse apiResponse)
        {
            OnExitPresign?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.ExitPresign" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnExitPresign;

        internal void ExecuteOnErrorExitPresign(Exception exception)
        {
            OnErrorExitPresign?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.ExitPresign" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorExitPresign;

        /// <summary>
        /// The sender passed to handlers is this events object, not the API instance that made the
        /// call.
        /// </summary>
        internal void ExecuteOnExitProgress(ExitsApi.ExitProgressApiResponse apiResponse)
        {
            OnExitProgress?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.ExitProgress" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnExitProgress;

        internal void ExecuteOnErrorExitProgress(Exception exception)
        {
            OnErrorExitProgress?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.ExitProgress" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorExitProgress;

        internal void ExecuteOnExitStartAll(ExitsApi.ExitStartAllApiResponse apiResponse)
        {
            OnExitStartAll?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.ExitStartAll" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnExitStartAll;

        internal void ExecuteOnErrorExitStartAll(Exception exception)
        {
            OnErrorExitStartAll?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.ExitStartAll" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorExitStartAll;

        internal void ExecuteOnExitStartVtxos(ExitsApi.ExitStartVtxosApiResponse apiResponse)
        {
            OnExitStartVtxos?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.ExitStartVtxos" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnExitStartVtxos;

        internal void ExecuteOnErrorExitStartVtxos(Exception exception)
        {
            OnErrorExitStartVtxos?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.ExitStartVtxos" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorExitStartVtxos;

        internal void ExecuteOnGetAllExitStatus(ExitsApi.GetAllExitStatusApiResponse apiResponse)
        {
            OnGetAllExitStatus?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.GetAllExitStatus" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnGetAllExitStatus;

        internal void ExecuteOnErrorGetAllExitStatus(Exception exception)
        {
            OnErrorGetAllExitStatus?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.GetAllExitStatus" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorGetAllExitStatus;

        /// <summary>
        /// The deprecated variant has its own events. Subscribing to GetAllExitStatus alone does
        /// not observe calls made through GetAllExitStatusDeprecated.
        /// </summary>
        internal void ExecuteOnGetAllExitStatusDeprecated(ExitsApi.GetAllExitStatusDeprecatedApiResponse apiResponse)
        {
            OnGetAllExitStatusDeprecated?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.GetAllExitStatusDeprecated" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnGetAllExitStatusDeprecated;

        internal void ExecuteOnErrorGetAllExitStatusDeprecated(Exception exception)
        {
            OnErrorGetAllExitStatusDeprecated?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.GetAllExitStatusDeprecated" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorGetAllExitStatusDeprecated;

        internal void ExecuteOnGetExitStatusByVtxoId(ExitsApi.GetExitStatusByVtxoIdApiResponse apiResponse)
        {
            OnGetExitStatusByVtxoId?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.GetExitStatusByVtxoId" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnGetExitStatusByVtxoId;

        internal void ExecuteOnErrorGetExitStatusByVtxoId(Exception exception)
        {
            OnErrorGetExitStatusByVtxoId?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.GetExitStatusByVtxoId" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorGetExitStatusByVtxoId;

        /// <summary>
        /// This event is also separate from GetExitStatusByVtxoId, so handlers must be attached to
        /// both to see both endpoints.
        /// </summary>
        internal void ExecuteOnGetExitStatusByVtxoIdDeprecated(ExitsApi.GetExitStatusByVtxoIdDeprecatedApiResponse apiResponse)
        {
            OnGetExitStatusByVtxoIdDeprecated?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.GetExitStatusByVtxoIdDeprecated" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnGetExitStatusByVtxoIdDeprecated;

        internal void ExecuteOnErrorGetExitStatusByVtxoIdDeprecated(Exception exception)
        {
            OnErrorGetExitStatusByVtxoIdDeprecated?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.GetExitStatusByVtxoIdDeprecated" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorGetExitStatusByVtxoIdDeprecated;

        internal void ExecuteOnGetFinishedExits(ExitsApi.GetFinishedExitsApiResponse apiResponse)
        {
            OnGetFinishedExits?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.GetFinishedExits" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnGetFinishedExits;

        internal void ExecuteOnErrorGetFinishedExits(Exception exception)
        {
            OnErrorGetFinishedExits?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.GetFinishedExits" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorGetFinishedExits;

        internal void ExecuteOnGetLiveExitStatus(ExitsApi.GetLiveExitStatusApiResponse apiResponse)
        {
            OnGetLiveExitStatus?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.GetLiveExitStatus" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnGetLiveExitStatus;

        internal void ExecuteOnErrorGetLiveExitStatus(Exception exception)
        {
            OnErrorGetLiveExitStatus?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.GetLiveExitStatus" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorGetLiveExitStatus;

        /// <summary>
        /// Adding and removing handlers is thread-safe through the field-like event accessors. A
        /// handler added while an event is being raised only sees later raises.
        /// </summary>
        internal void ExecuteOnRemainingExitTransactions(ExitsApi.RemainingExitTransactionsApiResponse apiResponse)
        {
            OnRemainingExitTransactions?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }
        /// <summary>
        /// Raised when the "ExitsApi.RemainingExitTransactions" api response is received.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnRemainingExitTransactions;

        internal void ExecuteOnErrorRemainingExitTransactions(Exception exception)
        {
            OnErrorRemainingExitTransactions?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when an error occurs while calling the "ExitsApi.RemainingExitTransactions" api.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorRemainingExitTransactions;
    }
}
#pragma warning restore CS0618 // Type or member is obsolete
