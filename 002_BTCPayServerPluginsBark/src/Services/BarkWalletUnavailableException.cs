/*
 * Exception that carries a BarkWalletProblem, using the problem's message as its own.
 */
namespace BTCPayServer.Plugins.Bark.Services;

public sealed class BarkWalletUnavailableException(BarkWalletProblem problem) : InvalidOperationException(problem.Message)
{
    public BarkWalletProblem Problem { get; } = problem;
}
