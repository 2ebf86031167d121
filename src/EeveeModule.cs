/*
 * Replaces the player's sprites with Eevee sprites and recolors them by rendering through a
 * color-grade texture built from the chosen palette. Load installs On hooks for player sprite
 * construction, player and dead-body rendering, hair, trail and dash particles, sprite bank
 * lookups and the wavedash tutorial, and Unload removes the same set. Every hook uses one gate:
 * Settings.Enabled while SkinModHelper is absent, or SkinModHelper present with "Fenvibex_Eevee"
 * selected (CheckSMH). The render hooks write the clamped dash count into the shared palette,
 * restart the sprite batch with the grading effect, draw the original, then restart it without the
 * effect. Palette at the end holds one string list per body region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Celeste;
using Monocle;
using MonoMod.Utils;

namespace Celeste.Mod.Eevee_Skinmod
{
    public partial class EeveeModule : EverestModule
    {
        // NOTICE: Why do people keep saying I should store this in something like EeveeHelperModule.Instance?
        // This is the instance of the Everest Module. Saving it in EeveeHelperModule would be dumb because it will
        // only have one instance (EeveeHelperModule.Instance == EeveeHelperModule.Instance).
        public static EeveeModule Instance;

        // Declare variables, will set on initialization
        public ColorGradeManager palette;
        /// <summary>
        /// Used only in Initialize, for the random starting palette and the shiny roll.
        /// </summary>
        private System.Random rand = new System.Random();
        /// <summary>
        /// Stays false until Load runs; while false, Settings.Enabled alone decides the gate, and
        /// once true only CheckSMH can enable the skin.
        /// </summary>
        private bool SMHloaded = false;
        /// <summary>
        /// Overwritten on every CheckSMH call that finds SkinModHelper, so it reflects that
        /// module's current settings object.
        /// </summary>
        private static EverestModuleSettings SkinModHelper_Settings;
        
        //Shaders
        static Effect FxEeveeGrading;

        /// <summary>
        /// Setting Instance here lets the static Settings, PlayerConfig and AllEeveeConfig
        /// properties reach this module's settings.
        /// </summary>
        public EeveeModule()
        {
            Instance = this;
        }

        public override Type SettingsType => typeof(EeveeSettings);
        /// <summary>
        /// The cast holds because SettingsType tells Everest to build _Settings as an
        /// EeveeSettings.
        /// </summary>
        public static EeveeSettings Settings => (EeveeSettings)Instance._Settings;

        /// <summary>
        /// A new config is built on each access, so it copies Enabled and the palette as they are
        /// at that moment.
        /// </summary>
        public static EeveeConfig PlayerConfig =>
            new EeveeConfig()
            {
                Enabled = Settings.Enabled,
                palette = Settings.fluff,
            };
        /// <summary>
        /// Same palette as PlayerConfig, but Enabled is forced to true regardless of the player's
        /// setting.
        /// </summary>
        public static EeveeConfig AllEeveeConfig =>
            new EeveeConfig()
            {
                Enabled = true,
                palette = PlayerConfig.palette,
            };

        /// <summary>
        /// Load and Unload both check this metadata, so the PlayerSprite.Render hook is added and
        /// removed only while a matching dependency is loaded.
        /// </summary>
        public static EverestModuleMetadata CelesteNetMeta = new EverestModuleMetadata()
        {
            Name = "CelesteNet.Client",
            Version = new System.Version(2, 0, 0)
        };

        //This is so things don't crash when SMH it not installed or no skin mod selected
        private static bool CheckSMH()
        {
            EverestModule SMH_module;
            // Looked up again on every call, which lets a change of selected skin in SkinModHelper
            // take effect without reloading this module.
            if (Everest.Loader.TryGetDependency(new EverestModuleMetadata() { Name = "SkinModHelper", Version = new System.Version(0, 5, 0) }, out SMH_module))
            {
                SkinModHelper_Settings = SMH_module._Settings;
                // True only when the selected skin mod id is exactly "Fenvibex_Eevee". Null
                // settings count as not selected.
                return SkinModHelper_Settings != null && DynamicData.For(SkinModHelper_Settings).Get<string>("SelectedSkinMod") == "Fenvibex_Eevee";
            }
            else
            {
                // SkinModHelper not installed at version 0.5.0 or newer, so the skin is never
                // forced on through this path.
                return false;
            }
        }
        
        /// <summary>
        /// Every hook added here has a matching removal in Unload; a new hook needs both, or it
        /// stays attached after unloading.
        /// </summary>
        public override void Load()
        {
            // Selective Hooks
            On.Celeste.PlayerSprite.ctor += onCelesteSpriteEeveeConstructor;
            On.Celeste.Player.Render += onCelesteEeveeRender;
            On.Celeste.Player.UpdateHair += OnCelesteEeveeHair;
            On.Celeste.Player.GetCurrentTrailColor += OnCelesteEeveeTrail;
            //SkinModHelper
            // This is checked once at load. Later calls use this flag together with CheckSMH.
            SMHloaded = Everest.Loader.TryGetDependency(new EverestModuleMetadata() { Name = "SkinModHelper", Version = new System.Version(0, 5, 0) }, out _);

            // Sprite Hooks
            On.Monocle.SpriteBank.Create += onMonocleEeveeCreate;
            On.Monocle.SpriteBank.CreateOn += onMonocleEeveeCreateOn;

            // Dead Body Hooks
            On.Celeste.PlayerDeadBody.Render += onCelesteEeveeDeadbody;

            // Playback Hooks
            On.Celeste.WaveDashPlaybackTutorial.Render += onCelesteEeveeTutorial;
            On.Celeste.WaveDashPlaybackTutorial.CreateTrail += onCelesteEeveeTutorialTrail;

            // Refill and Dash Updates
            On.Celeste.Player.DashUpdate += onEeveeDashUpdate;

            //CelesteNet
            if (Everest.Loader.DependencyLoaded(CelesteNetMeta))
            {
                // Added only when CelesteNet is present; Unload repeats the same test before
                // removing it.
                On.Celeste.PlayerSprite.Render += onPlayerSpriteRenderCelestenet;
            }
        }

        /// <summary>
        /// Clears the palette and detaches hooks in the same grouping Load used.
        /// </summary>
        public override void Unload()
        {
            //Unload Variables
            palette = null;
            On.Celeste.PlayerSprite.ctor -= onCelesteSpriteEeveeConstructor;
            On.Celeste.Player.Render -= onCelesteEeveeRender;
            On.Celeste.Player.UpdateHair -= OnCelesteEeveeHair;
            On.Celeste.Player.GetCurrentTrailColor -= OnCelesteEeveeTrail;
            On.Monocle.SpriteBank.Create -= onMonocleEeveeCreate;
            On.Monocle.SpriteBank.CreateOn -= onMonocleEeveeCreateOn;
            On.Celeste.PlayerDeadBody.Render -= onCelesteEeveeDeadbody;
            On.Celeste.WaveDashPlaybackTutorial.Render -= onCelesteEeveeTutorial;
            On.Celeste.WaveDashPlaybackTutorial.CreateTrail -= onCelesteEeveeTutorialTrail;
            On.Celeste.Player.DashUpdate -= onEeveeDashUpdate;
            if (Everest.Loader.DependencyLoaded(CelesteNetMeta))
            {
                // Uses the same CelesteNetMeta check as Load so removal matches whether the hook
                // was attached.
                On.Celeste.PlayerSprite.Render -= onPlayerSpriteRenderCelestenet;
            }
            // Releases the effect created in LoadContent.
            FxEeveeGrading.Dispose();
        }

        //Effect Load
        public override void LoadContent(bool firstLoad)
        {
            base.LoadContent(firstLoad);
            // The graphics device comes from the content service provider, which the Effect
            // constructor below needs.
            IGraphicsDeviceService service = Engine.Instance.Content.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            //Load Effect Files
            ModAsset FxEeveeGradingFile = Everest.Content.Get("Effect/EeveeShader.cso", true);
            // Builds the effect from the raw bytes of the compiled shader asset.
            FxEeveeGrading = new Effect(service.GraphicsDevice, FxEeveeGradingFile.Data);
        }

        // Set your variables here!
        public override void Initialize()
        {
            // Creates the palette texture manager the render hooks write into; they call it
            // directly, so it must exist before they run.
            palette = new ColorGradeManager();
            // Loads the bundled palette list, then merges external palettes only if the reader
            // finds content at palettePath.
            Settings.ReadContent("palettes");
            if (EeveeReader.tryGet(Settings.palettePath))
            {
                Settings.externalList = EeveeReader.readContents(Settings.palettePath);
                Settings.createList = EeveeConverter.getNames(Settings.palettePath);
            }
            
            // No stored palette yet, so one of the built-in palettes is picked at random: Next(9)
            // yields 0 to 8 and that index is mapped to a name and then to colors.
            if (Settings.fluff == null)
            {
                Settings.InternalOpt = rand.Next(9);
                Settings.fluff = SkinPalette.StringtoColor(Settings.paletteList[Settings.getInternalName(Settings.InternalOpt)]);
            }

            // Next(1000) yields 0 to 999, so values 991 to 999 pass, a chance of 9 in 1000 on each
            // Initialize while not yet shiny.
            if (!Settings.eeveeShiny && rand.Next(1000) > 990)
            {
                Settings.eeveeShiny = true;
                Settings.paletteList.Add("Shiny", Settings.shinyPalette);
                // Index 9 sits one past the 0 to 8 random range, pointing at the "Shiny" entry
                // just added.
                Settings.InternalOpt = 9;
                Settings.Selection = 0;
                Settings.fluff = SkinPalette.StringtoColor(Settings.paletteList["Shiny"]);
            }
            else if (Settings.eeveeShiny)
            {
                // Already shiny from an earlier roll, so the "Shiny" entry is re-added to
                // paletteList without changing the current selection.
                Settings.paletteList.Add("Shiny", Settings.shinyPalette);
            }
        }

        // Create Sprite IL
        public void onCelesteSpriteEeveeConstructor(On.Celeste.PlayerSprite.orig_ctor orig, PlayerSprite self, PlayerSpriteMode mode)
        {
            // Call Normal PlayerSprite Constructor
            orig(self, mode);

            // Create Eevee Sprite on top of PlayerSprite Constructor 
            if ((Settings.Enabled && !SMHloaded) || CheckSMH())
            {
                // Only these three modes have Eevee sprite ids; any other mode keeps the sprite
                // orig just built.
                switch (mode)
                {
                    case PlayerSpriteMode.Madeline:
                        GFX.SpriteBank.CreateOn(self, "eevee");
                        // Frame metadata is registered under the Eevee id, matching the sprite
                        // just created on self.
                        PlayerSprite.CreateFramesMetadata("eevee");
                        break;
                    case PlayerSpriteMode.MadelineNoBackpack:
                        GFX.SpriteBank.CreateOn(self, "eevee_no_backpack");
                        PlayerSprite.CreateFramesMetadata("eevee_no_backpack");
                        break;
                    case PlayerSpriteMode.Playback:
                        GFX.SpriteBank.CreateOn(self, "eevee_playback");
                        PlayerSprite.CreateFramesMetadata("eevee_playback");
                        break;
                    default: break;
                }
            }
        }

        // Player Rendering
        public void onCelesteEeveeRender(On.Celeste.Player.orig_Render orig, Player self)
        {
            //Skinmod Helper Check
            if ((Settings.Enabled && !SMHloaded) || CheckSMH())
            {
                //Grading
                Engine.Graphics.GraphicsDevice.Textures[1] = null;
                Effect fxGrading = GFX.FxColorGrading;
                fxGrading.CurrentTechnique = fxGrading.Techniques["ColorGradeSingle"];
                // Dashes is clamped to 0 to 4 before use as an index: -1 becomes 0 and 7 becomes
                // 4.
                palette.writeColor(Settings.fluff, (Math.Min(Math.Max(self.Dashes, 0),4)));
                // With dash colors off, the dash slot takes the player's current hair color
                // instead of the palette's dash color.
                if (!Settings.dashEnabled) { palette.CustomDash(self.Hair.Color); }
                // The grading technique samples texture slot 1, so the palette texture must be
                // bound there before drawing.
                Engine.Graphics.GraphicsDevice.Textures[1] = palette.colorGrade;
                //Celesteskins rendering
                Draw.SpriteBatch.End();
                // The batch is restarted with the grading effect and the level camera matrix so
                // only the player is drawn through the palette.
                Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, fxGrading, (self.Scene as Level).GameplayRenderer.Camera.Matrix);
                orig(self);
                Draw.SpriteBatch.End();
                // Restarted without the effect so entities drawn after the player are not
                // recolored.
                Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullNone, null, (self.Scene as Level).GameplayRenderer.Camera.Matrix);
            }
            else
            {
                orig(self);
            }
        }
        
        //Eevee Player Hair IL
        public void OnCelesteEeveeHair(On.Celeste.Player.orig_UpdateHair orig, Player self, bool applyGravity)
        {
            // orig runs first so the color set below overrides the color UpdateHair just assigned.
            orig(self,applyGravity);
            //Skimmod helper check
            if (((Settings.Enabled && Settings.dashEnabled) && self.StateMachine.State != Player.StStarFly && !SMHloaded) || (Settings.dashEnabled && self.StateMachine.State != Player.StStarFly && CheckSMH()))
            {
                self.Hair.Color = Settings.fluff.dash[(Math.Min(Math.Max(self.Dashes, 0), 4))];
            }
        }
        //Eevee Player Trail IL
        public Color OnCelesteEeveeTrail(On.Celeste.Player.orig_GetCurrentTrailColor orig, Player self)
        {
            if ((Settings.Enabled && Settings.dashEnabled && !SMHloaded) || (Settings.dashEnabled && CheckSMH()))
            {
                // Same clamped 0 to 4 dash index as the hair color, so trail and hair agree.
                return Settings.fluff.dash[(Math.Min(Math.Max(self.Dashes, 0), 4))];
            }
            else return orig(self);
        }

        // Dash Particles
        private int onEeveeDashUpdate(On.Celeste.Player.orig_DashUpdate orig, Player self)
        {
           if ((Settings.Enabled && Settings.dashEnabled && !SMHloaded) || (Settings.dashEnabled && CheckSMH()))
            {
                // Player.P_DashA, P_DashB and P_DashBadB are static and shared, so they are
                // replaced only for the duration of orig and then put back.
                Color dashColor = Settings.fluff.dash[(Math.Min(Math.Max(self.Dashes, 0), 4))];
                ParticleType dashA = Player.P_DashA;
                ParticleType dashB = Player.P_DashB;
                ParticleType dashBad = Player.P_DashBadB;
                
                Player.P_DashA = new ParticleType(Player.P_DashA)
                {
                    Color = dashColor,
                    Color2 = dashColor,
                };
                // Both are copies of the already recolored P_DashA, so all three particle kinds
                // share the dash color.
                Player.P_DashB = new ParticleType(Player.P_DashA);
                Player.P_DashBadB = new ParticleType(Player.P_DashA);
                
                int result = orig(self);


                // Restored after orig so particles spawned outside this call use the original
                // types.
                Player.P_DashA = dashA;
                Player.P_DashB = dashB;
                Player.P_DashBadB = dashBad;
                
                return result;
            }
           else
           {
               return orig(self);
           }
        }
        // Match Frame Data to the PlayerSprite
        private Sprite onMonocleEeveeCreate(On.Monocle.SpriteBank.orig_Create orig, SpriteBank self, string id)
        {
            // The "eevee_" prefix is applied only when such an entry exists; other ids fall
            // through to the normal sprite unchanged.
            if ((self.SpriteData.ContainsKey("eevee_" + id)) && ((Settings.Enabled && !SMHloaded) || CheckSMH()))
            {
                id = "eevee_" + id;
            }
            return orig(self, id);
        }
        private Sprite onMonocleEeveeCreateOn(On.Monocle.SpriteBank.orig_CreateOn orig, SpriteBank self, Sprite sprite, string id)
        {
            //Skinmod Helper Check
            if (self.SpriteData.ContainsKey("eevee_" + id) && ((Settings.Enabled && !SMHloaded) || CheckSMH()))
            {
                // Same prefixing rule as Create, applied when a sprite is rebuilt in place.
                id = "eevee_" + id;
            }
            return orig(self, sprite, id);
        }

        // Dead Body Render
        
        private void onCelesteEeveeDeadbody(On.Celeste.PlayerDeadBody.orig_Render orig, PlayerDeadBody self)
        {
            // The dash count comes from the dead body's private "player" field, so the palette
            // shows the dashes held at death.
            DynData<PlayerDeadBody> playerDeadBodyData = new DynData<PlayerDeadBody>(self);
            int lastDashes = playerDeadBodyData.Get<Player>("player").Dashes;
            Color hairColor = playerDeadBodyData.Get<Color>("initialHairColor");
          
            if ((Settings.Enabled && !SMHloaded) || CheckSMH())
            {
                Engine.Graphics.GraphicsDevice.Textures[1] = null;
                Effect fxGrading = GFX.FxColorGrading;
                fxGrading.CurrentTechnique = fxGrading.Techniques["ColorGradeSingle"];
                palette.writeColor(Settings.fluff, (Math.Min(Math.Max(lastDashes,0),4)));
                // initialHairColor stands in for the dash color when dash colors are off, as hair
                // color does in the live render hook.
                if (!Settings.dashEnabled) { palette.CustomDash(hairColor); }
                Engine.Graphics.GraphicsDevice.Textures[1] = palette.colorGrade;
                Draw.SpriteBatch.End();
                // Unlike the live player hook this pass uses PointWrap; both passes restart plain
                // afterwards.
                Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullNone, fxGrading, (self.Scene as Level).GameplayRenderer.Camera.Matrix);
                orig(self);
                Draw.SpriteBatch.End();
                Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, DepthStencilState.None, RasterizerState.CullNone, null, (self.Scene as Level).GameplayRenderer.Camera.Matrix);
            }
            else
            {
                orig(self);
            }
        }
        // Tutorial Render
        private void onCelesteEeveeTutorial(On.Celeste.WaveDashPlaybackTutorial.orig_Render orig, WaveDashPlaybackTutorial self, Vector2 position, float scale)
        {
            // The private tag, hasUpdated and Playback fields are read so this method can redo the
            // tutorial's drawing with the grading effect.
            DynData<WaveDashPlaybackTutorial> tutorialdata = new DynData<WaveDashPlaybackTutorial>(self);
            var tag = tutorialdata.Get<int>("tag");
            var hasUpdated = tutorialdata.Get<bool>("hasUpdated");
            PlayerPlayback playback = tutorialdata.Get<PlayerPlayback>("Playback");
            
            if ((Settings.Enabled && !SMHloaded) || CheckSMH())
            {
                Engine.Graphics.GraphicsDevice.Textures[1] = null;
            Effect fxGrading = GFX.FxColorGrading;
            fxGrading.CurrentTechnique = fxGrading.Techniques["ColorGradeSingle"];
            // No writeColor call here, so the tutorial uses whatever the palette texture last
            // held.
            Engine.Graphics.GraphicsDevice.Textures[1] = palette.colorGrade;
                
            // Scaling by 4 before translating draws the small playback scene enlarged at the given
            // screen position.
            Matrix matrix = Matrix.CreateScale(4) * Matrix.CreateTranslation(position.X, position.Y, 0f);
            Draw.SpriteBatch.End();
            Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, fxGrading, matrix);
            
            // Only trail snapshots, slash effects and speed rings carrying this tutorial's tag are
            // drawn, keeping other scenes' effects out.
            foreach (TrailManager.Snapshot snapshot in Engine.Scene.Tracker.GetEntities<TrailManager.Snapshot>())
            {
                if (snapshot.Tag == tag)
                {
                    snapshot.Render();
                }
            }
            foreach (SlashFx slashFx in Engine.Scene.Tracker.GetEntities<SlashFx>())
            {
                if (slashFx.Tag == tag && slashFx.Visible)
                {
                    slashFx.Render();
                }
            }
            foreach (SpeedRing speedRing in Engine.Scene.Tracker.GetEntities<SpeedRing>())
            {
                if (speedRing.Tag == tag)
                {
                    speedRing.Render();
                }
            }
            // The playback is drawn only once it has updated, so it does not appear before its
            // first frame.
            if (playback.Visible && hasUpdated)
            {
                playback.Render();
            }
            if (self.OnRender != null)
            {
                self.OnRender();
            }
            Draw.SpriteBatch.End();
            // After the graded pass, the batch is reopened with default state for what follows.
            Draw.SpriteBatch.Begin();
            }
            else
            {
                orig(self, position, scale);
            }
        }
        private void onCelesteEeveeTutorialTrail(On.Celeste.WaveDashPlaybackTutorial.orig_CreateTrail orig, WaveDashPlaybackTutorial self)
        {
            DynData<WaveDashPlaybackTutorial> tutorialdata = new DynData<WaveDashPlaybackTutorial>(self);
            var tag = tutorialdata.Get<int>("tag");
            PlayerPlayback playback = tutorialdata.Get<PlayerPlayback>("Playback");

            if ((Settings.Enabled && !SMHloaded) || CheckSMH())
            {
                // The trail always uses dash[0], the palette's zero-dash color, and keeps this
                // tutorial's tag so the render hook above picks it up.
                TrailManager.Add(playback.Position, playback.Sprite, playback.Hair, playback.Sprite.Scale, Settings.fluff.dash[0], 0, 1f, false, false).Tag = tag;
            }
            else
            {
                orig(self);
            }
        }

        //Hot swap
        
        //Sprite Hotswap
        public void trySwapSkin(PlayerSprite sprite, bool enable)
        {
            // A bool stored on the sprite records whether it currently shows the Eevee skin; a
            // missing value counts as false.
            var d_sprite = DynamicData.For(sprite);
            bool eeveeEnabled = false;
            if (d_sprite.TryGet<bool?>("eeveeskin_enabled", out bool? val)) eeveeEnabled = (bool)val;

            // Nothing happens when the sprite already matches the requested state, so repeated
            // calls are cheap.
            if (eeveeEnabled != enable)
            {
                string newSpriteName = "";
                switch (sprite.Mode)
                {
                    case PlayerSpriteMode.Madeline:
                        newSpriteName = enable ? "eevee" : "player";
                        break;
                    case PlayerSpriteMode.MadelineNoBackpack:
                        newSpriteName = enable ? "eevee_no_backpack" : "player_no_backpack";
                        break;
                    case PlayerSpriteMode.Playback:
                        newSpriteName = enable ? "eevee_playback" : "player_playback";
                        break;
                    // Other modes return before the marker is written, so their state stays
                    // unchanged.
                    default: return;
                }
                d_sprite.Set("eeveeskin_enabled", enable);

                //store original frame and position
                Vector2 position = sprite.Position;
                Color color = sprite.Color;
                String currentAnim = sprite.CurrentAnimationID;
                // Position, color, animation and frame are saved because CreateOn rebuilds the
                // sprite from the bank entry.
                int currentFrame = sprite.CurrentAnimationFrame;

                //create new sprite
                GFX.SpriteBank.CreateOn(sprite, newSpriteName);
                //set all previously stored variables to new texture
                sprite.Position = position;
                sprite.SetColor(color);
                // An empty animation id skips Play, which leaves the new sprite on its default
                // animation.
                if (currentAnim != "")
                {
                    sprite.Play(currentAnim);
                    sprite.SetAnimationFrame(currentFrame);
                }
            }
        }
    }
    /// <summary>
    /// Holds palette data as one list of strings per named region, each property settable for
    /// population from data.
    /// </summary>
    public class Palette
    {
        public List<string> ears1 { get; set; }
        public List<string> ears2 { get; set; }
        public List<string> ears3 { get; set; }
        public List<string> hair { get; set; }
        public List<string> fluff1 { get; set; }
        public List<string> fluff2 { get; set; }
        public List<string> tail1 { get; set; }
        public List<string> tail2 { get; set; }
        public List<string> tail3 { get; set; }
        public List<string> eyes { get; set; }
        public List<string> face1 { get; set; }
        public List<string> face2 { get; set; }
        public List<string> frontPaw1 { get; set; }
        public List<string> FrontPaw2 { get; set; }
        public List<string> backPaw1 { get; set; }
        public List<string> backPaw2 { get; set; }
        public List<string> frontPaw3 { get; set; }
        public List<string> frontPaw4 { get; set; }
        public List<string> backPaw3 { get; set; }
        public List<string> backPaw4 { get; set; }
        public List<string> body1 { get; set; }
        public List<string> body2 { get; set; }
        public List<string> tail4 { get; set; }
        public List<string> tail5 { get; set; }
        public List<string> body3 { get; set; }
        public List<string> body4 { get; set; }
        public List<string> dash { get; set; }
        public List<string> outline { get; set; }
        public List<string> mouth { get; set; }
    }
}
