/*
 * Supplies System.Text.Json metadata and direct write paths for the player's pattern, port and
 * clip objects as part of DemoSerializerContext. Each Create_ method builds a JsonTypeInfo for one
 * type, unless TryGetTypeInfoForRuntimeCustomConverter already produces one from the options, and
 * stamps this context as its originating resolver either way. The PropInit methods describe each
 * property's getter, setter and nullability, which the serializer uses for reading. The
 * SerializeHandler methods write objects straight to a Utf8JsonWriter, calling into the list
 * handlers and the cached PortKind, NullableDouble and NullableGuid metadata for nested values.
 * Public metadata properties such as PortKind resolve through Options once and cache the result.
 */
#pragma warning disable CS0162, CS0219, CS8601, CS0618, CS8620, CS8721, CA1062, CA1861

namespace Quadavel.Packages.Vibe.Player
{
    internal partial class DemoSerializerContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes a PatternDto as one JSON object in a fixed order: Name, RowCount, RowsPerBeat,
        /// BpmOverride, then Columns. Null reference or nullable members are left out entirely
        /// rather than written as null, while the two int counts are always present. For example, a
        /// pattern with Name and BpmOverride both null and RowCount 64 yields only the RowCount,
        /// RowsPerBeat and Columns entries.
        /// </summary>
        private void PatternDtoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto? value)
        {
            // A null pattern still has to occupy its slot in the enclosing array or property, so
            // the JSON null literal is written instead of an object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // The property is read once into a local so the null test and the write see the same
            // value.
            string? __value_Name = value.Name;
            if (__value_Name != null)
            {
                writer.WriteString(PropName_Name, __value_Name);
            }

            // Written unconditionally, so a count of zero still appears in the output.
            writer.WriteNumber(PropName_RowCount, value.RowCount);

            writer.WriteNumber(PropName_RowsPerBeat, value.RowsPerBeat);

            // Only a value that is present is written; when it is absent the key is left out
            // rather than being written as null.
            global::System.Nullable<double> __value_BpmOverride = value.BpmOverride;
            if (__value_BpmOverride != null)
            {
                writer.WritePropertyName(PropName_BpmOverride);
                // Going through the NullableDouble metadata lets its converter and number settings
                // format the value, rather than writing a raw number here.
                global::System.Text.Json.JsonSerializer.Serialize(writer, __value_BpmOverride, NullableDouble);
            }

            // Only a null list is skipped; an empty list is still handed on and written.
            global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto>? __value_Columns = value.Columns;
            if (__value_Columns != null)
            {
                writer.WritePropertyName(PropName_Columns);
                // The element objects are written by ListPatternColumnDtoSerializeHandler, which
                // continues on the same writer inside this object.
                ListPatternColumnDtoSerializeHandler(writer, __value_Columns);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// On first access this asks Options for the PatternStateDto metadata and stores it in
        /// _PatternStateDto; later reads return the stored instance without another lookup.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto> PatternStateDto
        {
            get => _PatternStateDto ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto>)Options.GetTypeInfo(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto));
        }

        /// <summary>
        /// Builds PatternStateDto metadata around a parameterless constructor and a single Patterns
        /// property. When deserializing, the serializer first creates an empty instance and then
        /// assigns the properties it finds.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto> Create_PatternStateDto(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If this call yields metadata based on a converter taken from the options, that
            // metadata is used as it is, and the object description below is never built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto>
                {
                    // Having an ObjectCreator and no parameterized creator means reading always
                    // starts from new PatternStateDto() and fills in Patterns afterwards.
                    ObjectCreator = () => new global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => PatternStateDtoPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = PatternStateDtoSerializeHandler,
                };

                // Combines the creator, the property initializer and
                // PatternStateDtoSerializeHandler into one object metadata bound to these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto>(options, objectInfo);
                // No per-type number handling is set, so the options' own setting applies to
                // numbers inside this type.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches, so even metadata obtained from a converter records this
            // context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes the one serializable property, Patterns, with a getter and a direct setter, so
        /// index 0 is its only slot.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] PatternStateDtoPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto)obj).Patterns,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto)obj).Patterns = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Patterns",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto).GetProperty("Patterns", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto>), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Turns the description into a live JsonPropertyInfo bound to the same options that
            // the rest of the type uses.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto>>(options, info0);
            // Both flags mark Patterns as non-nullable for writing and reading; the serializer
            // acts on them only when the options respect nullable annotations.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            return properties;
        }

        /// <summary>
        /// Writes a PatternStateDto as an object holding just Patterns, and writes a JSON null for
        /// a null instance.
        /// </summary>
        private void PatternStateDtoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // When Patterns is null the object comes out empty, because the key is skipped rather
            // than written as null.
            global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternDto>? __value_Patterns = value.Patterns;
            if (__value_Patterns != null)
            {
                writer.WritePropertyName(PropName_Patterns);
                // Each pattern in the list is written by ListPatternDtoSerializeHandler, which
                // reaches PatternDtoSerializeHandler for the elements.
                ListPatternDtoSerializeHandler(writer, __value_Patterns);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Builds PortDefinitionDto metadata that reads through a five-argument constructor instead
        /// of a parameterless one. Writing uses PortDefinitionDtoSerializeHandler, and the property
        /// list and constructor parameter list are both given to the serializer.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto> Create_PortDefinitionDto(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto>
                {
                    // With ObjectCreator null, reading always goes through the constructor. args
                    // is indexed by the Position values in PortDefinitionDtoCtorParamInit, so the
                    // casts at 0 through 4 must follow that order: Name, ValueTypeName, Kind,
                    // DisplayOrder, Id.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto((string)args[0], (string)args[1], (global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind)args[2], (int)args[3], (global::System.Nullable<global::System.Guid>)args[4]),
                    PropertyMetadataInitializer = _ => PortDefinitionDtoPropInit(options),
                    ConstructorParameterMetadataInitializer = PortDefinitionDtoCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, new global::System.Type[] { typeof(string), typeof(string), typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind), typeof(int), typeof(global::System.Nullable<global::System.Guid>) }, modifiers: null),
                    SerializeHandler = PortDefinitionDtoSerializeHandler,
                };

                // The constructor parameter metadata is attached here as well, which lets JSON
                // properties be matched to constructor arguments when reading.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Applied whether or not a runtime converter took over, as in the other Create_
            // methods.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists the five PortDefinitionDto properties in the same order as the constructor
        /// parameters, from Name at index 0 to Id at index 4.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] PortDefinitionDtoPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[5];

            // Name is read straight from the property, but assigned only through
            // __set_PortDefinitionDto_Name rather than by a plain assignment.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj).Name,
                Setter = static (obj, value) => __set_PortDefinitionDto_Name((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Name",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto).GetProperty("Name", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // The description becomes a live property bound to the options passed in.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // Name is flagged non-nullable for both directions, which is enforced only when the
            // options respect nullable annotations.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj).ValueTypeName,
                Setter = static (obj, value) => __set_PortDefinitionDto_ValueTypeName((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ValueTypeName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto).GetProperty("ValueTypeName", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // ValueTypeName keeps the default nullability flags, in line with its nullable
            // constructor parameter, so a null value is accepted.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj).Kind,
                Setter = static (obj, value) => __set_PortDefinitionDto_Kind((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Kind",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto).GetProperty("Kind", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Kind carries no converter of its own, so the serializer takes the PortKind converter
            // from the options, which is the string enum converter built in Create_PortKind.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind>(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj).DisplayOrder,
                Setter = static (obj, value) => __set_PortDefinitionDto_DisplayOrder((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DisplayOrder",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto).GetProperty("DisplayOrder", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // DisplayOrder is a plain int, so reading and writing use the options' usual number
            // rules.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info3);

            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::System.Guid>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj).Id,
                Setter = static (obj, value) => __set_PortDefinitionDto_Id((global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto).GetProperty("Id", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, typeof(global::System.Nullable<global::System.Guid>), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Id is a nullable Guid, and its setter takes the value as it is, including null.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<global::System.Guid>>(options, info4);

            return properties;
        }

        /// <summary>
        /// Writes a PortDefinitionDto in property order. The two strings and Id are left out when
        /// null, while Kind and DisplayOrder are always written. For example, a port with
        /// ValueTypeName null, DisplayOrder 2 and no Id gives only the Name, Kind and DisplayOrder
        /// entries.
        /// </summary>
        private void PortDefinitionDtoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.DomainModels.PortDefinitionDto? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            string? __value_Name = value.Name;
            if (__value_Name != null)
            {
                writer.WriteString(PropName_Name, __value_Name);
            }

            string? __value_ValueTypeName = value.ValueTypeName;
            if (__value_ValueTypeName != null)
            {
                writer.WriteString(PropName_ValueTypeName, __value_ValueTypeName);
            }

            // Kind goes through the PortKind metadata, so it is written with the string enum
            // converter from Create_PortKind rather than as a raw integer.
            writer.WritePropertyName(PropName_Kind);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.Kind, PortKind);

            // Written even when it is zero, which matches the constructor default of 0 used when
            // reading.
            writer.WriteNumber(PropName_DisplayOrder, value.DisplayOrder);

            // A missing Id leaves the key out of the output, and on reading an absent key falls
            // back to the constructor's default of null.
            global::System.Nullable<global::System.Guid> __value_Id = value.Id;
            if (__value_Id != null)
            {
                writer.WritePropertyName(PropName_Id);
                // Serializing through NullableGuid hands the formatting of the Guid to that
                // metadata's converter.
                global::System.Text.Json.JsonSerializer.Serialize(writer, __value_Id, NullableGuid);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the constructor's parameters for reading, and their positions must match the
        /// args indices used in Create_PortDefinitionDto. A parameter with HasDefaultValue receives
        /// DefaultValue when its key is absent. For example, JSON holding only Name and
        /// ValueTypeName builds a port with Kind PortKind.Value, DisplayOrder 0 and Id null.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] PortDefinitionDtoCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // Name and ValueTypeName have no default values; only ValueTypeName is marked as
                // accepting null.
                Name = "Name",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = false,
            },
            new()
            {
                Name = "ValueTypeName",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = true,
            },
            new()
            {
                Name = "Kind",
                ParameterType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind),
                Position = 2,
                HasDefaultValue = true,
                DefaultValue = global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind.Value,
                IsNullable = false,
            },
            new()
            {
                Name = "DisplayOrder",
                ParameterType = typeof(int),
                Position = 3,
                HasDefaultValue = true,
                DefaultValue = 0,
                IsNullable = false,
            },
            new()
            {
                Name = "Id",
                ParameterType = typeof(global::System.Nullable<global::System.Guid>),
                Position = 4,
                HasDefaultValue = true,
                DefaultValue = default,
                IsNullable = true,
            },
        };

        /// <summary>
        /// On first access this asks Options for the PortKind metadata and stores it in _PortKind.
        /// PortDefinitionDtoSerializeHandler depends on this property, so Kind is written with
        /// whatever converter that metadata holds.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind> PortKind
        {
            get => _PortKind ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind>)Options.GetTypeInfo(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind));
        }

        /// <summary>
        /// Treats PortKind as a simple value rather than an object, so it has no properties, and
        /// its only behaviour comes from the converter it is given.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind> Create_PortKind(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind> jsonTypeInfo))
            {
                // JsonStringEnumConverter<PortKind> writes and reads the enum by member name.
                // ExpandConverter is passed the type, the converter and the options before the
                // result is used.
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind), new global::System.Text.Json.Serialization.JsonStringEnumConverter<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind>(), options, true);
                // CreateValueInfo wraps that converter as the complete metadata for PortKind, so
                // no property or constructor description is needed.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PortKind>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds SequencerClipDto metadata in the same way as PatternStateDto: a parameterless
        /// constructor, properties from SequencerClipDtoPropInit, and
        /// SequencerClipDtoSerializeHandler for writing.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerClipDto> Create_SequencerClipDto(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerClipDto>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerClipDto> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerClipDto>
                {
                    // Reading creates an empty clip first and then sets each property the JSON
                    // contains, so no constructor arguments need to be matched.
                    ObjectCreator = () => new global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerClipDto(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SequencerClipDtoPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerClipDto).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = SequencerClipDtoSerializeHandler,
                };

                // The serializer receives the creator, the lazy property initializer and the write
                // handler together as one object metadata.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerClipDto>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the source, as the other Create_ methods do, whichever
            // branch produced the metadata.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
