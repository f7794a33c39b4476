/*
 * Creates the window, views, sound and first play state, then runs the main loop. Each frame
 * passes the elapsed seconds to the current GameState, then draws it. A change requested with
 * SwitchToGameState waits until the top of the next loop iteration, where the CurrentGameState
 * setter tears down the old state before setting up the new one. Textures and fonts are cached by
 * file name, so repeated loads of one name return the same object. The M key toggles the looping
 * background sound through SoundManager.
 */
using System;
using System.IO;
using System.Resources;
using System.Collections.Generic;
using System.Diagnostics;
using SFML.Window;
using SFML.Graphics;
using Swapswatch.Main.States;
using Swapswatch.Main.Entities;
using Swapswatch.Main.States.Play;
using Swapswatch.Main.Sound;

namespace Swapswatch.Main
{
    /// <summary>
    /// The main game class. Main entry point to application.
    /// </summary>
    public class Game
    {
        // Window
        public RenderWindow Window
        {
            get;
            protected set;
        }

        public bool Upscalable
        {
            // True only when the fullscreen path built an upscaled view, which needs a desktop
            // larger than 1024 by 768 in both directions.
            get { return this.viewUpscaled != null; }
        }

        // Game states
        private GameState _currentGameState;
        private GameState nextGameState = null;

        // Cache
        private Dictionary<string, Texture> cacheTextures;
        private Dictionary<string, Font> cacheFonts;

        // Views
        private View viewPixelPerfect;
        private View viewUpscaled;

        // Random
        public Random random;

        // Music
        private bool _music;
        public bool Music
        {
            get
            {
                return _music;
            }
            set
            {
                // Returning early on an unchanged value keeps the background sound from being
                // started or stopped twice.
                if (_music == value) return;
                _music = value;
                if (_music) SoundManager.Instance.PlaySound(SoundEvent.Background);
                else SoundManager.Instance.StopSound(SoundEvent.Background);
            }
        }

        // Upscaled
        private bool _upscaled;
        public bool Upscaled
        {
            get
            {
                return _upscaled && this.Upscalable;
            }
            set
            {
                // Without an upscaled view the request falls back to the pixel-perfect view, and
                // _upscaled keeps its previous value.
                if (!this.Upscalable)
                {
                    value = false;
                    if (value)
                        Window.SetView(viewUpscaled);
                    else
                        Window.SetView(viewPixelPerfect);
                    return;
                }

                _upscaled = value;

                if (_upscaled)
                    Window.SetView(viewUpscaled);
                else
                    Window.SetView(viewPixelPerfect);
            }
        }

        #region Constructors

        public Game()
        {
            // init random
            random = new Random();

            // fullscreen support
            bool fullscreen = Constants.FULLSCREEN;
            bool upscalable = true;
            if (Constants.DEBUG)
            {
                fullscreen = Constants.DEBUG_FULLSCREEN;
            }

            // anti-aliasing
            ContextSettings contextSettings = new ContextSettings();
            contextSettings.AntialiasingLevel = 4;

            if (fullscreen)
            {
                Styles style = Styles.Fullscreen;
                var desktopMode = VideoMode.DesktopMode;
                uint desktopWidth = desktopMode.Width;
                uint desktopHeight = desktopMode.Height;

                // fullscreen window support
                if (Constants.DEBUG_FULLSCREEN_WINDOW)
                    style = Styles.Default;

                // create window
                Window = new RenderWindow(new VideoMode(desktopWidth, desktopHeight), Constants.WINDOW_NAME, style, contextSettings);

                // upscale screen
                float targetAspectRatio = (float)Constants.TARGET_WIDTH / Constants.TARGET_HEIGHT;
                float desktopAspectRatio = (float)desktopWidth / desktopHeight;

                // only valid if fullscreen has a higher resolution
                if (desktopWidth <= Constants.TARGET_WIDTH || desktopHeight <= Constants.TARGET_HEIGHT)
                    upscalable = false;
                if (upscalable)
                {
                    float sizeX = Constants.TARGET_WIDTH;
                    float sizeY = Constants.TARGET_HEIGHT;
                    // The view keeps the 1024 by 768 area whole and widens the other side to the
                    // desktop's shape. On a 1920 by 1080 desktop (ratio about 1.78 against 1.33),
                    // sizeX becomes 768 × 1.78 ≈ 1365 while sizeY stays 768.
                    if (desktopAspectRatio > targetAspectRatio)
                    {
                        sizeX = sizeY * desktopAspectRatio;
                    }
                    else
                    {
                        sizeY = sizeX / desktopAspectRatio;
                    }

                    // The cast to int rounds the offset toward zero to centre the widened view on
                    // the target area. For the example above, the left edge is (int)(-170.7) =
                    // -170 and the top is 0.
                    viewUpscaled = new View(
                            new FloatRect(
                            (float)(int)((Constants.TARGET_WIDTH - sizeX) / 2),
                            (float)(int)((Constants.TARGET_HEIGHT - sizeY) / 2),
                            sizeX,
                            sizeY));
                }

                // Shows the desktop at one world unit per pixel, centred on the target area. The
                // uint subtraction wraps when the desktop is larger, and the cast to int turns it
                // back into the negative difference. For example, 1024 - 1920 gives -896, so the
                // left edge is -448.
                viewPixelPerfect = new View(
                        new FloatRect(
                        (float)((int)(Constants.TARGET_WIDTH - desktopWidth) / 2),
                        (float)((int)(Constants.TARGET_HEIGHT - desktopHeight) / 2),
                        desktopWidth,
                        desktopHeight));

                // On an upscalable desktop this selects the scaled view; otherwise the setter
                // applies the pixel-perfect one.
                this.Upscaled = true;

            }
            else
            {
                // Windowed mode uses the target size directly and builds no views, so Upscalable
                // stays false.
                Window = new RenderWindow(new VideoMode(Constants.TARGET_WIDTH, Constants.TARGET_HEIGHT), Constants.WINDOW_NAME, Styles.Close, contextSettings);
            }

            // register EventHandlers
            Window.Closed += OnClose;
            Window.SetVerticalSyncEnabled(true);            

            // create cache
            cacheTextures = new Dictionary<string, Texture>();
            cacheFonts = new Dictionary<string, Font>();

            // preload sounds
            SoundManager.Instance.LoadSoundMapping();
            SoundManager.Instance.PreloadSounds();
            // Looping is set before Music is switched on. _music starts false, so the assignment
            // below does start playback.
            SoundManager.Instance.SetLoop(SoundEvent.Background, true);
            this.Music = true;

            Window.KeyPressed += OnKeyPressed;

            // Set last, after the caches and sound exist, since LoadTexture and LoadFont read
            // those caches.
            CurrentGameState = new PlayState(this);
        }

