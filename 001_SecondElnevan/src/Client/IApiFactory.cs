using System.Net;
using System.Net.Http.Headers;
using System.Text.Json.Serialization;

using System.Text.Json;
using static System.Net.WebRequestMethods;
using System.Diagnostics.CodeAnalysis;
using Second.Elnevan.Api;

namespace Second.Elnevan.Client;

/// <summary>
/// A factory to create APIs
/// </summary>
public interface IApiFactory
{
    /// <summary>
    /// Creates an API
    /// </summary>
    /// <typeparam name="IResult">the type you would like to create</typeparam>
    /// <returns></returns>
    IResult Create<IResult>() where IResult : IApi;
}
