/*
 * Drives the Eevee skin mod end to end under xUnit. Each test clears the registered Everest
 * modules, builds a fresh Engine and Level, writes the saved settings to a new temporary folder
 * and has the loader load the mod from the repository root. It then acts through the mod's menu
 * section and the level's update and render, and compares what the sprite batch logged. Expected
 * grades are computed by reflection from whatever palette the settings now hold. The CelesteNet
 * test runs each client in its own AssemblyLoadContext, so several copies of the static game state
 * can exist in one process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Celeste;
using Celeste.Mod;
using Celeste.Mod.CelesteNet.Client;
using Celeste.Mod.Eevee_Skinmod;
using Celeste.Mod.SkinModHelper;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Monocle;
using Xunit;
using YamlDotNet.Serialization;

namespace Tests;

/// <summary>Each test boots the stand-in game and has the stand-in Everest load the mod, as the example does.</summary>
public class EeveeTests
{
    /// <summary>
    /// Four levels above the build output. The loader finds the mod here, and palette files and the
    /// swatch image are copied from here.
    /// </summary>
    private static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    private static readonly PlayerSpriteMode[] Modes = { PlayerSpriteMode.Madeline, PlayerSpriteMode.MadelineNoBackpack, PlayerSpriteMode.Playback };
    /// <summary>
    /// Shared scene that every Start replaces. AddPlayer, Render and the tracker lookups all read
    /// it, so a test must call Start before using them.
    /// </summary>
    private static Level level;

    /// <summary>Saved settings with the shiny already won, so no shiny roll changes the palette under a test.</summary>
    private static EeveeSettings Start(string savedSettings = "eeveeShiny: true", params EverestModule[] otherMods)
    {
        // Every module is unregistered first so hooks left by an earlier test don't add to the
        // counts. ToList copies the list so the loop doesn't walk the collection it is emptying.
        foreach (EverestModule module in Everest.Modules.ToList()) Everest.Unregister(module);
        new Engine();
        Engine.Scene = level = new Level();
        // A new settings folder on each start keeps one test from reading another's saved file.
        // Passing null skips the write, so the mod starts from its defaults.
        Everest.PathSettings = Directory.CreateTempSubdirectory().FullName;
        if (savedSettings != null) File.WriteAllText(Path.Combine(Everest.PathSettings, "modsettings-Eevee_Skinmod.celeste"), savedSettings);
        // Other mods are registered before the loader runs, so they are present when the mod
        // loads. With CelesteNet this yields one extra hook.
        foreach (EverestModule module in otherMods) Everest.Register(module);
        Everest.Loader.LoadDir(Root);
        return EeveeModule.Settings;
    }

    private static TextMenu Menu(bool inGame = false)
    {
        TextMenu menu = new();
        // inGame is passed through to the mod; the in-game section has one tab fewer.
        EeveeModule.Instance.CreateModMenuSection(menu, inGame);
        return menu;
    }

    /// <summary>
    /// First throws when no item has the label, so a renamed menu item fails the test rather than
    /// being skipped.
    /// </summary>
    private static TextMenu.Item Item(TextMenu menu, string label) => menu.Items.First(item => item.Label == label);
    private static TextMenuExt.OptionSubMenu Tabs(TextMenu menu) => (TextMenuExt.OptionSubMenu)Item(menu, "Selection Type");

    private static Player AddPlayer()
    {
        Player player = new(Vector2.Zero, PlayerSpriteMode.Madeline);
        level.Add(player);
        return player;
    }

    /// <summary>
    /// The log is cleared so it holds only this frame's calls. The live list is returned, so the
    /// next Render empties it too.
    /// </summary>
    private static List<DrawCall> Render()
    {
        Draw.SpriteBatch.Log.Clear();
        level.Render();
        return Draw.SpriteBatch.Log;
    }

    /// <summary>
    /// Palettes are compared by their YAML text, so two separately built palettes match when their
    /// colours do.
    /// </summary>
    private static string Yaml(object value) => new Serializer().Serialize(value);
    /// <summary>
    /// Part k is the SkinPalette field named after the k-th Palette property. Grade and Expected
    /// place part k at column k%16 and row k/16 of the grade. For example, part 17 is read at index
    /// 1*256+1 = 257, and its key colour is (17,17,0).
    /// </summary>
    private static List<Color> Part(SkinPalette palette, int k) => (List<Color>)typeof(SkinPalette).GetField(typeof(Palette).GetProperties()[k].Name).GetValue(palette);

    /// <summary>The grade's key cell of each part, as colours.</summary>
    private static string Grade(DrawCall call) => string.Join(" ", Enumerable.Range(0, 29).Select(k => call.Grade[k / 16 * 256 + k % 16]));

    /// <summary>Each part's colour at that row; a part the palette leaves out keeps its key colour.</summary>
    private static string Expected(SkinPalette palette, int row) =>
        string.Join(" ", Enumerable.Range(0, 29).Select(k => Part(palette, k).Count > row ? Part(palette, k)[row] : new Color(k % 16 * 17, k / 16 * 17, 0)));

    /// <summary>
    /// Single fails when the texture is drawn zero times or more than once. The grading effect and
    /// technique are then checked before the call is returned.
    /// </summary>
    private static DrawCall Graded(List<DrawCall> log, string texture)
    {
        DrawCall call = log.Single(c => c.Texture == texture);
        Assert.Same(GFX.FxColorGrading, call.Effect);
        Assert.Equal("ColorGradeSingle", call.Technique);
        return call;
    }

    /// <summary>
    /// Counts static fields in the On.* hook types that hold a value, so the count is the number of
    /// attached hooks. It is 0 once the mod unloads.
    /// </summary>
    private static int HooksAttached() => typeof(On.Celeste.Player).Assembly.GetTypes().Where(type => type.Namespace?.StartsWith("On.") == true)
        .SelectMany(type => type.GetFields(BindingFlags.NonPublic | BindingFlags.Static)).Count(hook => hook.GetValue(null) != null);

    [Fact]
    public void LoadAttachesTheHooksInitializePicksABuiltInPaletteUnloadDetachesThem()
    {
        Start();
        Assert.Equal(10, HooksAttached());
        // No saved settings and no preset shiny, so Initialize picks the palette; CelesteNet adds
        // the eleventh hook.
        EeveeSettings settings = Start(null, new CelesteNetClientModule());
        Assert.Equal(11, HooksAttached());
        Assert.True(settings.InternalOpt < 9 || settings.eeveeShiny);
        // Whatever index was picked, fluff must be the colours of the built-in palette stored
        // under that name.
        Assert.Equal(Yaml(SkinPalette.StringtoColor(settings.paletteList[settings.getInternalName(settings.InternalOpt)])), Yaml(settings.fluff));
        Everest.Unregister(EeveeModule.Instance);
        Assert.Equal(0, HooksAttached());
    }

    [Fact]
    public void PlayerSpritesAreBuiltFromTheEeveeIdsOnlyWhileEnabled()
    {
        Start();
        Assert.Equal(new[] { "eevee", "eevee_no_backpack", "eevee_playback" }, Modes.Select(mode => new PlayerSprite(mode).Id));
        Assert.Equal("eevee_playback", GFX.SpriteBank.Create("playback").Id);
        Assert.Equal("eevee_no_backpack", GFX.SpriteBank.CreateOn(new Sprite(), "no_backpack").Id);
        // Enabled false in the saved file turns every mode back to the game's own sprite ids.
        Start("eeveeShiny: true\nEnabled: false");
        Assert.Equal(new[] { "player", "player_no_backpack", "player_playback" }, Modes.Select(mode => new PlayerSprite(mode).Id));
    }

    [Fact]
    public void PlayerIsDrawnUnderTheGradeOfItsClampedDashCount_CustomDashOffGradesTheHairColour()
    {
        EeveeSettings settings = Start();
        Player player = AddPlayer();
        // Six dashes are graded with row 4 of each part, because the count is clamped.
        player.Dashes = 6;
        Assert.Equal(Expected(settings.fluff, 4), Grade(Graded(Render(), "eevee")));
        // Pressing Custom Dash turns it off, as the saved-settings test shows with dashEnabled
        // false.
        Item(Menu(), "Custom Dash").ConfirmPressed();
        level.Update();
        string[] grade = Grade(Graded(Render(), "eevee")).Split(' ');
        // With custom dash off, parts 4, 5 and 26 take the game's two-dash hair colour.
        Assert.Equal(Enumerable.Repeat(Player.TwoDashesHairColor.ToString(), 3), new[] { grade[4], grade[5], grade[26] });
    }

    [Fact]
    public void HairTrailAndDashParticlesTakeTheDashColour_NotInStarFly_GameParticlesComeBack()
    {
        EeveeSettings settings = Start();
        Player player = AddPlayer();
        // The dash particle types are kept so the test can check the game's own objects are back
        // after the update.
        ParticleType dashA = Player.P_DashA, dashB = Player.P_DashB;
        player.Dashes = 2;
        player.StateMachine.State = Player.StDash;
        level.Update();
        Assert.Equal(settings.fluff.dash[2], player.Hair.Color);
        Assert.Equal(settings.fluff.dash[2], level.Tracker.GetEntity<TrailManager.Snapshot>().Color);
        Assert.Equal(settings.fluff.dash[2], level.ParticlesFG.Emitted.Single().Color);
        Assert.Same(dashA, Player.P_DashA);
        Assert.Same(dashB, Player.P_DashB);
        // In star fly the hair returns to the game's colour instead of the palette's.
        player.StateMachine.State = Player.StStarFly;
        level.Update();
        Assert.Equal(Player.TwoDashesHairColor, player.Hair.Color);
    }

    [Fact]
    public void DeadBodyIsGradedWithItsPlayersDashCount()
    {
        EeveeSettings settings = Start();
        Player player = AddPlayer();
        player.Dashes = 3;
        // Dying leaves a body that carries the dash count; its draw is the only "eevee" call and
        // uses row 3.
        player.Die(Vector2.Zero);
        Assert.Equal(Expected(settings.fluff, 3), Grade(Graded(Render(), "eevee")));
    }

    [Fact]
    public void TutorialPlaybackIsDrawnGradedOnce_ItsTrailTakesTheZeroDashColourAndTag()
    {
        EeveeSettings settings = Start();
        // The tutorial is built with 4, and the trail snapshot it leaves carries tag 4.
        WaveDashPlaybackTutorial tutorial = new(4);
        tutorial.Update();
        Draw.SpriteBatch.Log.Clear();
        // The tutorial is drawn outside the level, so the batch is begun and ended by hand.
        Draw.SpriteBatch.Begin();
        tutorial.Render(new Vector2(8, 8), 1f);
        Draw.SpriteBatch.End();
        Graded(Draw.SpriteBatch.Log, "eevee_playback");
        Assert.Equal(settings.fluff.dash[0], Draw.SpriteBatch.Log.Single(c => c.Texture == "trail").Color);
        Assert.Equal(4, level.Tracker.GetEntity<TrailManager.Snapshot>().Tag);
    }

    [Fact]
    public void EnableOffHidesTheSelectionAndCustomDashAndLeavesThePlayerVanilla()
    {
        Start();
        AddPlayer();
        TextMenu menu = Menu();
        // Enable starts on, so this press turns it off and hides the dependent options.
        Item(menu, "Enable").ConfirmPressed();
        Assert.False(Tabs(menu).Visible);
        Assert.False(Item(menu, "Custom Dash").Visible);
        level.Update();
        // With the skin off, the player is drawn as "player" with no effect.
        Assert.Null(Render().Single(c => c.Texture == "player").Effect);
    }

    [Fact]
    public void InternalSliderChangesThePaletteAndTheNextFramesGrade_APartLeftOutKeepsItsKeyColour()
    {
        EeveeSettings settings = Start();
        AddPlayer();
        string before = Yaml(settings.fluff);
        TextMenu.Item palettes = Tabs(Menu()).Menus[0].Items[0];
        // Nine steps right reach the shiny palette, which leaves mouth empty. Expected then uses
        // the mouth parts' key colours.
        for (int i = 0; i < 9; i++) palettes.RightPressed();
        Assert.NotEqual(before, Yaml(settings.fluff));
        Assert.Equal(Yaml(SkinPalette.StringtoColor(settings.shinyPalette)), Yaml(settings.fluff));
        Assert.Empty(settings.fluff.mouth);
        Assert.Equal(Expected(settings.fluff, 1), Grade(Graded(Render(), "eevee")));
    }

    /// <summary>
    /// Copies the named repository files into a new temporary folder and returns its path.
    /// </summary>
    private static string PaletteFolder(params string[] files)
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in files) File.Copy(Path.Combine(Root, file), Path.Combine(folder, Path.GetFileName(file)));
        return folder;
    }

    /// <summary>
    /// Reads a palette file and converts it to colours, in the same form as fluff.
    /// </summary>
    private static string Colors(string paletteFile) => Yaml(SkinPalette.StringtoColor(new Deserializer().Deserialize<Palette>(File.ReadAllText(paletteFile))));

    [Fact]
    public void ExternalSliderListsTheFolder_ChoosingOrSwitchingTabsAppliesIt_NoCreateTabInGame()
    {
        string folder = PaletteFolder("palettes/eevee.yaml", "palettes/umbreon.yaml");
        EeveeSettings settings = Start($"eeveeShiny: true\npalettePath: {folder}");
        TextMenuExt.OptionSubMenu tabs = Tabs(Menu());
        TextMenu.Item external = tabs.Menus[1].Items[0];
        Assert.Equal(new[] { "eevee", "umbreon" }, ((TextMenu.Slider)external).Values.Select(value => value.Label));
        // Switching to the external tab applies its current entry, the first file, at once.
        tabs.RightPressed();
        Assert.Equal(Colors(Path.Combine(folder, "eevee.yaml")), Yaml(settings.fluff));
        external.RightPressed();
        Assert.Equal(Colors(Path.Combine(folder, "umbreon.yaml")), Yaml(settings.fluff));
        // The in-game menu has no create tab.
        Assert.Equal(2, Tabs(Menu(true)).Menus.Count);
    }

    [Fact]
    public void CreateTurnsTheImageIntoTheChosenPaletteOncePerMenu_NothingWithoutAnImage()
    {
        string empty = PaletteFolder();
        EeveeSettings settings = Start($"eeveeShiny: true\npalettePath: {empty}");
        string before = Yaml(settings.fluff);
        TextMenuExt.OptionSubMenu tabs = Tabs(Menu());
        // With an empty folder, both the external and the create sliders show "None".
        Assert.Equal(("None", "None"), (((TextMenu.Slider)tabs.Menus[1].Items[0]).Shown, ((TextMenu.Slider)tabs.Menus[2].Items[0]).Shown));
        // Create with no image changes neither the palette nor the folder.
        tabs.Menus[2].Items[1].ConfirmPressed();
        Assert.Equal(before, Yaml(settings.fluff));
        Assert.Empty(Directory.GetFiles(empty));

        string folder = PaletteFolder("palettes/eevee.yaml", "tests/swatch.png");
        settings = Start($"eeveeShiny: true\npalettePath: {folder}");
        TextMenu.Item create = Tabs(Menu()).Menus[2].Items[1];
        // The swatch image becomes swatch.yaml, whose colours equal the eevee palette's. Selection
        // and ExternalOpt then point at the new file.
        create.ConfirmPressed();
        Assert.Equal(Colors(Path.Combine(Root, "palettes/eevee.yaml")), Yaml(settings.fluff));
        Assert.Equal(Colors(Path.Combine(folder, "swatch.yaml")), Yaml(settings.fluff));
        Assert.Equal((1, 1), (settings.Selection, settings.ExternalOpt));
        File.Delete(Path.Combine(folder, "swatch.yaml"));
        // A second press in the same menu writes nothing.
        create.ConfirmPressed();
        Assert.False(File.Exists(Path.Combine(folder, "swatch.yaml")));
    }

    [Fact]
    public void WithSkinModHelperTheSkinAppliesExactlyWhenEeveeIsTheSelectedSkinMod()
    {
        SkinModHelperModule skinModHelper = new();
        Start("eeveeShiny: true", skinModHelper);
        SkinModHelperSettings selection = (SkinModHelperSettings)skinModHelper._Settings;
        Assert.Equal("player", new PlayerSprite(PlayerSpriteMode.Madeline).Id);
        selection.SelectedSkinMod = "Fenvibex_Eevee";
        Assert.Equal("eevee", new PlayerSprite(PlayerSpriteMode.Madeline).Id);
        selection.SelectedSkinMod = "Fenvibex_Eevee_Other";
        Assert.Equal("player", new PlayerSprite(PlayerSpriteMode.Madeline).Id);
    }

    [Fact]
    public void ChosenPaletteAndOptionsAreSavedAndReadBack()
    {
        EeveeSettings settings = Start();
        TextMenu menu = Menu();
        Tabs(menu).Menus[0].Items[0].RightPressed();
        Item(menu, "Custom Dash").ConfirmPressed();
        // Saving and restarting from the written file must give the same palette and options.
        EeveeModule.Instance.SaveSettings();
        EeveeSettings read = Start(File.ReadAllText(Path.Combine(Everest.PathSettings, "modsettings-Eevee_Skinmod.celeste")));
        Assert.Equal(Yaml(settings.fluff), Yaml(read.fluff));
        Assert.Equal((settings.InternalOpt, false), (read.InternalOpt, read.dashEnabled));
    }

    /// <summary>A second game in this process: its own copy of the game, the mod and these steps.</summary>
    private class OtherGame : AssemblyLoadContext
    {
        /// <summary>
        /// Only these three assemblies load fresh; returning null hands every other one to the
        /// default context.
        /// </summary>
        protected override Assembly Load(AssemblyName name) =>
            name.Name is "Tests" or "Stubs" or "Eevee_Skinmod" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;

        /// <summary>
        /// Invokes a static step by name on this context's copy of the tests. Only strings, ints
        /// and bools cross between contexts.
        /// </summary>
        public string Run(string step, params object[] args) =>
            (string)LoadFromAssemblyName(new AssemblyName("Tests")).GetType(typeof(EeveeTests).FullName).GetMethod(step).Invoke(null, args);
    }

    /// <summary>Loads the mod with CelesteNet, connects, turns CelesteNet on with that sharing mode and picks a palette.</summary>
    public static string JoinAndPickPalette(string server, int sharing)
    {
        CelesteNetClientModule celesteNet = new();
        EeveeSettings settings = Start("eeveeShiny: true", celesteNet);
        celesteNet.Start(server);
        TextMenu menu = Menu();
        Item(menu, "CelesteNet Enable").ConfirmPressed();
        // Each press steps Palette sharing right from its default; with two presses, the other
        // client draws this one as "player" unless All Eevees is on.
        for (int i = 0; i < sharing; i++) Item(menu, "Palette sharing").RightPressed();
        Tabs(menu).Menus[0].Items[0].RightPressed();
        // Returns the grade this client's own player is drawn with after the pick.
        return Expected(settings.fluff, 1);
    }

    /// <summary>How the other player's ghost is drawn: its sprite, and the grade when drawn under FxEeveeGrading.</summary>
    public static string DrawGhost(bool allEevees)
    {
        if (allEevees) Item(Menu(), "All Eevees").ConfirmPressed();
        // The ghost is the only draw call that isn't hair.
        DrawCall ghost = Render().Single(call => call.Texture != "hair");
        // The effect field is private, so it is read by reflection to tell a graded ghost from a
        // plain one.
        object fxEeveeGrading = typeof(EeveeModule).GetField("FxEeveeGrading", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return ghost.Effect == fxEeveeGrading ? ghost.Texture + " " + Grade(ghost) : ghost.Texture;
    }

    [Fact]
    public void CelesteNetDrawsOtherPlayersAsEeveeWithTheirSharedPalette()
    {
        OtherGame sender = new(), receiver = new();
        string sent = sender.Run(nameof(JoinAndPickPalette), "relay-a", 0);
        receiver.Run(nameof(JoinAndPickPalette), "relay-a", 0);
        // The receiver draws the sender's ghost as eevee with the palette the sender picked.
        Assert.Equal("eevee " + sent, receiver.Run(nameof(DrawGhost), false));

        OtherGame receiveOnly = new(), other = new();
        receiveOnly.Run(nameof(JoinAndPickPalette), "relay-b", 2);
        string own = other.Run(nameof(JoinAndPickPalette), "relay-b", 0);
        Assert.Equal("player", other.Run(nameof(DrawGhost), false));
        // All Eevees grades the ghost with the viewer's own palette.
        Assert.Equal("eevee " + own, other.Run(nameof(DrawGhost), true));
    }
}
