/*
 * Continues DemoSerializerContext with the property tables for PatternColumnDto and PatternDto,
 * the direct write path for PatternColumnDto, and the type-info factory for PatternDto.
 * Create_PatternDto builds PatternDto from its parameterless constructor and fills it through the
 * five-entry table from PatternDtoPropInit. That table's Columns entry leads to PatternColumnDto,
 * whose Cells entry leads in turn to PatternCellDto. String and list members flagged non-nullable
 * are rejected as null only when the options respect nullable annotations, while the write handler
 * simply leaves any null member out.
 */
#nullable enable
#pragma warning disable CS0162 // Unreachable code
#pragma warning disable CS8714 // The type cannot be used as type parameter. Nullability of type argument doesn't match 'notnull' constraint.
#pragma warning disable CS8765 // Nullability of type of parameter doesn't match overridden member.
#pragma warning disable CS8767 // Nullability of reference types in type of parameter doesn't match implicitly implemented member (possibly because of nullability attributes).
#pragma warning disable CS0618 // Type or member is obsolete

namespace Quadavel.Packages.Vibe.Player
{
    using global::Quadavel.Packages.Vibe.Player.Assets;
    using global::Quadavel.Packages.Vibe.Player.Assets.Manifest;
    using global::Quadavel.Packages.Vibe.Player.DomainModels;
    using global::Quadavel.Packages.Vibe.Player.DomainModels.Assets;
    using global::System;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class DemoSerializerContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Eight descriptors for PatternColumnDto, ordered OperatorId, PortName, PortId, Component,
        /// Kind, Muted, Soloed, Cells; PatternColumnDtoSerializeHandler writes them in the same
        /// order.
        /// </summary>
        private static JsonPropertyInfo[] PatternColumnDtoPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[8];

