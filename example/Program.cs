// The start: does the host's part (the game with Everest, both stood in by stubs/) and prints
// what the mod did. Run from the mod folder (the repo root), or pass its path.
using System;
using System.IO;
using System.Linq;
using Celeste;
using Celeste.Mod;
using Celeste.Mod.Eevee_Skinmod;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Monocle;

// The mod folder is the first argument or, with none, the working directory, made absolute.
string modFolder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
new Engine();
Level level = new();
// The level becomes the current scene before the mod loads, since trail snapshots and relayed
// ghosts are added to Engine.Scene.
Engine.Scene = level;
Everest.PathSettings = Path.Combine(modFolder, "Saves");
Everest.Loader.LoadDir(modFolder);
// The mod's module is taken as the last one registered by the load.
EverestModule module = Everest.Modules.Last();
EeveeSettings settings = (EeveeSettings)module._Settings;
Console.WriteLine($"Loaded {module.Metadata.Name} {module.Metadata.Version}; palette: {settings.getInternalName(settings.InternalOpt)}");

TextMenu menu = new();
module.CreateModMenuSection(menu, false);
Console.WriteLine("Options: " + string.Join(", ", menu.Items.Where(item => item.Visible).Select(item => item.Label)));

Player player = new(new Vector2(16, 16), PlayerSpriteMode.Madeline);
level.Add(player);
level.Update();
level.Render();
Print("Frame");

// With no dashes left and the dash state set, the next Update runs one dash step, leaving a trail
// snapshot and a particle for the line below to read.
player.Dashes = 0;
player.StateMachine.State = Player.StDash;
level.Update();
Console.WriteLine($"Dash: hair {player.Hair.Color}, trail {level.Tracker.GetEntity<TrailManager.Snapshot>().Color}, particles {level.ParticlesFG.Emitted.Last().Color}");
level.Render();
Print("After the dash");

player.Die(Vector2.Zero);
level.Render();
Print("Death");

module.SaveSettings();
Console.WriteLine("Settings saved to " + Everest.PathSettings);

void Print(string title)
{
    Console.WriteLine(title + ":");
    foreach (DrawCall call in Draw.SpriteBatch.Log)
    {
        Console.WriteLine($"  drew {call.Texture} {call.Color} under {call.Technique ?? "no effect"}");
        if (call.Effect != null && call.Texture != "hair")
            Console.WriteLine("    grade: " + string.Join(" ", typeof(Palette).GetProperties().Select((part, k) => $"{part.Name}={call.Grade[k / 16 * 256 + k % 16]}")));
    }
    // Clearing the log makes each heading list only the draws made since the previous one.
    Draw.SpriteBatch.Log.Clear();
}
