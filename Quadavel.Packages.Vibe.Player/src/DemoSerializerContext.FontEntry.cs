/*
 * Supplies System.Text.Json metadata and direct JSON writers for the manifest types DataEntry,
 * FontEntry, FontMetadata and LegacyAssetManifest, inside a serializer context that also acts as
 * its own type info resolver. Each Create_ method first lets a converter registered on the options
 * claim the type. Only when no converter does so, it builds object metadata from a creator
 * delegate, a lazily run property initializer, optional constructor-parameter descriptors and a
 * serialize handler. The serialize handlers write JSON by hand and nest through one another, while
 * the property and parameter arrays drive reading. Property order, parameter positions and the
 * args indexes used by the creators must stay aligned, or values land in the wrong members.
 */
#pragma warning disable CS0162 // Unreachable code (some types are AOT-memoized as Unsupported)
#pragma warning disable CS8601, CS8600 // Possible null assignments
#pragma warning disable SYSLIB1100, SYSLIB1101
namespace Quadavel.Packages.Vibe.Player
{
    internal partial class DemoSerializerContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes a DataEntry as a JSON object with up to three members, and writes a bare JSON
        /// null for a null entry. Members that hold their empty or default value are left out
        /// entirely rather than written as null or false.
        /// </summary>
        private void DataEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.Manifest.DataEntry? value)
        {
            // Writing null here keeps a null entry valid wherever it sits, for example as one
            // element of an array.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            var __value_Key = value.Key;
            // A null Key is skipped rather than written as "Key": null. An object written this way
            // can therefore lack a member that the metadata marks as non-nullable.
            if (__value_Key != null)
            {
                writer.WriteString(PropName_Key, __value_Key);
            }

            var __value_Artifacts = value.Artifacts;
            if (__value_Artifacts != null)
            {
                writer.WritePropertyName(PropName_Artifacts);
                // Delegates the array body to the shared artifact array writer, so artifacts look
                // the same whether they sit under a DataEntry or a FontEntry.
                AssetArtifactArraySerializeHandler(writer, __value_Artifacts);
            }

            var __value_Loader = value.Loader;
            // The comparison is true only when Loader is true, so Loader = false produces no
            // "Loader" member. This mirrors the WhenWritingDefault ignore condition declared for
            // Loader in the property metadata.
            if (global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(false, __value_Loader) == false)
            {
                writer.WriteBoolean(PropName_Loader, __value_Loader);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes Key and Artifacts as the values a parameterized creator receives. Key is at
        /// position 0 and Artifacts at position 1.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] DataEntryCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // IsMemberInitializer marks these as settable members filled through an object
                // initializer, not as real constructor arguments. Their positions must match the
                // args indexes used by the creator.
                Name = "Key",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Artifacts",
                ParameterType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true,
            },
        };

        /// <summary>
        /// Builds, or takes from a runtime converter, the type metadata for FontEntry. Reading goes
        /// through the parameterized creator for Key and Artifacts, and the remaining members are
        /// set afterwards through the property setters.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry> Create_FontEntry(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When a converter registered on the options handles FontEntry, that converter's
            // metadata is used as is, and none of the object metadata below is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry>
                {
                    // Creates the instance with an object initializer. args[0] holds the value
                    // read for Key and args[1] holds the value for Artifacts, in the positions
                    // given by FontEntryCtorParamInit.
                    ObjectWithParameterizedConstructorCreator = static args => new global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry
                    {
                        // The casts assume the argument slots hold exactly these types; a
                        // reordered parameter array would throw InvalidCastException here.
                        Key = (global::System.String)args[0],
                        Artifacts = (global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[])args[1],
                    },
                    PropertyMetadataInitializer = _ => FontEntryPropInit(options),
                    ConstructorParameterMetadataInitializer = FontEntryCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = FontEntrySerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // Clears any type-level number handling, so numbers inside FontEntry follow the
                // options and per-property settings.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches, so the metadata returned from a runtime converter is also
            // tagged with this context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns metadata for four members in a fixed order: Metadata, Key, Artifacts and Loader.
        /// The same order is used by FontEntrySerializeHandler when writing.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] FontEntryPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            // Metadata is declared on FontEntry itself, unlike the other three members, whose
            // getters and setters cast the object to AssetEntry.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry)obj).Metadata,
                Setter = static (obj, value) => __set_FontEntry_Metadata((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Metadata",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry).GetProperty("Metadata", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            // Marked non-nullable for both get and set, yet the member is not required, so JSON
            // without a "Metadata" member is still accepted by this metadata.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Key,
                Setter = static (obj, value) => __set_FontEntry_Key((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Key",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Key", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::System.String), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            // IsRequired makes reading fail when the JSON object has no "Key" member. Artifacts
            // below carries the same rule.
            properties[1].IsRequired = true;
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Artifacts,
                Setter = static (obj, value) => __set_FontEntry_Artifacts((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Artifacts",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Artifacts", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
            // Artifacts is required just as Key is, so an entry missing either one is rejected on
            // read even though the writer omits a null value.
            properties[2].IsRequired = true;
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Boolean>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Loader,
                Setter = static (obj, value) => __set_FontEntry_Loader((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Loader",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Loader", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::System.Boolean), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            // Loader gets no nullability or required flags because it is a non-nullable bool and
            // may be absent from the input.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes a FontEntry in the same member order as FontEntryPropInit: Metadata, Key,
        /// Artifacts, then Loader. A null entry becomes a JSON null.
        /// </summary>
        private void FontEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontEntry? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            var __value_Metadata = value.Metadata;
            // A null Metadata is skipped entirely. A present one is written as a nested object by
            // FontMetadataSerializeHandler.
            if (__value_Metadata != null)
            {
                writer.WritePropertyName(PropName_Metadata);
                FontMetadataSerializeHandler(writer, __value_Metadata);
            }

            var __value_Key = value.Key;
            if (__value_Key != null)
            {
                writer.WriteString(PropName_Key, __value_Key);
            }

            var __value_Artifacts = value.Artifacts;
            if (__value_Artifacts != null)
            {
                writer.WritePropertyName(PropName_Artifacts);
                AssetArtifactArraySerializeHandler(writer, __value_Artifacts);
            }

            var __value_Loader = value.Loader;
            // Example: Loader = true writes "Loader": true, and Loader = false writes nothing for
            // this member.
            if (global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(false, __value_Loader) == false)
            {
                writer.WriteBoolean(PropName_Loader, __value_Loader);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Parameter descriptors for FontEntry's creator. They are identical in shape to the
        /// DataEntry ones, because both types fill Key and Artifacts through member initializers.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] FontEntryCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                Name = "Key",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },
            new()
            {
                Name = "Artifacts",
                ParameterType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true,
            },
        };

        /// <summary>
        /// Builds, or takes from a runtime converter, the metadata for FontMetadata. Unlike
        /// FontEntry, FontMetadata is created through a real constructor that takes the size as a
        /// double.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata> Create_FontMetadata(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata>
                {
                    // args[0] carries the value read for Size and is unboxed straight to Double,
                    // so the parameter descriptor must keep the type double at position 0.
                    ObjectWithParameterizedConstructorCreator = static args => new global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata((global::System.Double)args[0]),
                    PropertyMetadataInitializer = _ => FontMetadataPropInit(options),
                    ConstructorParameterMetadataInitializer = FontMetadataCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, new[] {typeof(global::System.Double)}, modifiers: null),
                    SerializeHandler = FontMetadataSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns metadata for the one member, Size, which both the constructor parameter and the
        /// writer use.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] FontMetadataPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Double>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata),
                Converter = null,
                Getter = static obj => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata)obj).Size,
                Setter = static (obj, value) => __set_FontMetadata_Size((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Size",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata).GetProperty("Size", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(global::System.Double), types: global::System.Type.EmptyTypes, modifiers: null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            return properties;
        }

        /// <summary>
        /// Writes a FontMetadata as an object holding only Size, and writes a JSON null for a null
        /// value.
        /// </summary>
        private void FontMetadataSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.Manifest.FontMetadata? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // Size is always written, with no default check, so a size of 0 still appears in the
            // output as a zero value under PropName_Size.
            writer.WriteNumber(PropName_Size, value.Size);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the one constructor argument, Size at position 0. It has no declared default
        /// value, and it has no IsMemberInitializer flag, which makes it a true constructor
        /// parameter.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] FontMetadataCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // The name must match the Size member so that the JSON value is routed into this
                // constructor slot.
                Name = "Size",
                ParameterType = typeof(double),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false,
            },
        };

        /// <summary>
        /// Resolves the LegacyAssetManifest metadata through Options on first access and stores it
        /// in _LegacyAssetManifest. Later reads return the stored instance without asking Options
        /// again.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest> LegacyAssetManifest => _LegacyAssetManifest ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest>)Options.GetTypeInfo(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest));

        /// <summary>
        /// Builds, or takes from a runtime converter, the metadata for LegacyAssetManifest. The
        /// type is created with its parameterless constructor, and all members are then filled
        /// through the property initializer.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest> Create_LegacyAssetManifest(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest>
                {
                    // Uses ObjectCreator rather than a parameterized creator, so no
                    // constructor-parameter descriptors are supplied for this type.
                    ObjectCreator = static () => new global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest(),
                    PropertyMetadataInitializer = _ => LegacyAssetManifestPropInit(options),
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = LegacyAssetManifestSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // Number handling is cleared here in the same way as for the other object types.
                jsonTypeInfo.NumberHandling = null;
            }

            // Tags the metadata with this context, as every Create_ method in the class does,
            // whichever branch produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
