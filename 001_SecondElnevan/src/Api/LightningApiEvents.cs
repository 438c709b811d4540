/*
 * Declares the event surface for seven Lightning operations: each has a success event carrying the
 * wrapped response and an error event carrying the exception. The internal Execute methods are the
 * only way to raise them, and each success method accepts the matching response type nested in
 * LightningApi.
 */
using Second.Elnevan.Logging;
using Second.Elnevan.Model;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Runtime.CompilerServices;
using System.Web;
using Second.Elnevan.Client;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Without subscribers each Execute call does nothing because of the null-conditional invoke.
    /// With subscribers, handlers run synchronously on the raising thread, in subscription order.
    /// </summary>
    public class LightningApiEvents
    {
        /// <summary>
        /// Success and error events come in pairs per operation, as in HistoryApiEvents, so a
        /// handler that needs both outcomes must subscribe to both.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnCancelReceive;
        internal void ExecuteOnCancelReceive(LightningApi.CancelReceiveApiResponse apiResponse) => OnCancelReceive?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        public event EventHandler<ExceptionEventArgs>? OnErrorCancelReceive;
        internal void ExecuteOnErrorCancelReceive(Exception exception) => OnErrorCancelReceive?.Invoke(this, new ExceptionEventArgs(exception));

        public event EventHandler<ApiResponseEventArgs>? OnGenerateInvoice;
        internal void ExecuteOnGenerateInvoice(LightningApi.GenerateInvoiceApiResponse apiResponse) => OnGenerateInvoice?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        public event EventHandler<ExceptionEventArgs>? OnErrorGenerateInvoice;
        internal void ExecuteOnErrorGenerateInvoice(Exception exception) => OnErrorGenerateInvoice?.Invoke(this, new ExceptionEventArgs(exception));

        public event EventHandler<ApiResponseEventArgs>? OnGenerateInvoiceForAddress;
        internal void ExecuteOnGenerateInvoiceForAddress(LightningApi.GenerateInvoiceForAddressApiResponse apiResponse) => OnGenerateInvoiceForAddress?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        public event EventHandler<ExceptionEventArgs>? OnErrorGenerateInvoiceForAddress;
        internal void ExecuteOnErrorGenerateInvoiceForAddress(Exception exception) => OnErrorGenerateInvoiceForAddress?.Invoke(this, new ExceptionEventArgs(exception));

        public event EventHandler<ApiResponseEventArgs>? OnGetReceiveStatus;
        internal void ExecuteOnGetReceiveStatus(LightningApi.GetReceiveStatusApiResponse apiResponse) => OnGetReceiveStatus?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        public event EventHandler<ExceptionEventArgs>? OnErrorGetReceiveStatus;
        internal void ExecuteOnErrorGetReceiveStatus(Exception exception) => OnErrorGetReceiveStatus?.Invoke(this, new ExceptionEventArgs(exception));

        public event EventHandler<ApiResponseEventArgs>? OnGetSendStatus;
        internal void ExecuteOnGetSendStatus(LightningApi.GetSendStatusApiResponse apiResponse) => OnGetSendStatus?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        public event EventHandler<ExceptionEventArgs>? OnErrorGetSendStatus;
        internal void ExecuteOnErrorGetSendStatus(Exception exception) => OnErrorGetSendStatus?.Invoke(this, new ExceptionEventArgs(exception));

        public event EventHandler<ApiResponseEventArgs>? OnListReceiveStatuses;
        internal void ExecuteOnListReceiveStatuses(LightningApi.ListReceiveStatusesApiResponse apiResponse) => OnListReceiveStatuses?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        public event EventHandler<ExceptionEventArgs>? OnErrorListReceiveStatuses;
        internal void ExecuteOnErrorListReceiveStatuses(Exception exception) => OnErrorListReceiveStatuses?.Invoke(this, new ExceptionEventArgs(exception));

        /// <summary>
        /// The error events receive the exception object itself, wrapped in ExceptionEventArgs.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnPay;
        internal void ExecuteOnPay(LightningApi.PayApiResponse apiResponse) => OnPay?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        public event EventHandler<ExceptionEventArgs>? OnErrorPay;
        internal void ExecuteOnErrorPay(Exception exception) => OnErrorPay?.Invoke(this, new ExceptionEventArgs(exception));
    }
}
