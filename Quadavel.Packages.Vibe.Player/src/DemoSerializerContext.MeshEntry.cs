/*
 * Supplies System.Text.Json metadata and write paths for three manifest entry types,
 * LegacyTextureEntry, MeshEntry and SdfFontEntry, as part of the DemoSerializerContext resolver.
 * Each Create_ method first lets TryGetTypeInfoForRuntimeCustomConverter supply type info. Only
 * when it declines does the method build object info whose property list comes lazily from the
 * matching PropInit method. MeshEntry and SdfFontEntry take their two required members, Key and
 * Artifacts, through a parameterized creator described by a CtorParamInit array, while
 * LegacyTextureEntry uses a plain parameterless creator. The SerializeHandler methods write JSON
 * straight to a Utf8JsonWriter, skipping null strings and arrays and a false Loader.
 */
#pragma warning disable CS8765, CS9042, CS8767
namespace Quadavel.Packages.Vibe.Player
{
    using global::Quadavel.Packages.Vibe.Player;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Converters;
    using System.Text.Json.Serialization.Metadata;
    
    internal partial class DemoSerializerContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the type info for LegacyTextureEntry against the given options, and stamps this
        /// context as its origin whichever branch supplied it.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry> Create_LegacyTextureEntry(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this returns true, the runtime converter's type info is kept as is and none of
            // the metadata below is built, so the property list and SerializeHandler never apply.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry>()
                {
                    // A parameterless constructor is available, so deserialization creates an
                    // empty instance first and then assigns Key and Path through their setters as
                    // each value is read.
                    ObjectCreator = static () => new global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => LegacyTextureEntryPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = LegacyTextureEntrySerializeHandler,
                };

