// Stand-in for the On.* hooks that MonoMod's HookGen generates for the game (MonoMod is not served
// here): per hooked method an orig_X / hook_X delegate pair and an event. The stand-in method runs
// its vanilla body through every hook added, the last added outermost.
using System;
using Microsoft.Xna.Framework;
using CelestePlayer = Celeste.Player;
using CelestePlayerSprite = Celeste.PlayerSprite;
using CelestePlayerDeadBody = Celeste.PlayerDeadBody;
using CelesteTutorial = Celeste.WaveDashPlaybackTutorial;
using MonocleSprite = Monocle.Sprite;
using MonocleSpriteBank = Monocle.SpriteBank;

namespace On
{
    /// <summary>
    /// A hook here runs only on calls that go through the matching Invoke_ method, as
    /// SpriteBank.Create does, whereas in MonoMod, adding to the event detours the method itself,
    /// so every call runs the hooks.
    /// </summary>
    internal static class HookChain
    {
        internal static TOrig Wrap<THook, TOrig>(THook hooks, TOrig vanilla, Func<THook, TOrig, TOrig> wrap) where THook : Delegate
        {
            foreach (THook hook in hooks?.GetInvocationList() ?? Array.Empty<Delegate>())
                vanilla = wrap(hook, vanilla);
            return vanilla;
        }
    }
}

namespace On.Celeste
{
    public static class PlayerSprite
    {
        public delegate void orig_ctor(CelestePlayerSprite self, global::Celeste.PlayerSpriteMode mode);
        public delegate void hook_ctor(orig_ctor orig, CelestePlayerSprite self, global::Celeste.PlayerSpriteMode mode);
        public static event hook_ctor ctor;
        internal static void Invoke_ctor(orig_ctor vanilla, CelestePlayerSprite self, global::Celeste.PlayerSpriteMode mode) => HookChain.Wrap(ctor, vanilla, (h, o) => (s, m) => h(o, s, m))(self, mode);

        public delegate void orig_Render(CelestePlayerSprite self);
        public delegate void hook_Render(orig_Render orig, CelestePlayerSprite self);
        public static event hook_Render Render;
        internal static void Invoke_Render(orig_Render vanilla, CelestePlayerSprite self) => HookChain.Wrap(Render, vanilla, (h, o) => s => h(o, s))(self);
    }

    public static class Player
    {
        public delegate void orig_Render(CelestePlayer self);
        public delegate void hook_Render(orig_Render orig, CelestePlayer self);
        public static event hook_Render Render;
        internal static void Invoke_Render(orig_Render vanilla, CelestePlayer self) => HookChain.Wrap(Render, vanilla, (h, o) => s => h(o, s))(self);

        public delegate void orig_UpdateHair(CelestePlayer self, bool applyGravity);
        public delegate void hook_UpdateHair(orig_UpdateHair orig, CelestePlayer self, bool applyGravity);
        public static event hook_UpdateHair UpdateHair;
        internal static void Invoke_UpdateHair(orig_UpdateHair vanilla, CelestePlayer self, bool applyGravity) => HookChain.Wrap(UpdateHair, vanilla, (h, o) => (s, g) => h(o, s, g))(self, applyGravity);

        public delegate Color orig_GetCurrentTrailColor(CelestePlayer self);
        public delegate Color hook_GetCurrentTrailColor(orig_GetCurrentTrailColor orig, CelestePlayer self);
        public static event hook_GetCurrentTrailColor GetCurrentTrailColor;
        internal static Color Invoke_GetCurrentTrailColor(orig_GetCurrentTrailColor vanilla, CelestePlayer self) => HookChain.Wrap(GetCurrentTrailColor, vanilla, (h, o) => s => h(o, s))(self);

        public delegate int orig_DashUpdate(CelestePlayer self);
        public delegate int hook_DashUpdate(orig_DashUpdate orig, CelestePlayer self);
        public static event hook_DashUpdate DashUpdate;
        internal static int Invoke_DashUpdate(orig_DashUpdate vanilla, CelestePlayer self) => HookChain.Wrap(DashUpdate, vanilla, (h, o) => s => h(o, s))(self);
    }

    public static class PlayerDeadBody
    {
        public delegate void orig_Render(CelestePlayerDeadBody self);
        public delegate void hook_Render(orig_Render orig, CelestePlayerDeadBody self);
        public static event hook_Render Render;
        internal static void Invoke_Render(orig_Render vanilla, CelestePlayerDeadBody self) => HookChain.Wrap(Render, vanilla, (h, o) => s => h(o, s))(self);
    }

    public static class WaveDashPlaybackTutorial
    {
        public delegate void orig_Render(CelesteTutorial self, Vector2 position, float scale);
        public delegate void hook_Render(orig_Render orig, CelesteTutorial self, Vector2 position, float scale);
        public static event hook_Render Render;
        internal static void Invoke_Render(orig_Render vanilla, CelesteTutorial self, Vector2 position, float scale) => HookChain.Wrap(Render, vanilla, (h, o) => (s, p, c) => h(o, s, p, c))(self, position, scale);

        public delegate void orig_CreateTrail(CelesteTutorial self);
        public delegate void hook_CreateTrail(orig_CreateTrail orig, CelesteTutorial self);
        public static event hook_CreateTrail CreateTrail;
        internal static void Invoke_CreateTrail(orig_CreateTrail vanilla, CelesteTutorial self) => HookChain.Wrap(CreateTrail, vanilla, (h, o) => s => h(o, s))(self);
    }
}

namespace On.Monocle
{
    public static class SpriteBank
    {
        public delegate MonocleSprite orig_Create(MonocleSpriteBank self, string id);
        public delegate MonocleSprite hook_Create(orig_Create orig, MonocleSpriteBank self, string id);
        public static event hook_Create Create;
        internal static MonocleSprite Invoke_Create(orig_Create vanilla, MonocleSpriteBank self, string id) => HookChain.Wrap(Create, vanilla, (h, o) => (s, i) => h(o, s, i))(self, id);

        public delegate MonocleSprite orig_CreateOn(MonocleSpriteBank self, MonocleSprite sprite, string id);
        public delegate MonocleSprite hook_CreateOn(orig_CreateOn orig, MonocleSpriteBank self, MonocleSprite sprite, string id);
        public static event hook_CreateOn CreateOn;
        internal static MonocleSprite Invoke_CreateOn(orig_CreateOn vanilla, MonocleSpriteBank self, MonocleSprite sprite, string id) => HookChain.Wrap(CreateOn, vanilla, (h, o) => (s, p, i) => h(o, s, p, i))(self, sprite, id);
    }
}
