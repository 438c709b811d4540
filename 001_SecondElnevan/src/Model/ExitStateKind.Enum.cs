using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;

namespace Second.Elnevan.Model;

/// <summary>
/// Defines ExitStateKind
/// </summary>
public enum ExitStateKind
{


    /// <summary>
    /// Enum Start for value: start
    /// </summary>
    Start = 1,

    /// <summary>
    /// Enum Processing for value: processing
    /// </summary>
    Processing = 2,

    /// <summary>
    /// Enum AwaitingDelta for value: awaiting-delta
    /// </summary>
    AwaitingDelta = 3,

    /// <summary>
    /// Enum Claimable for value: claimable
    /// </summary>
    Claimable = 4,

    /// <summary>
    /// Enum ClaimInProgress for value: claim-in-progress
    /// </summary>
    ClaimInProgress = 5,

    /// <summary>
    /// Enum Claimed for value: claimed
    /// </summary>
    Claimed = 6,

    /// <summary>
    /// Enum VtxoAlreadySpent for value: vtxo-already-spent
    /// </summary>
    VtxoAlreadySpent = 7,

    /// <summary>
    /// Enum VtxoSwept for value: vtxo-swept
    /// </summary>
    VtxoSwept = 8,

    /// <summary>
    /// Enum Canceled for value: canceled
    /// </summary>
    Canceled = 9,

}
