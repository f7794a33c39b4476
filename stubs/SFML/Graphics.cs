// Stand-in for SFML.Net's SFML.Graphics (2.x layout): only the members that src/ calls. Windows,
// events, views, textures, images, sprites, fonts, text and shapes are handed to Debian's CSFML 2.5
// (libcsfml-graphics) through DllImport; Color, FloatRect and Transform are plain structs.
using System;
using System.IO;
using System.Runtime.InteropServices;
using SFML.Window;

namespace SFML.Graphics
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color White = new Color(255, 255, 255);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FloatRect
    {
        public float Left;
        public float Top;
        public float Width;
        public float Height;

        public FloatRect(float left, float top, float width, float height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// True when the two rectangles share an area; rectangles that only touch, or have no
        /// size, do not intersect.
        /// </summary>
        public bool Intersects(FloatRect other)
        {
            float left = Math.Max(Math.Min(Left, Left + Width), Math.Min(other.Left, other.Left + other.Width));
            float right = Math.Min(Math.Max(Left, Left + Width), Math.Max(other.Left, other.Left + other.Width));
            float top = Math.Max(Math.Min(Top, Top + Height), Math.Min(other.Top, other.Top + other.Height));
            float bottom = Math.Min(Math.Max(Top, Top + Height), Math.Max(other.Top, other.Top + other.Height));
            return left < right && top < bottom;
        }
    }

    /// <summary>
    /// Only created by src/, never read.
    /// </summary>
    public struct Transform
    {
    }

    /// <summary>
    /// Something a RenderTarget can draw.
    /// </summary>
    public abstract class Drawable
    {
        /// <summary>
        /// SFML.Net's Drawable is an interface whose Draw takes a RenderTarget and RenderStates;
        /// here drawing goes through this internal method with the native window handle, so only
        /// types in this assembly can be drawn.
        /// </summary>
        internal abstract void DrawOn(IntPtr renderWindow);
    }

    public interface RenderTarget
    {
        void Draw(Drawable drawable);
    }

    public class RenderWindow : RenderTarget
    {
        private readonly IntPtr handle;

        public event EventHandler Closed;
        public event EventHandler<KeyEventArgs> KeyPressed;

        public RenderWindow(VideoMode mode, string title, Styles style, ContextSettings settings)
        {
            handle = sfRenderWindow_create(mode, title, (uint)style, ref settings);
            if (handle == IntPtr.Zero)
                throw new InvalidOperationException("Failed to create the window " + title);
        }

        public Vector2u Size
        {
            get { return sfRenderWindow_getSize(handle); }
        }

        public void SetVerticalSyncEnabled(bool enabled)
        {
            sfRenderWindow_setVerticalSyncEnabled(handle, enabled);
        }

        public bool IsOpen()
        {
            return sfRenderWindow_isOpen(handle);
        }

        /// <summary>
        /// Raises Closed and KeyPressed for the window's pending events.
        /// </summary>
        public void DispatchEvents()
        {
            NativeEvent e;
            while (sfRenderWindow_pollEvent(handle, out e))
            {
                // Only close and key-press events raise anything here, and only when a handler is
                // attached; SFML.Net raises an event for each kind, but every other kind is polled
                // and dropped here.
                if (e.Type == ClosedEvent && Closed != null)
                    Closed(this, EventArgs.Empty);
                else if (e.Type == KeyPressedEvent && KeyPressed != null)
                    KeyPressed(this, new KeyEventArgs((Keyboard.Key)e.Code));
            }
        }

        public void Clear()
        {
            Clear(Color.Black);
        }

        public void Clear(Color color)
        {
            sfRenderWindow_clear(handle, color);
        }

        public void Display()
        {
            sfRenderWindow_display(handle);
        }

        public void Close()
        {
            sfRenderWindow_close(handle);
        }

        public void SetView(View view)
        {
            sfRenderWindow_setView(handle, view.Handle);
        }

        public void Draw(Drawable drawable)
        {
            drawable.DrawOn(handle);
        }

        private const int ClosedEvent = 0;
        private const int KeyPressedEvent = 5;

        /// <summary>
        /// Room for CSFML's sfEvent union; only its type and key code are read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeEvent
        {
            public int Type;
            public int Code;
            public long Rest0;
            public long Rest1;
            public long Rest2;
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfRenderWindow_create(VideoMode mode, string title, uint style, ref ContextSettings settings);
        [DllImport(Native.Lib)]
        private static extern Vector2u sfRenderWindow_getSize(IntPtr window);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_setVerticalSyncEnabled(IntPtr window, bool enabled);
        [DllImport(Native.Lib)]
        private static extern bool sfRenderWindow_isOpen(IntPtr window);
        [DllImport(Native.Lib)]
        private static extern bool sfRenderWindow_pollEvent(IntPtr window, out NativeEvent e);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_clear(IntPtr window, Color color);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_display(IntPtr window);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_close(IntPtr window);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_setView(IntPtr window, IntPtr view);
    }

    public class View
    {
        internal readonly IntPtr Handle;

        public View(FloatRect rect)
        {
            Handle = sfView_createFromRect(rect);
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfView_createFromRect(FloatRect rect);
    }

    public class Texture
    {
        internal readonly IntPtr Handle;

        public Texture(string filename)
        {
            Handle = Native.Loaded(sfTexture_createFromFile(filename, IntPtr.Zero), "texture", filename);
        }

        public Texture(Texture copy)
        {
            Handle = sfTexture_copy(copy.Handle);
        }

        /// <summary>
        /// Wraps a texture that CSFML owns, such as a RenderTexture's.
        /// </summary>
        internal Texture(IntPtr handle)
        {
            Handle = handle;
        }

        public Vector2u Size
        {
            get { return sfTexture_getSize(Handle); }
        }

        public Image CopyToImage()
        {
            return new Image(sfTexture_copyToImage(Handle));
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfTexture_createFromFile(string filename, IntPtr area);
        [DllImport(Native.Lib)]
        private static extern IntPtr sfTexture_copy(IntPtr texture);
        [DllImport(Native.Lib)]
        private static extern Vector2u sfTexture_getSize(IntPtr texture);
        [DllImport(Native.Lib)]
        private static extern IntPtr sfTexture_copyToImage(IntPtr texture);
    }

    public class Image
    {
        private readonly IntPtr handle;

        internal Image(IntPtr handle)
        {
            this.handle = handle;
        }

        public Vector2u Size
        {
            get { return sfImage_getSize(handle); }
        }

        public Color GetPixel(uint x, uint y)
        {
            return sfImage_getPixel(handle, x, y);
        }

        [DllImport(Native.Lib)]
        private static extern Vector2u sfImage_getSize(IntPtr image);
        [DllImport(Native.Lib)]
        private static extern Color sfImage_getPixel(IntPtr image, uint x, uint y);
    }

    public class Sprite : Drawable
    {
        private readonly IntPtr handle = sfSprite_create();
        private Texture texture;

        public Sprite(Texture texture)
        {
            this.texture = texture;
            sfSprite_setTexture(handle, texture.Handle, true);
        }

        public Texture Texture
        {
            get { return texture; }
            set
            {
                texture = value;
                // A null value throws NullReferenceException here, while SFML.Net passes a null
                // texture on to CSFML.
                sfSprite_setTexture(handle, value.Handle, false);
            }
        }

        public Vector2f Position
        {
            get { return sfSprite_getPosition(handle); }
            set { sfSprite_setPosition(handle, value); }
        }

        public Vector2f Origin
        {
            get { return sfSprite_getOrigin(handle); }
            set { sfSprite_setOrigin(handle, value); }
        }

        public Vector2f Scale
        {
            get { return sfSprite_getScale(handle); }
            set { sfSprite_setScale(handle, value); }
        }

        /// <summary>
        /// In degrees.
        /// </summary>
        public float Rotation
        {
            get { return sfSprite_getRotation(handle); }
            set { sfSprite_setRotation(handle, value); }
        }

        internal override void DrawOn(IntPtr renderWindow)
        {
            sfRenderWindow_drawSprite(renderWindow, handle, IntPtr.Zero);
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfSprite_create();
        [DllImport(Native.Lib)]
        private static extern void sfSprite_setTexture(IntPtr sprite, IntPtr texture, bool resetRect);
        [DllImport(Native.Lib)]
        private static extern Vector2f sfSprite_getPosition(IntPtr sprite);
        [DllImport(Native.Lib)]
        private static extern void sfSprite_setPosition(IntPtr sprite, Vector2f position);
        [DllImport(Native.Lib)]
        private static extern Vector2f sfSprite_getOrigin(IntPtr sprite);
        [DllImport(Native.Lib)]
        private static extern void sfSprite_setOrigin(IntPtr sprite, Vector2f origin);
        [DllImport(Native.Lib)]
        private static extern Vector2f sfSprite_getScale(IntPtr sprite);
        [DllImport(Native.Lib)]
        private static extern void sfSprite_setScale(IntPtr sprite, Vector2f scale);
        [DllImport(Native.Lib)]
        private static extern float sfSprite_getRotation(IntPtr sprite);
        [DllImport(Native.Lib)]
        private static extern void sfSprite_setRotation(IntPtr sprite, float angle);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_drawSprite(IntPtr window, IntPtr sprite, IntPtr states);
    }

    public class Font
    {
        internal readonly IntPtr Handle;

        public Font(string filename)
        {
            Handle = Native.Loaded(sfFont_createFromFile(filename), "font", filename);
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfFont_createFromFile(string filename);
    }

    public class Text : Drawable
    {
        private readonly IntPtr handle = sfText_create();
        private readonly Font font;
        private string displayedString;

        public Text(string str, Font font)
            : this(str, font, 30)
        {
        }

        public Text(string str, Font font, uint characterSize)
        {
            this.font = font;
            sfText_setFont(handle, font.Handle);
            sfText_setCharacterSize(handle, characterSize);
            DisplayedString = str;
        }

        public string DisplayedString
        {
            get { return displayedString; }
            set
            {
                displayedString = value;
                // CSFML takes the string as zero-terminated UTF-32.
                byte[] utf32 = System.Text.Encoding.UTF32.GetBytes(value + "\0");
                sfText_setUnicodeString(handle, utf32);
            }
        }

        public Color Color
        {
            get { return sfText_getFillColor(handle); }
            set { sfText_setFillColor(handle, value); }
        }

        public Vector2f Position
        {
            get { return sfText_getPosition(handle); }
            set { sfText_setPosition(handle, value); }
        }

        public FloatRect GetLocalBounds()
        {
            return sfText_getLocalBounds(handle);
        }

        internal override void DrawOn(IntPtr renderWindow)
        {
            sfRenderWindow_drawText(renderWindow, handle, IntPtr.Zero);
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfText_create();
        [DllImport(Native.Lib)]
        private static extern void sfText_setFont(IntPtr text, IntPtr font);
        [DllImport(Native.Lib)]
        private static extern void sfText_setCharacterSize(IntPtr text, uint size);
        [DllImport(Native.Lib)]
        private static extern void sfText_setUnicodeString(IntPtr text, byte[] utf32);
        [DllImport(Native.Lib)]
        private static extern Color sfText_getFillColor(IntPtr text);
        [DllImport(Native.Lib)]
        private static extern void sfText_setFillColor(IntPtr text, Color color);
        [DllImport(Native.Lib)]
        private static extern Vector2f sfText_getPosition(IntPtr text);
        [DllImport(Native.Lib)]
        private static extern void sfText_setPosition(IntPtr text, Vector2f position);
        [DllImport(Native.Lib)]
        private static extern FloatRect sfText_getLocalBounds(IntPtr text);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_drawText(IntPtr window, IntPtr text, IntPtr states);
    }

    public class RectangleShape : Drawable
    {
        private readonly IntPtr handle = sfRectangleShape_create();

        public RectangleShape(Vector2f size)
        {
            Size = size;
        }

        public Vector2f Size
        {
            get { return sfRectangleShape_getSize(handle); }
            set { sfRectangleShape_setSize(handle, value); }
        }

        public Color FillColor
        {
            get { return sfRectangleShape_getFillColor(handle); }
            set { sfRectangleShape_setFillColor(handle, value); }
        }

        public Vector2f Position
        {
            get { return sfRectangleShape_getPosition(handle); }
            set { sfRectangleShape_setPosition(handle, value); }
        }

        internal override void DrawOn(IntPtr renderWindow)
        {
            sfRenderWindow_drawRectangleShape(renderWindow, handle, IntPtr.Zero);
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfRectangleShape_create();
        [DllImport(Native.Lib)]
        private static extern Vector2f sfRectangleShape_getSize(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfRectangleShape_setSize(IntPtr shape, Vector2f size);
        [DllImport(Native.Lib)]
        private static extern Color sfRectangleShape_getFillColor(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfRectangleShape_setFillColor(IntPtr shape, Color color);
        [DllImport(Native.Lib)]
        private static extern Vector2f sfRectangleShape_getPosition(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfRectangleShape_setPosition(IntPtr shape, Vector2f position);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_drawRectangleShape(IntPtr window, IntPtr shape, IntPtr states);
    }

    public class ConvexShape : Drawable
    {
        private readonly IntPtr handle = sfConvexShape_create();

        public ConvexShape(uint pointCount)
        {
            SetPointCount(pointCount);
        }

        public uint GetPointCount()
        {
            return (uint)sfConvexShape_getPointCount(handle);
        }

        public void SetPointCount(uint count)
        {
            sfConvexShape_setPointCount(handle, count);
        }

        public void SetPoint(uint index, Vector2f point)
        {
            sfConvexShape_setPoint(handle, index, point);
        }

        public Color OutlineColor
        {
            get { return sfConvexShape_getOutlineColor(handle); }
            set { sfConvexShape_setOutlineColor(handle, value); }
        }

        public Color FillColor
        {
            get { return sfConvexShape_getFillColor(handle); }
            set { sfConvexShape_setFillColor(handle, value); }
        }

        public float OutlineThickness
        {
            get { return sfConvexShape_getOutlineThickness(handle); }
            set { sfConvexShape_setOutlineThickness(handle, value); }
        }

        public Vector2f Position
        {
            get { return sfConvexShape_getPosition(handle); }
            set { sfConvexShape_setPosition(handle, value); }
        }

        /// <summary>
        /// In degrees.
        /// </summary>
        public float Rotation
        {
            get { return sfConvexShape_getRotation(handle); }
            set { sfConvexShape_setRotation(handle, value); }
        }

        public Vector2f Scale
        {
            get { return sfConvexShape_getScale(handle); }
            set { sfConvexShape_setScale(handle, value); }
        }

        internal override void DrawOn(IntPtr renderWindow)
        {
            sfRenderWindow_drawConvexShape(renderWindow, handle, IntPtr.Zero);
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfConvexShape_create();
        [DllImport(Native.Lib)]
        private static extern nuint sfConvexShape_getPointCount(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfConvexShape_setPointCount(IntPtr shape, nuint count);
        [DllImport(Native.Lib)]
        private static extern void sfConvexShape_setPoint(IntPtr shape, nuint index, Vector2f point);
        [DllImport(Native.Lib)]
        private static extern Color sfConvexShape_getOutlineColor(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfConvexShape_setOutlineColor(IntPtr shape, Color color);
        [DllImport(Native.Lib)]
        private static extern Color sfConvexShape_getFillColor(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfConvexShape_setFillColor(IntPtr shape, Color color);
        [DllImport(Native.Lib)]
        private static extern float sfConvexShape_getOutlineThickness(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfConvexShape_setOutlineThickness(IntPtr shape, float thickness);
        [DllImport(Native.Lib)]
        private static extern Vector2f sfConvexShape_getPosition(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfConvexShape_setPosition(IntPtr shape, Vector2f position);
        [DllImport(Native.Lib)]
        private static extern float sfConvexShape_getRotation(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfConvexShape_setRotation(IntPtr shape, float angle);
        [DllImport(Native.Lib)]
        private static extern Vector2f sfConvexShape_getScale(IntPtr shape);
        [DllImport(Native.Lib)]
        private static extern void sfConvexShape_setScale(IntPtr shape, Vector2f scale);
        [DllImport(Native.Lib)]
        private static extern void sfRenderWindow_drawConvexShape(IntPtr window, IntPtr shape, IntPtr states);
    }

    public class RenderTexture : IDisposable
    {
        private readonly IntPtr handle;

        public RenderTexture(uint width, uint height)
        {
            handle = sfRenderTexture_create(width, height, false);
        }

        public void Clear(Color color)
        {
            sfRenderTexture_clear(handle, color);
        }

        public void Display()
        {
            sfRenderTexture_display(handle);
        }

        /// <summary>
        /// The texture drawn to; it belongs to this RenderTexture and goes with Dispose.
        /// </summary>
        public Texture Texture
        {
            // Each read wraps the native texture in a new Texture object, while SFML.Net returns
            // one object kept for the RenderTexture's life, so two reads here are not
            // reference-equal.
            get { return new Texture(sfRenderTexture_getTexture(handle)); }
        }

        public void Dispose()
        {
            // A second call destroys the same native pointer again, and there is no finalizer;
            // SFML.Net's Dispose clears its pointer and skips later calls.
            sfRenderTexture_destroy(handle);
        }

        [DllImport(Native.Lib)]
        private static extern IntPtr sfRenderTexture_create(uint width, uint height, bool depthBuffer);
        [DllImport(Native.Lib)]
        private static extern void sfRenderTexture_clear(IntPtr renderTexture, Color color);
        [DllImport(Native.Lib)]
        private static extern void sfRenderTexture_display(IntPtr renderTexture);
        [DllImport(Native.Lib)]
        private static extern IntPtr sfRenderTexture_getTexture(IntPtr renderTexture);
        [DllImport(Native.Lib)]
        private static extern void sfRenderTexture_destroy(IntPtr renderTexture);
    }

    /// <summary>
    /// Apart from RenderTexture, no wrapper here frees its native object, unlike SFML.Net, whose
    /// graphics classes are disposable and destroy theirs on dispose or finalization.
    /// </summary>
    internal static class Native
    {
        public const string Lib = "csfml-graphics";

        /// <summary>
        /// CSFML answers a failed load with a null handle; this turns it into an exception that
        /// names the file.
        /// </summary>
        public static IntPtr Loaded(IntPtr handle, string what, string filename)
        {
            // SFML.Net's loaders throw its own LoadingFailedException on a failed load, not
            // IOException.
            if (handle == IntPtr.Zero)
                throw new IOException("Failed to load " + what + " from file " + filename);
            return handle;
        }
    }
}
