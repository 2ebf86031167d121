using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;
using YamlDotNet.Serialization;

namespace Celeste.Mod.Eevee_Skinmod
{
    /// <summary>
    /// Turns a swatch image in the palette folder into a palette file beside it. The swatch is 5
    /// columns (dash count 0 to 4) by 29 rows (Palette's parts in declared order), a pixel a colour.
    /// </summary>
    public static class EeveeConverter
    {
        /// <summary>The PNG images in the folder, by name without extension.</summary>
        public static List<string> getNames(string path) => Directory.GetFiles(path, "*.png").Order().Select(Path.GetFileNameWithoutExtension).ToList();

        public static void convert(string path, string name)
        {
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(path, name + ".png")), ColorComponents.RedGreenBlue);
            Palette palette = new();
            PropertyInfo[] parts = typeof(Palette).GetProperties();
            for (int row = 0; row < parts.Length; row++)
                parts[row].SetValue(palette, Enumerable.Range(0, 5).Select(column =>
                {
                    int pixel = (row * image.Width + column) * 3;
                    return $"#{image.Data[pixel]:X2}{image.Data[pixel + 1]:X2}{image.Data[pixel + 2]:X2}";
                }).ToList());
            File.WriteAllText(Path.Combine(path, name + ".yaml"), new Serializer().Serialize(palette));
        }
    }
}
