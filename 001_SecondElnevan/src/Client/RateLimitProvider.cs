using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// A rate-limit provider.
    /// </summary>
    /// <typeparam name="TTokenBase"></typeparam>
    [GeneratedCode("Second.Elnevan", "0.9.0.0")]
    public class RateLimitProvider<TTokenBase> :
        TokenProvider<TTokenBase>
        
        where TTokenBase : TokenBase
    {
        /// <summary>
        /// The channels of available tokens, keyed by header.
        /// </summary>
        protected internal Dictionary<string, Channel<TTokenBase>> AvailableTokens { get; } = new Dictionary<string, Channel<TTokenBase>>();

        /// <summary>
        /// Instantiates a new <see cref="RateLimitProvider{TTokenBase}"/>
        /// </summary>
        /// <param name="container"></param>
        public RateLimitProvider(
                TokenContainer<TTokenBase> container
            )
        {
            foreach(TTokenBase bearerToken in container.Tokens)
            {
                bearerToken.StartTimer(bearerToken.Timeout ?? TimeSpan.FromMilliseconds(40));
            }

            var channelOptions = new BoundedChannelOptions(container.Tokens.Count)
                {
                    FullMode = BoundedChannelFullMode.DropWrite,
                };

            AvailableTokens.Add(string.Empty, Channel.CreateBounded<TTokenBase>(channelOptions));

            foreach (var availableToken in AvailableTokens)
            {
                foreach (var bearerToken in container.Tokens)
                {
                    bearerToken.TokenBecameAvailable += (sender) =>
                    {
                        availableToken.Value.Writer.TryWrite((TTokenBase)sender);
                    };
                }
            }
        }

        /// <summary>
        /// Waits for an available token for the given header.
        /// </summary>
        /// <param name="header"></param>
        /// <param name="cancellation"></param>
        /// <returns></returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"></exception>
        protected internal override async ValueTask<TTokenBase> GetAsync(string header = "", CancellationToken cancellation = default)
        {
            if (!AvailableTokens.TryGetValue(header, out Channel<TTokenBase> channel))
            {
                throw new KeyNotFoundException($"Could not locate a token for header '{header}'.");
            }

            return await channel.Reader.ReadAsync(cancellation).ConfigureAwait(false);
        }
    }
}
