using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Api;

using Client = Second.Elnevan.Client;

/// <summary>
/// A OnchainBalance
/// </summary>
public interface IOnchainBalanceApiResponse : Client.IApiResponse, Client.IOk<Model.OnchainBalance>
{
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 200.
    /// </summary>
    bool IsOk { get; }
}
