// Stand-in for Everest, the game's mod loader (not served here): it loads a mod folder as Everest
// does (everest.yaml, the folder's files as content, Graphics/Sprites.xml into the sprite bank,
// the module created and started), keeps module settings as YAML and builds a module's options
// menu from its settings' Create{Property}Entry methods.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Monocle;
using YamlDotNet.Serialization;

namespace Celeste.Mod
{
    /// <summary>
    /// In this stub these attributes ignore their argument and keep nothing, unlike Everest, whose
    /// SettingName, SettingSubText and SettingMaxLength attributes store the name, description or
    /// limit they are given for its options menu to use.
    /// </summary>
    public class SettingNameAttribute : Attribute { public SettingNameAttribute(string name) { } }
    public class SettingSubTextAttribute : Attribute { public SettingSubTextAttribute(string description) { } }
    public class SettingMaxLengthAttribute : Attribute { public SettingMaxLengthAttribute(int max) { } }
    public class SettingIgnoreAttribute : Attribute { }

    public class EverestModuleSettings { }

    public class EverestModuleMetadata
    {
        public string Name { get; set; }
        [YamlMember(Alias = "Version")]
        public string VersionString { get => Version?.ToString(); set => Version = new Version(value); }
        [YamlIgnore]
        public Version Version { get; set; }
        public string DLL { get; set; }
    }

    public abstract class EverestModule
    {
        public EverestModuleMetadata Metadata { get; set; }
        public virtual Type SettingsType => null;
        public EverestModuleSettings _Settings { get; set; }

        public abstract void Load();
        public abstract void Unload();
        public virtual void LoadContent(bool firstLoad) { }
        public virtual void Initialize() { }

        private string SettingsPath => Path.Combine(Everest.PathSettings, "modsettings-" + Metadata.Name + ".celeste");

        public virtual void LoadSettings()
        {
            if (SettingsType == null) return;
            _Settings = (EverestModuleSettings)(File.Exists(SettingsPath) ? Everest.Yaml.Deserialize(File.ReadAllText(SettingsPath), SettingsType) : null)
                ?? (EverestModuleSettings)Activator.CreateInstance(SettingsType);
        }

        public virtual void SaveSettings()
        {
            if (_Settings == null) return;
            Directory.CreateDirectory(Everest.PathSettings);
            File.WriteAllText(SettingsPath, new Serializer().Serialize(_Settings));
        }

        /// <summary>Create{Property}Entry(menu, inGame) for each setting in property order, skipping [SettingIgnore].</summary>
        public void CreateModMenuSection(TextMenu menu, bool inGame)
        {
            // Only a setting whose settings class has a Create{Property}Entry method gets an entry
            // here. Everest also builds a default entry itself for settings of simple types such
            // as bool, so in this stub such a setting without that method shows nothing in the
            // menu.
            foreach (PropertyInfo property in SettingsType.GetProperties())
                if (property.GetCustomAttribute<SettingIgnoreAttribute>() == null)
                    SettingsType.GetMethod($"Create{property.Name}Entry")?.Invoke(_Settings, new object[] { menu, inGame });
        }
    }

    public class ModAsset
    {
        private readonly string file;
        /// <summary>The asset's path inside the mod folder, without extension.</summary>
        public string PathVirtual { get; }

        public ModAsset(string file, string pathVirtual)
        {
            this.file = file;
            PathVirtual = pathVirtual;
        }

        public byte[] Data => File.ReadAllBytes(file);

        public List<ModAsset> Children => !Directory.Exists(file) ? new() : Directory.GetFileSystemEntries(file).Order(StringComparer.Ordinal)
            .Select(child => new ModAsset(child, PathVirtual + "/" + Path.GetFileNameWithoutExtension(child))).ToList();

        public T Deserialize<T>() => Everest.Yaml.Deserialize<T>(File.ReadAllText(file));
    }

    public static class Everest
    {
        public static List<EverestModule> Modules = new();
        /// <summary>The folder of the modsettings-{Name}.celeste files.</summary>
        public static string PathSettings = "Saves";
        internal static readonly IDeserializer Yaml = new DeserializerBuilder().IgnoreUnmatchedProperties().Build();

        public static void Register(EverestModule module)
        {
            Modules.Add(module);
            module.LoadSettings();
            module.Load();
            module.LoadContent(true);
            module.Initialize();
        }

        public static void Unregister(EverestModule module)
        {
            module.Unload();
            Modules.Remove(module);
        }

        public static class Loader
        {
            public static void LoadDir(string dir)
            {
                EverestModuleMetadata meta = Yaml.Deserialize<List<EverestModuleMetadata>>(File.ReadAllText(Path.Combine(dir, "everest.yaml")))[0];
                Content.Mounted.Add(dir);
                string sprites = Path.Combine(dir, "Graphics", "Sprites.xml");
                if (File.Exists(sprites)) GFX.SpriteBank.Load(sprites);
                // The host process was built with the mod, so the DLL that everest.yaml names is
                // taken by its name from the host's load context rather than loaded a second time.
                Assembly dll = AssemblyLoadContext.GetLoadContext(typeof(Everest).Assembly).LoadFromAssemblyName(new AssemblyName(Path.GetFileNameWithoutExtension(meta.DLL)));
                EverestModule module = (EverestModule)Activator.CreateInstance(dll.GetTypes().First(type => type.IsSubclassOf(typeof(EverestModule))));
                module.Metadata = meta;
                Register(module);
            }

            /// <summary>A loaded module of that name and the same major version, not older.</summary>
            public static bool TryGetDependency(EverestModuleMetadata dep, out EverestModule module)
            {
                module = Modules.FirstOrDefault(loaded => loaded.Metadata.Name == dep.Name && loaded.Metadata.Version.Major == dep.Version.Major && loaded.Metadata.Version >= dep.Version);
                return module != null;
            }

            public static bool DependencyLoaded(EverestModuleMetadata dep) => TryGetDependency(dep, out _);
        }

        public static class Content
        {
            internal static readonly List<string> Mounted = new();

            public static ModAsset Get(string path, bool includeDirs = false)
            {
                foreach (string dir in Enumerable.Reverse(Mounted))
                {
                    string file = Path.Combine(dir, path);
                    if (File.Exists(file) || (includeDirs && Directory.Exists(file)))
                        return new ModAsset(file, Path.ChangeExtension(path, null));
                }
                return null;
            }
        }
    }
}