                // Combines the creator, the lazy property list and the write handler into one
                // object type info bound to these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry>(options, objectInfo);
                // Null leaves number handling to the options, because this type sets no override
                // of its own.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set outside the if so that type info coming from a runtime converter is also
            // reported as resolved by this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns the two property descriptions for LegacyTextureEntry in a fixed order, Key at
        /// index 0 and Path at index 1; neither is marked required, so either may be absent from
        /// the JSON.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] LegacyTextureEntryPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array size must match the number of properties filled in below, or a slot is
            // left null.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            // JsonPropertyName is null, so the JSON name is the CLR name "Key" unless the options'
            // naming policy changes it.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry)obj).Key,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry)obj).Key = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Key",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry).GetProperty("Key", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // CreatePropertyInfo binds the description to the options, which supply the string
            // converter since Converter is null.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // Marking both directions as non-nullable means that, when the options respect
            // nullable annotations, a null Key is rejected on write and a JSON null is rejected on
            // read.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            // Path is described the same way as Key: a non-required string with default naming and
            // direct getter and setter lambdas.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry)obj).Path,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry)obj).Path = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Path",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry).GetProperty("Path", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Path gets the same non-nullable read and write flags as Key.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            // The PropertyMetadataInitializer lambda in Create_LegacyTextureEntry hands this array
            // to the serializer.
            return properties;
        }

        /// <summary>
        /// Writes a LegacyTextureEntry as one JSON object, for example Key "grass" and Path null
        /// gives {"Key":"grass"} under the names held in PropName_Key and PropName_Path.
        /// </summary>
        private void LegacyTextureEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyTextureEntry? value)
        {
            // A null entry is written as the JSON literal null, with no object braces.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Properties are written in declaration order, Key then Path, matching the metadata
            // order.
            writer.WriteStartObject();

            // Each value is read once into a local so the getter runs a single time per write.
            string __value_key = value.Key;
            // A null Key is left out entirely rather than written as null, so the output never
            // holds "Key":null.
            if (__value_key != null)
            {
                writer.WriteString(PropName_Key, __value_key);
            }

            // Path follows the same rule: omitted when null, written as a JSON string otherwise.
            string __value_path = value.Path;
            if (__value_path != null)
            {
                writer.WriteString(PropName_Path, __value_path);
            }

            // Closes the object opened above; every non-null call writes exactly one balanced
            // object.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Builds the type info for MeshEntry, following the same runtime-converter check and
        /// origin stamping as the LegacyTextureEntry version.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry> Create_MeshEntry(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If a runtime converter handles MeshEntry, its type info wins and the parameterized
            // creator below is never used.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry> jsonTypeInfo))
            {
                // Key and Artifacts are required, so MeshEntry is described with a parameterized
                // creator rather than a parameterless one.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry>()
                {
                    // With no parameterless creator, deserialization buffers Key and Artifacts as
                    // arguments and builds the object once both are known. For example args
                    // ["rock", artifacts] become new MeshEntry { Key = "rock", Artifacts =
                    // artifacts }, after which a Loader value, if present, goes through its
                    // setter.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static (object[] args) => new global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry() { Key = (string)args[0], Artifacts = (global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[])args[1] },
                    PropertyMetadataInitializer = _ => MeshEntryPropInit(options),
                    ConstructorParameterMetadataInitializer = MeshEntryCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = MeshEntrySerializeHandler,
                };

                // The parameter array from MeshEntryCtorParamInit and the property list from
                // MeshEntryPropInit are tied to this one type info.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamped after the if, as in Create_LegacyTextureEntry, so both branches report this
            // context as the origin.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns three property descriptions for MeshEntry: Key and Artifacts, which are
        /// required, and Loader, which is optional and skipped when false.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] MeshEntryPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Three slots, one per property filled below; the index order is also the order used
            // for writing by metadata.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // DeclaringType is AssetEntry because Key is declared on that type, so the getter and
            // attribute lookup cast to AssetEntry rather than MeshEntry.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
                // Writes go through __set_MeshEntry_Key instead of a direct assignment, so the
                // property is reached from outside its declaring type.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Key,
                Setter = static (obj, value) => __set_MeshEntry_Key((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Key",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Key", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Binds the Key description to the options; the string converter comes from the
            // options because Converter is null.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // Required means a MeshEntry JSON object with no Key property fails deserialization
            // with an exception rather than leaving Key unset.
            properties[0].IsRequired = true;
            // Non-nullable in both directions, so with nullable annotations respected a JSON null
            // Key is rejected even though the property is present.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            // Artifacts is an AssetArtifact array; its element handling comes from whatever type
            // info the options resolve for that array type.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]>()
            {
                // Setting goes through __set_MeshEntry_Artifacts, mirroring how Key is set, with
                // the value cast from the AssetEntry base.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Artifacts,
                Setter = static (obj, value) => __set_MeshEntry_Artifacts((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Artifacts",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Artifacts", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]), global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Artifacts is bound to the options here the same way Key was.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]>(options, info1);
            // Artifacts is required too, so both creator arguments must appear in the JSON for a
            // MeshEntry to be built.
            properties[1].IsRequired = true;
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            // Loader is a bool declared on AssetEntry and is not passed to the creator, so it is
            // assigned after construction.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
                // WhenWritingDefault means false is never written and true is; when reading, a
                // missing Loader leaves it at false.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Loader,
                Setter = static (obj, value) => __set_MeshEntry_Loader((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Loader",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Loader", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(bool), global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Loader has no required or nullability flags, so it may be absent from the JSON, and
            // as a bool it never holds null.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);

            // The order Key, Artifacts, Loader must stay aligned with the write order in
            // MeshEntrySerializeHandler.
            return properties;
        }

        /// <summary>
        /// Writes a MeshEntry directly; for example Key "rock", two artifacts and Loader false
        /// gives {"Key":"rock","Artifacts":[...]}, and Loader true appends "Loader":true.
        /// </summary>
        private void MeshEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the object only after the null check, so a null MeshEntry produces just the
            // null literal.
            writer.WriteStartObject();

            string __value_key = value.Key;
            if (__value_key != null)
            {
                writer.WriteString(PropName_Key, __value_key);
            }

            // A null Artifacts array is left out entirely; an empty array is still written as [].
            global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[] __value_artifacts = value.Artifacts;
            if (__value_artifacts != null)
            {
                // The property name is written first, then AssetArtifactArraySerializeHandler
                // writes the array value that belongs to it.
                writer.WritePropertyName(PropName_Artifacts);
                AssetArtifactArraySerializeHandler(writer, __value_artifacts);
            }

            // Loader is compared with default(bool), which is false, matching the
            // WhenWritingDefault condition in MeshEntryPropInit.
            bool __value_loader = value.Loader;
            // Only true gets past this check, so a false Loader leaves no trace in the output.
            if(!global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(default, __value_loader))
            {
                writer.WriteBoolean(PropName_Loader, __value_loader);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the two creator arguments for MeshEntry; Position must match the args index
        /// used by ObjectWithParameterizedConstructorCreator, Key at 0 and Artifacts at 1.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] MeshEntryCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues()
            {
                // IsMemberInitializer marks this argument as feeding an object initializer, not a
                // real constructor parameter, and the name is matched against the JSON property
                // "Key".
                Name = "Key",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues()
            {
                // Artifacts sits at position 1, so the creator reads it from args[1]; reordering
                // either entry without changing the creator would cast the wrong value.
                Name = "Artifacts",
                ParameterType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true
            }
        };

        /// <summary>
        /// Builds the type info for SdfFontEntry in the same shape as Create_MeshEntry, including
        /// the runtime-converter check and the parameterized creator.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry> Create_SdfFontEntry(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A runtime converter for SdfFontEntry replaces all of the metadata built below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry> jsonTypeInfo))
            {
                // Object info for SdfFontEntry is assembled here only when no runtime converter
                // applied.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry>()
                {
                    // As with MeshEntry, no parameterless creator exists; Key comes from args[0]
                    // and Artifacts from args[1], in the order set by SdfFontEntryCtorParamInit.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static (object[] args) => new global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry() { Key = (string)args[0], Artifacts = (global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[])args[1] },
                    PropertyMetadataInitializer = _ => SdfFontEntryPropInit(options),
                    ConstructorParameterMetadataInitializer = SdfFontEntryCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = SdfFontEntrySerializeHandler,
                };

                // Binds the SdfFontEntry object info to the same options used for its properties.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamped after the if so both paths report this context as the resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns the SdfFontEntry property list, with the same three properties, required flags
        /// and Loader rule as MeshEntryPropInit but its own setter helpers.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SdfFontEntryPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Three slots, matching Key, Artifacts and Loader below.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // Key is declared on AssetEntry, so the getter casts to that base type rather than to
            // SdfFontEntry.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
                // Setting goes through __set_SdfFontEntry_Key, kept separate from the MeshEntry
                // setter helper.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Key,
                Setter = static (obj, value) => __set_SdfFontEntry_Key((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Key",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Key", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Binds Key for SdfFontEntry using the converter supplied by the options.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // Key is required, so SdfFontEntry JSON without it fails to deserialize.
            properties[0].IsRequired = true;
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            // Artifacts is the second required member and the second creator argument for
            // SdfFontEntry.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Artifacts,
                Setter = static (obj, value) => __set_SdfFontEntry_Artifacts((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Artifacts",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Artifacts", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]), global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Artifacts gets the same required and non-nullable flags as its MeshEntry
            // counterpart.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]>(options, info1);
            properties[1].IsRequired = true;
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            // Loader is optional here too and is omitted on write while it equals false.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Loader,
                Setter = static (obj, value) => __set_SdfFontEntry_Loader((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Loader",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Loader", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(bool), global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Loader carries no extra flags; a missing value leaves the bool at false after
            // construction.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);

            // The index order of this array is also the order used when SdfFontEntry is written
            // through metadata.
            return properties;
        }
    }
}
