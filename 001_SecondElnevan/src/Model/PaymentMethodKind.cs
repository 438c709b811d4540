using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;

namespace Second.Elnevan.Model;

/// <summary>
/// Defines PaymentMethodKind
/// </summary>
public enum PaymentMethodKind
{


    /// <summary>
    /// Enum Ark for value: ark
    /// </summary>
    Ark = 1,

    /// <summary>
    /// Enum Lightning for value: lightning
    /// </summary>
    Lightning = 2,

    /// <summary>
    /// Enum Onchain for value: onchain
    /// </summary>
    Onchain = 3,

}
