using System;
using System.Threading;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// The base for all tokens.
    /// </summary>
    public abstract class TokenBase
    {
        private DateTime _nextAvailable = DateTime.UtcNow;
        private Timer? _timer;

        private static readonly TimeSpan RateLimitDuration = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The interval at which the token becomes available again.
        /// </summary>
        public TimeSpan? Timeout { get; }

        /// <summary>
        /// Delegate for the TokenBecameAvailable event.
        /// </summary>
        /// <param name="sender"></param>
        public delegate void TokenBecameAvailableEventHandler(object sender);

        /// <summary>
        /// Raised when the token may be used again.
        /// </summary>
        public event TokenBecameAvailableEventHandler? TokenBecameAvailable;

        /// <summary>
        /// Initialize a TokenBase object.
        /// </summary>
        /// <param name="timeout"></param>
        internal TokenBase(TimeSpan? timeout = null)
        {
            Timeout = timeout;
        }

        /// <summary>
        /// Starts raising TokenBecameAvailable every <paramref name="timeout"/>.
        /// </summary>
        /// <param name="timeout"></param>
        internal void StartTimer(TimeSpan timeout)
        {
            _timer = new Timer(_ =>
            {
                if (DateTime.UtcNow >= _nextAvailable)
                    TokenBecameAvailable?.Invoke(this);
            }, null, TimeSpan.Zero, timeout);
        }

        /// <summary>
        /// Holds the token back for a while after a 429.
        /// </summary>
        public void BeginRateLimit()
        {
            _nextAvailable = DateTime.UtcNow + RateLimitDuration;
        }
    }
}
