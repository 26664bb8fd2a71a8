using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Galactic_Aquarium.Tests
{
    /// <summary>
    /// Runs the real game headless, frame by frame, on the test's own thread, with its saves in a folder of
    /// its own, and presses keys as a player would.
    /// </summary>
    class GameDriver : IDisposable
    {
        /// <summary>
        /// MonoGame's Keyboard keeps the held keys in this private static list. Adding to it
        /// presses a key without any window events. If the field is renamed, this is null and every
        /// Press fails.
        /// </summary>
        static readonly FieldInfo s_KeysField = typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static);
        // What MonoGame's own run loop does between frames: the work other threads queued for this one.
        static readonly MethodInfo s_RunQueuedWork = typeof(Keyboard).Assembly.GetType("Microsoft.Xna.Framework.Threading")
            .GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);

        public readonly Game Game;
        public readonly ScreenManager Manager;
        public readonly string SaveFolder;

        readonly string m_OwnDataHome;

        /// <summary>
        /// Without DataHome the driver makes a folder and deletes it on Dispose. A folder passed in
        /// belongs to the caller, so a later driver can load what an earlier one saved.
        /// </summary>
        public GameDriver(string DataHome = null)
        {
            if (DataHome == null)
            {
                DataHome = m_OwnDataHome = NewDataHome();
            }
            // The variable is process-wide and is set before the Game exists. Two drivers alive at
            // once would share the later one's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            SaveFolder = Path.Combine(DataHome, "SavedGames", "Galactic Aquarium");

            // MonoGame loads glViewport, glScissor and glMakeCurrent only while they are null: a second Game in one
            // process would call the first, destroyed context's (a crash on EGL), so forget them.
            Type GL = typeof(Keyboard).Assembly.GetType("MonoGame.OpenGL.GL");
            foreach (string Name in new[] { "Viewport", "Scissor", "MakeCurrent" })
            {
                GL.GetField(Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).SetValue(null, null);
            }

            Game = new Game();
            // The first RunOneFrame initializes the game. First() throws if no ScreenManager is a
            // component after it.
            Game.RunOneFrame();
            Manager = Game.Components.OfType<ScreenManager>().First();
            // Up to 30 s for the first screen, twice the default timeout.
            RunUntil(() => Manager.CurrentScreen != null, 30.0);
        }

        public Screen Current
        {
            get { return Manager.CurrentScreen; }
        }

        public T Screen<T>(ScreenManager.Menus Menu) where T : Screen
        {
            return (T)Manager.GetScreen(Menu);
        }

        public void Frames(int Count)
        {
            for (int i = 0; i < Count; ++i)
            {
                Frame();
            }
        }

        void Frame()
        {
            s_RunQueuedWork.Invoke(null, null);
            Game.RunOneFrame();
        }

        /// <summary>
        /// This runs by real time, not by a count of frames, so how many frames run depends on the
        /// machine's speed.
        /// </summary>
        public void RunFor(double Seconds)
        {
            Stopwatch Watch = Stopwatch.StartNew();
            while (Watch.Elapsed.TotalSeconds < Seconds)
            {
                Frame();
            }
        }

        /// <summary>
        /// The condition is checked before each frame, so no frame runs when it already holds. The
        /// timeout is in real seconds, and the message names the screen it stopped on.
        /// </summary>
        public void RunUntil(Func<bool> Condition, double Timeout = 15.0)
        {
            Stopwatch Watch = Stopwatch.StartNew();
            while (!Condition())
            {
                if (Watch.Elapsed.TotalSeconds > Timeout)
                {
                    throw new TimeoutException("The game did not get there in " + Timeout + " s; on " + Current);
                }
                Frame();
            }
        }

        /// <summary>
        /// Waits for the transitions to end, then holds the key down for one frame and lets it go.
        /// </summary>
        public void Press(Keys Key)
        {
            RunUntil(() => !Manager.IsTransitionPlaying());
            // This is the live list, not a copy, so changes show in the frames that follow.
            List<Keys> Down = (List<Keys>)s_KeysField.GetValue(null);
            // Two frames with the key up, one down and two up again: code that compares this
            // frame's keys with the last frame's sees the key go down once and come up before the
            // next Press.
            Frames(2);
            Down.Add(Key);
            Frames(1);
            Down.Remove(Key);
            Frames(2);
        }

        /// <summary>
        /// Holds the keys down together until the condition holds, then lets them go.
        /// </summary>
        public void Hold(Func<bool> Condition, double Timeout, params Keys[] Held)
        {
            List<Keys> Down = (List<Keys>)s_KeysField.GetValue(null);
            // The same static list outlives the Game, so a key left in it would stay held for the
            // next driver.
            Down.AddRange(Held);
            try
            {
                RunUntil(Condition, Timeout);
            }
            finally
            {
                // Keys are let go even on a timeout. RemoveAll also drops copies of these keys
                // that were already held.
                Down.RemoveAll(Key => Held.Contains(Key));
                Frames(2);
            }
        }

        /// <summary>
        /// Waits on the intro until it shows "Press Start", then presses Start (Enter) and waits for the tank.
        /// </summary>
        public void StartFromIntro()
        {
            PressStartScreen Intro = Screen<PressStartScreen>(ScreenManager.Menus.IntroScreen);
            // The first TextDisplay on the intro is taken to be the Press Start text.
            RunUntil(() => Intro.Widgets.OfType<TextDisplay>().First().Visible, 15.0);
            Press(Keys.Enter);
            RunUntil(() => Current is CurrentTankScreen && !Manager.IsTransitionPlaying());
        }

        /// <summary>
        /// Waits until the screen is current and its transition has ended.
        /// </summary>
        public T WaitFor<T>() where T : Screen
        {
            RunUntil(() => Current is T && !Manager.IsTransitionPlaying());
            return (T)Current;
        }

        /// <summary>
        /// Closes the help popup the screen shows on its first visit.
        /// </summary>
        public void CloseHelp()
        {
            // This fails at once when no popup shows, so call it only on a screen's first visit
            // with a fresh data folder.
            Assert.True(Current.IsPopupShowing());
            Press(Keys.A);
            RunUntil(() => !Current.IsPopupShowing());
        }

        /// <summary>
        /// From the tank: down to Next Day, and on to the daily summary.
        /// </summary>
        public void NextDay()
        {
            // This assumes the tank's selection is where one Down reaches Next Day.
            Press(Keys.Down);
            Press(Keys.A);
            WaitFor<SummaryScreen>();
        }

        public Sprite Sprite(string Name)
        {
            return ((ISpriteStore)Game.Services.GetService(typeof(ISpriteStore))).GetSprite(Name);
        }

        /// <summary>
        /// The tank, the freezer, the money, the bred types, the help flags and the stats, as text.
        /// </summary>
        public string Describe()
        {
            StringBuilder Text = new StringBuilder();
            foreach (School Fish in Game.GetCurrentTank().GetSchools().Concat(Game.GetFreezer().GetSchools()))
            {
                // Schools with no fish are left out, so an emptied school and a missing one
                // describe the same.
                if (Fish.GetTotalNumFish() > 0)
                {
                    Text.AppendFormat("{0}/{1} age {2}: {3} fish, {4} underweight, {5} seriously, {6} days in limbo\n",
                        Fish.GetFishType().GetName(), Fish.GetDisplayedType().GetName(), Fish.GetAge(), Fish.GetTotalNumFish(),
                        Fish.GetNumUnderweight(), Fish.GetNumSeriouslyUnderweight(), Fish.GetNumDaysLeftInLimbo());
                }
            }
            Text.AppendFormat("in the freezer: {0}\n", Game.GetFreezer().GetNumSchools());
            Text.AppendFormat("${0}, bred {1}\n", Game.GetCurrentTank().GetMoney(),
                string.Join(",", Game.GetCurrentTank().GetBredTypes().Select(Type => Type.GetName())));
            Text.AppendFormat("help seen: tank {0}, summary {1}, guide {2}, freezer {3}, shop {4}\n",
                Screen<CurrentTankScreen>(ScreenManager.Menus.CurrentTank).HasShownHelp,
                Screen<SummaryScreen>(ScreenManager.Menus.Summary).HasShownHelp,
                Screen<BreedingGuide>(ScreenManager.Menus.BreedingGuide).HasShownHelp,
                Screen<FreezerScreen>(ScreenManager.Menus.FreezerScreen).HasShownHelp,
                Screen<ShopScreen>(ScreenManager.Menus.ShopScreen).HasShownHelp);
            PlayStats Stats = Game.GetPlayStats();
            Text.AppendFormat("{0} days, highest worth {1}\n", Stats.NumDaysPlayed, Stats.HighestNetWorth);
            foreach (FishType Type in Game.GetFishDatabase().GetTypes())
            {
                Text.AppendFormat("{0}: {1} bought, {2} sold, {3} bred\n", Type.GetName(), Stats.FishBought[Type], Stats.FishSold[Type], Stats.FishBred[Type]);
            }
            return Text.ToString();
        }

        /// <summary>
        /// The colours of a row of pixels, Y pixels from the top, of the frame drawn last.
        /// </summary>
        public int[] Row(int Y)
        {
            // Y must lie between 0 and the back buffer's height less one. At 1280 wide, the row is
            // 1280 packed colours.
            int Width = Game.GraphicsDevice.PresentationParameters.BackBufferWidth;
            int[] Row = new int[Width];
            Game.GraphicsDevice.GetBackBufferData(new Rectangle(0, Y, Width, 1), Row, 0, Width);
            return Row;
        }

        public static string NewDataHome()
        {
            // A GUID without dashes gives each driver a folder no other run uses.
            return Path.Combine(Path.GetTempPath(), "ga-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            Game.Dispose();
            // Only a folder the driver made itself is deleted. One passed in stays for the caller.
            if (m_OwnDataHome != null && Directory.Exists(m_OwnDataHome))
            {
                Directory.Delete(m_OwnDataHome, true);
            }
        }
    }
}
