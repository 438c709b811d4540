using System.Collections.Generic;

namespace BTCPayServer.Plugins.Bark.ViewModels;

/// <summary>
/// Labels to store for the receive addresses (bitcoin / Ark / Lightning).
/// </summary>
public sealed class SaveReceiveLabelsRequest
{
    public string ArkAddress { get; set; }
    public string OnchainAddress { get; set; }
    public string Bolt11 { get; set; }
    /// <summary>
    /// Empty by default, so a request that omits labels still binds to a list.
    /// </summary>
    public List<string> Labels { get; set; } = [];
}
