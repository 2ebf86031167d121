using System.Collections.Generic;
using System.IO;
using System.Linq;
using YamlDotNet.Serialization;

namespace Celeste.Mod.Eevee_Skinmod
{
    /// <summary>Reads the palette folder that the palettePath setting names.</summary>
    public static class EeveeReader
    {
        public static bool tryGet(string path) => !string.IsNullOrEmpty(path) && Directory.Exists(path);

        /// <summary>Every palette file (YAML) in the folder, keyed by its file name without extension.</summary>
        public static Dictionary<string, Palette> readContents(string path)
        {
            IDeserializer yaml = new DeserializerBuilder().IgnoreUnmatchedProperties().Build();
            return Directory.GetFiles(path, "*.yaml").Order()
                .ToDictionary(file => Path.GetFileNameWithoutExtension(file), file => yaml.Deserialize<Palette>(File.ReadAllText(file)));
        }
    }
}
