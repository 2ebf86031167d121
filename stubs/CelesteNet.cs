// Stand-in for CelesteNet: the client (another mod) with the types a mod uses under their real
// names, and in place of its server (a game's server) an in-process relay. The relay is kept in
// the process under the server's name, so games loaded side by side reach it; it hands what one
// connected client sends, as text, to every other one, and tells each of the others' players.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Celeste.Mod.CelesteNet.Client.Components;
using Celeste.Mod.CelesteNet.Client.Entities;
using Celeste.Mod.CelesteNet.DataTypes;
using Microsoft.Xna.Framework;
using Monocle;
using YamlDotNet.Serialization;

namespace Celeste.Mod.CelesteNet.DataTypes
{
    public abstract class DataType { }

    public class DataPlayerInfo : DataType
    {
        public uint ID;
    }
}

namespace Celeste.Mod.CelesteNet
{
    /// <summary>A client's link to the relay.</summary>
    public class CelesteNetConnection
    {
        private readonly List<(Action<string> Deliver, string Player)> relay;
        private readonly Action<string> deliver;
        public uint ID;

        public CelesteNetConnection(string server, Action<string> receive)
        {
            lock (AppDomain.CurrentDomain)
            {
                relay = AppDomain.CurrentDomain.GetData(server) as List<(Action<string>, string)> ?? new();
                AppDomain.CurrentDomain.SetData(server, relay);
            }
            ID = (uint)relay.Count + 1;
            deliver = receive;
        }

        /// <summary>Joins the relay as this player: it is told of the players already there, and they of it.</summary>
        public void Join(string player)
        {
            var others = relay.ToArray();
            relay.Add((deliver, player));
            foreach ((Action<string> other, string theirs) in others)
            {
                deliver(theirs);
                other(player);
            }
        }

        public void Send(string message)
        {
            foreach ((Action<string> other, _) in relay.ToArray())
                if (other != deliver) other(message);
        }
    }
}

namespace Celeste.Mod.CelesteNet.Client
{
    public class CelesteNetClientModule : EverestModule
    {
        public CelesteNetClientModule() { Metadata = new() { Name = "CelesteNet.Client", Version = new(2, 0, 1) }; }
        public override void Load() { }
        public override void Unload() { }
        public void Start(string server) => new CelesteNetClientContext(server);
    }

    /// <summary>One connection: its client and a component of every loaded CelesteNetGameComponent type.</summary>
    public class CelesteNetClientContext
    {
        public CelesteNetClient Client;
        public List<CelesteNetGameComponent> Components;

        public CelesteNetClientContext(string server)
        {
            Client = new CelesteNetClient(this);
            Components = Client.Types.Where(type => type.IsSubclassOf(typeof(CelesteNetGameComponent)) && !type.IsAbstract)
                .Select(type => (CelesteNetGameComponent)Activator.CreateInstance(type, this, Engine.Instance)).ToList();
            Client.Connect(server);
        }
    }

    /// <summary>Sends data as text and hands what arrives to the components' Handle(connection, data) methods.</summary>
    public class CelesteNetClient
    {
        private readonly CelesteNetClientContext context;
        public CelesteNetConnection Con;
        public DataPlayerInfo PlayerInfo;

        public CelesteNetClient(CelesteNetClientContext context) { this.context = context; }

        internal IEnumerable<Type> Types => Everest.Modules.Select(module => module.GetType().Assembly).Distinct().SelectMany(assembly => assembly.GetTypes());

        internal void Connect(string server)
        {
            Con = new CelesteNetConnection(server, Receive);
            Con.Join(Encode(PlayerInfo = new DataPlayerInfo { ID = Con.ID }));
        }

        public void Send(DataType data) => Con.Send(Encode(data));

        private static string Encode(DataType data) => data.GetType().FullName + "\n" + new Serializer().Serialize(data);

        private void Receive(string message)
        {
            string[] parts = message.Split('\n', 2);
            DataType data = (DataType)Everest.Yaml.Deserialize(parts[1], Types.First(type => type.FullName == parts[0]));
            if (data is DataPlayerInfo player) Engine.Scene.Add(new Ghost(player));
            foreach (CelesteNetGameComponent component in context.Components)
                foreach (MethodInfo handler in component.GetType().GetMethods())
                    if (handler.Name == "Handle" && handler.GetParameters() is [_, ParameterInfo param] && param.ParameterType.IsInstanceOfType(data))
                        handler.Invoke(component, new object[] { Con, data });
        }
    }
}

namespace Celeste.Mod.CelesteNet.Client.Components
{
    public abstract class CelesteNetGameComponent
    {
        public CelesteNetClientContext Context;
        public CelesteNetClient Client => Context.Client;
        public CelesteNetGameComponent(CelesteNetClientContext context, Game game) { Context = context; }
    }
}

namespace Celeste.Mod.CelesteNet.Client.Entities
{
    /// <summary>Another player, drawn in this game.</summary>
    public class Ghost : Entity
    {
        public DataPlayerInfo PlayerInfo;
        public PlayerHair Hair = new();
        public PlayerSprite Sprite = new(PlayerSpriteMode.Madeline);

        public Ghost(DataPlayerInfo playerInfo)
        {
            PlayerInfo = playerInfo;
            Add(Hair);
            Add(Sprite);
        }
    }
}
