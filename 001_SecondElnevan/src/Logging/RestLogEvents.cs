using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;

namespace Second.Elnevan.Logging
{
    /// <summary>
    /// Contains all the <see cref="EventId"/> emitted by the Second.Elnevan.
    /// </summary>
    internal static class RestLogEvents
    {

        /// <summary>
        /// Log event for successfully completed request to the API.
        /// </summary>
        internal static readonly EventId ApiRequestCompleted =
            new EventId(3000, nameof(ApiRequestCompleted));

        /// <summary>
        /// Log event for failed requests to the API.
        /// </summary>
        internal static readonly EventId ApiRequestFailed =
            new EventId(3001, nameof(ApiRequestFailed));

        /// <summary>
        /// Log event when deserialization of the API response has failed.
        /// </summary>
        internal static readonly EventId ApiDeserializationFailed =
            new EventId(3002, nameof(ApiDeserializationFailed));

        /// <summary>
        /// Log event for http status code 403 warnings from the API.
        /// </summary>
        internal static readonly EventId ApiForbiddenWarning =
            new EventId(3003, nameof(ApiForbiddenWarning));

    }
}