            // OperatorId is a settable string; a read value is assigned straight through the
            // setter, with no check on its content.
            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).OperatorId,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).OperatorId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "OperatorId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetProperty("OperatorId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<Type>(), null),
            };
            // The nullability flags are set only after CreatePropertyInfo returns, because they
            // live on the resulting JsonPropertyInfo rather than on the values object.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // OperatorId, PortName, Kind and Cells are the members flagged non-nullable in both
            // directions, so with RespectNullableAnnotations on, a JSON null for any of them fails
            // the read.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            // PortName pairs with PortId below: a column can carry a port name, a port Guid, both
            // or neither, since nothing in this table marks either as required.
            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).PortName,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).PortName = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PortName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetProperty("PortName", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            // PortId is a nullable Guid and keeps the default nullability, so a JSON null sets it
            // to no value.
            var info2 = new JsonPropertyInfoValues<global::System.Nullable<global::System.Guid>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).PortId,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).PortId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PortId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetProperty("PortId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.Nullable<global::System.Guid>), global::System.Array.Empty<Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<global::System.Guid>>(options, info2);

            // Component is a plain int: a JSON number outside the int range, or one with a
            // fractional part, fails to read, as this property adds no number handling of its own.
            var info3 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Component,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Component = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Component",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetProperty("Component", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<Type>(), null),
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo<int>(options, info3);

            // Kind is stored as a free string; nothing in this table limits which values it may
            // hold.
            var info4 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Kind,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Kind = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Kind",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetProperty("Kind", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<Type>(), null),
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<string>(options, info4);
            properties[4].IsGetNullable = false;
            properties[4].IsSetNullable = false;

            // Muted and Soloed are separate booleans, and nothing in this table stops a column
            // from having both set at once.
            var info5 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Muted,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Muted = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Muted",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetProperty("Muted", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<Type>(), null),
            };
            // With no converter named, the bool handling from the options accepts JSON true and
            // false; a quoted "true" or a number fails the read.
            properties[5] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info5);

            var info6 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Soloed,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Soloed = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Soloed",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetProperty("Soloed", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<Type>(), null),
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info6);

            // Cells is a List<PatternCellDto>, and each element is built by PatternCellDto's
            // three-argument constructor rather than through setters.
            var info7 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Cells,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto)obj).Cells = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Cells",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetProperty("Cells", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto>), global::System.Array.Empty<Type>(), null),
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto>>(options, info7);
            properties[7].IsGetNullable = false;
            properties[7].IsSetNullable = false;

            // The array is handed back through PropertyMetadataInitializer in
            // Create_PatternColumnDto; its slot order fixes the property order on the metadata
            // path.
            return properties;
        }

        /// <summary>
        /// Direct write path for one PatternColumnDto: the strings, PortId and Cells appear only
        /// when non-null, while Component, Muted and Soloed are always written. For example, a
        /// column with OperatorId set, Component 2, and null PortName, PortId, Kind and Cells
        /// yields just OperatorId, Component 2, Muted and Soloed.
        /// </summary>
        private void PatternColumnDtoSerializeHandler(Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto? value)
        {
            // A null column writes a JSON null in place of the object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // Each reference member is read into a local once, so the null test and the written
            // value come from the same getter call.
            var Column_OperatorId = value.OperatorId;
            if (Column_OperatorId is not null)
            {
                writer.WriteString(PropName_OperatorId, Column_OperatorId);
            }

            var Column_PortName = value.PortName;
            if (Column_PortName is not null)
            {
                writer.WriteString(PropName_PortName, Column_PortName);
            }

            // PortId uses HasValue because it is a Nullable<Guid>; a present value is written
            // through JsonSerializer with the NullableGuid type info rather than by a direct write
            // call.
            var Column_PortId = value.PortId;
            if (Column_PortId.HasValue)
            {
                writer.WritePropertyName(PropName_PortId);
                global::System.Text.Json.JsonSerializer.Serialize(writer, Column_PortId, NullableGuid);
            }
            // Component is written unconditionally, so a zero Component still appears as 0 rather
            // than being dropped.
            writer.WriteNumber(PropName_Component, value.Component);
            // Kind is skipped when null just like the other strings, even though its property
            // metadata marks it non-nullable.
            var Column_Kind = value.Kind;
            if (Column_Kind is not null)
            {
                writer.WriteString(PropName_Kind, Column_Kind);
            }

            // Both flags are always written, even when false, so readers always see explicit
            // values.
            writer.WriteBoolean(PropName_Muted, value.Muted);
            writer.WriteBoolean(PropName_Soloed, value.Soloed);
            // Cells goes to ListPatternCellDtoSerializeHandler after its name, so that handler
            // writes only the array value; an empty list is still passed on, since only null is
            // skipped.
            var Column_Cells = value.Cells;
            if (Column_Cells is not null)
            {
                writer.WritePropertyName(PropName_Cells);
                ListPatternCellDtoSerializeHandler(writer, Column_Cells);
            }

            // The object is closed on every non-null path, keeping the writer's nesting balanced
            // for the caller.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Type-info factory for PatternDto: a custom converter in the options wins; otherwise a
        /// parameterless creator, the PatternDtoPropInit table and PatternDtoSerializeHandler are
        /// combined.
        /// </summary>
        private JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto> Create_PatternDto(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto>(options, out JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto>
                {
                    // Reading creates an empty PatternDto first and then sets each property found
                    // in the JSON, so absent members keep the values the constructor gives them.
                    ObjectCreator = static () => new global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => PatternDtoPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, global::System.Array.Empty<Type>(), null),
                    SerializeHandler = PatternDtoSerializeHandler,
                };
                // CreateObjectInfo binds the descriptor to these options; the property table comes
                // from PropertyMetadataInitializer, which passes on the same options it captured.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto>(options, objectInfo);
                // A null NumberHandling defers to the options, so RowCount, RowsPerBeat and
                // BpmOverride read numbers however the options allow.
                jsonTypeInfo.NumberHandling = null;
            }

            // Tagging the type info with this context also covers converter-backed results,
            // because the assignment sits outside the if.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Five descriptors for PatternDto, in the order Name, RowCount, RowsPerBeat, BpmOverride,
        /// Columns.
        /// </summary>
        private static JsonPropertyInfo[] PatternDtoPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[5];

            // Name is the only string here and is flagged non-nullable below, so under
            // RespectNullableAnnotations a pattern with a JSON null Name fails to read.
            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).Name,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).Name = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Name",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto).GetProperty("Name", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<Type>(), null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            // RowCount and RowsPerBeat are plain ints with no range checks in this table, so zero
            // or negative values read without error.
            var info1 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).RowCount,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).RowCount = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "RowCount",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto).GetProperty("RowCount", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<int>(options, info1);

            var info2 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).RowsPerBeat,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).RowsPerBeat = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "RowsPerBeat",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto).GetProperty("RowsPerBeat", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<int>(options, info2);

            // BpmOverride is a nullable double with default nullability: a JSON null sets it to no
            // value, and only a number sets an override.
            var info3 = new JsonPropertyInfoValues<global::System.Nullable<double>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).BpmOverride,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).BpmOverride = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "BpmOverride",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto).GetProperty("BpmOverride", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.Nullable<double>), global::System.Array.Empty<Type>(), null),
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<double>>(options, info3);

            // Columns holds PatternColumnDto entries, each read through the parameterless creator
            // from Create_PatternColumnDto and then filled through its setters.
            var info4 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).Columns,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto)obj).Columns = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Columns",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto).GetProperty("Columns", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto>), global::System.Array.Empty<Type>(), null),
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto>>(options, info4);
            // Columns is flagged non-nullable like Name, so a JSON null for the list is refused
            // when nullable annotations are respected, while a missing Columns property is not
            // affected by these flags.
            properties[4].IsGetNullable = false;
            properties[4].IsSetNullable = false;

            return properties;
        }
    }
}
