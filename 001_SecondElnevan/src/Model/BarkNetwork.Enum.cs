using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;

namespace Second.Elnevan.Model;

/// <summary>
/// Defines BarkNetwork
/// </summary>
public enum BarkNetwork
{


    /// <summary>
    /// Enum Mainnet for value: mainnet
    /// </summary>
    Mainnet = 1,

    /// <summary>
    /// Enum Signet for value: signet
    /// </summary>
    Signet = 2,

    /// <summary>
    /// Enum Mutinynet for value: mutinynet
    /// </summary>
    Mutinynet = 3,

    /// <summary>
    /// Enum Regtest for value: regtest
    /// </summary>
    Regtest = 4,

}
