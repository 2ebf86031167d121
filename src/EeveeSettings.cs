/*
 * Holds the skin mod's saved options and builds its Everest mod-menu entries: an on/off switch,
 * the custom-dash toggle, a palette submenu with Internal, External and Create tabs, and the
 * CelesteNet options. Built-in palettes come from mod assets through ReadContent, and external
 * ones from the folder at palettePath through EeveeReader. Each menu change stores the chosen
 * index, rebuilds `fluff` from the matching palette, redraws the player through updatePlayer, and,
 * when CelesteNet is loaded, sends the palette through updatePaletteCelestenet. The menu items
 * live in fields that handlers in other entries toggle, so CreatecNetEnableEntry must run before
 * CreatecNetAllEeveeEntry, which adds the allMode item it creates.
 */
using System;
using System.Collections.Generic;
using YamlDotNet.Serialization;
using System.Linq;
using Microsoft.Xna.Framework;
using Monocle;
using static Celeste.Mod.Everest;

namespace Celeste.Mod.Eevee_Skinmod;

[SettingName("eevee_options")]
public class EeveeSettings : EverestModuleSettings
{
    /// <summary>
    /// Folder that EeveeReader.tryGet checks; when it fails, the External and Create tabs are never
    /// built and the selection falls back to Internal.
    /// </summary>
    [SettingMaxLength(100)]
    [SettingSubText("Set the folder path where the mod will search for and save palettes")]
    public string palettePath { get; set; }
    /// <summary>
    /// Position in externalList's key order, resolved by getExternalName; reset to 0 whenever it
    /// points past the end of the list.
    /// </summary>
    public int ExternalOpt { get; set; } = 0; //where the override value will be stored

    /// <summary>
    /// Hidden from the menu by SettingIgnore but still stored with the other settings.
    /// </summary>
    [SettingIgnore]
    public bool eeveeShiny { get; set; } = false;
    public bool Enabled { get; set; } = true; //Ment to be the entire mod being enabled
    public bool dashEnabled { get; set; } = true; //has to be public so that it can be loaded and changed
    /// <summary>
    /// Position in paletteList's key order, resolved by getInternalName.
    /// </summary>
    public int InternalOpt { get; set; } = 0;
    /// <summary>
    /// Tab index of the submenu: 0 Internal, 1 External, 2 Create, following the order the tabs are
    /// added in.
    /// </summary>
    public int Selection { get; set; } = 0;

    public bool cNetEnable { get; set; } = false;
    public int cNetSyncMode { get; set; } = 0;
    public bool cNetAllEevee { get; set; } = false;
    /// <summary>
    /// Name of the image picked in the Create tab, handed to EeveeConverter.convert when the Create
    /// button is pressed.
    /// </summary>
    private string CreateOpt;
    [YamlIgnore]
    public Dictionary<string, Palette> paletteList = new();
    [YamlIgnore]
    public Dictionary<string, Palette> externalList = new();
    [YamlIgnore]
    public List<string> createList = new() { };
    [YamlIgnore]
    private List<string> holderList = new() { };
    [YamlIgnore]
    private bool pressed = false;
    public SkinPalette fluff;

