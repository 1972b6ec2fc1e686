/*
 * Describes to System.Text.Json how to read and write ReleaseInfo, and how to build the type info
 * for SdfFontMetricsDto, as part of a partial serializer context. ReleaseInfoPropInit builds
 * per-property metadata whose getters and setters are direct lambdas, so values move without
 * reflecting over members. Reflection is used only when attribute providers are requested.
 * ReleaseInfoSerializeHandler writes a ReleaseInfo straight to a Utf8JsonWriter using
 * property-name fields kept on the context, and hands the nested Build value to
 * BuildInfoSerializeHandler. The SdfFontMetricsDto property caches whatever type info the
 * context's Options resolve, and Create_SdfFontMetricsDto builds that type info from a
 * constructor-based recipe.
 */
#pragma warning disable CA1050

#nullable disable
namespace Quadavel.Packages.Vibe.Player
{
    using global::Quadavel.Packages.Vibe.Player.Assets;
    using global::Quadavel.Packages.Vibe.Player.Assets.Manifest;
    using global::Quadavel.Packages.Vibe.Player.DomainModels;
    using global::Quadavel.Packages.Vibe.Player.DomainModels.Assets;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Diagnostics;
    using global::System.Runtime.CompilerServices;
    using global::System.Text.Encodings.Web;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class DemoSerializerContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Returns one JsonPropertyInfo per mapped ReleaseInfo member, bound to the given options.
        /// Each entry is built the same way: fill a JsonPropertyInfoValues, create the info from
        /// it, then set nullability on the string entries. The array index fixes the order in which
        /// the properties are presented to the type info.
        /// </summary>
        private static JsonPropertyInfo[] ReleaseInfoPropInit(JsonSerializerOptions options)
        {
            // Twelve slots: indices 0 to 10 hold the string members and index 11 holds Build.
            // Adding or removing a member means changing this size and every index below together,
            // or CreatePropertyInfo results land in the wrong slot or the array has null holes.
            var info = new JsonPropertyInfo[12];
            // Getter and setter cast obj straight to ReleaseInfo, so handing them any other object
            // type throws InvalidCastException. Converter is null, so the string converter comes
            // from the options. JsonPropertyName is null, so the member name "Title" is the JSON
            // key, subject to any naming policy on the options. AttributeProviderFactory runs
            // reflection only when attributes are asked for, looking up a public or non-public
            // instance property named Title of type string with no index parameters.
            JsonPropertyInfoValues<string> values0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Title,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Title = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Title",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("Title", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds the description to these specific options; the resulting info belongs to type
            // info created with the same options.
            info[0] = JsonMetadataServices.CreatePropertyInfo(options, values0);
            // Marks the getter and setter as not accepting null. This matters only when the
            // options respect nullable annotations, where a null Title being written or read would
            // then raise an error instead of passing through.
            info[0].IsGetNullable = false;
            info[0].IsSetNullable = false;
            // Byline follows the same pattern as Title; only the member name differs.
            JsonPropertyInfoValues<string> values1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Byline,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Byline = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Byline",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("Byline", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 1 keeps Byline directly after Title in the property order.
            info[1] = JsonMetadataServices.CreatePropertyInfo(options, values1);
            info[1].IsGetNullable = false;
            info[1].IsSetNullable = false;
            // Description is another non-nullable string mapped by its own member name.
            JsonPropertyInfoValues<string> values2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Description,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Description = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Description",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("Description", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[2] = JsonMetadataServices.CreatePropertyInfo(options, values2);
            info[2].IsGetNullable = false;
            info[2].IsSetNullable = false;
            JsonPropertyInfoValues<string> values3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Copyright,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Copyright = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Copyright",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("Copyright", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[3] = JsonMetadataServices.CreatePropertyInfo(options, values3);
            info[3].IsGetNullable = false;
            info[3].IsSetNullable = false;
            // Version is kept as a plain string here; no number handling or custom converter is
            // attached, so a JSON number in its place would not bind to it.
            JsonPropertyInfoValues<string> values4 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Version,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Version = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Version",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("Version", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[4] = JsonMetadataServices.CreatePropertyInfo(options, values4);
            info[4].IsGetNullable = false;
            info[4].IsSetNullable = false;
            // FooterHtml is treated as an ordinary string, so any markup it holds is escaped by
            // the writer's encoder like any other text.
            JsonPropertyInfoValues<string> values5 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).FooterHtml,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).FooterHtml = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FooterHtml",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("FooterHtml", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[5] = JsonMetadataServices.CreatePropertyInfo(options, values5);
            info[5].IsGetNullable = false;
            info[5].IsSetNullable = false;
            // SecretTooltip is mapped the same way as the other strings; nothing here excludes it
            // from output or input.
            JsonPropertyInfoValues<string> values6 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).SecretTooltip,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).SecretTooltip = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SecretTooltip",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("SecretTooltip", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[6] = JsonMetadataServices.CreatePropertyInfo(options, values6);
            info[6].IsGetNullable = false;
            info[6].IsSetNullable = false;
            // Party, Category, DeveloperNote and MadeAt below repeat the same string pattern at
            // indices 7 to 10.
            JsonPropertyInfoValues<string> values7 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Party,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Party = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Party",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("Party", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[7] = JsonMetadataServices.CreatePropertyInfo(options, values7);
            info[7].IsGetNullable = false;
            info[7].IsSetNullable = false;
            JsonPropertyInfoValues<string> values8 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Category,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Category = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Category",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("Category", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[8] = JsonMetadataServices.CreatePropertyInfo(options, values8);
            info[8].IsGetNullable = false;
            info[8].IsSetNullable = false;
            JsonPropertyInfoValues<string> values9 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).DeveloperNote,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).DeveloperNote = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DeveloperNote",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("DeveloperNote", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[9] = JsonMetadataServices.CreatePropertyInfo(options, values9);
            info[9].IsGetNullable = false;
            info[9].IsSetNullable = false;
            // MadeAt is a string, not a date type, so its text is stored and written without date
            // parsing or formatting.
            JsonPropertyInfoValues<string> values10 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).MadeAt,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).MadeAt = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MadeAt",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("MadeAt", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            info[10] = JsonMetadataServices.CreatePropertyInfo(options, values10);
            info[10].IsGetNullable = false;
            info[10].IsSetNullable = false;
            // Build is the only non-string member; its converter is resolved from the options for
            // BuildInfo, so its shape is decided by BuildInfo's own metadata.
            JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo> values11 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Build,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo)obj).Build = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Build",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetProperty("Build", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Unlike the string slots, no nullability flags are set for Build, so it keeps the
            // defaults CreatePropertyInfo assigns.
            info[11] = JsonMetadataServices.CreatePropertyInfo(options, values11);
            // A fresh array is built on every call; nothing here caches it.
            return info;
        }

        /// <summary>
        /// Writes a ReleaseInfo without going through the property metadata above. The members are
        /// written in a fixed order, from Title through MadeAt and ending with Build. A member
        /// whose value is null is left out entirely rather than written as a JSON null. For
        /// example, a ReleaseInfo with only Title set to "A" produces an object holding just the
        /// Title entry with value "A".
        /// </summary>
        private void ReleaseInfoSerializeHandler(Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo value)
        {
            // A null instance becomes a bare JSON null, and neither WriteStartObject nor
            // WriteEndObject runs.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // Every write below sits between this call and WriteEndObject; moving a write outside
            // that pair would leave the writer in an invalid state and it would throw.
            writer.WriteStartObject();
            {
                // Each member gets its own braced block so the local __value can be reused without
                // clashing across blocks.
                var __value = value.Title;
                if (__value != null)
                {
                    // PropName_Title is a pre-encoded name kept on the context, so the key is not
                    // re-escaped on every call; WriteString escapes only the value.
                    writer.WriteString(PropName_Title, __value);
                }
            }

            {
                // Byline is skipped when null, the same as every string member in this method.
                var __value = value.Byline;
                if (__value != null)
                {
                    writer.WriteString(PropName_Byline, __value);
                }
            }

            {
                var __value = value.Description;
                if (__value != null)
                {
                    writer.WriteString(PropName_Description, __value);
                }
            }

            {
                var __value = value.Copyright;
                if (__value != null)
                {
                    writer.WriteString(PropName_Copyright, __value);
                }
            }

            {
                var __value = value.Version;
                if (__value != null)
                {
                    writer.WriteString(PropName_Version, __value);
                }
            }

            {
                // FooterHtml content is escaped here like any other string value.
                var __value = value.FooterHtml;
                if (__value != null)
                {
                    writer.WriteString(PropName_FooterHtml, __value);
                }
            }

            {
                var __value = value.SecretTooltip;
                if (__value != null)
                {
                    writer.WriteString(PropName_SecretTooltip, __value);
                }
            }

            {
                var __value = value.Party;
                if (__value != null)
                {
                    writer.WriteString(PropName_Party, __value);
                }
            }

            {
                var __value = value.Category;
                if (__value != null)
                {
                    writer.WriteString(PropName_Category, __value);
                }
            }

            {
                var __value = value.DeveloperNote;
                if (__value != null)
                {
                    writer.WriteString(PropName_DeveloperNote, __value);
                }
            }

            {
                // MadeAt is written verbatim as text, with no date conversion.
                var __value = value.MadeAt;
                if (__value != null)
                {
                    writer.WriteString(PropName_MadeAt, __value);
                }
            }

            {
                // Build needs a name and a nested object, so it cannot use a single WriteString
                // call.
                var __value = value.Build;
                if (__value != null)
                {
                    // The property name is written first; BuildInfoSerializeHandler must then
                    // write exactly one value, or the object becomes malformed.
                    writer.WritePropertyName(PropName_Build);
                    // The null check above guarantees a non-null BuildInfo reaches this call, so
                    // that handler's own null branch is not reached from here.
                    BuildInfoSerializeHandler(writer, __value);
                }
            }
            // Closes the object opened by WriteStartObject and completes the fast path for a
            // non-null instance.
            writer.WriteEndObject();
        }
        /// <summary>
        /// Resolves the type info through Options on first access and stores it in
        /// _SdfFontMetricsDto for later reads. If two threads read it concurrently before it is
        /// set, both may resolve it, and whichever assignment happens last is the one kept. The
        /// cast throws if the options return type info of a different generic type.
        /// </summary>
        public JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto> SdfFontMetricsDto
        {
            get => _SdfFontMetricsDto ?? (_SdfFontMetricsDto = (JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto>)Options.GetTypeInfo(typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)));
        }

        /// <summary>
        /// Builds the type info for SdfFontMetricsDto against the given options. A converter
        /// registered on the options at runtime takes precedence over the description below.
        /// </summary>
        private JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto> Create_SdfFontMetricsDto(JsonSerializerOptions options)
        {
            // When the options carry a runtime custom converter for SdfFontMetricsDto, that type
            // info is returned, and none of the object metadata below is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto>(options, out JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto> jsonTypeInfo))
            {
                // ObjectCreator is null, so there is no parameterless construction, and instances
                // come only from the eight-argument constructor. The args array is read by
                // position: three ints at 0 to 2, a byte at 3, floats at 4 and 5, then glyph and
                // kerning arrays at 6 and 7. Each element is unboxed with an exact cast, so the
                // constructor-parameter metadata must supply the same types in the same order, or
                // deserialization throws. Property metadata is deferred through a lambda that
                // captures options.
                JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto((int)args[0], (int)args[1], (int)args[2], (byte)args[3], (float)args[4], (float)args[5], (global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto[])args[6], (global::Quadavel.Packages.Vibe.Player.Assets.SdfKerningEntryDto[])args[7]),
                    PropertyMetadataInitializer = _ => SdfFontMetricsDtoPropInit(options),
                    ConstructorParameterMetadataInitializer = SdfFontMetricsDtoCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new System.Type[]{ typeof(int), typeof(int), typeof(int), typeof(byte), typeof(float), typeof(float), typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto[]), typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfKerningEntryDto[]) }, null),
                    SerializeHandler = SdfFontMetricsDtoSerializeHandler,
                };

                // Combines the creator, property and parameter metadata, and the fast-path
                // SdfFontMetricsDtoSerializeHandler, into one type info.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto>(options, objectInfo);
                // Null leaves number handling to the options, so no member-specific rule applies
                // to the numeric fields.
                jsonTypeInfo.NumberHandling = null;
            }
            // Set on both branches, this records this context as the resolver that produced the
            // type info, including when it came from a runtime custom converter.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
