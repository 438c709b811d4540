/*
 * Converts JSON for a claimable exit state: reading checks each field by hand, and writing passes
 * straight to the generated converter. Read buffers the value as a document and requires three
 * things: a known type, a claimable_since block reference and an integer tip_height. The
 * last_scanned_block field is optional.
 */
using System;
using System.Text.Json;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

internal sealed class BarkExitClaimableStateJsonConverter : System.Text.Json.Serialization.JsonConverter<ExitStateOneOf3>
{
    /// <summary>
    /// One shared generated instance, used only by Write.
    /// </summary>
    private static readonly ExitStateOneOf3JsonConverter Generated = new();

    public override ExitStateOneOf3 Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var document = JsonDocument.ParseValue(ref reader);
        var root = document.RootElement;
        if (root.ValueKind != JsonValueKind.Object)
            throw new JsonException("Expected an object for the claimable exit state.");

        // A missing or null type, or text the enum lookup maps to null, ends in a JsonException
        // below.
        var type = root.TryGetProperty("type", out var typeElement) && typeElement.GetString() is { } typeText
            ? ExitStateOneOf3.TypeEnumFromStringOrDefault(typeText)
            : null;
        if (type is null)
            throw new JsonException("Not a claimable exit state.");

        if (!root.TryGetProperty("claimable_since", out var claimableSinceElement) ||
            JsonSerializer.Deserialize<BlockRef>(claimableSinceElement.GetRawText(), options) is not { } claimableSince)
        {
            throw new JsonException("claimable_since is required for the claimable exit state.");
        }

        // The value must fit in an Int32, so 12.5 or 3000000000 fails TryGetInt32 and throws.
        if (!root.TryGetProperty("tip_height", out var tipHeightElement) ||
            tipHeightElement.ValueKind != JsonValueKind.Number ||
            !tipHeightElement.TryGetInt32(out var tipHeight))
        {
            throw new JsonException("tip_height is required for the claimable exit state.");
        }

        // Left as default (unset), so an absent field and an explicit JSON null both give an unset
        // option.
        Option<BlockRef?> lastScannedBlock = default;
        if (root.TryGetProperty("last_scanned_block", out var lastScannedBlockElement) &&
            lastScannedBlockElement.ValueKind != JsonValueKind.Null)
        {
            if (lastScannedBlockElement.ValueKind != JsonValueKind.Object)
                throw new JsonException("last_scanned_block must be a block reference or null.");

            lastScannedBlock = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(lastScannedBlockElement.GetRawText(), options));
        }

        return new ExitStateOneOf3(claimableSince, tipHeight, type.Value, lastScannedBlock);
    }

    public override void Write(Utf8JsonWriter writer, ExitStateOneOf3 value, JsonSerializerOptions options)
    {
        Generated.Write(writer, value, options);
    }
}
