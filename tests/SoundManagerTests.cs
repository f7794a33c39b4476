/*
 * Checks two SoundManager behaviours on fresh instances built through its non-public constructor.
 * The sound flag must carry into a new instance through the soundConfig file, and the sound
 * mapping must keep only names that match a SoundEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Swapswatch.Main.Sound;
using Xunit;

namespace Swapswatch.Main.Tests
{
    public class SoundManagerTests
    {
        /// <summary>
        /// A SoundManager as the next start of the program makes it.
        /// </summary>
        private static SoundManager NextStart()
        {
            return (SoundManager)Activator.CreateInstance(typeof(SoundManager), true);
        }

        [Fact]
        public void TheSoundSettingIsKeptForTheNextStart()
        {
            try
            {
                // Switching sound off on the shared instance must write soundConfig. The finally
                // block switches it back on, and the last assertion checks that this setting was
                // stored too.
                SoundManager.Instance.SoundActive = false;

                Assert.True(File.Exists("soundConfig"));
                Assert.False(NextStart().SoundActive);
            }
            finally
            {
                SoundManager.Instance.SoundActive = true;
            }
            Assert.True(NextStart().SoundActive);
        }

        [Fact]
        public void TheMappingSkipsUnknownNames()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, Constants.FOLDER_SOUNDS));
            File.WriteAllLines(Path.Combine(folder, Constants.FOLDER_SOUNDS, Constants.SOUND_MAPPING_FILE),
                new[] { "Thunder\t:\tthunder.wav", "Shoot\t:\tshoot.wav" });
            // The test moves into the temporary folder so that LoadSoundMapping reads the mapping
            // file written there. Afterwards it always restores the previous directory and deletes
            // the folder.
            string previous = Directory.GetCurrentDirectory();
            var manager = NextStart();
            try
            {
                Directory.SetCurrentDirectory(folder);
                manager.LoadSoundMapping();
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(folder, true);
            }

            // soundFiles is private, so reflection reads it. The Thunder line is dropped and only
            // the Shoot entry remains.
            var files = (Dictionary<SoundEvent, string>)typeof(SoundManager).GetField("soundFiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            Assert.Equal(new Dictionary<SoundEvent, string> { { SoundEvent.Shoot, "shoot.wav" } }, files);
        }
    }
}
