using System.Collections.Generic;
using Celeste.Mod.CelesteNet.Client.Entities;
using Microsoft.Xna.Framework.Graphics;
using Monocle;
using MonoMod.Utils;

namespace Celeste.Mod.Eevee_Skinmod
{
    public partial class EeveeModule
    {
        // Other players' ghosts: with CelesteNet Enable on, a ghost whose player shares an enabled
        // palette (or every ghost, with All Eevees) is drawn as Eevee under FxEeveeGrading; any
        // other ghost is swapped back and drawn as it is. Sprites that are not a ghost's pass.
        private void onPlayerSpriteRenderCelestenet(On.Celeste.PlayerSprite.orig_Render orig, PlayerSprite self)
        {
            if (self.Entity is not Ghost ghost)
            {
                orig(self);
                return;
            }
            // A ghost's sprite is built through the PlayerSprite hook, so it may be Eevee already:
            // one never swapped counts as swapped, which lets trySwapSkin turn it back.
            DynamicData sprite = DynamicData.For(self);
            if (!sprite.TryGet<bool?>("eeveeskin_enabled", out _)) sprite.Set("eeveeskin_enabled", true);
            EeveeConfig config = null;
            if (Settings.cNetEnable)
                config = Settings.cNetAllEevee ? AllEeveeConfig : CelesteNetEeveeComponent.Instance?.Palettes.GetValueOrDefault(ghost.PlayerInfo.ID);
            if (config == null || !config.Enabled)
            {
                trySwapSkin(self, false);
                orig(self);
                return;
            }
            trySwapSkin(self, true);
            // Ghosts don't share their dash count, so they take the one-dash row.
            palette.writeColor(config.palette, 1);
            Engine.Graphics.GraphicsDevice.Textures[1] = palette.colorGrade;
            Draw.SpriteBatch.End();
            Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, FxEeveeGrading, (ghost.Scene as Level).GameplayRenderer.Camera.Matrix);
            orig(self);
            Draw.SpriteBatch.End();
            Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullNone, null, (ghost.Scene as Level).GameplayRenderer.Camera.Matrix);
        }
    }
}