    //Shiny Palette
    [YamlIgnore]
    public Palette shinyPalette = new()
    {
        ears1 = new() { "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB" },

        ears2 = new() { "#403B31", "#403B31", "#403B31", "#403B31", "#403B31" },

        ears3 = new() { "#806A59", "#806A59", "#806A59", "#806A59", "#806A59" },

        hair = new() { "#806A59", "#806A59", "#806A59", "#806A59", "#806A59" },

        fluff1 = new() { "#56B8D1", "#A7BED9", "#FFC98B", "#FF4A77", "#483D61" },

        fluff2 = new() { "#2C5BC9", "#64677A", "#B67732", "#B53339", "#2A223B" },

        tail1 = new() { "#56B8D1", "#A7BED9", "#FFC98B", "#FF4A77", "#483D61" },

        tail2 = new() { "#2C5BC9", "#64677A", "#B67732", "#B53339", "#2A223B" },

        tail3 = new() { "#1F4A94", "#434D5E", "#70491F", "#851924", "#280C45" },

        eyes = new() { "#080000", "#080000", "#080000", "#080000", "#080000" },

        face1 = new() { "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB" },

        face2 = new() { "#806A59", "#806A59", "#806A59", "#806A59", "#806A59" },

        frontPaw1 = new() { "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB" },

        FrontPaw2 = new() { "#4A443F", "#4A443F", "#4A443F", "#4A443F", "#4A443F" },

        backPaw1 = new() { "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB" },

        backPaw2 = new() { "#4A443F", "#4A443F", "#4A443F", "#4A443F", "#4A443F" },

        frontPaw3 = new() { "#66574A", "#66574A", "#66574A", "#66574A", "#66574A" },

        frontPaw4 = new() { "#1F1D1C", "#1F1D1C", "#1F1D1C", "#1F1D1C", "#1F1D1C" },

        backPaw3 = new() { "#66574A", "#66574A", "#66574A", "#66574A", "#66574A" },

        backPaw4 = new() { "#1F1D1C", "#1F1D1C", "#1F1D1C", "#1F1D1C", "#1F1D1C" },

        body1 = new() { "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB", "#D1C5AB" },

        body2 = new() { "#806A59", "#806A59", "#806A59", "#806A59", "#806A59" },

        tail4 = new() { "#806A59", "#806A59", "#806A59", "#806A59", "#806A59" },

        tail5 = new() { "#66574A", "#66574A", "#66574A", "#66574A", "#66574A" },

        body3 = new() { "#66574A", "#66574A", "#66574A", "#66574A", "#66574A" },

        body4 = new() { "#4D3F33", "#4D3F33", "#4D3F33", "#4D3F33", "#4D3F33" },

        dash = new() { "#1C69AD", "#DEDEDE", "#FFD391", "#FF0A3B", "#3D5061" },

        outline = new() { "#000000", "#000000", "#000000", "#000000", "#000000" }

    };

    #region CreateEntries
    //Settings Entries
    public void CreateEnabledEntry(TextMenu menu, bool inGame)
    {
        // Without a usable folder, only built-in palettes exist, so the selection is forced to
        // Internal and fluff is rebuilt from InternalOpt.
        if (!EeveeReader.tryGet(palettePath))
        {
            Selection = 0;
            fluff = SkinPalette.StringtoColor(paletteList[getInternalName(InternalOpt)]);
        }
        else if (inGame && Selection > 1)
        {
            // Inside a level the Create tab is never added, so a saved Selection of 2 would point
            // past the last tab; it drops to External.
            Selection = 1;
        }
        else if (!inGame)
        {
            // Outside a level the folder is reread, so newly added files show up; inside a level
            // the lists keep whatever was read last.
            externalList = EeveeReader.readContents(palettePath);
            createList = EeveeConverter.getNames(palettePath);
        }

        // A palette may have been removed from the folder since ExternalOpt was saved; an index
        // past the end would break the slider and getExternalName.
        if (EeveeReader.tryGet(palettePath) && ExternalOpt >= externalList.Count)
        {
            ExternalOpt = 0;
        }

        // The handler uses submenu and d_enable, which later entries assign; it only runs when the
        // switch is toggled, after the whole menu exists.
        menu.Add(new TextMenu.OnOff("Enable", Enabled).Change(enabled =>
        {
            Enabled = enabled;
            submenu.Disabled = !enabled;
            submenu.Visible = enabled;
            d_enable.Visible = enabled;
            d_enable.Disabled = !enabled;
            updatePlayer();
            bool celestenetLoaded = Everest.Loader.DependencyLoaded(EeveeModule.CelesteNetMeta);
            if (celestenetLoaded)
            {
                updatePaletteCelestenet();
            }
        }));
    }

