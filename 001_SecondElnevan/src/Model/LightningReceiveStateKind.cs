using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;

namespace Second.Elnevan.Model;

/// <summary>
/// Defines LightningReceiveStateKind
/// </summary>
public enum LightningReceiveStateKind
{


    /// <summary>
    /// Enum AwaitingPayment for value: awaiting-payment
    /// </summary>
    AwaitingPayment = 1,

    /// <summary>
    /// Enum HtlcsReady for value: htlcs-ready
    /// </summary>
    HtlcsReady = 2,

    /// <summary>
    /// Enum PreimageRevealed for value: preimage-revealed
    /// </summary>
    PreimageRevealed = 3,

    /// <summary>
    /// Enum Delivering for value: delivering
    /// </summary>
    Delivering = 4,

    /// <summary>
    /// Enum Settled for value: settled
    /// </summary>
    Settled = 5,

    /// <summary>
    /// Enum Other for value: other
    /// </summary>
    Other = 6,

}
