/*
 * Supplies System.Text.Json type metadata to DemoSerializerContext for bool, byte, double and
 * float, for their nullable forms, and for AssetArtifact, AssetArtifact arrays and BuildInfo. Each
 * Create_ method first asks TryGetTypeInfoForRuntimeCustomConverter whether the options carry a
 * converter for the type. Only when none is found does it build default metadata through
 * JsonMetadataServices, and on both paths it stamps this context as OriginatingResolver. The
 * Nullable* properties fetch metadata once from Options.GetTypeInfo and cache it. AssetArtifact is
 * read through a five-argument constructor and written by a direct handler that the array handler
 * reuses for each element.
 */
namespace Quadavel.Packages.Vibe.Player
{
    partial class DemoSerializerContext
    {
        /// <summary>
        /// Returns bool metadata: a converter found for bool in the options takes priority,
        /// otherwise the built-in BooleanConverter is wrapped as a plain value type with no
        /// properties.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Create_Boolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this returns true the out value is used as is and the default branch is
            // skipped, so a converter registered in the options overrides the built-in one for
            // this type.
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<bool>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.BooleanConverter);
            }
            // Set on both branches, so even metadata that came from a custom converter reports
            // this context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?> NullableBoolean
        {
            // The first read calls Options.GetTypeInfo and stores the cast result in
            // _NullableBoolean, and later reads return the stored value. The cast throws
            // InvalidCastException if the options hand back metadata of another type.
            get => _NullableBoolean ?? (_NullableBoolean = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?>)Options.GetTypeInfo(typeof(bool?)));
        }

        /// <summary>
        /// Builds bool? metadata the same way as Create_Boolean, except that the fallback converter
        /// is a nullable wrapper rather than a fixed built-in instance.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?> Create_NullableBoolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool?>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool?> jsonTypeInfo))
            {
                // The nullable wrapper reads a JSON null token as null and hands every other token
                // to the bool converter obtained from the same options. A custom bool converter in
                // the options therefore also applies inside bool?.
                global::System.Text.Json.Serialization.JsonConverter<bool?> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<bool>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<bool?>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Same pattern as Create_Boolean, with ByteConverter as the fallback when the options hold
        /// no converter for byte.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Create_Byte(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<byte>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.ByteConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Same pattern as Create_Boolean, with DoubleConverter as the fallback when the options
        /// hold no converter for double.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> Create_Double(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<double>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<double>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DoubleConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double?> NullableDouble
        {
            // Cached in _NullableDouble on first read, in the same way as NullableBoolean.
            get => _NullableDouble ?? (_NullableDouble = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double?>)Options.GetTypeInfo(typeof(double?)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double?> Create_NullableDouble(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<double?>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double?> jsonTypeInfo))
            {
                // The wrapper uses the double converter from these options for non-null values and
                // maps JSON null to null.
                global::System.Text.Json.Serialization.JsonConverter<double?> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<double>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<double?>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Same pattern as Create_Boolean, with SingleConverter as the fallback when the options
        /// hold no converter for float.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Create_Single(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<float>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<float>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.SingleConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> NullableSingle
        {
            // Cached in _NullableSingle on first read, in the same way as NullableBoolean.
            get => _NullableSingle ?? (_NullableSingle = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?>)Options.GetTypeInfo(typeof(float?)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> Create_NullableSingle(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<float?>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float?> jsonTypeInfo))
            {
                // The wrapper uses the float converter from these options for non-null values and
                // maps JSON null to null.
                global::System.Text.Json.Serialization.JsonConverter<float?> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<float>(options);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<float?>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds object metadata for AssetArtifact, which is created only through its
        /// five-parameter constructor. Properties and constructor parameters are described by
        /// AssetArtifactPropInit and AssetArtifactCtorParamInit, and writing uses
        /// AssetArtifactSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact> Create_AssetArtifact(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact> jsonTypeInfo))
            {
                // The property initializer captures options, so the property list is built for the
                // same options that this metadata belongs to.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact>
                {
                    // With no parameterless creator, reading collects values into an object[]
                    // indexed by constructor position, then calls this lambda. The casts rely on
                    // slots 0 to 3 holding strings or null and slot 4 holding a long? or null, in
                    // the order given by AssetArtifactCtorParamInit. For example, JSON carrying
                    // only Role and Path leaves slots 2 to 4 at their declared defaults of null.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static (object[] args) => new global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact((string)args[0], (string)args[1], (string)args[2], (string)args[3], (long?)args[4]),
                    PropertyMetadataInitializer = _ => AssetArtifactPropInit(options),
                    ConstructorParameterMetadataInitializer = AssetArtifactCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, new global::System.Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(long?) }, null),
                    SerializeHandler = AssetArtifactSerializeHandler,
                };

                // NumberHandling is left at its default, so no per-type number handling is set on
                // this metadata.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns five property descriptions in the order Role, Path, ContentType, TargetPlatform,
        /// Size. The array length and the index of each entry must stay in step with this list.
        /// Each setter goes through a __set_AssetArtifact_ helper instead of a direct assignment.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AssetArtifactPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[5];

            // Converter is null, so the string converter is taken from the options.
            // JsonPropertyName is null, so the JSON name comes from PropertyName "Role" and
            // whatever naming policy the options set.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact),
                Converter = null,
                Getter = static (object obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj).Role,
                Setter = static (object obj, string value) => __set_AssetArtifact_Role((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Role",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact).GetProperty("Role", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // CreatePropertyInfo binds the description to these options. The two flags below mark
            // Role as non-nullable for both reading and writing.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            // Same shape as the Role entry, reading and writing Path.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact),
                Converter = null,
                Getter = static (object obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj).Path,
                Setter = static (object obj, string value) => __set_AssetArtifact_Path((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Path",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact).GetProperty("Path", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Path is flagged non-nullable like Role, matching IsNullable false for its
            // constructor parameter.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            // Same shape as the Role entry, reading and writing ContentType.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact),
                Converter = null,
                Getter = static (object obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj).ContentType,
                Setter = static (object obj, string value) => __set_AssetArtifact_ContentType((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ContentType",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact).GetProperty("ContentType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // No nullability flags are set here, so ContentType keeps the default, matching
            // IsNullable true for its constructor parameter.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            // Same shape as the Role entry, reading and writing TargetPlatform.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact),
                Converter = null,
                Getter = static (object obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj).TargetPlatform,
                Setter = static (object obj, string value) => __set_AssetArtifact_TargetPlatform((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "TargetPlatform",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact).GetProperty("TargetPlatform", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // TargetPlatform, like ContentType, keeps the default nullability.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            // The only non-string entry: typed long?, so its converter is resolved for long? from
            // the options.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact),
                Converter = null,
                Getter = static (object obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj).Size,
                Setter = static (object obj, long? value) => __set_AssetArtifact_Size((global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact)obj, value),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Size",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact).GetProperty("Size", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };

            // The explicit long? type argument makes the created property info match the long?
            // description above.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<long?>(options, info4);

            return properties;
        }

        /// <summary>
        /// Writes an AssetArtifact straight to the writer without going through the property
        /// metadata. A null artifact becomes a JSON null, and each property whose value is null is
        /// left out instead of being written as null. For example, an artifact with Role and Path
        /// set and ContentType, TargetPlatform and Size null produces an object with just the Role
        /// and Path entries.
        /// </summary>
        private void AssetArtifactSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // From here on the object must be closed by the WriteEndObject at the end, or the
            // writer is left with an unbalanced object.
            writer.WriteStartObject();

            // Each property is read once into a local, so the null test and the write see the same
            // value.
            string __value_Role = value.Role;
            // Skipping null keeps the key out of the output entirely. When reading, a missing
            // ContentType, TargetPlatform or Size falls back to its null default, while Role and
            // Path have no declared default.
            if (__value_Role != null)
            {
                writer.WriteString(PropName_Role, __value_Role);
            }

            string __value_Path = value.Path;
            if (__value_Path != null)
            {
                writer.WriteString(PropName_Path, __value_Path);
            }

            string __value_ContentType = value.ContentType;
            if (__value_ContentType != null)
            {
                writer.WriteString(PropName_ContentType, __value_ContentType);
            }

            string __value_TargetPlatform = value.TargetPlatform;
            if (__value_TargetPlatform != null)
            {
                writer.WriteString(PropName_TargetPlatform, __value_TargetPlatform);
            }

            // Size is the only property not written with WriteString. Its name is written first,
            // and the value then goes through the NullableInt64 metadata.
            long? __value_Size = value.Size;
            if (__value_Size != null)
            {
                writer.WritePropertyName(PropName_Size);
                // The value is non-null here, so the long? metadata emits a number. Any custom
                // long? converter in the options is honored through NullableInt64.
                global::System.Text.Json.JsonSerializer.Serialize(writer, __value_Size, NullableInt64);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the constructor parameters in argument order. Position must equal the index
        /// the creator lambda in Create_AssetArtifact reads from args, and Name ties each parameter
        /// to the property of the same name.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] AssetArtifactCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 0, with no default and not nullable, in step with the Role property
                // flags.
                Name = "Role",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 1, with the same settings as Role.
                Name = "Path",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 2, with a declared default of null, so a JSON object without
                // ContentType still constructs with null in that slot.
                Name = "ContentType",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = true,
                DefaultValue = null,
                IsNullable = true,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 3, with a declared default of null like ContentType.
                Name = "TargetPlatform",
                ParameterType = typeof(string),
                Position = 3,
                HasDefaultValue = true,
                DefaultValue = null,
                IsNullable = true,
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                // Position 4, typed long? to match the (long?)args[4] cast, with a default of
                // null.
                Name = "Size",
                ParameterType = typeof(long?),
                Position = 4,
                HasDefaultValue = true,
                DefaultValue = null,
                IsNullable = true,
            },
        };

        /// <summary>
        /// Builds metadata for AssetArtifact[] with AssetArtifact as the element type. Reading an
        /// array relies on the element metadata from Create_AssetArtifact, while writing uses
        /// AssetArtifactArraySerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]> Create_AssetArtifactArray(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]> collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]>
                {
                    ObjectCreator = null,
                    SerializeHandler = AssetArtifactArraySerializeHandler,
                };

                // ObjectCreator is null because an array is built by the library from the elements
                // it read rather than by a creator.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateArrayInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// A null array is written as JSON null and an empty array as []. Each element goes through
        /// AssetArtifactSerializeHandler, so a null element becomes null inside the array.
        /// </summary>
        private void AssetArtifactArraySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[] value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The array is opened before the loop and closed after it, so the elements land
            // between the brackets in index order.
            writer.WriteStartArray();
            for (int i = 0; i < value.Length; i++)
            {
                AssetArtifactSerializeHandler(writer, value[i]);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Builds BuildInfo metadata. Unlike AssetArtifact, BuildInfo is created through its
        /// parameterless constructor and then filled property by property from BuildInfoPropInit.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo> Create_BuildInfo(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo>
                {
                    // Reading calls this creator first and then assigns each property that appears
                    // in the JSON, so no constructor-parameter list is given.
                    ObjectCreator = static () => new global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => BuildInfoPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = BuildInfoSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.BuildInfo>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }
            // As in the other Create_ methods, this context is recorded as the source whether or
            // not a custom converter was found.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
