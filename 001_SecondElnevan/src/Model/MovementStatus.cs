using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;

namespace Second.Elnevan.Model;

/// <summary>
/// Defines MovementStatus
/// </summary>
public enum MovementStatus
{


    /// <summary>
    /// Enum Pending for value: pending
    /// </summary>
    Pending = 1,

    /// <summary>
    /// Enum Successful for value: successful
    /// </summary>
    Successful = 2,

    /// <summary>
    /// Enum Failed for value: failed
    /// </summary>
    Failed = 3,

    /// <summary>
    /// Enum Canceled for value: canceled
    /// </summary>
    Canceled = 4,

}
