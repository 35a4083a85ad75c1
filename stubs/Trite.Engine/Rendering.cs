// Stand-in for the studio's engine (not in this repo): the graphics device, drawn with GDI+ into a
// back buffer that is shown scaled up on the surface, and the camera.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using Trite.Engine.Config;
using Trite.Engine.Math;
using Trite.Engine.Rendering.Initialization;
using Rectangle = Trite.Engine.Math.Rectangle;

namespace Trite.Engine.Rendering
{
    public interface ITexture
    {
        int Width { get; }
        int Height { get; }
    }

    public interface IRenderTarget
    {
        int Width { get; }
        int Height { get; }
    }

    internal class Texture : ITexture, IRenderTarget
    {
        internal Texture(Bitmap bitmap)
        {
            Bitmap = bitmap;
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        internal Bitmap Bitmap { get; }
        public int Width { get; }
        public int Height { get; }
    }

    public struct Color
    {
        internal readonly float R, G, B, A;

        public Color(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static Color White => new Color(1, 1, 1, 1);
        public static Color Black => new Color(0, 0, 0, 1);

        internal System.Drawing.Color ToGdi()
        {
            return System.Drawing.Color.FromArgb((int) (A * 255), (int) (R * 255), (int) (G * 255), (int) (B * 255));
        }
    }

    /// <summary>
    /// Draws into the back buffer; Translate and Tint last until the returned object is disposed.
    /// </summary>
    public class GraphicsDevice
    {
        private readonly Texture _backBuffer;
        private readonly Graphics _graphics;
        private Vector2 _translation;
        private Color _tint = Color.White;

        internal GraphicsDevice(int width, int height)
        {
            _backBuffer = new Texture(new Bitmap(width, height));
            _graphics = Graphics.FromImage(_backBuffer.Bitmap);
            _graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            _graphics.PixelOffsetMode = PixelOffsetMode.Half;
        }

        public IRenderTarget BackBuffer => _backBuffer;

        internal Bitmap Pixels => _backBuffer.Bitmap;

        public void Clear(Color color)
        {
            _graphics.Clear(color.ToGdi());
        }

        public void Render(ITexture texture, Vector2 position)
        {
            Render(texture, new Rectangle(position.X, position.Y, texture.Width, texture.Height));
        }

        public void Render(ITexture texture, Rectangle destination)
        {
            Render(texture, destination, new Rectangle(0, 0, texture.Width, texture.Height));
        }

        public void Render(ITexture texture, Rectangle destination, Rectangle source)
        {
            Rectangle at = destination + _translation;
            ImageAttributes attributes = null;
            if (_tint.R != 1 || _tint.G != 1 || _tint.B != 1 || _tint.A != 1)
            {
                attributes = new ImageAttributes();
                attributes.SetColorMatrix(new ColorMatrix { Matrix00 = _tint.R, Matrix11 = _tint.G, Matrix22 = _tint.B, Matrix33 = _tint.A });
            }

            _graphics.DrawImage(((Texture) texture).Bitmap,
                new System.Drawing.Rectangle((int) System.Math.Floor(at.X), (int) System.Math.Floor(at.Y), (int) at.Width, (int) at.Height),
                source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
            attributes?.Dispose();
        }

        public IDisposable Translate(Vector2 offset)
        {
            Vector2 previous = _translation;
            _translation += offset;
            return new Undo(() => _translation = previous);
        }

        public IDisposable Tint(Color color)
        {
            Color previous = _tint;
            _tint = new Color(previous.R * color.R, previous.G * color.G, previous.B * color.B, previous.A * color.A);
            return new Undo(() => _tint = previous);
        }

        internal void Present(Graphics surface, Size size)
        {
            surface.InterpolationMode = InterpolationMode.NearestNeighbor;
            surface.PixelOffsetMode = PixelOffsetMode.Half;
            surface.DrawImage(_backBuffer.Bitmap, 0, 0, size.Width, size.Height);
        }

        private class Undo : IDisposable
        {
            private readonly Action _undo;

            internal Undo(Action undo)
            {
                _undo = undo;
            }

            public void Dispose() => _undo();
        }
    }

    public class Camera
    {
        public virtual Vector2 Position { get; set; }

        /// <summary>
        /// The part of the world that the back buffer shows.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                IRenderTarget target = TriteEngine.Components.Require<GraphicsDevice>().BackBuffer;
                return new Rectangle(Position.X, Position.Y, target.Width, target.Height);
            }
        }

        public virtual void Tick(float elapsed)
        {
        }
    }
}

namespace Trite.Engine.Rendering.Initialization
{
    public abstract class GraphicsAdapter
    {
        internal abstract bool CanRun { get; }

        internal abstract GraphicsDevice CreateDevice(Configuration config);

        /// <summary>
        /// The first adapter that can run on this machine.
        /// </summary>
        public static GraphicsAdapter Priorize(params GraphicsAdapter[] adapters)
        {
            return adapters.First(adapter => adapter.CanRun);
        }
    }
}

namespace Trite.Engine.Rendering.GdiPlus
{
    public class GdiGraphicsAdapter : GraphicsAdapter
    {
        internal override bool CanRun => true;

        internal override GraphicsDevice CreateDevice(Configuration config)
        {
            return new GraphicsDevice(config.BackBufferWidth, config.BackBufferHeight);
        }
    }
}

namespace Trite.Engine.Rendering.Xna
{
    /// <summary>
    /// XNA does not exist under Mono, so this adapter never runs.
    /// </summary>
    public class XnaGraphicsAdapter : GraphicsAdapter
    {
        internal override bool CanRun => false;

        internal override GraphicsDevice CreateDevice(Configuration config)
        {
            throw new NotSupportedException("XNA is not available.");
        }
    }
}
