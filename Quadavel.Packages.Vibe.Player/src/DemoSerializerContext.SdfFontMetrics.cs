/*
 * Supplies System.Text.Json metadata for two asset DTOs as part of the partial
 * DemoSerializerContext. SdfFontMetricsDtoPropInit describes the eight properties of
 * SdfFontMetricsDto, and SdfFontMetricsDtoCtorParamInit describes the matching eight constructor
 * parameters by position. SdfFontMetricsDtoSerializeHandler writes an instance straight to a
 * Utf8JsonWriter in a fixed key order and hands the two arrays to their own array handlers.
 * Create_SdfGlyphEntryDto builds the type info for SdfGlyphEntryDto from the same kinds of pieces,
 * and the result is always tagged with this context as its resolver.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.CodeDom.Compiler;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
namespace Quadavel.Packages.Vibe.Player
{
    internal partial class DemoSerializerContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds one JsonPropertyInfo per member, in the fixed order AtlasWidth, AtlasHeight,
        /// Padding, OnedgeValue, PixelDistScale, ReferenceEmSize, Glyphs, Kerning. Each getter
        /// casts the boxed object and reads the property directly, while each setter goes through
        /// the matching __set_SdfFontMetricsDto_* helper instead of assigning. The
        /// AttributeProviderFactory lambdas do their reflection lookup only when they are invoked,
        /// not while this array is built.
        /// </summary>
        private static JsonPropertyInfo[] SdfFontMetricsDtoPropInit(JsonSerializerOptions options)
        {
            // The array has exactly eight slots, and each slot index equals the Position of the
            // same-named constructor parameter. Adding a member means growing this array, adding a
            // block below and adding a parameter entry.
            var properties = new JsonPropertyInfo[8];
            // Converter is null, so the options' converter for int is used. JsonPropertyName is
            // null, so the JSON name comes from PropertyName together with the options' naming
            // policy.
            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj).AtlasWidth,
                Setter = static (obj, value) => __set_SdfFontMetricsDto_AtlasWidth((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AtlasWidth",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetProperty("AtlasWidth", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds the description to these options, and the finished property lands in slot 0 to
            // match constructor position 0.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);
            var info1 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj).AtlasHeight,
                Setter = static (obj, value) => __set_SdfFontMetricsDto_AtlasHeight((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AtlasHeight",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetProperty("AtlasHeight", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            // AtlasHeight takes slot 1, matching constructor position 1.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<int>(options, info1);
            var info2 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj).Padding,
                Setter = static (obj, value) => __set_SdfFontMetricsDto_Padding((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Padding",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetProperty("Padding", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Padding takes slot 2, matching constructor position 2.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<int>(options, info2);
            // OnedgeValue is a byte, so the standard converter rejects a JSON number outside 0 to
            // 255, for example 300, when reading.
            var info3 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj).OnedgeValue,
                Setter = static (obj, value) => __set_SdfFontMetricsDto_OnedgeValue((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "OnedgeValue",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetProperty("OnedgeValue", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // OnedgeValue takes slot 3, matching constructor position 3.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info3);
            // The two float members use the options' float converter, and NumberHandling is left
            // at default, so quoted numbers are accepted only if the options allow them.
            var info4 = new JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj).PixelDistScale,
                Setter = static (obj, value) => __set_SdfFontMetricsDto_PixelDistScale((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PixelDistScale",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetProperty("PixelDistScale", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // PixelDistScale takes slot 4, matching constructor position 4.
            properties[4] = JsonMetadataServices.CreatePropertyInfo<float>(options, info4);
            var info5 = new JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj).ReferenceEmSize,
                Setter = static (obj, value) => __set_SdfFontMetricsDto_ReferenceEmSize((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ReferenceEmSize",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetProperty("ReferenceEmSize", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // ReferenceEmSize takes slot 5, matching constructor position 5.
            properties[5] = JsonMetadataServices.CreatePropertyInfo<float>(options, info5);
            // Glyphs is an array of SdfGlyphEntryDto. With Converter null, the element type is
            // resolved through the options, which for SdfGlyphEntryDto can be the
            // Create_SdfGlyphEntryDto metadata below.
            var info6 = new JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj).Glyphs,
                Setter = static (obj, value) => __set_SdfFontMetricsDto_Glyphs((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Glyphs",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetProperty("Glyphs", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto[]>(options, info6);
            // Marking Glyphs as non-nullable on both get and set means a null here is rejected
            // when the options enforce nullable annotations. Without that setting, these flags
            // have no effect.
            properties[6].IsGetNullable = false;
            properties[6].IsSetNullable = false;
            // Kerning follows the same pattern as Glyphs, using SdfKerningEntryDto elements.
            var info7 = new JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.SdfKerningEntryDto[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj).Kerning,
                Setter = static (obj, value) => __set_SdfFontMetricsDto_Kerning((global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Kerning",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto).GetProperty("Kerning", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfKerningEntryDto[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfKerningEntryDto[]>(options, info7);
            // Kerning gets the same non-nullable flags as Glyphs, so both arrays behave alike
            // under nullable-annotation checks.
            properties[7].IsGetNullable = false;
            properties[7].IsSetNullable = false;
            // The returned array is only used through the type info's PropertyMetadataInitializer.
            // Its order is the slot order fixed above.
            return properties;
        }

        /// <summary>
        /// Fast-path writer that writes keys in the same order as the property array, using the
        /// PropName_ names rather than looking names up per call.
        /// </summary>
        private void SdfFontMetricsDtoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto? value)
        {
            // A null instance becomes the JSON literal null rather than an empty object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // The six scalar members are always written, even when they are zero.
            writer.WriteStartObject();
            writer.WriteNumber(PropName_AtlasWidth, value.AtlasWidth);
            writer.WriteNumber(PropName_AtlasHeight, value.AtlasHeight);
            writer.WriteNumber(PropName_Padding, value.Padding);
            writer.WriteNumber(PropName_OnedgeValue, value.OnedgeValue);
            // Both float members go through WriteNumber, which throws for NaN or infinity because
            // plain JSON numbers cannot represent them.
            writer.WriteNumber(PropName_PixelDistScale, value.PixelDistScale);
            writer.WriteNumber(PropName_ReferenceEmSize, value.ReferenceEmSize);
            // Reading the property once into a local keeps the null check and the write on the
            // same array reference.
            global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto[] __value_Glyphs = value.Glyphs;
            // A null Glyphs is skipped entirely, so the output has no Glyphs key rather than
            // "Glyphs": null. A reader then sees the key as missing.
            if (__value_Glyphs is not null)
            {
                writer.WritePropertyName(PropName_Glyphs);
                // The array handler writes the brackets and every element. Only the property name
                // is written here.
                SdfGlyphEntryDtoArraySerializeHandler(writer, __value_Glyphs);
            }

            global::Quadavel.Packages.Vibe.Player.Assets.SdfKerningEntryDto[] __value_Kerning = value.Kerning;
            // Kerning gets the same treatment as Glyphs: a null array is left out, and a non-null
            // one is written after Glyphs.
            if (__value_Kerning is not null)
            {
                writer.WritePropertyName(PropName_Kerning);
                SdfKerningEntryDtoArraySerializeHandler(writer, __value_Kerning);
            }

            // Closes the object that was opened before AtlasWidth. The null branch above returns
            // early, so it never reaches this call.
            writer.WriteEndObject();
        }
        /// <summary>
        /// Describes the constructor used to create SdfFontMetricsDto during deserialization. Each
        /// Position indexes the argument array, and each Name matches a property name so JSON keys
        /// can be paired with parameters. None of the eight has a default value, and all are marked
        /// non-nullable, including the two arrays.
        /// </summary>
        private static JsonParameterInfoValues[] SdfFontMetricsDtoCtorParamInit() => new JsonParameterInfoValues[]
        {
            new() { Name = "AtlasWidth", ParameterType = typeof(int), Position = 0, HasDefaultValue = false, DefaultValue = null, IsNullable = false },
            new() { Name = "AtlasHeight", ParameterType = typeof(int), Position = 1, HasDefaultValue = false, DefaultValue = null, IsNullable = false },
            new() { Name = "Padding", ParameterType = typeof(int), Position = 2, HasDefaultValue = false, DefaultValue = null, IsNullable = false },
            new() { Name = "OnedgeValue", ParameterType = typeof(byte), Position = 3, HasDefaultValue = false, DefaultValue = null, IsNullable = false },
            new() { Name = "PixelDistScale", ParameterType = typeof(float), Position = 4, HasDefaultValue = false, DefaultValue = null, IsNullable = false },
            new() { Name = "ReferenceEmSize", ParameterType = typeof(float), Position = 5, HasDefaultValue = false, DefaultValue = null, IsNullable = false },
            new() { Name = "Glyphs", ParameterType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto[]), Position = 6, HasDefaultValue = false, DefaultValue = null, IsNullable = false },
            new() { Name = "Kerning", ParameterType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfKerningEntryDto[]), Position = 7, HasDefaultValue = false, DefaultValue = null, IsNullable = false },
        };

        /// <summary>
        /// Returns type info for SdfGlyphEntryDto. On the normal path, it is built from the
        /// constructor, property and serialize-handler pieces listed in objectInfoValues.
        /// </summary>
        private JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto> Create_SdfGlyphEntryDto(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If this call already yields type info through objectInfo, that info is kept as is
            // and the block below is skipped, so none of the metadata it describes applies.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto>(options, out JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto>? objectInfo))
            {
                var objectInfoValues = new JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto>
                {
                    // ObjectCreator is null, so instances are never made through a parameterless
                    // constructor. Instead they come from the nine-argument constructor, with args
                    // cast by position: seven ints and then two floats. A value at args[7] must
                    // therefore be a boxed float, or the cast throws.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto((int)args[0], (int)args[1], (int)args[2], (int)args[3], (int)args[4], (int)args[5], (int)args[6], (float)args[7], (float)args[8]),
                    PropertyMetadataInitializer = _ => SdfGlyphEntryDtoPropInit(options),
                    ConstructorParameterMetadataInitializer = SdfGlyphEntryDtoCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new global::System.Type[] { typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(float), typeof(float) }, null),
                    SerializeHandler = SdfGlyphEntryDtoSerializeHandler,
                };

                // Turns the values into object type info bound to these options.
                objectInfo = JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.SdfGlyphEntryDto>(options, objectInfoValues);
                // A null NumberHandling leaves number handling for this type to the options
                // instead of setting a type-level override.
                objectInfo.NumberHandling = null;
            }

            // Both the built info and the info from the converter path are stamped with this
            // context as their originating resolver.
            objectInfo.OriginatingResolver = this;
            return objectInfo;
        }
    }
}
