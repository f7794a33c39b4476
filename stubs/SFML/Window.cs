// Stand-in for SFML.Net's SFML.Window (2.x layout): only the members that src/ calls. Keyboard state,
// the desktop video mode and window creation settings are handed to Debian's CSFML 2.5
// (libcsfml-window) through DllImport.
using System;
using System.Runtime.InteropServices;

namespace SFML.Window
{
    /// <summary>
    /// A 2D vector of floats.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2f
    {
        public float X;
        public float Y;

        public Vector2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2f operator +(Vector2f a, Vector2f b)
        {
            return new Vector2f(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2f operator -(Vector2f a, Vector2f b)
        {
            return new Vector2f(a.X - b.X, a.Y - b.Y);
        }

        public static Vector2f operator -(Vector2f a)
        {
            return new Vector2f(-a.X, -a.Y);
        }

        public static Vector2f operator *(Vector2f a, float factor)
        {
            return new Vector2f(a.X * factor, a.Y * factor);
        }
    }

    /// <summary>
    /// A 2D vector of unsigned integers, as CSFML returns sizes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2u
    {
        public uint X;
        public uint Y;
    }

    public static class Keyboard
    {
        /// <summary>
        /// Key codes with the values of CSFML's sfKeyCode.
        /// </summary>
        public enum Key
        {
            A = 0,
            D = 3,
            M = 12,
            S = 18,
            W = 22,
            Escape = 36,
            Space = 57,
            Return = 58,
            Left = 71,
            Right = 72,
            Up = 73,
            Down = 74
        }

        public static bool IsKeyPressed(Key key)
        {
            return sfKeyboard_isKeyPressed(key);
        }

        [DllImport("csfml-window")]
        private static extern bool sfKeyboard_isKeyPressed(Key key);
    }

    public class KeyEventArgs : EventArgs
    {
        public Keyboard.Key Code;

        internal KeyEventArgs(Keyboard.Key code)
        {
            Code = code;
        }
    }

    /// <summary>
    /// Laid out as CSFML's sfVideoMode.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VideoMode
    {
        public uint Width;
        public uint Height;
        internal uint BitsPerPixel;

        public VideoMode(uint width, uint height)
        {
            Width = width;
            Height = height;
            BitsPerPixel = 32;
        }

        public static VideoMode DesktopMode
        {
            get { return sfVideoMode_getDesktopMode(); }
        }

        [DllImport("csfml-window")]
        private static extern VideoMode sfVideoMode_getDesktopMode();
    }

    /// <summary>
    /// Window styles with the values of CSFML's sfWindowStyle.
    /// </summary>
    [Flags]
    public enum Styles
    {
        Close = 1 << 2,
        Default = (1 << 0) | (1 << 1) | (1 << 2),
        Fullscreen = 1 << 3
    }

    /// <summary>
    /// Laid out as CSFML's sfContextSettings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ContextSettings
    {
        internal uint DepthBits;
        internal uint StencilBits;
        public uint AntialiasingLevel;
        internal uint MajorVersion;
        internal uint MinorVersion;
        internal uint AttributeFlags;
        internal int SRgbCapable;
    }
}
