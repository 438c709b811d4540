/*
 * Reads and writes an ExitError, a wrapper that holds one or more of 35 variant types, from
 * ExitErrorOneOf through ExitErrorOneOf34. Read first scans a copy of the reader for the object's
 * direct properties. On each one it retries every candidate deserialization from the object's
 * opening token. It then advances the real reader to the matching closing token and wraps the
 * first candidate, in numeric order, that produced a value. Write emits one flat object, into
 * which each present variant's own converter writes its fields. Those converters must be
 * registered in the serializer options for Write to find them.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitError" />
    /// </summary>
    public class ExitErrorJsonConverter : JsonConverter<ExitError>
    {
        /// <summary>
        /// Returns a ExitError from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override ExitError Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. Both loops compare against it to find the matching
            // closing token and to pick out only this object's own properties. For example, a root
            // object opens at depth 0, its property names sit at depth 1, and its closing brace is
            // back at depth 0.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Only an object or an array can start a value this converter accepts. A string,
            // number or null token here ends reading with a JsonException before the reader has
            // moved.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }

            // Kept so that each loop knows whether to stop on EndObject or on EndArray.
            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Utf8JsonReader is a struct, so this assignment copies the reader's state. The
            // scanning loop below advances only this copy. The original stays on the opening
            // token, both for the candidate attempts, which copy it again, and for the second
            // loop, which must still walk the whole value.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;
            // One slot per candidate variant, 35 in all. Each stays null unless a deserialization
            // attempt below assigns it a value. After scanning, the return chain checks the slots
            // in this same order, so the declaration order doubles as the priority order.
            ExitErrorOneOf? exitErrorOneOf = null;
            ExitErrorOneOf1? exitErrorOneOf1 = null;
            ExitErrorOneOf2? exitErrorOneOf2 = null;
            ExitErrorOneOf3? exitErrorOneOf3 = null;
            ExitErrorOneOf4? exitErrorOneOf4 = null;
            ExitErrorOneOf5? exitErrorOneOf5 = null;
            ExitErrorOneOf6? exitErrorOneOf6 = null;
            ExitErrorOneOf7? exitErrorOneOf7 = null;
            ExitErrorOneOf8? exitErrorOneOf8 = null;
            ExitErrorOneOf9? exitErrorOneOf9 = null;
            ExitErrorOneOf10? exitErrorOneOf10 = null;
            ExitErrorOneOf11? exitErrorOneOf11 = null;
            ExitErrorOneOf12? exitErrorOneOf12 = null;
            ExitErrorOneOf13? exitErrorOneOf13 = null;
            ExitErrorOneOf14? exitErrorOneOf14 = null;
            ExitErrorOneOf15? exitErrorOneOf15 = null;
            ExitErrorOneOf16? exitErrorOneOf16 = null;
            ExitErrorOneOf17? exitErrorOneOf17 = null;
            ExitErrorOneOf18? exitErrorOneOf18 = null;
            ExitErrorOneOf19? exitErrorOneOf19 = null;
            ExitErrorOneOf20? exitErrorOneOf20 = null;
            ExitErrorOneOf21? exitErrorOneOf21 = null;
            ExitErrorOneOf22? exitErrorOneOf22 = null;
            ExitErrorOneOf23? exitErrorOneOf23 = null;
            ExitErrorOneOf24? exitErrorOneOf24 = null;
            ExitErrorOneOf25? exitErrorOneOf25 = null;
            ExitErrorOneOf26? exitErrorOneOf26 = null;
            ExitErrorOneOf27? exitErrorOneOf27 = null;
            ExitErrorOneOf28? exitErrorOneOf28 = null;
            ExitErrorOneOf29? exitErrorOneOf29 = null;
            ExitErrorOneOf30? exitErrorOneOf30 = null;
            ExitErrorOneOf31? exitErrorOneOf31 = null;
            ExitErrorOneOf32? exitErrorOneOf32 = null;
            ExitErrorOneOf33? exitErrorOneOf33 = null;
            ExitErrorOneOf34? exitErrorOneOf34 = null;
            // First pass. It walks tokens on the copy only to notice where the object's direct
            // properties are; it reads no values itself.
            while (utf8JsonReaderOneOf.Read())
            {
                // Stops at the closing brace of the starting object. Closing braces of nested
                // objects sit at greater depth and do not match.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                // Same stop rule when the value started as an array.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                // Holds once per direct property of the starting object. Property names inside an
                // array's elements sit two levels below the array's opening token, so for an array
                // input this test never holds. In that case no attempt runs, every slot stays
                // null, and the method ends in the final throw.
                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    // Each attempt gets its own fresh copy of the untouched reader, still
                    // positioned on the opening token. Every candidate therefore parses the whole
                    // object from its start, and no attempt moves the reader used by the next.
                    // Because this block runs for each direct property, an object with three
                    // properties runs all 35 attempts three times. Each later run reassigns the
                    // same slots from the same starting position.
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf = utf8JsonReader;
                    // Success is judged later only by whether this out value is non-null. Nothing
                    // here inspects a return value, so which candidates match is decided entirely
                    // by what each attempt assigns.
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf, jsonSerializerOptions, out exitErrorOneOf);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf1, jsonSerializerOptions, out exitErrorOneOf1);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf2 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf2, jsonSerializerOptions, out exitErrorOneOf2);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf3 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf3, jsonSerializerOptions, out exitErrorOneOf3);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf4 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf4, jsonSerializerOptions, out exitErrorOneOf4);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf5 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf5, jsonSerializerOptions, out exitErrorOneOf5);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf6 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf6, jsonSerializerOptions, out exitErrorOneOf6);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf7 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf7, jsonSerializerOptions, out exitErrorOneOf7);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf8 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf8, jsonSerializerOptions, out exitErrorOneOf8);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf9 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf9, jsonSerializerOptions, out exitErrorOneOf9);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf10 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf10, jsonSerializerOptions, out exitErrorOneOf10);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf11 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf11, jsonSerializerOptions, out exitErrorOneOf11);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf12 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf12, jsonSerializerOptions, out exitErrorOneOf12);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf13 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf13, jsonSerializerOptions, out exitErrorOneOf13);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf14 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf14, jsonSerializerOptions, out exitErrorOneOf14);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf15 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf15, jsonSerializerOptions, out exitErrorOneOf15);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf16 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf16, jsonSerializerOptions, out exitErrorOneOf16);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf17 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf17, jsonSerializerOptions, out exitErrorOneOf17);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf18 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf18, jsonSerializerOptions, out exitErrorOneOf18);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf19 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf19, jsonSerializerOptions, out exitErrorOneOf19);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf20 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf20, jsonSerializerOptions, out exitErrorOneOf20);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf21 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf21, jsonSerializerOptions, out exitErrorOneOf21);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf22 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf22, jsonSerializerOptions, out exitErrorOneOf22);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf23 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf23, jsonSerializerOptions, out exitErrorOneOf23);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf24 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf24, jsonSerializerOptions, out exitErrorOneOf24);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf25 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf25, jsonSerializerOptions, out exitErrorOneOf25);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf26 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf26, jsonSerializerOptions, out exitErrorOneOf26);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf27 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf27, jsonSerializerOptions, out exitErrorOneOf27);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf28 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf28, jsonSerializerOptions, out exitErrorOneOf28);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf29 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf29, jsonSerializerOptions, out exitErrorOneOf29);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf30 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf30, jsonSerializerOptions, out exitErrorOneOf30);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf31 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf31, jsonSerializerOptions, out exitErrorOneOf31);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf32 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf32, jsonSerializerOptions, out exitErrorOneOf32);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf33 = utf8JsonReader;
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf33, jsonSerializerOptions, out exitErrorOneOf33);
                    Utf8JsonReader utf8JsonReaderExitErrorOneOf34 = utf8JsonReader;
                    // Last of the 35 attempts. Adding a variant needs a slot above, an attempt in
                    // this block, a check in the return chain and a branch in Write. If any of
                    // these is missing, that variant is either never produced by Read or never
                    // written.
                    ClientUtils.TryDeserialize(ref utf8JsonReaderExitErrorOneOf34, jsonSerializerOptions, out exitErrorOneOf34);
                }
            }

            // Second pass, on the real reader. A JsonConverter's Read must leave the reader on the
            // last token of the value it consumed, and the copies used above moved nothing. This
            // loop therefore advances the caller's reader across the whole object before a result
            // is returned.
            while (utf8JsonReader.Read())
            {
                // Breaking here leaves the reader on the object's own closing brace, which is the
                // position the serializer expects after Read returns.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only direct properties are stepped through. Tokens belonging to their values,
                // including nested objects and arrays, fail the depth tests and are simply read
                // past.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? unknownOneOfDiscriminatorPropertyName = utf8JsonReader.GetString();
                    // Moves onto the property's value. If that value is an object or array, the
                    // following iterations walk its inner tokens until the outer closing token is
                    // reached at the starting depth.
                    utf8JsonReader.Read();
                }
            }

            // Results are taken in fixed order, from ExitErrorOneOf up to ExitErrorOneOf34. If one
            // payload produces values for several variants, the lowest-numbered one is wrapped and
            // the rest are discarded. For example, if the attempts for variants 3 and 12 both
            // succeed, the result wraps variant 3.
            if (exitErrorOneOf != null)
                return new ExitError(exitErrorOneOf);

            // Reached only when the ExitErrorOneOf slot stayed null. Each later check likewise
            // runs only when every earlier slot is null.
            if (exitErrorOneOf1 != null)
                return new ExitError(exitErrorOneOf1);

            if (exitErrorOneOf2 != null)
                return new ExitError(exitErrorOneOf2);

            if (exitErrorOneOf3 != null)
                return new ExitError(exitErrorOneOf3);

            if (exitErrorOneOf4 != null)
                return new ExitError(exitErrorOneOf4);

            if (exitErrorOneOf5 != null)
                return new ExitError(exitErrorOneOf5);

            if (exitErrorOneOf6 != null)
                return new ExitError(exitErrorOneOf6);

            if (exitErrorOneOf7 != null)
                return new ExitError(exitErrorOneOf7);

            if (exitErrorOneOf8 != null)
                return new ExitError(exitErrorOneOf8);

            if (exitErrorOneOf9 != null)
                return new ExitError(exitErrorOneOf9);

            if (exitErrorOneOf10 != null)
                return new ExitError(exitErrorOneOf10);

            if (exitErrorOneOf11 != null)
                return new ExitError(exitErrorOneOf11);

            if (exitErrorOneOf12 != null)
                return new ExitError(exitErrorOneOf12);

            if (exitErrorOneOf13 != null)
                return new ExitError(exitErrorOneOf13);

            if (exitErrorOneOf14 != null)
                return new ExitError(exitErrorOneOf14);

            if (exitErrorOneOf15 != null)
                return new ExitError(exitErrorOneOf15);

            if (exitErrorOneOf16 != null)
                return new ExitError(exitErrorOneOf16);

            if (exitErrorOneOf17 != null)
                return new ExitError(exitErrorOneOf17);

            if (exitErrorOneOf18 != null)
                return new ExitError(exitErrorOneOf18);

            if (exitErrorOneOf19 != null)
                return new ExitError(exitErrorOneOf19);

            if (exitErrorOneOf20 != null)
                return new ExitError(exitErrorOneOf20);

            if (exitErrorOneOf21 != null)
                return new ExitError(exitErrorOneOf21);

            if (exitErrorOneOf22 != null)
                return new ExitError(exitErrorOneOf22);

            if (exitErrorOneOf23 != null)
                return new ExitError(exitErrorOneOf23);

            if (exitErrorOneOf24 != null)
                return new ExitError(exitErrorOneOf24);

            if (exitErrorOneOf25 != null)
                return new ExitError(exitErrorOneOf25);

            if (exitErrorOneOf26 != null)
                return new ExitError(exitErrorOneOf26);

            if (exitErrorOneOf27 != null)
                return new ExitError(exitErrorOneOf27);

            if (exitErrorOneOf28 != null)
                return new ExitError(exitErrorOneOf28);

            if (exitErrorOneOf29 != null)
                return new ExitError(exitErrorOneOf29);

            if (exitErrorOneOf30 != null)
                return new ExitError(exitErrorOneOf30);

            if (exitErrorOneOf31 != null)
                return new ExitError(exitErrorOneOf31);

            if (exitErrorOneOf32 != null)
                return new ExitError(exitErrorOneOf32);

            if (exitErrorOneOf33 != null)
                return new ExitError(exitErrorOneOf33);

            // Final candidate; reached only when all 34 earlier slots are null.
            if (exitErrorOneOf34 != null)
                return new ExitError(exitErrorOneOf34);

            // No candidate produced a value. This covers an empty object {}, where the first pass
            // meets the closing brace at once and makes no attempt. It also covers an array input
            // and any object that none of the 35 shapes accepted. Either way, the real reader has
            // already been moved to the closing token.
            throw new JsonException();
        }

        /// <summary>
        /// Serializes a <see cref="ExitError"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitError"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitError exitError, JsonSerializerOptions jsonSerializerOptions)
        {
            // The wrapper is written as a single flat object. Each present variant's fields go
            // straight into it, with no nested key naming the variant.
            writer.WriteStartObject();

            // Every non-null variant is written, not just the first. A wrapper holding two
            // variants therefore yields one object containing both sets of properties, in the
            // order of these branches.
            if (exitError.ExitErrorOneOf != null)
            {
                // Looks up the variant's converter by its runtime type among the registered
                // converters. First throws InvalidOperationException when no registered converter
                // can handle the type. The cast throws InvalidCastException if the first converter
                // that can is of another class. So ExitErrorOneOfJsonConverter must be registered,
                // and ahead of any other converter claiming that type.
                ExitErrorOneOfJsonConverter exitErrorOneOfJsonConverter = (ExitErrorOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf.GetType()));
                // WriteProperties is called instead of Write. This adds the variant's fields to
                // the object already open here, rather than opening a second object inside it.
                exitErrorOneOfJsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf1 != null)
            {
                // Same lookup for ExitErrorOneOf1. Its WriteProperties emits error, height and
                // type into the shared object.
                ExitErrorOneOf1JsonConverter exitErrorOneOf1JsonConverter = (ExitErrorOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf1.GetType()));
                exitErrorOneOf1JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf1, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf2 != null)
            {
                ExitErrorOneOf2JsonConverter exitErrorOneOf2JsonConverter = (ExitErrorOneOf2JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf2.GetType()));
                exitErrorOneOf2JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf2, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf3 != null)
            {
                ExitErrorOneOf3JsonConverter exitErrorOneOf3JsonConverter = (ExitErrorOneOf3JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf3.GetType()));
                exitErrorOneOf3JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf3, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf4 != null)
            {
                ExitErrorOneOf4JsonConverter exitErrorOneOf4JsonConverter = (ExitErrorOneOf4JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf4.GetType()));
                exitErrorOneOf4JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf4, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf5 != null)
            {
                ExitErrorOneOf5JsonConverter exitErrorOneOf5JsonConverter = (ExitErrorOneOf5JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf5.GetType()));
                exitErrorOneOf5JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf5, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf6 != null)
            {
                ExitErrorOneOf6JsonConverter exitErrorOneOf6JsonConverter = (ExitErrorOneOf6JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf6.GetType()));
                exitErrorOneOf6JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf6, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf7 != null)
            {
                ExitErrorOneOf7JsonConverter exitErrorOneOf7JsonConverter = (ExitErrorOneOf7JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf7.GetType()));
                exitErrorOneOf7JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf7, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf8 != null)
            {
                ExitErrorOneOf8JsonConverter exitErrorOneOf8JsonConverter = (ExitErrorOneOf8JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf8.GetType()));
                exitErrorOneOf8JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf8, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf9 != null)
            {
                ExitErrorOneOf9JsonConverter exitErrorOneOf9JsonConverter = (ExitErrorOneOf9JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf9.GetType()));
                exitErrorOneOf9JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf9, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf10 != null)
            {
                ExitErrorOneOf10JsonConverter exitErrorOneOf10JsonConverter = (ExitErrorOneOf10JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf10.GetType()));
                exitErrorOneOf10JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf10, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf11 != null)
            {
                ExitErrorOneOf11JsonConverter exitErrorOneOf11JsonConverter = (ExitErrorOneOf11JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf11.GetType()));
                exitErrorOneOf11JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf11, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf12 != null)
            {
                ExitErrorOneOf12JsonConverter exitErrorOneOf12JsonConverter = (ExitErrorOneOf12JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf12.GetType()));
                exitErrorOneOf12JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf12, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf13 != null)
            {
                ExitErrorOneOf13JsonConverter exitErrorOneOf13JsonConverter = (ExitErrorOneOf13JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf13.GetType()));
                exitErrorOneOf13JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf13, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf14 != null)
            {
                ExitErrorOneOf14JsonConverter exitErrorOneOf14JsonConverter = (ExitErrorOneOf14JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf14.GetType()));
                exitErrorOneOf14JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf14, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf15 != null)
            {
                ExitErrorOneOf15JsonConverter exitErrorOneOf15JsonConverter = (ExitErrorOneOf15JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf15.GetType()));
                exitErrorOneOf15JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf15, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf16 != null)
            {
                ExitErrorOneOf16JsonConverter exitErrorOneOf16JsonConverter = (ExitErrorOneOf16JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf16.GetType()));
                exitErrorOneOf16JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf16, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf17 != null)
            {
                ExitErrorOneOf17JsonConverter exitErrorOneOf17JsonConverter = (ExitErrorOneOf17JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf17.GetType()));
                exitErrorOneOf17JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf17, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf18 != null)
            {
                ExitErrorOneOf18JsonConverter exitErrorOneOf18JsonConverter = (ExitErrorOneOf18JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf18.GetType()));
                exitErrorOneOf18JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf18, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf19 != null)
            {
                ExitErrorOneOf19JsonConverter exitErrorOneOf19JsonConverter = (ExitErrorOneOf19JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf19.GetType()));
                exitErrorOneOf19JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf19, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf20 != null)
            {
                ExitErrorOneOf20JsonConverter exitErrorOneOf20JsonConverter = (ExitErrorOneOf20JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf20.GetType()));
                exitErrorOneOf20JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf20, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf21 != null)
            {
                ExitErrorOneOf21JsonConverter exitErrorOneOf21JsonConverter = (ExitErrorOneOf21JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf21.GetType()));
                exitErrorOneOf21JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf21, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf22 != null)
            {
                ExitErrorOneOf22JsonConverter exitErrorOneOf22JsonConverter = (ExitErrorOneOf22JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf22.GetType()));
                exitErrorOneOf22JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf22, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf23 != null)
            {
                ExitErrorOneOf23JsonConverter exitErrorOneOf23JsonConverter = (ExitErrorOneOf23JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf23.GetType()));
                exitErrorOneOf23JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf23, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf24 != null)
            {
                ExitErrorOneOf24JsonConverter exitErrorOneOf24JsonConverter = (ExitErrorOneOf24JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf24.GetType()));
                exitErrorOneOf24JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf24, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf25 != null)
            {
                ExitErrorOneOf25JsonConverter exitErrorOneOf25JsonConverter = (ExitErrorOneOf25JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf25.GetType()));
                exitErrorOneOf25JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf25, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf26 != null)
            {
                ExitErrorOneOf26JsonConverter exitErrorOneOf26JsonConverter = (ExitErrorOneOf26JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf26.GetType()));
                exitErrorOneOf26JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf26, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf27 != null)
            {
                ExitErrorOneOf27JsonConverter exitErrorOneOf27JsonConverter = (ExitErrorOneOf27JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf27.GetType()));
                exitErrorOneOf27JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf27, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf28 != null)
            {
                ExitErrorOneOf28JsonConverter exitErrorOneOf28JsonConverter = (ExitErrorOneOf28JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf28.GetType()));
                exitErrorOneOf28JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf28, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf29 != null)
            {
                ExitErrorOneOf29JsonConverter exitErrorOneOf29JsonConverter = (ExitErrorOneOf29JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf29.GetType()));
                exitErrorOneOf29JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf29, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf30 != null)
            {
                ExitErrorOneOf30JsonConverter exitErrorOneOf30JsonConverter = (ExitErrorOneOf30JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf30.GetType()));
                exitErrorOneOf30JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf30, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf31 != null)
            {
                ExitErrorOneOf31JsonConverter exitErrorOneOf31JsonConverter = (ExitErrorOneOf31JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf31.GetType()));
                exitErrorOneOf31JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf31, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf32 != null)
            {
                ExitErrorOneOf32JsonConverter exitErrorOneOf32JsonConverter = (ExitErrorOneOf32JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf32.GetType()));
                exitErrorOneOf32JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf32, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf33 != null)
            {
                ExitErrorOneOf33JsonConverter exitErrorOneOf33JsonConverter = (ExitErrorOneOf33JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf33.GetType()));
                exitErrorOneOf33JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf33, jsonSerializerOptions);
            }

            if (exitError.ExitErrorOneOf34 != null)
            {
                // Last variant branch. The order of these branches fixes the order in which
                // properties from several present variants appear in the output.
                ExitErrorOneOf34JsonConverter exitErrorOneOf34JsonConverter = (ExitErrorOneOf34JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(exitError.ExitErrorOneOf34.GetType()));
                exitErrorOneOf34JsonConverter.WriteProperties(writer, exitError.ExitErrorOneOf34, jsonSerializerOptions);
            }

            // The wrapper's own WriteProperties writes nothing, so the object's content comes
            // entirely from the variant branches above. An ExitError with no variant set is
            // written as {}.
            WriteProperties(writer, exitError, jsonSerializerOptions);

            // Closes the object opened at the start. It must come after every property write,
            // including those made by the variant converters.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitError"/>
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitError"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitError exitError, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
