// Stand-in for FNA, the game's XNA (not served here). Colours and maths are real; the renderer is
// not rebuilt: SpriteBatch draws nothing and keeps a log of what was drawn under which effect,
// grade texture (Textures[1]) and matrix.
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Microsoft.Xna.Framework
{
    public class Game { }

    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        /// <summary>
        /// Values wrap through the byte cast here, 256 giving 0, where FNA clamps them to 0..255.
        /// </summary>
        public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

        public static Color White => new(255, 255, 255);
        public static Color Gray => new(128, 128, 128);
        /// <summary>
        /// Hex text here; FNA's Color prints its four components by name.
        /// </summary>
        public override string ToString() => $"#{R:X2}{G:X2}{B:X2}";
    }

    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 Zero => default;
        public static Vector2 One => new(1, 1);
    }

    public struct Matrix
    {
        public Matrix4x4 Value;
        public static Matrix Identity => new() { Value = Matrix4x4.Identity };
        public static Matrix CreateScale(float scale) => new() { Value = Matrix4x4.CreateScale(scale) };
        public static Matrix CreateTranslation(float x, float y, float z) => new() { Value = Matrix4x4.CreateTranslation(x, y, z) };
        public static Matrix operator *(Matrix a, Matrix b) => new() { Value = a.Value * b.Value };
    }

    public class GraphicsDeviceManager : Graphics.IGraphicsDeviceService
    {
        public Graphics.GraphicsDevice GraphicsDevice { get; } = new();
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public IServiceProvider ServiceProvider { get; }
        public ContentManager(IServiceProvider serviceProvider) { ServiceProvider = serviceProvider; }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class GraphicsDevice
    {
        public Texture2D[] Textures = new Texture2D[16];
    }

    public class Texture2D
    {
        private readonly Color[] data;
        public int Width { get; }
        public int Height { get; }

        public Texture2D(GraphicsDevice device, int width, int height)
        {
            Width = width;
            Height = height;
            data = new Color[width * height];
        }

        public void SetData(Color[] colors) => colors.CopyTo(data, 0);
        public void GetData(Color[] colors) => data.CopyTo(colors, 0);
    }

    public class EffectTechnique
    {
        public string Name;
    }

    /// <summary>A compiled shader's techniques can't be read here, so each is made when first asked for by name.</summary>
    public class EffectTechniqueCollection
    {
        private readonly Dictionary<string, EffectTechnique> techniques = new();
        /// <summary>
        /// An unknown name gives a new technique here, where FNA gives null.
        /// </summary>
        public EffectTechnique this[string name] => techniques.TryGetValue(name, out var t) ? t : techniques[name] = new() { Name = name };
    }

    public class Effect : IDisposable
    {
        public EffectTechniqueCollection Techniques { get; } = new();
        public EffectTechnique CurrentTechnique { get; set; }
        public Effect(GraphicsDevice graphicsDevice, byte[] effectCode) { }
        public void Dispose() { }
    }

    public enum SpriteSortMode { Deferred }
    public class BlendState { public static readonly BlendState AlphaBlend = new(); }
    public class SamplerState { public static readonly SamplerState PointClamp = new(), PointWrap = new(); }
    public class DepthStencilState { public static readonly DepthStencilState None = new(); }
    public class RasterizerState { public static readonly RasterizerState CullNone = new(); }

    /// <summary>One logged draw: the grade is a copy of Textures[1] as it was at the draw.</summary>
    public record DrawCall(string Texture, Color Color, Effect Effect, string Technique, Color[] Grade, Matrix Matrix);

    public class SpriteBatch
    {
        private readonly GraphicsDevice device;
        private Effect effect;
        private Matrix matrix;
        private bool begun;
        public List<DrawCall> Log = new();

        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        public void Begin() => Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, null, Matrix.Identity);

        public void Begin(SpriteSortMode sortMode, BlendState blendState, SamplerState samplerState, DepthStencilState depthStencilState, RasterizerState rasterizerState, Effect effect, Matrix transformMatrix)
        {
            if (begun) throw new InvalidOperationException("Begin cannot be called again until End has been called.");
            (begun, this.effect, matrix) = (true, effect, transformMatrix);
        }

        public void End()
        {
            if (!begun) throw new InvalidOperationException("Begin must be called before calling End.");
            begun = false;
        }

        /// <summary>
        /// Only logs the call and draws no pixels, unlike FNA, which queues a texture for drawing.
        /// </summary>
        public void Draw(string texture, Color color)
        {
            if (!begun) throw new InvalidOperationException("Begin must be called before calling Draw.");
            Texture2D grade = device.Textures[1];
            Color[] copy = null;
            grade?.GetData(copy = new Color[grade.Width * grade.Height]);
            Log.Add(new(texture, color, effect, effect?.CurrentTechnique?.Name, copy, matrix));
        }
    }
}
