/*
 * Supplies System.Text.Json metadata for TextureEntry, ProjectConfig and ReleaseInfo, and direct
 * writing paths for SdfFontEntry, TextureEntry and ProjectConfig, as part of the
 * DemoSerializerContext resolver. Each Create_ method combines a property initializer, an optional
 * constructor-parameter initializer and a serialize handler into a JsonTypeInfo, then tags it with
 * this context as its originating resolver. Serialize handlers write straight to a Utf8JsonWriter,
 * leaving out null references and a false Loader. They hand nested values to other handlers such
 * as AssetArtifactArraySerializeHandler and ConfigSettingsSerializeHandler. The PropName_ values
 * are shared by every handler, so one property name is written the same way for each type. Reading
 * the entry types gathers Key and Artifacts first and then builds the object with them as member
 * initializers.
 */
namespace Quadavel.Packages.Vibe.Player
{
    using global::Quadavel.Packages.Vibe.Player.Assets;
    using global::Quadavel.Packages.Vibe.Player.Assets.Manifest;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.Immutable;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    
    internal partial class DemoSerializerContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {

        /// <summary>
        /// Writes an SdfFontEntry as a JSON object property by property, and writes a JSON null for
        /// a null entry. Key and Artifacts are left out when null, and Loader is written only when
        /// true. So an entry with Key set, no artifacts and Loader false comes out as an object
        /// holding the Key property alone.
        /// </summary>
        private void SdfFontEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.Manifest.SdfFontEntry value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Every path past the null check ends at WriteEndObject, which keeps the writer's
            // object depth balanced.
            writer.WriteStartObject();
            
            {
                string? __value_Key = value.Key;
                // A null Key leaves the property out entirely rather than writing a JSON null.
                if (__value_Key != null)
                {
                    writer.WriteString(PropName_Key, __value_Key);
                }
            }

            {
                global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]? __value_Artifacts = value.Artifacts;
                if (__value_Artifacts != null)
                {
                    // The property name is written here, and the array value itself comes from
                    // AssetArtifactArraySerializeHandler, so the two calls must stay together and
                    // in this order.
                    writer.WritePropertyName(PropName_Artifacts);
                    AssetArtifactArraySerializeHandler(writer, __value_Artifacts);
                }
            }

            {
                bool __value_Loader = value.Loader;
                // Comparing against false skips the property for its default value, matching the
                // WhenWritingDefault condition that TextureEntryPropInit declares for Loader.
                if (!global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(false, __value_Loader))
                {
                    writer.WriteBoolean(PropName_Loader, __value_Loader);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Lists Key and Artifacts as the two values gathered before an SdfFontEntry is created.
        /// Position is the index into the args array the creator reads, so Key is args[0] and
        /// Artifacts is args[1]. IsMemberInitializer marks both as set through an object
        /// initializer, not passed to a constructor.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] SdfFontEntryCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                Name = "Key",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },            new()
            {
                Name = "Artifacts",
                ParameterType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true,
            },        };

        /// <summary>
        /// Builds the TextureEntry metadata unless TryGetTypeInfoForRuntimeCustomConverter already
        /// yields a type info. In that case the yielded one is returned, changed only in its
        /// OriginatingResolver.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.TextureEntry> Create_TextureEntry(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this call succeeds, the out value is used as is and none of the object metadata
            // below is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.TextureEntry>(options, out JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.TextureEntry> jsonTypeInfo))
            {
                // objectInfo bundles how to create, describe and write a TextureEntry. The
                // property and parameter initializers are delegates, so they run only when the
                // library asks for that metadata.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.TextureEntry>()
                {
                    // ObjectCreator is null, so reading always goes through the parameterized
                    // creator, which buffers Key and Artifacts and then builds the object in one
                    // step. For input with Key "a" and an empty Artifacts array, args[0] is "a"
                    // and args[1] is that empty array, and Loader is applied afterwards through
                    // its own setter.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Quadavel.Packages.Vibe.Player.Assets.Manifest.TextureEntry() { Key = (string)args[0], Artifacts = (global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[])args[1] },
                    PropertyMetadataInitializer = _ => TextureEntryPropInit(options),
                    ConstructorParameterMetadataInitializer = TextureEntryCtorParamInit,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.TextureEntry).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = TextureEntrySerializeHandler,
                };

                // Setting NumberHandling to default leaves no type-level override, so the options
                // decide how numbers are handled.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.Manifest.TextureEntry>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }
            // This runs on both paths, so the returned type info is tied to this context whichever
            // branch produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the three TextureEntry property descriptors in a fixed order: Key, Artifacts,
        /// Loader. All three are declared on AssetEntry, so getters and setters cast the object to
        /// AssetEntry, and attribute lookups reflect over AssetEntry as well.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] TextureEntryPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array length of 3 must equal the number of descriptors filled below; a slot left
            // unset would stay null.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Key,
                Setter = static (obj, value) => __set_TextureEntry_Key((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Key",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Key", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, returnType: typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            // IsRequired makes reading fail when Key is absent from the JSON. The two nullability
            // flags mark Key as non-nullable both ways, which the serializer enforces only when
            // the options respect nullable annotations.
            properties[0].IsRequired = true;
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Artifacts,
                Setter = static (obj, value) => __set_TextureEntry_Artifacts((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Artifacts",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Artifacts", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, returnType: typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]>(options, info1);
            // Artifacts is required in the same way, so an entry with a Key but no Artifacts
            // property fails to deserialize.
            properties[1].IsRequired = true;
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;
            // Loader is the only property not gathered as a creator argument, so on read it is set
            // after the object exists.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj).Loader,
                Setter = static (obj, value) => __set_TextureEntry_Loader((global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry)obj, value!),
                IgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Loader",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetEntry).GetProperty("Loader", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, returnType: typeof(bool), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Loader carries no required or nullability settings. Its WhenWritingDefault condition
            // leaves it out on write when false, and when it is absent on read it is simply not
            // set.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes a TextureEntry with the same three properties and omission rules as the
        /// SdfFontEntry handler. The order Key, Artifacts, Loader matches TextureEntryPropInit.
        /// </summary>
        private void TextureEntrySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.Manifest.TextureEntry value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            
            {
                string? __value_Key = value.Key;
                if (__value_Key != null)
                {
                    writer.WriteString(PropName_Key, __value_Key);
                }
            }

            {
                global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]? __value_Artifacts = value.Artifacts;
                if (__value_Artifacts != null)
                {
                    writer.WritePropertyName(PropName_Artifacts);
                    AssetArtifactArraySerializeHandler(writer, __value_Artifacts);
                }
            }

            {
                bool __value_Loader = value.Loader;
                if (!global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(false, __value_Loader))
                {
                    writer.WriteBoolean(PropName_Loader, __value_Loader);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Must stay in step with the creator in Create_TextureEntry. Position 0 feeds args[0],
        /// cast to string for Key, and Position 1 feeds args[1], cast to the artifact array for
        /// Artifacts; swapping them would make those casts fail.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] TextureEntryCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                Name = "Key",
                ParameterType = typeof(string),
                Position = 0,
                IsNullable = false,
                IsMemberInitializer = true,
            },            new()
            {
                Name = "Artifacts",
                ParameterType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.AssetArtifact[]),
                Position = 1,
                IsNullable = false,
                IsMemberInitializer = true,
            },        };

        /// <summary>
        /// Public entry point for ProjectConfig metadata. The first read asks Options.GetTypeInfo,
        /// which resolves through this context, and stores the result in _ProjectConfig. Later
        /// reads return the stored instance without resolving again.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig> ProjectConfig
        {
            get => _ProjectConfig ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig>)Options.GetTypeInfo(typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig));
        }

