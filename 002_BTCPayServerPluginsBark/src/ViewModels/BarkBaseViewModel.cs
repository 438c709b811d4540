/*
 * Base for Bark view models, carrying the required store id.
 */
using System.ComponentModel.DataAnnotations;

namespace BTCPayServer.Plugins.Bark.ViewModels;

public abstract class BarkBaseViewModel
{
    public required string StoreId { get; init; }
}
