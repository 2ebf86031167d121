// Stand-in for Monocle, the game's engine (the game is not here): booting it makes the graphics
// device, the sprite batch, the game's effects, sprite bank and save data. Scenes, entities and
// components update and render; sprites draw into the stand-in renderer's log.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml.Linq;
using Celeste;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Monocle
{
    public class Engine : Game
    {
        public static Engine Instance { get; private set; }
        public static GraphicsDeviceManager Graphics { get; private set; }
        public static Scene Scene { get; set; }
        public ContentManager Content { get; }

        public Engine()
        {
            Instance = this;
            Graphics = new GraphicsDeviceManager();
            ServiceContainer services = new();
            services.AddService(typeof(IGraphicsDeviceService), Graphics);
            Content = new ContentManager(services);
            Draw.SpriteBatch = new SpriteBatch(Graphics.GraphicsDevice);
            GFX.FxColorGrading = new Effect(Graphics.GraphicsDevice, Array.Empty<byte>());
            GFX.SpriteBank = new SpriteBank();
            foreach (string id in PlayerSprite.Ids)
                GFX.SpriteBank.SpriteData[id] = new SpriteData { Start = "idle", Animations = { "idle", "dash" } };
            SaveData.Instance = new SaveData();
        }
    }

    public static class Draw
    {
        public static SpriteBatch SpriteBatch;
    }

    public class Scene
    {
        public List<Entity> Entities = new();
        public Tracker Tracker { get; }

        public Scene() { Tracker = new Tracker(this); }

        /// <summary>
        /// The entity joins the list at once here, whereas Monocle's Scene queues added and removed
        /// entities until the list next updates.
        /// </summary>
        public void Add(Entity entity)
        {
            entity.Scene = this;
            Entities.Add(entity);
        }

        public void Remove(Entity entity) => Entities.Remove(entity);

        public virtual void Update()
        {
            foreach (Entity entity in Entities.ToArray())
                if (entity.Active) entity.Update();
        }

        public virtual void Render()
        {
            foreach (Entity entity in Entities.ToArray())
                if (entity.Visible) entity.Render();
        }
    }

    public class Tracker
    {
        private readonly Scene scene;
        public Tracker(Scene scene) { this.scene = scene; }
        /// <summary>
        /// This searches every entity in the scene, while Monocle's Tracker only holds types marked
        /// as tracked and fails for any other type.
        /// </summary>
        public T GetEntity<T>() where T : Entity => scene.Entities.OfType<T>().FirstOrDefault();
        public List<Entity> GetEntities<T>() where T : Entity => scene.Entities.Where(entity => entity is T).ToList();
    }

    public class Camera
    {
        public Matrix Matrix = Matrix.Identity;
    }

    public class Entity
    {
        public Scene Scene;
        public Vector2 Position;
        public int Tag;
        public bool Visible = true, Active = true;
        public List<Component> Components = new();

        public void Add(Component component)
        {
            component.Entity = this;
            Components.Add(component);
        }

        public void Remove(Component component) => Components.Remove(component);
        public T SceneAs<T>() where T : Scene => Scene as T;
        /// <summary>
        /// This stub's update does nothing, so components never update; in Monocle, Entity.Update
        /// updates the entity's components.
        /// </summary>
        public virtual void Update() { }

        public virtual void Render()
        {
            foreach (Component component in Components.ToArray())
                if (component.Visible) component.Render();
        }
    }

    public class Component
    {
        public Entity Entity;
        public bool Visible = true;
        public virtual void Render() { }
    }

    public class StateMachine : Component
    {
        public int State;
    }

    public class ParticleType
    {
        public Color Color, Color2;
        public ParticleType() { }
        public ParticleType(ParticleType copy) { Color = copy.Color; Color2 = copy.Color2; }
    }

    public class ParticleSystem
    {
        public List<ParticleType> Emitted = new();
        /// <summary>
        /// Only the type is recorded here, and the position is ignored, where Monocle's
        /// ParticleSystem spawns a particle at that position.
        /// </summary>
        public void Emit(ParticleType type, Vector2 position) => Emitted.Add(type);
    }

    public class SpriteData
    {
        public string Start;
        public List<string> Animations = new();
    }

    public class SpriteBank
    {
        public Dictionary<string, SpriteData> SpriteData = new();

        /// <summary>Reads a Sprites.xml: one element per sprite id, its children the animations.</summary>
        public void Load(string xmlPath)
        {
            foreach (XElement sprite in XElement.Load(xmlPath).Elements())
                SpriteData[sprite.Name.LocalName] = new SpriteData { Start = (string)sprite.Attribute("start"), Animations = sprite.Elements().Select(anim => (string)anim.Attribute("id")).ToList() };
        }

        public Sprite Create(string id) => On.Monocle.SpriteBank.Invoke_Create((self, i) => self.Fill(new Sprite(), i), this, id);
        public Sprite CreateOn(Sprite sprite, string id) => On.Monocle.SpriteBank.Invoke_CreateOn((self, s, i) => self.Fill(s, i), this, sprite, id);

        private Sprite Fill(Sprite sprite, string id)
        {
            SpriteData data = SpriteData[id];
            sprite.Id = id;
            sprite.Animations = data.Animations;
            sprite.Play(data.Start);
            return sprite;
        }
    }

    public class Sprite : Component
    {
        /// <summary>The sprite id it was last built from.</summary>
        public string Id;
        public List<string> Animations = new();
        public Vector2 Position;
        public Vector2 Scale = Vector2.One;
        public Color Color = Color.White;
        public string CurrentAnimationID { get; private set; } = "";
        public int CurrentAnimationFrame { get; private set; }

        public void Play(string id)
        {
            if (!Animations.Contains(id)) throw new Exception("No Animation defined for ID: " + id);
            CurrentAnimationID = id;
            CurrentAnimationFrame = 0;
        }

        public void SetAnimationFrame(int frame) => CurrentAnimationFrame = frame;
        public void SetColor(Color color) => Color = color;
        /// <summary>
        /// The stub renderer is given only the id and the color, so Position and Scale have no
        /// effect here, unlike Monocle, which draws the current frame with them.
        /// </summary>
        public override void Render() => Draw.SpriteBatch.Draw(Id, Color);
    }
}
