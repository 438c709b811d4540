// The compiled views in this folder carry only their own path; ASP.NET finds a compiled view by the
// assembly's RazorCompiledItem attributes, so each one is registered here under that path.
using Microsoft.AspNetCore.Razor.Hosting;

[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_BarkCheckout), "mvc.1.0.view", "/Views/Shared/BarkCheckout.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_Components_BarkBalanceDashboardWidget_Default), "mvc.1.0.view", "/Views/Shared/Components/BarkBalanceDashboardWidget/Default.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_Bark__BarkTransactionsTable), "mvc.1.0.view", "/Views/Shared/Bark/_BarkTransactionsTable.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_Bark__BarkTransactionsTableScript), "mvc.1.0.view", "/Views/Shared/Bark/_BarkTransactionsTableScript.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_Bark__BarkTransactionDetailModal), "mvc.1.0.view", "/Views/Shared/Bark/_BarkTransactionDetailModal.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_Bark__BarkStatusBadge), "mvc.1.0.view", "/Views/Shared/Bark/_BarkStatusBadge.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared_Bark__BarkSourceBadge), "mvc.1.0.view", "/Views/Shared/Bark/_BarkSourceBadge.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_UIBark__AutoSweep), "mvc.1.0.view", "/Views/UIBark/_AutoSweep.cshtml")]