    private TextMenu.OnOff d_enable;
    public void CreatedashEnabledEntry(TextMenu menu, bool inGame)
    {
        // Starts hidden and disabled when the mod is off; CreateEnabledEntry's handler flips both
        // flags.
        d_enable = new TextMenu.OnOff("Custom Dash", dashEnabled)
        {
            Visible = Enabled,
            Disabled = !Enabled

        }.Change(enabled =>
        {
            dashEnabled = enabled;
            updatePlayer();
        });

        menu.Add(d_enable);
        d_enable.AddDescription(menu, "Enable to use the Palette's dash color\nDisable to use vanilla's or Hyperline's, it affects the fluff too");
    }

    private TextMenu.Slider intlist;
    private TextMenu.Slider extlist;
    private TextMenu.Slider crtlist;
    private TextMenuExt.OptionSubMenu submenu;


    public void CreateSelectionEntry(TextMenu menu, bool inGame)
    {
        // Slider values are positions in paletteList's key order, turned back into names by
        // getInternalName.
        intlist = new TextMenu.Slider("Palette", getInternalName, 0, paletteList.Count - 1, InternalOpt);


        // The external and image sliders are only built when the folder is usable; otherwise they
        // are never added to the submenu.
        if (EeveeReader.tryGet(palettePath))
        {
            if (ExternalOpt >= externalList.Count)
            {
                ExternalOpt = 0;
            }

            // With an empty folder each slider keeps one "None" entry, so the External change
            // handler checks Count before indexing.
            extlist = new TextMenu.Slider("Palette", getExternalName, 0, Math.Max(externalList.Count - 1, 0), ExternalOpt);
            // Starts at 0 to match CreateOpt, which is set to getImageName(0) further down.
            crtlist = new TextMenu.Slider("Images available", getImageName, 0, Math.Max(createList.Count - 1, 0), 0);
        }

        submenu = new TextMenuExt.OptionSubMenu("Selection Type");
        // Opens on the tab stored in Selection, which the earlier entry may already have clamped.
        submenu.SetInitialSelection(Selection);
        submenu.Disabled = !Enabled;
        submenu.Visible = Enabled;
        submenu.Add("Internal", new List<TextMenu.Item>()
        {
            intlist.Change(value =>
            {
                InternalOpt = value;

                fluff = SkinPalette.StringtoColor(paletteList[getInternalName(InternalOpt)]);
                updatePlayer();
                
                bool celestenetLoaded = Everest.Loader.DependencyLoaded(EeveeModule.CelesteNetMeta);
                if (celestenetLoaded)
                {
                    updatePaletteCelestenet();
                }
            }),
        }).Change(value =>
        {
            // Switching to External only rebuilds fluff when ExternalOpt is a valid index;
            // switching to Create leaves fluff as it was.
            Selection = value;
            if (value == 1 && externalList.Count > 0 && ExternalOpt < externalList.Count)
            {
                fluff = SkinPalette.StringtoColor(externalList[getExternalName(ExternalOpt)]);
            }
            else if (value == 0)
            {
                fluff = SkinPalette.StringtoColor(paletteList[getInternalName(InternalOpt)]);
            }
        });

            if (EeveeReader.tryGet(palettePath))
            {
                submenu.Add("External", new List<TextMenu.Item>()
                {
                extlist.Change(value =>
                {
                    // Stored even for an empty folder, where the slider's only position is 0,
                    // labelled "None".
                    ExternalOpt = value;

                    if (externalList.Count > 0)
                    {
                        fluff = SkinPalette.StringtoColor(externalList[getExternalName(ExternalOpt)]);
                        updatePlayer();
                    }
                })
                });
            }

        if (EeveeReader.tryGet(palettePath) && !inGame)
        {
            if (createList.Count > 0)
            {
                CreateOpt = getImageName(0); //so that the default would be at the first in the list instead of null
                pressed = false; //reset
            }

            submenu.Add("Create", new List<TextMenu.Item>()
            {
                crtlist.Change(value => CreateOpt = getImageName(value)),
                new TextMenu.Button("Create").Pressed(() =>
                {
                    if (createList.Count > 0 && !pressed)
                    {
                        // Writes a palette into the folder from the chosen image, then rereads the
                        // folder so the new entry can be looked up by name.
                        EeveeConverter.convert(palettePath,CreateOpt);
                        externalList = EeveeReader.readContents(palettePath);

                        // holderList copies externalList's key order so the index stored in
                        // ExternalOpt matches what getExternalName returns for it.
                        holderList.Clear();
                        foreach (string name in externalList.Keys)
                        {
                            holderList.Add(name);
                        }
                        // Example: with keys "a", "b" and "img" and CreateOpt set to "img",
                        // ExternalOpt becomes 2.
                        ExternalOpt = holderList.IndexOf(CreateOpt);
                        fluff = SkinPalette.StringtoColor(externalList[CreateOpt]);
                        // Selection is saved as External so the submenu opens on that tab next
                        // time; the tab shown right now does not change.
                        Selection = 1;    
                        // Further presses do nothing until the menu is rebuilt, which is why the
                        // description asks the player to reopen the settings.
                        pressed = true; 

                    }
                }),
            });


        }

        menu.Add(submenu);

        // The description depends on the folder and the context: the Create hint outside a level,
        // built-in palettes only when there is no folder, and plain swapping inside a level.
        if (EeveeReader.tryGet(palettePath) && !inGame)
        {
            submenu.AddDescription(menu, "Swap your palette between premade or custom one's\nReopen mod settings between making palettes");
        }
        else if (!EeveeReader.tryGet(palettePath))
        {
            submenu.AddDescription(menu, "Choose between different palettes inspired by the Eeveelutions");
        }
        else
        {
            submenu.AddDescription(menu, "Swap your palette between premade or custom one's");
        }

    }

