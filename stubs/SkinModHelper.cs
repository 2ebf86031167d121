// Stand-in for SkinModHelper, another mod: a module named SkinModHelper whose settings hold the
// selected skin mod. Loaded only when an example or a test registers it.
using System;

namespace Celeste.Mod.SkinModHelper
{
    public class SkinModHelperSettings : EverestModuleSettings
    {
        public string SelectedSkinMod { get; set; }
    }

    public class SkinModHelperModule : EverestModule
    {
        public SkinModHelperModule() { Metadata = new() { Name = "SkinModHelper", Version = new(0, 5, 0) }; }
        public override Type SettingsType => typeof(SkinModHelperSettings);
        public override void Load() { }
        public override void Unload() { }
    }
}
