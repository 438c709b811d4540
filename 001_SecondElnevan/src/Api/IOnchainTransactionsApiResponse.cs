using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Api;

using Client = Second.Elnevan.Client;

/// <summary>
/// A List&lt;WalletTxInfo&gt;
/// </summary>
public interface IOnchainTransactionsApiResponse : Client.IApiResponse, Client.IOk<List<Model.WalletTxInfo>>
{
    /// <summary>
    /// Returns true if <see cref="StatusCode"/> is 200.
    /// </summary>
    bool IsOk { get; }
}
