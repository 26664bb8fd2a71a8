/*
 * Runs the game on the XNA framework. It asks for a 1280x720 back buffer, registers the sprite
 * store service and the screen, storage and audio components, then loads sprite sheets on a worker
 * thread. While loading, Update does nothing and Draw shows only "Loading...". After loading, the
 * fish database, stats, a new game and the menus are built and the intro screen is shown. The
 * class owns the current tank, freezer and stats, and it saves and loads them through a storage
 * container file. Background music follows a flag that Update checks each frame. ParticlePool
 * keeps moving, fading particles and reuses dead ones.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Galactic_Aquarium
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The main random number generator.
        /// </summary>
        public static Random Rand = new Random((int)System.DateTime.Now.Ticks);

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public SpriteBatch SpriteBatch
        {
            get
            {
                return spriteBatch;
            }
        }

        /// <summary>
        /// Static so that other classes can play cues through Game.Audio; it is null until
        /// Initialize runs.
        /// </summary>
        static AudioComponent m_Audio;
        public static AudioComponent Audio
        {
            get
            {
                return m_Audio;
            }
        }

        FishTypeDB m_TypeDatabase;
        FishTank m_CurrentTank;
        Freezer m_Freezer;
        SpriteFont m_MainFont;
        /// <summary>
        /// Set to true from construction until LoadSpriteSheets finishes on its worker thread;
        /// Update and Draw both check it.
        /// </summary>
        bool m_IsLoading;
        ScreenManager m_ScreenManager;
        StorageDeviceManager m_StorageManager;
        PlayStats m_CurrentStats;
        Song m_Music;
        /// <summary>
        /// m_PlayBGMusic is the requested state. m_TryingToPlayBGMusic stops Update from calling
        /// Play again while MediaPlayer still reports Stopped after a Play call.
        /// </summary>
        bool m_PlayBGMusic;
        bool m_TryingToPlayBGMusic;

        public StorageDeviceManager StorageManager
        {
            get
            {
                return m_StorageManager;
            }
        }

        public Game()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            m_IsLoading = true;
        }

        /// <summary>
        /// The sprite store is registered as a service first, so later start-up steps can fetch it.
        /// base.Initialize runs before WindowSize is set.
        /// </summary>
        protected override void Initialize()
        {
            SpriteStore Store = new SpriteStore(this);
            Services.AddService(typeof(ISpriteStore), Store);

            Components.Add(new GamerServicesComponent(this));

            m_ScreenManager = new ScreenManager(this);
            Components.Add(m_ScreenManager);

            m_StorageManager = new StorageDeviceManager(this);
            Components.Add(m_StorageManager);

            m_Audio = new AudioComponent(this);
            Components.Add(m_Audio);

            MediaPlayer.ActiveSongChanged += MediaPlayer_ActiveSongChanged;

            base.Initialize();

            m_ScreenManager.WindowSize = new Vector2(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
        }

        /// <summary>
        /// When the song changes and the player is stopped, the flag is cleared so that Update may
        /// start the music again.
        /// </summary>
        void MediaPlayer_ActiveSongChanged(object sender, EventArgs e)
        {
            if (MediaPlayer.State == MediaState.Stopped)
            {
                m_TryingToPlayBGMusic = false;
            }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // The font loads on the main thread before the worker starts, because Draw needs it
            // for the loading text.
            m_MainFont = Content.Load<SpriteFont>("MainFont"); // If you crash here, make sure you've build the game first.

            Thread Thread = new Thread(LoadSpriteSheets);
            Thread.Start();
        }

        /// <summary>
        /// Sheets load first because the fish database takes sprites from the store. m_IsLoading is
        /// cleared last, so Update and Draw skip everything until the tank, stats and menus exist.
        /// </summary>
        void LoadSpriteSheets()
        {
            ISpriteStore SpriteStore = (ISpriteStore)Services.GetService(typeof(ISpriteStore));
            SpriteStore.LoadSpriteSheet("UITextures");
            SpriteStore.LoadSpriteSheet("FishTextures_Tank");
            SpriteStore.LoadSpriteSheet("FishTextures_Highlights");
            SpriteStore.LoadSpriteSheet("FishTextures_Buttons");
            SpriteStore.LoadSpriteSheet("TitleTextures");
            SpriteStore.LoadSpriteSheet("BGTextures");
            SpriteStore.LoadSpriteSheet("MiscTextures");

            OnSpritesheetsLoaded();

            m_IsLoading = false;
        }

        void OnSpritesheetsLoaded()
        {
            m_Music = Content.Load<Song>("Music\\Music"); // If you crash here, make sure you've build the game first.
            m_TypeDatabase = new FishTypeDB();
            ISpriteStore SpriteStore = (ISpriteStore)Services.GetService(typeof(ISpriteStore));
            m_TypeDatabase.Generate(SpriteStore);
            m_CurrentStats = new PlayStats(m_TypeDatabase);

            // This runs before CreateMenus, so help flags are not reset here: ResetHelpShown looks
            // up screens that exist only after CreateMenus, and it is called just below.
            StartNewGame(false);

            m_ScreenManager.CreateMenus();
            ResetHelpShown();
            m_ScreenManager.SetScreen(ScreenManager.Menus.IntroScreen);
        }

        /// <summary>
        /// Does nothing without a storage device. StartNewGame runs before SaveGame.Load, so the
        /// save fills a fresh tank, freezer and stats.
        /// </summary>
        public void LoadSaveGame()
        {
            if (m_StorageManager.Device != null)
            {
                StorageContainer Container = null;
                FileStream FileStream = null;

                try
                {
                    Container = m_StorageManager.Device.OpenContainer("Galactic Aquarium");
                    if (Container != null)
                    {
                        string FilePath = Path.Combine(Container.Path, "SaveGame.sav");
                        FileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read);

                        StartNewGame(true);

                        SaveGame.Load(FileStream, m_CurrentTank, m_Freezer, m_TypeDatabase, m_ScreenManager, m_CurrentStats);

                        FileStream.Close();
                        FileStream = null;

                        Container.Dispose();
                    }
                }
                catch (Exception)
                {
                    // A non-null stream means the file opened and loading failed partway, so a new
                    // game replaces the half-loaded one. If the failure came before the file
                    // opened, the current game is left as it was.
                    if (FileStream != null)
                    {
                        FileStream.Close();
                        FileStream = null;
                        // The save was there but broken: start again clean, not with half of it, and say so.
                        StartNewGame(true);
                        m_ScreenManager.ShowErrorPopup("The saved game could not be loaded, so a new game has been started.");
                    }
                    if (Container != null)
                    {
                        Container.Dispose();
                    }
                    // A save file probably didn't exist... Oh well.
                }
            }
        }

        /// <summary>
        /// Returns at once and saves on a new thread.
        /// </summary>
        public void SaveCurrentGame()
        {
            Thread Thread = new Thread(SaveThreadFunc);
            Thread.Start();
        }

        void SaveThreadFunc()
        {
            if (m_StorageManager.Device != null)
            {
                StorageContainer Container = null;
                FileStream FileStream = null;

                try
                {
                    Container = m_StorageManager.Device.OpenContainer("Galactic Aquarium");

                    if (Container != null)
                    {
                        string FilePath = Path.Combine(Container.Path, "SaveGame.sav");
                        FileStream = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.Write);

                        // Built from the current tank, freezer, screens and stats.
                        SaveGame Game = new SaveGame(m_CurrentTank, m_Freezer, m_ScreenManager, m_CurrentStats);
                        Game.Save(FileStream);

                        FileStream.Close();
                        FileStream = null;

                        Container.Dispose();
                    }
                }
                catch (Exception)
                {
                    if (FileStream != null)
                    {
                        FileStream.Close();
                        FileStream = null;
                    }
                    if (Container != null)
                    {
                        Container.Dispose();
                    }
                    // Any failure, including one from opening the container, shows this popup from
                    // the worker thread.
                    m_ScreenManager.ShowErrorPopup("The game could not be saved.");
                }
            }
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// While loading, base.Update is skipped, so no component updates. When music is wanted, it
        /// starts only if the game has control of MediaPlayer, nothing is playing, and no Play call
        /// is pending; it then loops. When music is not wanted and is playing, it stops.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (m_IsLoading)
            {
                return;
            }

            if (m_PlayBGMusic)
            {
                if (MediaPlayer.GameHasControl && MediaPlayer.State == MediaState.Stopped && !m_TryingToPlayBGMusic)
                {
                    MediaPlayer.IsRepeating = true;
                    m_TryingToPlayBGMusic = true;

                    MediaPlayer.Play(m_Music);
                }
            }
            else if (MediaPlayer.GameHasControl && MediaPlayer.State == MediaState.Playing)
            {
                MediaPlayer.Stop();
                m_TryingToPlayBGMusic = false;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Until loading ends, only "Loading..." is drawn, right-aligned so it ends 96 pixels from
        /// the right edge: x = 1184 minus the text width, y = 624. It appears only once the font
        /// has loaded.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.White);

            if (m_IsLoading)
            {
                if (m_MainFont != null)
                {
                    SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    string LoadingString = "Loading...";
                    Vector2 Pos = new Vector2(1280 - 96, 720 - 96);
                    Pos.X -= m_MainFont.MeasureString(LoadingString).X;
                    SpriteBatch.DrawString(m_MainFont, LoadingString, Pos, Color.Gray);
                    SpriteBatch.End();
                }
                return;
            }

            base.Draw(gameTime);
        }

        public FishTypeDB GetFishDatabase()
        {
            return m_TypeDatabase;
        }

        public FishTank GetCurrentTank()
        {
            return m_CurrentTank;
        }

        public Freezer GetFreezer()
        {
            return m_Freezer;
        }

        /// <summary>
        /// Replaces the tank (which starts with 1000 money) and the freezer, and resets stats. When
        /// ResetHelp is true, the five screens' help flags are reset too.
        /// </summary>
        internal void StartNewGame(bool ResetHelp)
        {
            m_CurrentTank = new FishTank(m_TypeDatabase);
            m_Freezer = new Freezer();
            m_CurrentStats.Reset();
            if (ResetHelp)
            {
                ResetHelpShown();
            }
        }

        /// <summary>
        /// Casts each screen to its type, so the menus from CreateMenus must already exist.
        /// </summary>
        private void ResetHelpShown()
        {
            CurrentTankScreen CTScreen = (CurrentTankScreen)m_ScreenManager.GetScreen(ScreenManager.Menus.CurrentTank);
            CTScreen.HasShownHelp = false;
            SummaryScreen Summary = (SummaryScreen)m_ScreenManager.GetScreen(ScreenManager.Menus.Summary);
            Summary.HasShownHelp = false;
            BreedingGuide GuideScreen = (BreedingGuide)m_ScreenManager.GetScreen(ScreenManager.Menus.BreedingGuide);
            GuideScreen.HasShownHelp = false;
            FreezerScreen FreezerScreen = (FreezerScreen)m_ScreenManager.GetScreen(ScreenManager.Menus.FreezerScreen);
            FreezerScreen.HasShownHelp = false;
            ShopScreen ShopScreen = (ShopScreen)m_ScreenManager.GetScreen(ScreenManager.Menus.ShopScreen);
            ShopScreen.HasShownHelp = false;
        }

        /// <summary>
        /// The player has finished when the number of bred types equals the number of database
        /// types minus one; with 12 types, 11 must have been bred.
        /// </summary>
        internal bool HasPlayerFinished()
        {
            return GetCurrentTank().GetBredTypes().Count == (GetFishDatabase().GetNumTypes() - 1);
        }

        internal PlayStats GetPlayStats()
        {
            return m_CurrentStats;
        }

        /// <summary>
        /// Only sets the flag; Update starts or stops the music on a later frame.
        /// </summary>
        internal void PlayMusic()
        {
            m_PlayBGMusic = true;
        }

        internal void StopBGMusic()
        {
            m_PlayBGMusic = false;
        }
    }

    /// <summary>
    /// A simple particle system to use for nice graphical effects.
    /// </summary>
    class ParticlePool
    {
        /// <summary>
        /// The number of preallocated particles to be created to 
        /// start with. More particles are created when there aren't
        /// enough dead ones to reuse.
        /// </summary>
        const int c_InitialParticleCount = 100;

        /// <summary>
        /// Each individual particle.
        /// </summary>
        public class Particle
        {
            /// <summary>
            /// Update subtracts elapsed seconds from Life each frame, so Life holds the seconds
            /// left. CreateParticle sets LifeSpan to the same starting value, and the fade uses the
            /// ratio of the two.
            /// </summary>
            public Sprite Sprite;
            public Vector2 Position;
            public float Rotation;
            public Vector2 Velocity;
            public Vector2 Acceleration;
            public float Life; // 1.0f = full life.
            public float LifeSpan; // For communicating the initial life to external objects.
            public Color Colour;
        }

        /// <summary>
        /// The active particles.
        /// </summary>
        List<Particle> m_ActiveParticles;

        /// <summary>
        /// The dead particles, kept for reuse.
        /// </summary>
        List<Particle> m_DeadParticles;

        private delegate bool IsParticleDead(Particle Particle);
        /// <summary>
        /// Used with RemoveAll to drop particles whose Life has reached zero or below.
        /// </summary>
        private bool RemoveDeadParticle(Particle Particle)
        {
            return (Particle.Life <= 0.0f);
        }

        public ParticlePool()
        {
            // Starts with 100 spare particles, so early CreateParticle calls reuse them instead of
            // allocating.
            m_DeadParticles = new List<Particle>(c_InitialParticleCount);
            for (int i = 0; i < c_InitialParticleCount; ++i)
            {
                m_DeadParticles.Add(new Particle());
            }

            m_ActiveParticles = new List<Particle>(c_InitialParticleCount);
        }

        /// <summary>
        /// A particle that expires this frame is added to the dead list inside the loop but removed
        /// from the active list only afterwards, because removing during foreach would throw. It
        /// still moves once that frame. Velocity updates before position, and rotation follows the
        /// velocity's direction. Alpha is 255 times Life over LifeSpan; for example, 0.5 of 2
        /// seconds gives 63.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float Seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Update each active particle.
            foreach (Particle p in m_ActiveParticles)
            {
                p.Life -= Seconds;
                if (p.Life <= 0.0f)
                {
                    m_DeadParticles.Add(p);
                }

                p.Velocity += (p.Acceleration * Seconds);
                p.Position += (p.Velocity * Seconds);
                p.Rotation = (float)Math.Atan2(p.Velocity.Y, p.Velocity.X);

                Color Colour = p.Colour;
                Colour.A = (byte)(255 * (p.Life / p.LifeSpan));
                p.Colour = Colour;
            }

            m_ActiveParticles.RemoveAll(RemoveDeadParticle);
        }

        /// <summary>
        /// Reuses the first dead particle if there is one, otherwise allocates. Every field is
        /// reset because a reused particle keeps its old values. Acceleration starts at zero, and
        /// the caller can set it through the returned particle.
        /// </summary>
        public Particle CreateParticle(Sprite Sprite, Vector2 Pos, Vector2 Velocity, float Life)
        {
            Particle Particle = null;
            if (m_DeadParticles.Count > 0)
            {
                Particle = m_DeadParticles[0];
                m_DeadParticles.RemoveAt(0);
            }
            else
            {
                Particle = new Particle();
            }


            m_ActiveParticles.Add(Particle);

            Particle.Rotation = 0.0f;
            Particle.Acceleration = new Vector2(0, 0);
            Particle.Sprite = Sprite;
            Particle.Position = Pos;
            Particle.Velocity = Velocity;
            Particle.LifeSpan = Particle.Life = Life;
            Particle.Colour = Color.White;

            return Particle;
        }

        /// <summary>
        /// Each particle is drawn rotated about its sprite's centre at scale 1, tinted with its
        /// fading colour.
        /// </summary>
        public void Draw(SpriteBatch Batch)
        {
            foreach (Particle p in m_ActiveParticles)
            {
                Batch.Draw(p.Sprite.Texture, p.Position, p.Sprite.SourceRectangle, p.Colour,
                    p.Rotation, p.Sprite.Centre, 1.0f, SpriteEffects.None, 0.0f);
            }
        }
    }
}
