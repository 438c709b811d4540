using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// Represents the API client events, if any.
    /// </summary>
    public class NotificationsApiEvents
    {
        /// <summary>
        /// Raised when the waitNotification request has been completed.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnWaitNotification;
        /// <summary>
        /// Raised when an error occurs during waitNotification.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorWaitNotification;

        /// <summary>
        /// Internal, so only this assembly raises it. Handlers run synchronously, and without
        /// subscribers nothing happens.
        /// </summary>
        internal void ExecuteOnWaitNotification(NotificationsApi.WaitNotificationApiResponse apiResponse)
        {
            OnWaitNotification?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// An exception thrown by a handler propagates to whoever raised the error.
        /// </summary>
        internal void ExecuteOnErrorWaitNotification(Exception exception)
        {
            OnErrorWaitNotification?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when the websocketTicket request has been completed.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs> OnWebsocketTicket;
        /// <summary>
        /// Raised when an error occurs during websocketTicket.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> OnErrorWebsocketTicket;

        /// <summary>
        /// Raised only from within this assembly. Handlers run synchronously on the calling thread.
        /// </summary>
        internal void ExecuteOnWebsocketTicket(NotificationsApi.WebsocketTicketApiResponse apiResponse)
        {
            OnWebsocketTicket?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// A throwing handler propagates its exception to the code that raised the error event.
        /// </summary>
        internal void ExecuteOnErrorWebsocketTicket(Exception exception)
        {
            OnErrorWebsocketTicket?.Invoke(this, new ExceptionEventArgs(exception));
        }
    }
}
