using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Api;

using Client = Second.Elnevan.Client;

/// <summary>
/// A List&lt;UtxoInfo&gt;
/// </summary>
public interface IOnchainUtxosApiResponse : Client.IApiResponse, Client.IOk<List<Model.UtxoInfo>>
{
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 200.
    /// </summary>
    bool IsOk { get; }
}
