#pragma warning disable 1591

#nullable enable
using Microsoft.Extensions.Logging;
using Second.Elnevan.Client;
using Second.Elnevan.Logging;
using Second.Elnevan.Model;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using Microsoft.Extensions.Http;
using System.Net.Mime;
using Second.Elnevan;

namespace Second.Elnevan.Api
{
    [GeneratedCode("Second.Elnevan", "0.9.0.0")]
    public class BoardsApiEvents
    {
        /// <summary>
        /// Raised when /api/v1/bitcoin/board/all returns an ApiResponse.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnBoardAll;

        internal void ExecuteOnBoardAll(BoardsApi.BoardAllApiResponse apiResponse)
        {
            OnBoardAll?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Raised when an exception occurs during the execution of /api/v1/bitcoin/board/all.
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorBoardAll;

        internal void ExecuteOnErrorBoardAll(Exception exception)
        {
            OnErrorBoardAll?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when /api/v1/bitcoin/board/amount returns an ApiResponse.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnBoardAmount;

        internal void ExecuteOnBoardAmount(BoardsApi.BoardAmountApiResponse apiResponse)
        {
            OnBoardAmount?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Raised when an exception occurs during the execution of /api/v1/bitcoin/board/amount.
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorBoardAmount;

        internal void ExecuteOnErrorBoardAmount(Exception exception)
        {
            OnErrorBoardAmount?.Invoke(this, new ExceptionEventArgs(exception));
        }

        /// <summary>
        /// Raised when /api/v1/bitcoin/board/pending returns an ApiResponse.
        /// </summary>
        public event EventHandler<ApiResponseEventArgs>? OnGetPendingBoards;

        internal void ExecuteOnGetPendingBoards(BoardsApi.GetPendingBoardsApiResponse apiResponse)
        {
            OnGetPendingBoards?.Invoke(this, new ApiResponseEventArgs(apiResponse));
        }

        /// <summary>
        /// Raised when an exception occurs during the execution of /api/v1/bitcoin/board/pending.
        /// </summary>
        public event EventHandler<ExceptionEventArgs>? OnErrorGetPendingBoards;

        internal void ExecuteOnErrorGetPendingBoards(Exception exception)
        {
            OnErrorGetPendingBoards?.Invoke(this, new ExceptionEventArgs(exception));
        }

    }
}
