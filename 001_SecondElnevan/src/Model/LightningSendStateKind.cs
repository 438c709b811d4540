using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;

namespace Second.Elnevan.Model;

/// <summary>
/// Defines LightningSendStateKind
/// </summary>
public enum LightningSendStateKind
{


    /// <summary>
    /// Enum Unknown for value: unknown
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Enum Start for value: start
    /// </summary>
    Start = 1,

    /// <summary>
    /// Enum InputsLocked for value: inputs-locked
    /// </summary>
    InputsLocked = 2,

    /// <summary>
    /// Enum HtlcReceived for value: htlc-received
    /// </summary>
    HtlcReceived = 3,

    /// <summary>
    /// Enum PaymentInitiated for value: payment-initiated
    /// </summary>
    PaymentInitiated = 4,

    /// <summary>
    /// Enum RevocableHtlcs for value: revocable-htlcs
    /// </summary>
    RevocableHtlcs = 5,

    /// <summary>
    /// Enum RevocationStuck for value: revocation-stuck
    /// </summary>
    RevocationStuck = 6,

    /// <summary>
    /// Enum Paid for value: paid
    /// </summary>
    Paid = 7,

    /// <summary>
    /// Enum Other for value: other
    /// </summary>
    Other = 8,

    /// <summary>
    /// Enum Failed for value: failed
    /// </summary>
    Failed = 9,

    /// <summary>
    /// Enum Finished for value: finished
    /// </summary>
    Finished = 10,

}
