using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Monocle;

namespace Celeste.Mod.Eevee_Skinmod
{
    /// <summary>
    /// The colour grade the ColorGradeSingle technique reads: 16 blue slices side by side, each 16x16
    /// cells with red across and green down. The Eevee art is painted in key colours, part k (in
    /// Palette's order) as red 17·(k mod 16), green 17·(k div 16), blue 0, so the grade maps each
    /// part's key to its palette colour.
    /// </summary>
    public class ColorGradeManager
    {
        public Texture2D colorGrade = new Texture2D(Engine.Graphics.GraphicsDevice, 256, 16);

        private static int KeyCell(int part) => part / 16 * 256 + part % 16;

        /// <summary>The identity grade with each part's colour at that row; a part left out keeps identity.</summary>
        public void writeColor(SkinPalette p, int row)
        {
            Color[] grade = new Color[256 * 16];
            for (int i = 0; i < grade.Length; i++)
                grade[i] = new Color(i % 16 * 17, i / 256 * 17, i % 256 / 16 * 17);
            for (int k = 0; k < SkinPalette.Parts.Length; k++)
                if (SkinPalette.Parts[k].GetValue(p) is List<Color> colors && colors.Count > row)
                    grade[KeyCell(k)] = colors[row];
            colorGrade.SetData(grade);
        }

        /// <summary>Writes c over the dash part and, as the Custom Dash option says, the fluff.</summary>
        public void CustomDash(Color c)
        {
            Color[] grade = new Color[256 * 16];
            colorGrade.GetData(grade);
            for (int k = 0; k < SkinPalette.Parts.Length; k++)
                if (SkinPalette.Parts[k].Name is "dash" or "fluff1" or "fluff2")
                    grade[KeyCell(k)] = c;
            colorGrade.SetData(grade);
        }
    }
}
