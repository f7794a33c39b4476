// Stand-in for SFML.Net's SFML.Audio (2.x layout): only the members that src/ calls. Decoding and
// playing are handed to Debian's CSFML 2.5 (libcsfml-audio, which plays through OpenAL) through
// DllImport.
using System;
using System.Runtime.InteropServices;

namespace SFML.Audio
{
    /// <summary>
    /// Unlike SFML.Net's disposable SoundBuffer and Sound, neither class here frees its native
    /// object.
    /// </summary>
    public class SoundBuffer
    {
        internal readonly IntPtr Handle;

        public SoundBuffer(string filename)
        {
            // A failed load throws IOException here, while SFML.Net throws its own
            // LoadingFailedException.
            Handle = SFML.Graphics.Native.Loaded(sfSoundBuffer_createFromFile(filename), "sound buffer", filename);
        }

        [DllImport("csfml-audio")]
        private static extern IntPtr sfSoundBuffer_createFromFile(string filename);
    }

    public class Sound
    {
        private readonly IntPtr handle = sfSound_create();
        private readonly SoundBuffer buffer;

        public Sound(SoundBuffer buffer)
        {
            this.buffer = buffer;
            sfSound_setBuffer(handle, buffer.Handle);
        }

        public bool Loop
        {
            get { return sfSound_getLoop(handle); }
            set { sfSound_setLoop(handle, value); }
        }

        public void Play()
        {
            sfSound_play(handle);
        }

        public void Stop()
        {
            sfSound_stop(handle);
        }

        [DllImport("csfml-audio")]
        private static extern IntPtr sfSound_create();
        [DllImport("csfml-audio")]
        private static extern void sfSound_setBuffer(IntPtr sound, IntPtr buffer);
        [DllImport("csfml-audio")]
        private static extern bool sfSound_getLoop(IntPtr sound);
        [DllImport("csfml-audio")]
        private static extern void sfSound_setLoop(IntPtr sound, bool loop);
        [DllImport("csfml-audio")]
        private static extern void sfSound_play(IntPtr sound);
        [DllImport("csfml-audio")]
        private static extern void sfSound_stop(IntPtr sound);
    }
}
