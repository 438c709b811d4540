using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public sealed class BarkRestoreWalletViewModel : BarkBaseViewModel
{
    /// <summary>
    /// Starts empty, so a post with no seed words binds an empty list rather than null.
    /// </summary>
    public List<string> SeedWords { get; set; } = new();

    /// <summary>
    /// StoreName and DataDirectory are never bound from the form. They must be refilled on the
    /// server before the page is re-rendered after a post, or they show as empty.
    /// </summary>
    [BindNever]
    public string StoreName { get; set; } = string.Empty;

    [BindNever]
    public string DataDirectory { get; set; } = string.Empty;

    /// <summary>
    /// Bound from the form, unlike StoreName.
    /// </summary>
    public string? ConfirmStoreName { get; set; }

    /// <summary>
    /// The wallet's current health problem, set when the restore page opened because this store
    /// can't create a wallet (config lost or broken). Drives the "your wallet is missing" card.
    /// Left at its default for the rotate-a-healthy-wallet flow. Never bound from the form.
    /// </summary>
    [BindNever]
    public BarkWalletProblem Problem { get; set; }

    /// <summary>
    /// Whether the store has no existing config at all, so the restore can write a new one
    /// (<c>bark create</c> plus restore). The view enables Restore accordingly.
    /// </summary>
    [BindNever]
    public bool CanRestoreWallet { get; set; }

    /// <summary>
    /// Whether submitting the form can mutate the store by replacing its config
    /// (<c>bark create --force</c> plus restore). False for the new-config path, which never
    /// touches an existing config; true for both the rotate and restore flows.
    /// </summary>
    [BindNever]
    public bool CanReplaceWallet { get; set; }
}
