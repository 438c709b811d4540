/*
 * Holds one status out of five shapes, ExitTxStatusOneOf through ExitTxStatusOneOf4, each in its
 * own nullable property. ExitTxStatusJsonConverter builds instances through the internal
 * constructors and reads the properties back when writing. Validation yields no results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// Indicates the lifecycle status of an exit transaction.
/// </summary>
public class ExitTxStatus : IValidatableObject
{
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ExitTxStatus {\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// Each internal constructor fills exactly one variant slot and leaves the other four null. The
    /// public setters, however, allow more than one to be set later.
    /// </summary>
    internal ExitTxStatus(ExitTxStatusOneOf exitTxStatusOneOf)
    {
        ExitTxStatusOneOf = exitTxStatusOneOf;
    }

    internal ExitTxStatus(ExitTxStatusOneOf1 exitTxStatusOneOf1)
    {
        ExitTxStatusOneOf1 = exitTxStatusOneOf1;
    }

    internal ExitTxStatus(ExitTxStatusOneOf2 exitTxStatusOneOf2)
    {
        ExitTxStatusOneOf2 = exitTxStatusOneOf2;
    }

    internal ExitTxStatus(ExitTxStatusOneOf3 exitTxStatusOneOf3)
    {
        ExitTxStatusOneOf3 = exitTxStatusOneOf3;
    }

    internal ExitTxStatus(ExitTxStatusOneOf4 exitTxStatusOneOf4)
    {
        ExitTxStatusOneOf4 = exitTxStatusOneOf4;
    }

    /// <summary>
    /// The converter's Write emits the fields of every non-null slot here, checking them in
    /// declaration order.
    /// </summary>
    public ExitTxStatusOneOf? ExitTxStatusOneOf { get; set; }

    public ExitTxStatusOneOf1? ExitTxStatusOneOf1 { get; set; }

    public ExitTxStatusOneOf2? ExitTxStatusOneOf2 { get; set; }

    public ExitTxStatusOneOf3? ExitTxStatusOneOf3 { get; set; }

    public ExitTxStatusOneOf4? ExitTxStatusOneOf4 { get; set; }

    /// <summary>
    /// To validate
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        yield break;
    }
}
