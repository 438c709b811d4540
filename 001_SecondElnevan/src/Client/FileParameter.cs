using System.IO;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// A request body sent as a raw stream.
    /// </summary>
    public interface FileParameter
    {
        /// <summary>
        /// The content of the file.
        /// </summary>
        Stream Content { get; }
    }
}
