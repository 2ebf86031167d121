using System.Collections.Generic;
using Celeste.Mod.CelesteNet;
using Celeste.Mod.CelesteNet.Client;
using Celeste.Mod.CelesteNet.Client.Components;
using Celeste.Mod.CelesteNet.DataTypes;
using Microsoft.Xna.Framework;

namespace Celeste.Mod.Eevee_Skinmod
{
    /// <summary>A player's palette, as sent to the other players.</summary>
    public class DataEeveePalette : DataType
    {
        public DataPlayerInfo Player;
        public EeveeConfig Config;
    }

    /// <summary>
    /// Shares palettes over CelesteNet, per the "Palette sharing" mode: SendReceive (0), Send (1),
    /// Receive (2) or None (3).
    /// </summary>
    public class CelesteNetEeveeComponent : CelesteNetGameComponent
    {
        public static CelesteNetEeveeComponent Instance;
        /// <summary>The other players' palettes, by player id.</summary>
        public Dictionary<uint, EeveeConfig> Palettes = new();

        public CelesteNetEeveeComponent(CelesteNetClientContext context, Game game) : base(context, game)
        {
            Instance = this;
        }

        public void SendPaletteSkin()
        {
            EeveeSettings settings = EeveeModule.Settings;
            if (settings.cNetEnable && (settings.cNetSyncMode == 0 || settings.cNetSyncMode == 1))
                Client.Send(new DataEeveePalette { Player = Client.PlayerInfo, Config = EeveeModule.PlayerConfig });
        }

        public void Handle(CelesteNetConnection con, DataEeveePalette data)
        {
            if (EeveeModule.Settings.cNetSyncMode == 0 || EeveeModule.Settings.cNetSyncMode == 2)
                Palettes[data.Player.ID] = data.Config;
        }

        /// <summary>A player who joins gets this player's palette too.</summary>
        public void Handle(CelesteNetConnection con, DataPlayerInfo player) => SendPaletteSkin();
    }
}
