using System;
using System.Net.Http;

using Second.Elnevan.Client;

namespace Second.Elnevan.Api
{
    /// <summary>
    /// The class containing the events
    /// </summary>
    public class NwcApiEvents
    {
        /// <summary>
        /// Raised when AddRelay is ok
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnAddRelay;
        /// <summary>
        /// Raised when AddRelay has an error
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorAddRelay;

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="apiResponse"></param>
        internal void ExecuteOnAddRelay(NwcApi.AddRelayApiResponse apiResponse)
        {
            // With no handler attached, the null-conditional call skips the whole invocation, so
            // no event args object is allocated. Handlers run synchronously on the calling thread
            // in subscription order. An exception from one handler stops the remaining handlers
            // and propagates out of this method.
            OnAddRelay?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="exception"></param>
        internal void ExecuteOnErrorAddRelay(Exception exception)
        {
            // Same dispatch rule. The exception is passed to handlers as it is, and the sender is
            // this events object, not the API client.
            OnErrorAddRelay?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when CreateConnection is ok
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnCreateConnection;
        /// <summary>
        /// Raised when CreateConnection has an error
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorCreateConnection;

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="apiResponse"></param>
        internal void ExecuteOnCreateConnection(NwcApi.CreateConnectionApiResponse apiResponse)
        {
            // Each pair below follows the AddRelay pattern: one event carries a response, one
            // carries an exception, and both are skipped when nobody subscribes.
            OnCreateConnection?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="exception"></param>
        internal void ExecuteOnErrorCreateConnection(Exception exception)
        {
            OnErrorCreateConnection?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when ListConnections is ok
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnListConnections;
        /// <summary>
        /// Raised when ListConnections has an error
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorListConnections;

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="apiResponse"></param>
        internal void ExecuteOnListConnections(NwcApi.ListConnectionsApiResponse apiResponse)
        {
            // Handlers see the same sender for every event, so one handler shared across events
            // cannot tell them apart by sender.
            OnListConnections?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="exception"></param>
        internal void ExecuteOnErrorListConnections(Exception exception)
        {
            OnErrorListConnections?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when ListRelays is ok
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnListRelays;
        /// <summary>
        /// Raised when ListRelays has an error
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorListRelays;

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="apiResponse"></param>
        internal void ExecuteOnListRelays(NwcApi.ListRelaysApiResponse apiResponse)
        {
            OnListRelays?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="exception"></param>
        internal void ExecuteOnErrorListRelays(Exception exception)
        {
            OnErrorListRelays?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when RemoveRelay is ok
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnRemoveRelay;
        /// <summary>
        /// Raised when RemoveRelay has an error
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorRemoveRelay;

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="apiResponse"></param>
        internal void ExecuteOnRemoveRelay(NwcApi.RemoveRelayApiResponse apiResponse)
        {
            OnRemoveRelay?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="exception"></param>
        internal void ExecuteOnErrorRemoveRelay(Exception exception)
        {
            OnErrorRemoveRelay?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when RevokeConnection is ok
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnRevokeConnection;
        /// <summary>
        /// Raised when RevokeConnection has an error
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorRevokeConnection;

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="apiResponse"></param>
        internal void ExecuteOnRevokeConnection(NwcApi.RevokeConnectionApiResponse apiResponse)
        {
            OnRevokeConnection?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Used in api only
        /// </summary>
        /// <param name="exception"></param>
        internal void ExecuteOnErrorRevokeConnection(Exception exception)
        {
            // Like every Execute method here, this is internal, so only code in this assembly can
            // raise the event.
            OnErrorRevokeConnection?.Invoke(this, new ExceptionEventArgs(exception));
        }
    }
}
