/*
 * Finds a BarkInvoiceRef for a store from a destination string, with the TransactionSource telling
 * which kind of destination it is.
 */
using System.Threading;
using System.Threading.Tasks;
using BTCPayServer.Plugins.Bark.ViewModels;
using BTCPayServer.Services.Invoices;
using NBitcoin;

namespace BTCPayServer.Plugins.Bark.Services;

public interface IBarkInvoiceLookup
{
    Task<BarkInvoiceRef> FindByDestinationAsync(
        string storeId,
        TransactionSource source,
        string destination,
        CancellationToken cancellationToken = default);
}
