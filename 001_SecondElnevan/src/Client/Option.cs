#nullable enable
using System.CodeDom.Compiler;
using System.Net.Http.Headers;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// Provides a non-allocating option for single-value, non-collection, query parameters to the API request.
    /// </summary>
    /// <remarks>
    /// If specified, the parameter will be added to the request using its HTTP query string representation.
    /// If unspecified, the associated field will not been included with the request.
    /// </remarks>
    /// <typeparam name="TType"></typeparam>
    [GeneratedCode("Second.Elnevan", "0.9.0.0")]
    public readonly struct Option<TType>
    {
        /// <summary>
        /// The value provided for the option.
        /// </summary>
        public TType Value { get; }

        /// <summary>
        /// Indicates whether the option is set.
        /// </summary>
        internal bool IsSet { get; }

        /// <summary>
        /// Instantiates a new Option{TType}.
        /// </summary>
        /// <param name="value"></param>
        public Option(TType value)
        {
            IsSet = true;
            Value = value;
        }

        /// <summary>
        /// Implicitly casts an Option{TType} instance to type TType instance.
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static implicit operator TType(Option<TType> option)
        {
            return option.Value;
        }

        /// <summary>
        /// Implcitly casts a TType instance to <see cref="Option{TType}"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static implicit operator Option<TType>(TType value)
        {
            return new Option<TType>(value);
        }
    }
}
