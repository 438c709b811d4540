using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;

namespace Second.Elnevan.Model;

/// <summary>
/// Defines RoundFlowState
/// </summary>
public enum RoundFlowState
{


    /// <summary>
    /// Enum DelegatedPending for value: delegated-pending
    /// </summary>
    DelegatedPending = 1,

    /// <summary>
    /// Enum Pending for value: pending
    /// </summary>
    Pending = 2,

    /// <summary>
    /// Enum Ongoing for value: ongoing
    /// </summary>
    Ongoing = 3,

    /// <summary>
    /// Enum AwaitingConfirmations for value: awaiting-confirmations
    /// </summary>
    AwaitingConfirmations = 4,

    /// <summary>
    /// Enum Failed for value: failed
    /// </summary>
    Failed = 5,

    /// <summary>
    /// Enum Canceled for value: canceled
    /// </summary>
    Canceled = 6,

}
