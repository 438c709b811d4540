using System.Collections.Generic;
using System.Linq;

namespace Second.Elnevan.Client
{
    using System.CodeDom.Compiler;

    /// <summary>
    /// A container of tokens.
    /// </summary>
    /// <typeparam name="TTokenBase"></typeparam>
    [GeneratedCode("Second.Elnevan", "0.9.0.0")]
    public sealed class TokenContainer<TTokenBase>
        where TTokenBase : TokenBase
    {
        /// <summary>
        /// Gets the tokens.
        /// </summary>
        public List<TTokenBase> Tokens { get; } = new List<TTokenBase>();

        /// <summary>
        /// Constructs a new TokenContainer{TTokenBase}.
        /// </summary>
        public TokenContainer()
        {
        }

        /// <summary>
        /// Constrct a new TokenContainer{TTokenBase}.
        /// </summary>
        /// <param name="tokens"></param>
        public TokenContainer(IEnumerable<TTokenBase> tokens)
        {
            Tokens = tokens.ToList();
        }
    }
}
