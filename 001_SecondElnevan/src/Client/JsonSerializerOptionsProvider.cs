using System.CodeDom.Compiler;
using System.Text.Json;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// Provides the application's default System.Text.Json.JsonSerializerOptions.
    /// </summary>
    [GeneratedCode("Second.Elnevan", "0.9.0.0")]
    public class JsonSerializerOptionsProvider
    {
        /// <summary>
        /// The System.Text.Json.JsonSerializerOptions.
        /// </summary>
        public JsonSerializerOptions Options { get; }

        /// <summary>
        /// Constructs a new JsonSerializerOptionsProvider.
        /// </summary>
        /// <param name="options"></param>
        public JsonSerializerOptionsProvider(JsonSerializerOptions options)
        {
            Options = options;
        }
    }
}
