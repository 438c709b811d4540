/*
 * Exception type for wallet-restore failures that callers can still catch as an
 * InvalidOperationException.
 */
using System;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed class BarkWalletRestoreException : InvalidOperationException
{
    public BarkWalletRestoreException(string message) : base(message)
    {
    }
}
