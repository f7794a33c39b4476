/*
 * Holds the game's tuning values and fixed settings in one static class. These include the 1024 by
 * 768 logical resolution that views and border checks use, debug switches, data folder paths
 * relative to the working directory, entity sizes and speeds, and the palette that board colour
 * lookups index into. Const fields are compiled into callers, while the public static fields
 * without readonly can be reassigned at run time.
 */
using Swapswatch.Main;
using SFML.Window;
using SFML.Graphics;

using System.IO;

namespace Swapswatch.Main
{
    public static class Constants
    {
        public const uint TARGET_WIDTH = 1024;
        public const uint TARGET_HEIGHT = 768;

        public static readonly bool DEBUG = false;
        public static readonly bool DEBUG_FULLSCREEN = false;
        /// <summary>
        /// Static initializers run in text order, so DEBUG and DEBUG_SOUND_DROPBOX must stay above
        /// the fields derived from them, or those fields would read false.
        /// </summary>
        public static readonly bool DEBUG_FULLSCREEN_WINDOW = DEBUG;
        public static readonly bool DEBUG_SOUND_DROPBOX = false;

        public const bool FULLSCREEN_DEFAULT_UPSCALED = true;
        public const bool FULLSCREEN = true;
        
        public static readonly bool DEBUG_RELOAD_SOUND_EVERY_TIME = DEBUG_SOUND_DROPBOX && DEBUG;

        public static string WINDOW_NAME = "Swapswatch";
        public const string FOLDER_BASE = "data";
        /// <summary>
        /// Combines into data/images with the platform separator; Game.LoadTexture joins it with
        /// each file name.
        /// </summary>
        public static readonly string FOLDER_IMAGES = Path.Combine(FOLDER_BASE, "images");
        public static readonly string FOLDER_FONTS = Path.Combine(FOLDER_BASE, "fonts");
        public static readonly string FOLDER_SOUNDS = Path.Combine(FOLDER_BASE, "sounds");
        public static readonly string SOUND_MAPPING_FILE = "SoundMapping.txt";

        public static float PLAYER_RADIUS = 30.0f;
        public static float PLAYER_SPEED = 300.0f;
        public static float PLAYER_ACCELERATION = 5.0f;
        public static float PLAYER_DEACCELERATION = 2.0f;
        public static float PLAYER_COLLECTION_SPEED = 0.3f;
        public static float PLAYER_LOSING_SPEED = 0.2f;

        public static float CUTTLEFISH_RADIUS = 10.0f;

        public static float SHOOT_COUNTDOWN = 1.0f;
        public static float PROJECTILE_RADIUS = 3.0f;
        public static float PROJECTILE_SPEED = 500.0f;

        public static int MONSTER_COUNT = 6;
        public static float MONSTER_RADIUS = 20.0f;
        public static float MONSTER_SPEED = 100.0f;
        public static float MONSTER_ATTACK_RADIUS = 300.0f;

        /// <summary>
        /// Board.GetColorIndexAtPoint returns indices into this array and compares RGB exactly, so
        /// these values must match the colour map's pixels.
        /// </summary>
        public static Color[] COLORS = new Color[]{
            new Color(236, 30, 132), // red
            new Color(66, 198, 243), // blue
            new Color(110, 189, 68), // green
            new Color(250, 237, 49), // yellow
        };

        /// <summary>
        /// Parallel to COLORS: the same index names the same colour, so both arrays must keep one
        /// order and length.
        /// </summary>
        public static string[] COLOR_NAMES = new string[] {
            "Red",
            "Blue",
            "Green",
            "Yellow",
        };

        public static int CUTTLEFISH_PER_COLOR = 1;
        public static int PARKING_TICKETS = 5;
    }
}
