// Stand-in for the game itself (Celeste is not here): the level, the player and what draws it,
// the playback tutorial, the game's globals and the options menu's items. A level renders its
// entities in one batch under the camera; the player dashes, recolours its hair and dies as the
// mod's hooks need; menu items are worked with LeftPressed / RightPressed / ConfirmPressed.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Monocle;

namespace Celeste
{
    public static class GFX
    {
        public static SpriteBank SpriteBank;
        public static Effect FxColorGrading;
    }

    public class SaveData
    {
        public static SaveData Instance;
        public Assists Assists;
    }

    public struct Assists
    {
        public bool PlayAsBadeline;
    }

    public class GameplayRenderer
    {
        public Camera Camera = new();
    }

    public class Level : Scene
    {
        public GameplayRenderer GameplayRenderer = new();
        public ParticleSystem ParticlesFG = new();

        /// <summary>
        /// The whole scene is drawn in one batch under the camera here, where the game draws
        /// through its renderers and buffers.
        /// </summary>
        public override void Render()
        {
            Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, GameplayRenderer.Camera.Matrix);
            base.Render();
            Draw.SpriteBatch.End();
        }
    }

    public enum PlayerSpriteMode { Madeline, MadelineNoBackpack, Badeline, MadelineAsBadeline, Playback }

    public class PlayerSprite : Sprite
    {
        /// <summary>The game's sprite id for each mode.</summary>
        internal static readonly string[] Ids = { "player", "player_no_backpack", "badeline", "player_badeline", "player_playback" };
        public PlayerSpriteMode Mode { get; private set; }

        public PlayerSprite(PlayerSpriteMode mode) => On.Celeste.PlayerSprite.Invoke_ctor((self, m) =>
        {
            self.Mode = m;
            GFX.SpriteBank.CreateOn(self, Ids[(int)m]);
        }, this, mode);

        /// <summary>Reads the frame metadata of a sprite id; an unknown id throws.</summary>
        public static void CreateFramesMetadata(string sprite) => _ = GFX.SpriteBank.SpriteData[sprite].Animations;
        public override void Render() => On.Celeste.PlayerSprite.Invoke_Render(self => self.RenderSprite(), this);
        private void RenderSprite() => base.Render();
    }

    public class PlayerHair : Component
    {
        public Color Color;
        /// <summary>
        /// Hair is one logged draw in this stub, while the game's hair draws a texture for each of
        /// its nodes.
        /// </summary>
        public override void Render() => Draw.SpriteBatch.Draw("hair", Color);
    }

    public class Player : Entity
    {
        public const int StNormal = 0, StDash = 2, StStarFly = 19;
        public static readonly Color NormalHairColor = new(0xAC, 0x32, 0x32), UsedHairColor = new(0x44, 0xB7, 0xFF), TwoDashesHairColor = new(0xFF, 0x6D, 0xEF);
        public static ParticleType P_DashA = new() { Color = NormalHairColor, Color2 = new(0xFF, 0x8C, 0x8C) };
        public static ParticleType P_DashB = new() { Color = TwoDashesHairColor, Color2 = new(0xFF, 0xB5, 0xF7) };
        public static ParticleType P_DashBadB = new() { Color = new(0x9B, 0x3F, 0xB5), Color2 = new(0xC7, 0x8C, 0xE0) };

        public PlayerSprite Sprite;
        public PlayerHair Hair = new();
        public StateMachine StateMachine = new();
        public int Dashes = 1;
        public PlayerSpriteMode DefaultSpriteMode;
        private PlayerSpriteMode? nextSpriteMode;

        public Player(Vector2 position, PlayerSpriteMode spriteMode)
        {
            Position = position;
            DefaultSpriteMode = spriteMode;
            Add(StateMachine);
            Add(Hair);
            ResetSprite(spriteMode);
        }

        public void ResetSprite(PlayerSpriteMode mode)
        {
            if (Sprite != null) Remove(Sprite);
            Add(Sprite = new PlayerSprite(mode));
        }

        public void ResetSpriteNextFrame(PlayerSpriteMode mode) => nextSpriteMode = mode;

        /// <summary>
        /// Only the dash state is stepped here, once and straight back to normal, while the game's
        /// state machine runs each state's update every frame.
        /// </summary>
        public override void Update()
        {
            if (nextSpriteMode is PlayerSpriteMode mode)
            {
                nextSpriteMode = null;
                ResetSprite(mode);
            }
            if (StateMachine.State == StDash) StateMachine.State = DashUpdate();
            UpdateHair(true);
        }

        private static Color DashColor(int dashes) => dashes == 0 ? UsedHairColor : dashes == 1 ? NormalHairColor : TwoDashesHairColor;

        public void UpdateHair(bool applyGravity) => On.Celeste.Player.Invoke_UpdateHair((self, gravity) => self.Hair.Color = DashColor(self.Dashes), this, applyGravity);
        public Color GetCurrentTrailColor() => On.Celeste.Player.Invoke_GetCurrentTrailColor(self => DashColor(self.Dashes), this);

        /// <summary>One dash step: dash particles and a trail, then back to the normal state.</summary>
        private int DashUpdate() => On.Celeste.Player.Invoke_DashUpdate(self =>
        {
            self.SceneAs<Level>().ParticlesFG.Emit(self.Dashes > 1 ? P_DashB : P_DashA, self.Position);
            TrailManager.Add(self.Position, self.Sprite, self.Hair, self.Sprite.Scale, self.GetCurrentTrailColor(), 1);
            return StNormal;
        }, this);

        public override void Render() => On.Celeste.Player.Invoke_Render(self => self.RenderPlayer(), this);
        private void RenderPlayer() => base.Render();

        /// <summary>
        /// This stub always makes a dead body and ignores the direction; in the game, dying can
        /// return null (as under the invincibility assist) and the direction sets how the body
        /// bounces.
        /// </summary>
        public PlayerDeadBody Die(Vector2 direction)
        {
            PlayerDeadBody body = new(this, direction);
            Scene.Add(body);
            Scene.Remove(this);
            return body;
        }
    }

    public class PlayerDeadBody : Entity
    {
        private readonly Player player;
        private readonly Color initialHairColor;

        public PlayerDeadBody(Player player, Vector2 direction)
        {
            this.player = player;
            initialHairColor = player.Hair.Color;
            Position = player.Position;
            Add(player.Hair);
            Add(player.Sprite);
        }

        public override void Render() => On.Celeste.PlayerDeadBody.Invoke_Render(self => self.RenderBody(), this);
        private void RenderBody() => base.Render();
    }

    public class PlayerPlayback : Entity
    {
        public PlayerHair Hair = new();
        public PlayerSprite Sprite = new(PlayerSpriteMode.Playback);

        public PlayerPlayback()
        {
            Add(Hair);
            Add(Sprite);
        }
    }

    public static class TrailManager
    {
        public class Snapshot : Entity
        {
            public Color Color;
            public override void Render() => Draw.SpriteBatch.Draw("trail", Color);
        }

        /// <summary>
        /// Sprite, hair, scale, depth, duration and the two flags are ignored and the snapshot
        /// never fades or leaves the scene, unlike the game, where a snapshot copies the sprite and
        /// hair and is removed once its duration runs out.
        /// </summary>
        public static Snapshot Add(Vector2 position, Sprite sprite, PlayerHair hair, Vector2 scale, Color color, int depth, float duration = 1f, bool frozenUpdate = false, bool useRawDeltaTime = false)
        {
            Snapshot snapshot = new() { Position = position, Color = color };
            Engine.Scene.Add(snapshot);
            return snapshot;
        }
    }

    public class SlashFx : Entity { }
    public class SpeedRing : Entity { }

    /// <summary>Plays a recorded player back, drawn at a position and scale; what it leaves in the scene carries its tag.</summary>
    public class WaveDashPlaybackTutorial
    {
        public PlayerPlayback Playback = new();
        public Action OnRender;
        private readonly int tag;
        private bool hasUpdated;

        public WaveDashPlaybackTutorial(int tag) { this.tag = tag; }

        public void Update()
        {
            hasUpdated = true;
            CreateTrail();
        }

        private void CreateTrail() => On.Celeste.WaveDashPlaybackTutorial.Invoke_CreateTrail(self =>
            TrailManager.Add(self.Playback.Position, self.Playback.Sprite, self.Playback.Hair, self.Playback.Sprite.Scale, Player.UsedHairColor, 0).Tag = self.tag, this);

        public void Render(Vector2 position, float scale) => On.Celeste.WaveDashPlaybackTutorial.Invoke_Render((self, p, s) => self.RenderPlayback(p, s), this, position, scale);

        private void RenderPlayback(Vector2 position, float scale)
        {
            Draw.SpriteBatch.End();
            Draw.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null, Matrix.CreateScale(scale) * Matrix.CreateTranslation(position.X, position.Y, 0f));
            foreach (Entity snapshot in Engine.Scene.Tracker.GetEntities<TrailManager.Snapshot>())
                if (snapshot.Tag == tag) snapshot.Render();
            if (Playback.Visible && hasUpdated) Playback.Render();
            OnRender?.Invoke();
            Draw.SpriteBatch.End();
            Draw.SpriteBatch.Begin();
        }
    }

    public class TextMenu
    {
        public List<Item> Items = new();

        public TextMenu Add(Item item)
        {
            Items.Add(item);
            return this;
        }

        public abstract class Item
        {
            public string Label;
            public bool Visible = true, Disabled;

            /// <summary>
            /// No description item is added here, while the game inserts one under the item.
            /// </summary>
            public Item AddDescription(TextMenu menu, string description) => this;

            public virtual void LeftPressed() { }
            public virtual void RightPressed() { }
            public virtual void ConfirmPressed() { }
        }

        public abstract class Option<T> : Item
        {
            public List<(string Label, T Value)> Values = new();
            public int Index;
            protected Action<T> OnValueChange;
            // What the host draws beside the label.
            public string Shown => Values[Index].Label;

            public override void LeftPressed() { if (Index > 0) Move(-1); }
            public override void RightPressed() { if (Index < Values.Count - 1) Move(1); }

            private void Move(int step)
            {
                Index += step;
                OnValueChange?.Invoke(Values[Index].Value);
            }
        }

        public class OnOff : Option<bool>
        {
            public OnOff(string label, bool on)
            {
                Label = label;
                Values.Add(("OFF", false));
                Values.Add(("ON", true));
                Index = on ? 1 : 0;
            }

            public override void ConfirmPressed() { if (Index == 0) RightPressed(); else LeftPressed(); }

            public OnOff Change(Action<bool> action)
            {
                OnValueChange = action;
                return this;
            }
        }

        public class Slider : Option<int>
        {
            public Slider(string label, Func<int, string> values, int min, int max, int value)
            {
                Label = label;
                for (int i = min; i <= max; i++) Values.Add((values(i), i));
                Index = value - min;
            }

            public Slider Change(Action<int> action)
            {
                OnValueChange = action;
                return this;
            }
        }

        public class Button : Item
        {
            private Action onPressed;
            public Button(string label) { Label = label; }

            public Button Pressed(Action action)
            {
                onPressed = action;
                return this;
            }

            public override void ConfirmPressed() => onPressed?.Invoke();
        }
    }

    public static class TextMenuExt
    {
        /// <summary>Tabs of items; Left / Right switch the tab.</summary>
        public class OptionSubMenu : TextMenu.Item
        {
            public List<(string Label, List<TextMenu.Item> Items)> Menus = new();
            public int MenuIndex;
            private Action<int> onValueChange;

            public OptionSubMenu(string label) { Label = label; }

            public OptionSubMenu Add(string label, List<TextMenu.Item> items)
            {
                Menus.Add((label, items));
                return this;
            }

            public void SetInitialSelection(int index) => MenuIndex = index;

            public OptionSubMenu Change(Action<int> action)
            {
                onValueChange = action;
                return this;
            }

            public override void LeftPressed() { if (MenuIndex > 0) onValueChange?.Invoke(--MenuIndex); }
            public override void RightPressed() { if (MenuIndex < Menus.Count - 1) onValueChange?.Invoke(++MenuIndex); }
        }

        public class EaseInSubHeaderExt : TextMenu.Item
        {
            public Color TextColor;
            public float HeightExtra;

            public EaseInSubHeaderExt(string title, bool initiallyVisible, TextMenu containingMenu)
            {
                Label = title;
                Visible = initiallyVisible;
            }
        }
    }
}