        void OnKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Code == Keyboard.Key.M)
            {
                Music = !Music;
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Main entry point.
        /// </summary>
        public void Run()
        {
            // fail-save, if something during
            // the start has gone wrong
            if (Window == null) return;

            // deltaTime is useful when you want to apply changes instead of every loop
            // but every second (f.e. animations)
            Stopwatch timer = new Stopwatch();

            // main loop
            while (Window.IsOpen())
            {
                // Applied here, between frames, so a state that calls SwitchToGameState during its
                // Update still finishes that frame's Update and Draw.
                if (nextGameState != null)
                {
                    CurrentGameState = nextGameState;
                    nextGameState = null;
                }

                // process events
                Window.DispatchEvents();

                // measure time elapsed (in seconds)
                float elapsedTime = (float)timer.Elapsed.TotalSeconds;
                // On the first pass Elapsed was read while the stopwatch had never started, so
                // that frame gets 0 seconds; restarting here times every later frame from this
                // point.
                timer.Restart();

                CurrentGameState.Update(elapsedTime);

                // draw
                Window.Clear();
                CurrentGameState.Draw();
                Window.Display();
            }
        }

        public void SwitchToGameState(GameState gameState)
        {
            this.nextGameState = gameState;
        }
        #endregion

        #region Properties

        private GameState CurrentGameState
        {
            get
            {
                return _currentGameState;
            }
            set
            {
                // The outgoing state is torn down before the new one is assigned and set up.
                if (_currentGameState != null)
                {
                    _currentGameState.TearDown();
                }

                // switch to new game state
                _currentGameState = value;

                if (_currentGameState != null)
                {
                    _currentGameState.SetUp();
                }

            }
        }

        #endregion
        #region EventHandler

        protected void OnClose(object sender, EventArgs e)
        {
            Window.Close();
        }


        #endregion

        #region resource loading

        /// <summary>
        /// Caches by the name passed in, so repeated requests share one Texture; the folder is
        /// added only when loading.
        /// </summary>
        public Texture LoadTexture(string path)
        {
            //check cache first
            if (cacheTextures.ContainsKey(path))
                return cacheTextures[path];

            //load
            Texture result = new Texture(Path.Combine(Constants.FOLDER_IMAGES, path));
            cacheTextures[path] = result;

            return result;
        }

        public Font LoadFont(string path)
        {
            //check cache first
            if (cacheFonts.ContainsKey(path))
                return cacheFonts[path];

            //load
            Font result = new Font(Path.Combine(Constants.FOLDER_FONTS, path));
            cacheFonts[path] = result;

            return result;
        }

        #endregion

        #region additional getters / setters

        public float WindowWidth
        {
            get { return this.Window.Size.X; }
        }

        public float WindowHeight
        {
            get { return this.Window.Size.Y; }
        }

        #endregion

        #region Random

        public float Random(float minInclusive, float maxExclusive)
        {
            // Scales NextDouble's [0, 1) onto the range: min 2, max 5 and a draw of 0.5 give 3.5.
            return minInclusive + (float)random.NextDouble() * (maxExclusive - minInclusive);
        }

        public int Random(int maxExclusive)
        {
            return random.Next(maxExclusive);
        }

        public int Random(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        #endregion
    }
}
