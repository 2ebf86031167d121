namespace Celeste.Mod.Eevee_Skinmod
{
    /// <summary>Whether a player shows the skin, and with which palette.</summary>
    public class EeveeConfig
    {
        public bool Enabled;
        public SkinPalette palette;
    }
}
