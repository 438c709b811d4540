/*
 * Tests check that the serializer options HostConfiguration registers read and write the oneOf
 * wrappers, and that they reject missing or null required properties. They also check that
 * ClientUtils.ParameterToString formats query values in JSON form. All tests share one static
 * options instance.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Tests;

/// <summary>The JSON rules the responses rest on, through the converters HostConfiguration registers.</summary>
public class JsonRulesTests
{
    internal static readonly JsonSerializerOptions Options = CreateOptions();

    private static JsonSerializerOptions CreateOptions()
    {
        var services = new ServiceCollection();
        // Constructing HostConfiguration on a fresh collection registers the options provider that
        // is resolved next.
        new HostConfiguration(services);
        return services.BuildServiceProvider().GetRequiredService<JsonSerializerOptionsProvider>().Options;
    }

    [Theory]
    [InlineData(typeof(ExitState), """{"block":{"hash":"00ff","height":880},"tip_height":900,"txid":"ab","type":"claimed"}""", nameof(ExitState.ExitStateOneOf5))]
    [InlineData(typeof(ExitError), """{"type":"block-retrieval-failure","error":"gone","height":12}""", nameof(ExitError.ExitErrorOneOf1))]
    [InlineData(typeof(RoundStatus), """{"status":"unconfirmed","funding_txid":"ab"}""", nameof(RoundStatus.RoundStatusOneOf2))]
    public void OneOf_reads_the_variant_named_by_its_type_and_writes_it_back(Type wrapper, string json, string variant)
    {
        var value = JsonSerializer.Deserialize(json, wrapper, Options)!;

        // Names the wrapper properties left non-null after reading. Exactly one, the expected
        // variant, must be set; for example, type "claimed" fills only ExitStateOneOf5.
        var set = wrapper.GetProperties().Where(p => p.GetValue(value) != null).Select(p => p.Name);
        Assert.Equal([variant], set);
        // Comparing parsed trees instead of strings makes property order and whitespace
        // irrelevant.
        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(json), JsonNode.Parse(JsonSerializer.Serialize(value, wrapper, Options))));
    }

    [Fact]
    public void OneOf_rejects_an_unknown_variant()
    {
        // No variant has the type "teleported", so reading must throw.
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<ExitState>("""{"type":"teleported","tip_height":900}""", Options));
    }

    [Theory]
    [InlineData("""{"tx":"00"}""", "Property is required for class TransactionInfo: txid.")]
    [InlineData("""{"tx":"00","txid":null}""", "Property is not nullable for class TransactionInfo: txid.")]
    public void Missing_or_null_required_properties_are_rejected(string json, string message)
    {
        // A missing key and an explicit null produce different messages.
        var e = Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<TransactionInfo>(json, Options));
        Assert.Equal(message, e.Message);
    }

    [Fact]
    public void ParameterToString_writes_query_values_in_their_json_form()
    {
        Assert.Equal("true", ClientUtils.ParameterToString(true));
        Assert.Equal("1.5", ClientUtils.ParameterToString(1.5));
        // A UTC DateTime is written with seven fractional digits and a trailing Z.
        Assert.Equal("2024-05-01T12:30:00.0000000Z", ClientUtils.ParameterToString(new DateTime(2024, 5, 1, 12, 30, 0, DateTimeKind.Utc)));
        Assert.Equal("claimed", ClientUtils.ParameterToString(ExitStateOneOf5.TypeEnum.Claimed));
        Assert.Equal("inputs-locked", ClientUtils.ParameterToString(LightningSendStateKind.InputsLocked));
        // List items are joined by commas.
        Assert.Equal("a,b", ClientUtils.ParameterToString(new List<string> { "a", "b" }));
    }
}
