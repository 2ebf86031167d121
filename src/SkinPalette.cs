using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.Eevee_Skinmod
{
    /// <summary>
    /// A Palette's parts as colours: each part holds its colour for dash counts 0 to 4.
    /// </summary>
    public class SkinPalette
    {
        public List<Color> ears1 = new(), ears2 = new(), ears3 = new(), hair = new(), fluff1 = new(), fluff2 = new(),
            tail1 = new(), tail2 = new(), tail3 = new(), eyes = new(), face1 = new(), face2 = new(),
            frontPaw1 = new(), FrontPaw2 = new(), backPaw1 = new(), backPaw2 = new(), frontPaw3 = new(), frontPaw4 = new(),
            backPaw3 = new(), backPaw4 = new(), body1 = new(), body2 = new(), tail4 = new(), tail5 = new(),
            body3 = new(), body4 = new(), dash = new(), outline = new(), mouth = new();

        /// <summary>The parts in Palette's declared order.</summary>
        internal static readonly FieldInfo[] Parts = typeof(Palette).GetProperties().Select(part => typeof(SkinPalette).GetField(part.Name)).ToArray();

        /// <summary>Parses each "#RRGGBB"; a part the Palette leaves out stays empty.</summary>
        public static SkinPalette StringtoColor(Palette palette)
        {
            SkinPalette colors = new();
            foreach (FieldInfo part in Parts)
            {
                List<string> hex = (List<string>)typeof(Palette).GetProperty(part.Name).GetValue(palette);
                foreach (uint rgb in hex?.Select(color => Convert.ToUInt32(color.TrimStart('#'), 16)) ?? Enumerable.Empty<uint>())
                    ((List<Color>)part.GetValue(colors)).Add(new Color((int)(rgb >> 16) & 255, (int)(rgb >> 8) & 255, (int)rgb & 255));
            }
            return colors;
        }
    }
}
