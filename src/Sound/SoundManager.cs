/*
 * Maps game sound events to audio files and plays them through SFML, with an on/off switch saved
 * to disk. The private constructor loads the saved switch. Callers must then run LoadSoundMapping
 * to fill the event-to-file table, and PreloadSounds to create the sound table and load every
 * mapped file, before SetLoop, PlaySound or StopSound use it. Those three load a missing sound on
 * demand from the mapping and do nothing when the event has no file.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using Swapswatch.Main.Helper;
using SFML.Audio;
using System.Runtime.Serialization;

#endregion

namespace Swapswatch.Main.Sound
{
    /// <summary>
    ///   All the memory resident Sounds of the game
    /// </summary>
    public class SoundManager
    {
        /// <summary>
        /// Created lazily by Instance on first access and shared by all callers afterwards.
        /// </summary>
        private static SoundManager _instance;

        /// <summary>
        /// Event-to-file-name table filled by LoadSoundMapping; an event absent here can never be
        /// loaded.
        /// </summary>
        private Dictionary<SoundEvent, string> soundFiles;
        /// <summary>
        /// Holds one SFML sound per event; an entry is replaced whenever LoadSound runs for that
        /// event again.
        /// </summary>
        private Dictionary<SoundEvent, SFML.Audio.Sound> sounds;
        private SoundConfig soundConfig;

        public static SoundManager Instance
        {
            get
            {
                return _instance ?? (_instance = new SoundManager());
            }
        }

        private SoundManager()
        {
            // soundConfig is never null after this, because Load falls back to a default.
            soundConfig = SoundConfig.Load();
            soundFiles = new Dictionary<SoundEvent, string>();
        }

        [Serializable]
        protected class SoundConfig : ISerializable
        {
            /// <summary>
            /// Name passed to SerializationHelper for both reading and writing the settings.
            /// </summary>
            private static string FILENAME = "soundConfig";

            private bool _soundActive;

            private SoundConfig(bool soundActive)
            {
                _soundActive = soundActive;
            }

            /// <summary>
            /// Deserialization constructor; its key must match the one written in GetObjectData.
            /// </summary>
            public SoundConfig(SerializationInfo info, StreamingContext context)
            {
                _soundActive = info.GetBoolean("SoundActive");
            }

            public static SoundConfig Load()
            {
                SoundConfig soundConfig = null;
                try
                {
                    // Any failure while reading, or a stored object of another type, leaves
                    // soundConfig null so that the default below applies.
                    soundConfig = SerializationHelper.DeserializeObject(FILENAME) as SoundConfig;
                }
                catch { }

                if (soundConfig == null)
                {
                    // With no usable saved file, sound starts switched on.
                    soundConfig = new SoundConfig(true);
                }

                return soundConfig;
            }

            public bool Save()
            {
                return SerializationHelper.SerializeObject(FILENAME, this);
            }

            public bool SoundActive
            {
                get
                {
                    return _soundActive;
                }
                set
                {
                    if (_soundActive != value)    //only save changes
                    {
                        _soundActive = value;
                        Save();
                    }
                }
            }

            #region ISerializable Members

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("SoundActive", _soundActive);
            }

            #endregion
        }

        /// <summary>
        /// Passes through to the config, so setting a different value here also writes it to disk.
        /// </summary>
        public bool SoundActive
        {
            get
            {
                return soundConfig.SoundActive;
            }
            set
            {
                soundConfig.SoundActive = value;
            }
        }

        /// <summary>
        /// Loads the sound mapping.
        /// e.g.
        /// LineRemoveStarted	:	rotation_remove.ogg 
        /// </summary>
        public void LoadSoundMapping()
        {
            SoundEvent soundEvent;
            foreach (string mapping in File.ReadAllLines(Path.Combine(Constants.FOLDER_SOUNDS, Constants.SOUND_MAPPING_FILE)))
            {
                // Splits at the first colon only, so "LineRemoveStarted : rotation_remove.ogg"
                // gives the key LineRemoveStarted and the file rotation_remove.ogg after trimming.
                string[] splits = mapping.Split(':', 2);
                if (Enum.TryParse(splits[0].Trim(), out soundEvent))  //only sound that actually exists
                {
                    // A repeated event name overwrites the earlier entry, so the last line wins.
                    soundFiles[soundEvent] = splits[1].Trim();
                }
            }
        }

        /// <summary>
        /// Sets the loop.
        /// </summary>
        /// <param name="soundEvent">the event.</param>
        /// <param name="loop">Loop?</param>
        public void SetLoop(SoundEvent soundEvent, bool loop)
        {
            // While sound is off the loop flag is not stored at all, and it is not applied later.
            if (!soundConfig.SoundActive) return;

            if (!sounds.ContainsKey(soundEvent))
                if (!LoadSound(soundEvent)) return;

            sounds[soundEvent].Loop = loop;
        }

        /// <summary>
        /// Loads the sounds into the memory
        /// </summary>
        public void PreloadSounds()
        {
            // Recreating the table drops any sounds that were loaded before.
            sounds = new Dictionary<SoundEvent, SFML.Audio.Sound>();
          
            //load all sounds specified by the mapping
            foreach (SoundEvent soundEvent in soundFiles.Keys)
            {
                LoadSound(soundEvent);
            }
        }

        /// <summary>
        /// Loads a sound
        /// </summary>
        /// <param name="soundEvent">The event, which the sound file is associated with</param>
        /// <returns><c>true</c> if successfull; otherwise <c>false</c>.</returns>
        private bool LoadSound(SoundEvent soundEvent)
        {
            if (!soundFiles.ContainsKey(soundEvent)) return false;
            SoundBuffer buffer;
            // Debug switch that reads files from a fixed absolute folder instead of
            // Constants.FOLDER_SOUNDS.
            if(Constants.DEBUG_SOUND_DROPBOX)
            {
                buffer = new SoundBuffer(@"D:\Dropbox\Dropbox\Shared\Gamedev\KinectTetris\sounds\" + soundFiles[soundEvent]);
            }
            else
            {
                buffer = new SoundBuffer(Path.Combine(Constants.FOLDER_SOUNDS, soundFiles[soundEvent]));
            }


            sounds[soundEvent] = new SFML.Audio.Sound(buffer);
            return true;
        }

        /// <summary>
        /// Plays a sound
        /// </summary>
        /// <param name="soundEvent">The sound event.</param>
        public void PlaySound(SoundEvent soundEvent)
        {
            if (!soundConfig.SoundActive) return;

            // Debug switch that rebuilds the sound from disk on every play so that edited files
            // are heard at once; a loop setting made earlier is lost with the old object.
            if (Constants.DEBUG_RELOAD_SOUND_EVERY_TIME)
                if (!LoadSound(soundEvent)) return;
            
            if (!sounds.ContainsKey(soundEvent))
                if (!LoadSound(soundEvent)) return;

            sounds[soundEvent].Play();
        }

        /// <summary>
        /// Unlike PlaySound, this ignores the on/off switch and may load a sound only to stop it.
        /// </summary>
        public void StopSound(SoundEvent soundEvent)
        {
            if (!sounds.ContainsKey(soundEvent))
                if (!LoadSound(soundEvent)) return;

            sounds[soundEvent].Stop();
        }
    }
}