    private TextMenu.OnOff c_enable;
    private TextMenu.Slider syncMode;
    private TextMenu.OnOff allMode;
    public void CreatecNetEnableEntry(TextMenu menu, bool inGame)
    {
        // The three items are kept in fields so the enable handler can show or hide the other two,
        // and so CreatecNetAllEeveeEntry can add allMode.
        c_enable = new TextMenu.OnOff("CelesteNet Enable", cNetEnable);
        syncMode = new TextMenu.Slider("Palette sharing", SendReceive, 0, 3, cNetSyncMode);
        allMode = new TextMenu.OnOff("All Eevees", cNetAllEevee);

        bool celestenetLoaded = Everest.Loader.DependencyLoaded(EeveeModule.CelesteNetMeta);

        // The main switch is only shown when CelesteNet is loaded; the other two also need
        // cNetEnable to be on.
        c_enable.Disabled = !celestenetLoaded;
        c_enable.Visible = celestenetLoaded;
        syncMode.Disabled = (!celestenetLoaded && !cNetEnable);
        syncMode.Visible = celestenetLoaded && cNetEnable;
        allMode.Disabled = (!celestenetLoaded && !cNetEnable);
        allMode.Visible = celestenetLoaded && cNetEnable;

        c_enable.Change(enabled =>
        {
            cNetEnable = enabled;
            syncMode.Disabled = !enabled;
            syncMode.Visible = enabled;
            allMode.Disabled = !cNetEnable;
            allMode.Visible = cNetEnable;

            // Sends the current palette right away so other players see the change.
            if (celestenetLoaded)
            {
                updatePaletteCelestenet();
            }
        });

        if (celestenetLoaded)
        {
            // Gray sub-header that groups the CelesteNet items; it is only added when the
            // dependency is present.
            TextMenuExt.EaseInSubHeaderExt celestenetExtra = new TextMenuExt.EaseInSubHeaderExt("-CelesteNet Support Menu", celestenetLoaded, menu)
            {
                TextColor = Color.Gray,
                HeightExtra = 0f,
            };

            menu.Add(celestenetExtra);
        }

        menu.Add(c_enable);

        syncMode.Change(value =>
        {
            cNetSyncMode = value;
        });

        menu.Add(syncMode);
        syncMode.AddDescription(menu, "Syncronizes the palettes for other players if they too have the skin");

        
    }

