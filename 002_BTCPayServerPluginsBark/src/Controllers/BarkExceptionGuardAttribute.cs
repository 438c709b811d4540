using System;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace BTCPayServer.Plugins.Bark.Controllers;

/// <summary>
/// Sends a request that reached a stopped wallet to the page that resolves why it stopped:
/// unapproved servers to Servers, a missing or foreign wallet to RestoreWallet. Every other
/// exception is left to the host.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public sealed class BarkExceptionGuardAttribute : ExceptionFilterAttribute
{
    public override void OnException(ExceptionContext context)
    {
        if (context.ExceptionHandled || context.RouteData.Values["storeId"] is not string storeId)
            return;

        string? action = null;
        for (var current = context.Exception; current is not null && action is null; current = current.InnerException)
        {
            action = current switch
            {
                BarkEndpointApprovalRequiredException => nameof(UIBarkController.Servers),
                BarkWalletUnavailableException => nameof(UIBarkController.RestoreWallet),
                _ => null
            };
        }
        if (action is null)
            return;

        context.Result = new RedirectToActionResult(action, "UIBark", new { storeId });
        context.ExceptionHandled = true;
    }
}
