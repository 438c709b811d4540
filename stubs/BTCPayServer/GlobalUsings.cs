// Stands in for BTCPay Server: usings shared by the stand-in's files.
global using Microsoft.Extensions.DependencyInjection;
global using Microsoft.Extensions.Logging;
