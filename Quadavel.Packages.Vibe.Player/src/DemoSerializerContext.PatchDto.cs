/*
 * Supplies System.Text.Json metadata and direct write paths for the patch and pattern model types
 * as part of DemoSerializerContext. Each Create_ method returns a JsonTypeInfo built from a
 * creator, a PropInit property table and a SerializeHandler, unless the options already carry a
 * custom converter for the type. The PropInit tables drive reading and the general metadata path
 * by giving the serializer getters, setters and nullability per property. The SerializeHandler
 * methods write objects straight to the writer and call one another for nested lists.
 * PatternCellDto is built through its three-argument constructor, while PatternColumnDto is built
 * empty and then filled through setters.
 */
#pragma warning disable CS0219, CS8606, CS9113
#nullable disable

namespace Quadavel.Packages.Vibe.Player
{
    internal partial class DemoSerializerContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the six property descriptors for PatchDto in the order Id, Name, Description,
        /// Operators, Links, Systems, which is also the order PatchDtoSerializeHandler writes them;
        /// the array length must match the number of slots filled below.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] PatchDtoPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[6];

            // Id is a nullable Guid, and the getter and setter cast the boxed object to PatchDto,
            // so this descriptor is only valid for PatchDto instances; with no converter named,
            // the Guid? handling comes from the options.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::System.Guid>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Id,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Id = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(global::System.Nullable<global::System.Guid>), global::System.Array.Empty<global::System.Type>(), null)
            };
            // CreatePropertyInfo binds the values above to these options; Id keeps the default
            // nullability flags, so a null Id is accepted both when reading and when writing.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<global::System.Guid>>(options, info0);

            // Name uses the same descriptor shape as Id, differing only in its string type and
            // accessors.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Name,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Name = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Name",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto).GetProperty("Name", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            // Name is flagged non-nullable for both reading and writing; when the options enable
            // RespectNullableAnnotations, a JSON null for Name on read, or a null getter result on
            // the metadata write path, raises a JsonException, and otherwise these flags change
            // nothing.
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            // Description is the one string here whose flags are not cleared after creation, so
            // null is always allowed for it.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Description,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Description = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Description",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto).GetProperty("Description", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            // Operators is a List<OperatorDto>; how each OperatorDto is read or written is decided
            // by the metadata for that list type, not by this descriptor.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.OperatorDto>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Operators,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Operators = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Operators",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto).GetProperty("Operators", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.OperatorDto>), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.OperatorDto>>(options, info3);
            // Operators, Links and Systems all get the same non-nullable flags as Name, so under
            // RespectNullableAnnotations a JSON null for any of these lists is rejected instead of
            // clearing the list.
            properties[3].IsGetNullable = false;
            properties[3].IsSetNullable = false;

            // Links follows the Operators pattern, with List<LinkDto> as its value type.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.LinkDto>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Links,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Links = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Links",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto).GetProperty("Links", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.LinkDto>), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::Quadavel.Packages.Vibe.Player.DomainModels.LinkDto>>(options, info4);
            properties[4].IsGetNullable = false;
            properties[4].IsSetNullable = false;

            // Systems is a plain list of strings; these flags cover only the list itself, not the
            // strings inside it.
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Systems,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto)obj).Systems = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Systems",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto).GetProperty("Systems", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(global::System.Collections.Generic.List<string>), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<string>>(options, info5);
            properties[5].IsGetNullable = false;
            properties[5].IsSetNullable = false;

            // The array is handed back through PropertyMetadataInitializer; its slot order fixes
            // the property order on the metadata path, so reordering it changes the output order
            // there.
            return properties;
        }

        /// <summary>
        /// Direct write path for PatchDto: emits one JSON object straight to the writer without
        /// consulting the property table, leaving out every member whose value is null instead of
        /// writing a JSON null.
        /// </summary>
        private void PatchDtoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto value)
        {
            // A null PatchDto becomes a bare JSON null rather than an empty object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // Id is copied to a local once, so the HasValue test and the written value come from a
            // single getter call; an Id with no value leaves the property out entirely.
            global::System.Nullable<global::System.Guid> id = value.Id;
            if (id.HasValue)
            {
                writer.WritePropertyName(PropName_Id);
                // The Guid? value is written through JsonSerializer with the NullableGuid type
                // info, right after the property name, at the writer's current position.
                global::System.Text.Json.JsonSerializer.Serialize(writer, id, NullableGuid);
            }

            // Name and Description are written only when non-null, with no check against Name's
            // non-nullable flag; a PatchDto with Name set and a null Description yields Name but
            // no Description entry.
            string name = value.Name;
            if (name != null)
            {
                writer.WriteString(PropName_Name, name);
            }

            string description = value.Description;
            if (description != null)
            {
                writer.WriteString(PropName_Description, description);
            }

            // Each list is handed to its own list handler after its property name is written, so
            // that handler writes only the array value; an empty list is still passed on, since
            // only null skips it.
            var operators = value.Operators;
            if (operators is not null)
            {
                writer.WritePropertyName(PropName_Operators);
                ListOperatorDtoSerializeHandler(writer, operators);
            }

            var links = value.Links;
            if (links is not null)
            {
                writer.WritePropertyName(PropName_Links);
                ListLinkDtoSerializeHandler(writer, links);
            }

            var systems = value.Systems;
            if (systems is not null)
            {
                writer.WritePropertyName(PropName_Systems);
                ListStringSerializeHandler(writer, systems);
            }

            // The closing brace is written on every non-null path, so the writer's nesting depth
            // returns to where it was on entry.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Builds metadata for PatternCellDto, which is created through its constructor taking Row,
        /// Value and Interpolation rather than by setting properties on an empty instance.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto> Create_PatternCellDto(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options already hold a custom converter for PatternCellDto,
            // TryGetTypeInfoForRuntimeCustomConverter returns type info that wraps it, and the
            // descriptor below is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto>(options, out var jsonTypeInfo))
            {
                // ObjectCreator stays null because no parameterless construction is used; the
                // parameterized creator receives the read values in an object array indexed by the
                // Position values from PatternCellDtoCtorParamInit. For JSON with Row 4, Value 0.5
                // and no Interpolation, args holds a boxed 4, 0.5f and null, and the casts unbox
                // them into the three constructor arguments.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto((int)args[0], (float)args[1], (string)args[2]),
                    PropertyMetadataInitializer = _ => PatternCellDtoPropInit(options),
                    ConstructorParameterMetadataInitializer = PatternCellDtoCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, new global::System.Type[] { typeof(int), typeof(float), typeof(string) }, null),
                    SerializeHandler = PatternCellDtoSerializeHandler,
                };

                // CreateObjectInfo combines the creators, property table, constructor parameters
                // and write handler into type info bound to these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto>(options, objectInfo);
                // A null NumberHandling leaves number reading and writing to the options instead
                // of a per-type setting.
                jsonTypeInfo.NumberHandling = null;
            }
            // OriginatingResolver is set outside the if, so converter-backed type info also
            // reports this context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Property table for PatternCellDto; on reads the constructor supplies Row, Value and
        /// Interpolation, while the table supplies the getters used on the metadata write path and
        /// the property names the constructor parameters are matched against.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] PatternCellDtoPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // Row's setter routes through __set_PatternCellDto_Row instead of assigning the
            // property directly, and Value and Interpolation follow the same pattern with their
            // own __set_ helpers.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto)obj).Row,
                Setter = static (obj, value) => __set_PatternCellDto_Row((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Row",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto).GetProperty("Row", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
            };
            // No nullability flags are set anywhere in this table: Row and Value are value types,
            // and Interpolation is left nullable.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // Value is a float, so JSON numbers are narrowed to single precision when read.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto)obj).Value,
                Setter = static (obj, value) => __set_PatternCellDto_Value((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Value",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto).GetProperty("Value", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(float), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float>(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto)obj).Interpolation,
                Setter = static (obj, value) => __set_PatternCellDto_Interpolation((global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto)obj, value),
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Interpolation",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto).GetProperty("Interpolation", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }

        /// <summary>
        /// Direct write path for PatternCellDto: Row and Value are always written and Interpolation
        /// only when non-null, so a cell with Row 4, Value 0.5 and no interpolation becomes an
        /// object holding just Row 4 and Value 0.5.
        /// </summary>
        private void PatternCellDtoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.DomainModels.PatternCellDto value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteNumber(PropName_Row, value.Row);
            // Utf8JsonWriter throws for a NaN or infinite float here, because this path writes the
            // raw number and does not apply any named floating-point handling from the options.
            writer.WriteNumber(PropName_Value, value.Value);
            string interpolation = value.Interpolation;
            if (interpolation != null)
            {
                writer.WriteString(PropName_Interpolation, interpolation);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the three constructor parameters in call order; each Position must equal the
        /// index read in ObjectWithParameterizedConstructorCreator, and each Name is matched to the
        /// property of the same name. None has a default value, and only Interpolation is marked
        /// nullable, since Row and Value are value types.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] PatternCellDtoCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // A JSON object lacking Row still constructs a cell with Row passed as 0, unless
                // the options require constructor parameters to be present.
                Name = "Row",
                ParameterType = typeof(int),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
            new()
            {
                Name = "Value",
                ParameterType = typeof(float),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
            new()
            {
                Name = "Interpolation",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = true
            }
        };

        /// <summary>
        /// PatternColumnDto is built the opposite way to PatternCellDto: an empty instance from the
        /// parameterless constructor, after which each property found in the JSON is set through
        /// the table from PatternColumnDtoPropInit.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto> Create_PatternColumnDto(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto>(options, out var jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto>
                {
                    // The static creator runs once per JSON object read; properties absent from
                    // the JSON keep whatever the constructor left in them.
                    ObjectCreator = static () => new global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => PatternColumnDtoPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, null),
                    SerializeHandler = PatternColumnDtoSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.DomainModels.PatternColumnDto>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
