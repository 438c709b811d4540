/*
 * Parses ark info into a mutable JSON tree, writes defaults for two fields when they are absent or
 * null, then serializes the tree back to bytes and hands it to the generated converter. Writing
 * passes straight through to the generated converter.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Second.Elnevan.Model;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Wraps the generated ArkInfo converter and fills protocol fields added after the
/// pinned elnevan client was generated. Current bark servers can return
/// max_vtxo_amount: null when no maximum is configured.
/// </summary>
internal sealed class BarkArkInfoJsonConverter : JsonConverter<ArkInfo>
{
    private static readonly ArkInfoJsonConverter Generated = new();
    internal const long NoMaxVtxoAmount = long.MaxValue;

    public override ArkInfo? Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        if (JsonNode.Parse(ref reader) is not JsonObject root)
            throw new JsonException("Expected an object for ark info.");

        // The indexer yields null both for a missing key and for a JSON null, so either case gets
        // the default.
        if (root["max_vtxo_amount"] == null)
            root["max_vtxo_amount"] = JsonValue.Create(NoMaxVtxoAmount);
        if (root["max_round_participation_outputs"] == null)
            root["max_round_participation_outputs"] =
                JsonValue.Create(WholeRound(root["nb_round_nonces"]));

        var generatedReader = new Utf8JsonReader(
            System.Text.Encoding.UTF8.GetBytes(root.ToJsonString()));
        // Moves the fresh reader onto the object's start token before handing it to the generated
        // converter.
        generatedReader.Read();
        return Generated.Read(ref generatedReader, typeToConvert, options);
    }

    private static int WholeRound(JsonNode? nbRoundNonces)
    {
        var levels = nbRoundNonces is JsonValue nonces && nonces.TryGetValue<int>(out var value)
            ? Math.Max(value, 0)
            : 0;
        // Gives 4 to the power of levels, e.g. 3 nonces gives 1 << 6 = 64; from 16 on the shift
        // would overflow an int, so it is capped.
        return levels < 16 ? 1 << (2 * levels) : int.MaxValue;
    }

    public override void Write(
        Utf8JsonWriter writer,
        ArkInfo value,
        JsonSerializerOptions options)
        => Generated.Write(writer, value, options);
}
