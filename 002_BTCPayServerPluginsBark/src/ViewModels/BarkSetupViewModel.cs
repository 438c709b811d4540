/*
 * Holds the Bark setup form: endpoint addresses, wallet source, default servers, seed words and
 * network, with mainnet and enabled payments as defaults.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public sealed class BarkSetupViewModel : BarkBaseViewModel
{
    public string? BarkServerAddress { get; set; }
    public string? BitcoinNodeAddress { get; set; }
    public BarkWalletSource WalletSource { get; set; }
    public string? DefaultArkServer { get; set; }
    public string? DefaultEsploraServer { get; set; }
    public bool PaymentsEnabled { get; set; } = true;
    /// <summary>
    /// BindNever keeps these permission flags out of form binding, so only server code sets them.
    /// </summary>
    [BindNever]
    public bool CanEditEndpoints { get; set; }
    [BindNever]
    public bool CanCreateWallet { get; set; }
    public List<string> SeedWords { get; set; } = [];
    public string Network { get; set; } = "mainnet";
}