        /// <summary>
        /// Unlike the entry types, ProjectConfig is built with its parameterless constructor and
        /// each property is assigned through its setter, so no constructor-parameter metadata is
        /// needed.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig> Create_ProjectConfig(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig>(options, out JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig>()
                {
                    // The parameterized creator is null, so a ProjectConfig is constructed first
                    // and then filled property by property as the JSON is read.
                    ObjectCreator = static () => new global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => ProjectConfigPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = ProjectConfigSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes Settings, Metadata and Launcher in that order. None of them is required, so
        /// any may be missing from the JSON, and a missing property keeps whatever the constructor
        /// gave it.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ProjectConfigPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];
            // Converter is null, so Settings is read and written with whatever metadata the
            // options resolve for ConfigSettings.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.ConfigSettings>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig)obj).Settings,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig)obj).Settings = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Settings",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig).GetProperty("Settings", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, returnType: typeof(global::Quadavel.Packages.Vibe.Player.Assets.ConfigSettings), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.Assets.ConfigSettings>(options, info0);
            // Only Settings is flagged non-nullable for get and set; Metadata and Launcher carry
            // no such flags and may hold null.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;
            // Metadata holds a ReleaseInfo, the type that Create_ReleaseInfo below describes.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig)obj).Metadata,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig)obj).Metadata = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Metadata",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig).GetProperty("Metadata", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, returnType: typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo>(options, info1);
            // Launcher holds a LauncherTheme and, like Metadata, accepts a JSON null on read.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.LauncherTheme>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig),
                Converter = null,
                Getter = static (obj) => ((global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig)obj).Launcher,
                Setter = static (obj, value) => ((global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig)obj).Launcher = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Launcher",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig).GetProperty("Launcher", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, returnType: typeof(global::Quadavel.Packages.Vibe.Player.Assets.LauncherTheme), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Quadavel.Packages.Vibe.Player.Assets.LauncherTheme>(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes a ProjectConfig as an object, writing each property name and then delegating the
        /// nested value to that type's own handler. Any null property is left out, Settings
        /// included, so a config with only Settings set writes a single property.
        /// </summary>
        private void ProjectConfigSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            
            {
                global::Quadavel.Packages.Vibe.Player.Assets.ConfigSettings __value_Settings = value.Settings;
                // Settings is typed non-nullable but is still checked, so a null value writes no
                // property instead of reaching ConfigSettingsSerializeHandler.
                if (__value_Settings != null)
                {
                    writer.WritePropertyName(PropName_Settings);
                    ConfigSettingsSerializeHandler(writer, __value_Settings);
                }
            }

            {
                // Metadata is written by ReleaseInfoSerializeHandler directly, the same handler
                // that Create_ReleaseInfo registers for ReleaseInfo.
                global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo? __value_Metadata = value.Metadata;
                if (__value_Metadata != null)
                {
                    writer.WritePropertyName(PropName_Metadata);
                    ReleaseInfoSerializeHandler(writer, __value_Metadata);
                }
            }

            {
                global::Quadavel.Packages.Vibe.Player.Assets.LauncherTheme? __value_Launcher = value.Launcher;
                if (__value_Launcher != null)
                {
                    writer.WritePropertyName(PropName_Launcher);
                    LauncherThemeSerializeHandler(writer, __value_Launcher);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// ReleaseInfo follows the ProjectConfig pattern: a parameterless constructor, properties
        /// from ReleaseInfoPropInit, and output written by ReleaseInfoSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo> Create_ReleaseInfo(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo>(options, out JsonTypeInfo<global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo>()
                {
                    // A ReleaseInfo is created empty before any of its properties are read.
                    ObjectCreator = static () => new global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => ReleaseInfoPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = ReleaseInfoSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Quadavel.Packages.Vibe.Player.Assets.ReleaseInfo>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
