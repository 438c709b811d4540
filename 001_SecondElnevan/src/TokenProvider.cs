using System.Threading;
using System.Threading.Tasks;
using Second.Elnevan.Client;

namespace Second.Elnevan
{
    /// <summary>
    /// Provides tokens.
    /// </summary>
    public abstract class TokenProvider<TTokenBase> where TTokenBase : TokenBase
    {
        /// <summary>
        /// Returns token.
        /// </summary>
        protected internal abstract ValueTask<TTokenBase> GetAsync(string header = "", CancellationToken cancellation = default);
    }
}