    public void CreatecNetAllEeveeEntry(TextMenu menu, bool inGame)
    {

        // Uses the allMode created in CreatecNetEnableEntry; if this ran first, allMode would
        // still be null.
        allMode.Change(value =>
        {
            cNetAllEevee = value;
        });

        menu.Add(allMode);
        allMode.AddDescription(menu, "Enable to Render all CelesteNet players as Eevee");

        bool celestenetLoaded = Everest.Loader.DependencyLoaded(EeveeModule.CelesteNetMeta);
        if (celestenetLoaded)
        {
            // Sends the palette once while the menu is being built.
            updatePaletteCelestenet();
        }

    }
    #endregion
    //These Generate the Slider Options

    #region getNames
    public string getInternalName(int i)
    {
        // The key list is rebuilt on every call. Example: for keys "x", "y", "z", i = 1 returns
        // "y". Any index outside the range throws instead of falling back.
        List<string> list = new();

        foreach (string name in paletteList.Keys)
        {
            list.Add(name);
        }

        return list[i];
    }

    private string getExternalName(int i)
    {
        List<string> list = new();

        foreach (string name in externalList.Keys)
        {
            list.Add(name);
        }

        // Returns the "None" label for the one position an empty folder leaves on the slider.
        return i < list.Count ? list[i] : "None";
    }

    private string getImageName(int i)
    {
        return i < createList.Count ? createList[i] : "None";
    }
    #endregion
    //Filesystem Modifying

    #region ContentJson
    public void ReadContent(string path) //single path of all the levels, to use path.getchild to get all the directories
    {
        // When the asset path is not found, the result is null and paletteList stays unchanged.
        ModAsset jsonfile = Content.Get(path, true);

        if (jsonfile is not null)
        {
            foreach (ModAsset palettes in jsonfile.Children)
            {
                // The key is the text after the last '/', so "a/b/c" becomes "c"; Dictionary.Add
                // throws if that key is already present.
                paletteList.Add(palettes.PathVirtual.Substring(palettes.PathVirtual.LastIndexOf('/') + 1), palettes.Deserialize<Palette>()); //chiefly this is for updated palettes from the mod
            }
        }
    }
    #endregion

    #region updatefunctions
    public void updatePlayer()
    {
        // Outside a level, such as on the title screen, the cast gives null and nothing is
        // redrawn.
        Level level = Engine.Scene as Level;

        if (level != null)
        {
            Player player = level.Tracker.GetEntity<Player>();

            if (player != null)
            {
                // With the Play-as-Badeline assist on, the sprite is rebuilt in MadelineAsBadeline
                // mode; otherwise the player's default mode is kept.
                PlayerSpriteMode mode = ((SaveData.Instance.Assists.PlayAsBadeline) ? PlayerSpriteMode.MadelineAsBadeline : player.DefaultSpriteMode);

                // An active player is redrawn on the next frame, while an inactive one is redrawn
                // immediately.
                if (player.Active)
                {
                    player.ResetSpriteNextFrame(mode);
                }
                else
                {
                    player.ResetSprite(mode);
                }
            }
        }
    }

    private void updatePaletteCelestenet()
    {
        // Nothing is sent when no CelesteNet component instance exists.
        if (CelesteNetEeveeComponent.Instance != null)
        {
            CelesteNetEeveeComponent.Instance.SendPaletteSkin();
        }
    }

    /// <summary>
    /// Labels for the sharing slider, whose range is 0 to 3; any other index would return an empty
    /// string.
    /// </summary>
    private string SendReceive(int i)
    {
        string clientSetting = "";
        switch (i)
        {
            case 0:
                clientSetting = "SendReceive";
                break;
            case 1:
                clientSetting = "Send";
                break;
            case 2:
                clientSetting = "Receive";
                break;
            case 3:
                clientSetting = "None";
                break;
        }
        return clientSetting;
    }
    #endregion
}
