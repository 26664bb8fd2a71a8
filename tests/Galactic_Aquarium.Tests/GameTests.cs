/*
 * Each test builds its own GameDriver, which runs the real game headless with saves in a fresh
 * folder, and plays it by key presses from the intro. Assertions cover the screens reached, the
 * tank and stats, save files, audio volumes and drawn pixels. Most tests call StartFromIntro first
 * and then CloseHelp, because every screen shows a help popup on its first visit and that popup
 * takes the keys until closed. Game.Audio, MediaPlayer, Guide.IsTrialMode, Game.Rand and
 * Console.Out are static, so they persist from test to test; the tests that change
 * Guide.IsTrialMode or Console.Out put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Galactic_Aquarium.Tests
{
    /// <summary>
    /// The game played from screen to screen, each test from the game's own start.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// The driver's constructor runs frames until a screen is current, so this checks which
        /// screen that is.
        /// </summary>
        [Fact]
        public void TheGameStartsOnTheIntro()
        {
            using (GameDriver Driver = new GameDriver())
            {
                Assert.IsType<PressStartScreen>(Driver.Current);
                // Row(720 - 200) in the sea weed test counts on this 720-pixel height.
                Assert.Equal(1280, Driver.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, Driver.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            }
        }

        [Fact]
        public void StartLeadsFromTheIntroToTheTankAndFromTheTankToTheMainMenu()
        {
            using (GameDriver Driver = new GameDriver())
            {
                Driver.StartFromIntro();
                Assert.True(Driver.Current.IsPopupShowing()); // the help on the first visit
                Driver.CloseHelp();
                Driver.Press(Keys.Escape);
                MainMenu Menu = Driver.WaitFor<MainMenu>();
                // Down held with Left, which the menu ignores: Down moves at once and again when it repeats, a second on.
                Stopwatch Held = Stopwatch.StartNew();
                // From the first button, reaching the third (index 2) takes two moves, so the
                // condition holds only after the key repeats; the Stopwatch started before Hold
                // measures that delay.
                Driver.Hold(() => Menu.CurrentWidget == Menu.Widgets.OfType<ButtonWidget>().ElementAt(2), 5.0, Keys.Down, Keys.Left);
                Assert.True(Held.Elapsed.TotalSeconds > 0.9);
            }
        }

        [Fact]
        public void MainMenuContinueGoesBackToTheScreenItWasOpenedFrom()
        {
            using (GameDriver Driver = new GameDriver())
            {
                Driver.StartFromIntro();
                Driver.CloseHelp();
                Driver.Press(Keys.Right); // Shop
                Driver.Press(Keys.A);
                Driver.WaitFor<ShopScreen>();
                Driver.CloseHelp();
                // Back opens the main menu from the shop, and the menu remembers that it was
                // opened from there.
                Driver.Press(Keys.Back);
                Driver.WaitFor<MainMenu>();
                Driver.Press(Keys.A); // Continue
                Driver.WaitFor<ShopScreen>();
            }
        }

        [Fact]
        public void OptionsSlidersSetTheSoundAndMusicVolumes()
        {
            using (GameDriver Driver = new GameDriver())
            {
                Driver.StartFromIntro();
                Driver.CloseHelp();
                Driver.Press(Keys.Escape);
                Driver.WaitFor<MainMenu>();
                Driver.Press(Keys.Down);
                Driver.Press(Keys.A); // Options
                Driver.WaitFor<OptionsScreen>();
                // The volume is compared with its value just before rather than a fixed number,
                // since Game.Audio is static.
                float SFXBefore = Game.Audio.SFXVolume;
                Driver.Press(Keys.Left);
                Assert.True(Game.Audio.SFXVolume < SFXBefore);
                Game.Audio.PlayCue(AudioComponent.SFX.MenuClick, Vector2.Zero); // a positional sound plays at that volume too
                // The private list of playing effects is read by reflection; the test takes its
                // last entry to be the cue that PlayCue just started.
                List<AudioComponent.PlayingAudioCue> Playing = (List<AudioComponent.PlayingAudioCue>)typeof(AudioComponent)
                    .GetField("mPlayingSFX", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Audio);
                Assert.Equal(Game.Audio.SFXVolume, Playing[Playing.Count - 1].PlayingCue.Volume);
                // The second slider, one Down below the sound slider, sets MonoGame's static
                // MediaPlayer.Volume.
                float MusicBefore = MediaPlayer.Volume;
                Driver.Press(Keys.Down);
                Driver.Press(Keys.Left);
                Assert.True(MediaPlayer.Volume < MusicBefore);
                Driver.Press(Keys.Down);
                Driver.Press(Keys.A); // OK
                Driver.WaitFor<MainMenu>();
            }
        }

        [Fact]
        public void NewGameNoKeepsTheGameAndYesStartsOverWithTheHelp()
        {
            using (GameDriver Driver = new GameDriver())
            {
                Driver.StartFromIntro();
                Driver.CloseHelp();
                FishTank Tank = Driver.Game.GetCurrentTank();
                // A fresh game has 1000, so taking 100 away makes the later 1000 check tell a new
                // tank from this one.
                Tank.SubtractMoney(100);
                Driver.Press(Keys.Escape);
                Driver.WaitFor<MainMenu>();
                // Two Downs from Continue reach New Game; the menu order here is Continue,
                // Options, New Game, Quit.
                Driver.Press(Keys.Down);
                Driver.Press(Keys.Down);
                Driver.Press(Keys.A); // New Game
                Driver.WaitFor<ConfirmNewGame>();
                // No is the selected answer when the dialog opens, so A alone picks it.
                Driver.Press(Keys.A); // No
                Driver.WaitFor<MainMenu>();
                Assert.Same(Tank, Driver.Game.GetCurrentTank());
                Driver.Press(Keys.A); // New Game, still selected
                Driver.WaitFor<ConfirmNewGame>();
                Driver.Press(Keys.Down);
                Driver.Press(Keys.A); // Yes
                Driver.WaitFor<CurrentTankScreen>();
                Assert.NotSame(Tank, Driver.Game.GetCurrentTank());
                Assert.Equal(1000m, Driver.Game.GetCurrentTank().GetMoney());
                Assert.True(Driver.Current.IsPopupShowing());
            }
        }

        [Fact]
        public void QuitInTheTrialThanksForPlayingAndWhenBoughtExits()
        {
            using (GameDriver Driver = new GameDriver())
            {
                // Exiting is raised only if the game really quits, which must not happen in trial
                // mode.
                bool Exited = false;
                Driver.Game.Exiting += (Sender, Args) => Exited = true;
                Driver.StartFromIntro();
                Driver.CloseHelp();
                Driver.Press(Keys.Escape);
                Driver.WaitFor<MainMenu>();
                Driver.Press(Keys.Down);
                Driver.Press(Keys.Down);
                Driver.Press(Keys.Down);
                Driver.Press(Keys.A); // Quit
                Driver.WaitFor<ConfirmExitScreen>();
                Driver.Press(Keys.Down);
                Driver.Press(Keys.A); // Yes
                Driver.WaitFor<ThanksForPlayingScreen>();
                Driver.Press(Keys.X); // the marketplace refuses: the game's error, not a crash
                Assert.IsType<ThanksForPlayingScreen>(Driver.Current);
                Assert.False(Exited);
                try
                {
                    // In trial mode Yes leads to the thanks screen; once the game counts as
                    // bought, that screen goes back to the main menu.
                    Guide.IsTrialMode = false;
                    Driver.WaitFor<MainMenu>(); // bought: back to the menu
                    Driver.Press(Keys.A); // Quit is still selected
                    Driver.WaitFor<ConfirmExitScreen>();
                    Driver.Press(Keys.A); // Yes is still selected
                    // Press runs frames after letting the key go, so the Exiting handler has
                    // already run by this check.
                    Assert.True(Exited);
                }
                finally
                {
                    // Guide is static, so trial mode is put back for the tests that follow, even
                    // when an assertion above fails.
                    Guide.IsTrialMode = true;
                }
            }
        }

        [Fact]
        public void NextDayShowsTheSummaryAndContinueSavesAndGoesBackToTheTank()
        {
            using (GameDriver Driver = new GameDriver())
            {
                Driver.StartFromIntro();
                Driver.CloseHelp();
                FishTypeDB Database = Driver.Game.GetFishDatabase();
                FishType PurpleGuppy = Database.GetType("Purple Guppy"); // red and blue guppies breed purple ones
                // One school of each parent type is added directly to the tank, bypassing the
                // shop.
                Driver.Game.GetCurrentTank().AddSchool(new School(Database.GetType("Red Guppy"), Database.GetType("Red Guppy"), 2, 10, 0, 0));
                Driver.Game.GetCurrentTank().AddSchool(new School(Database.GetType("Blue Guppy"), Database.GetType("Blue Guppy"), 2, 10, 0, 0));
                // A fixed seed makes the night's breeding repeatable; the FishBred assertion below
                // depends on this seed.
                Game.Rand = new Random(7);
                Driver.NextDay();
                // One NextDay from a fresh game makes exactly one day played.
                Assert.Equal(1u, Driver.Game.GetPlayStats().NumDaysPlayed);
                Assert.True(Driver.Game.GetPlayStats().FishBred[PurpleGuppy] > 0);
                Assert.True(Driver.Current.IsPopupShowing()); // the summary's help, first time
                // The summary's fish entries sit inside its first scrolling viewport.
                foreach (FishSummaryDisplay Display in Driver.Current.Widgets.OfType<ScrollableViewport>().First().Widgets.OfType<FishSummaryDisplay>())
                {
                    // the text stands below the fish: the box is as wide as the wider of the two
                    TextDisplay Text = (TextDisplay)typeof(FishSummaryDisplay).GetField("m_TextDisplay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Display);
                    BoundingBox Box = Display.CalculateBoundingBox();
                    Assert.Equal(Math.Max(Display.GetFishType().GetSprite().SourceRectangle.Width, Text.CalculateTextSize().X), Box.Max.X - Box.Min.X);
                }
                Driver.CloseHelp();
                Driver.Press(Keys.A); // Continue
                Driver.WaitFor<CurrentTankScreen>();
                // The test does not assume the save exists the moment the tank is shown; it runs
                // frames until the file is there.
                Driver.RunUntil(() => File.Exists(Path.Combine(Driver.SaveFolder, "SaveGame.sav")));
                Assert.True(Driver.Current.IsPopupShowing()); // the "just bred" popup for the new type
                Driver.Press(Keys.A);
                Driver.RunUntil(() => !Driver.Current.IsPopupShowing());
            }
        }

        [Fact]
        public void ASavedGameComesBackWhenStartIsPressedAgain()
        {
            // The three drivers below share this folder so that each reads what the previous one
            // saved; a driver given a folder leaves it in place on Dispose, so the test deletes it
            // at the end.
            string DataHome = GameDriver.NewDataHome();
            string Fresh;
            string Saved;
            string SaveFile;
            using (GameDriver Driver = new GameDriver(DataHome))
            {
                Driver.StartFromIntro();
                // Taken on the first tank visit, before anything changes; a game started after a
                // corrupt save must match it exactly.
                Fresh = Driver.Describe();
                Driver.CloseHelp();
                FishTypeDB Database = Driver.Game.GetFishDatabase();
                Driver.Game.GetCurrentTank().AddSchool(new School(Database.GetType("Red Guppy"), 10));
                // A frozen school with mixed types, days in limbo and a bought count give the save
                // fields that a fresh game leaves empty.
                Driver.Game.GetFreezer().AddSchool(new School(Database.GetType("Blue Guppy"), Database.GetType("Red Guppy"), 3, 7, 2, 1));
                Driver.Game.GetFreezer().GetSchool(0).SetNumDaysLeftInLimbo(2);
                Driver.Game.GetPlayStats().FishBought[Database.GetType("Red Guppy")] = 10;
                Driver.NextDay();
                Driver.CloseHelp();
                Driver.Press(Keys.A); // Continue saves
                Driver.WaitFor<CurrentTankScreen>();
                SaveFile = Path.Combine(Driver.SaveFolder, "SaveGame.sav");
                Driver.RunUntil(() => File.Exists(SaveFile));
                // Half a second more of frames runs before taking the description the reloaded
                // game must match.
                Driver.RunFor(0.5);
                Saved = Driver.Describe();
                Assert.NotEqual(Fresh, Saved);
            }
            // A new driver on the same folder loads the save when Start is pressed.
            using (GameDriver Driver = new GameDriver(DataHome))
            {
                Driver.StartFromIntro();
                Assert.Equal(Saved, Driver.Describe());
                Assert.False(Driver.Current.IsPopupShowing()); // the tank's help was seen
            }
            using (FileStream Stream = new FileStream(SaveFile, FileMode.Open))
            {
                Stream.SetLength(Stream.Length - 16); // cut off in the last of the stats
            }
            TextWriter Out = Console.Out;
            StringWriter Shown = new StringWriter();
            Console.SetOut(Shown);
            try
            {
                using (GameDriver Driver = new GameDriver(DataHome))
                {
                    Driver.StartFromIntro();
                    Assert.Equal(Fresh, Driver.Describe()); // a new game, not half of the old one
                    // The error box appears while the game runs, so the test waits on the captured
                    // text rather than checking it once.
                    Driver.RunUntil(() => Shown.ToString().Contains("Error: The saved game could not be loaded"));
                    File.Delete(SaveFile);
                    Directory.CreateDirectory(SaveFile); // no file can be written there
                    Driver.CloseHelp();
                    Driver.NextDay();
                    Driver.CloseHelp();
                    Driver.Press(Keys.A); // Continue saves
                    Driver.RunUntil(() => Shown.ToString().Contains("Error: The game could not be saved"));
                }
            }
            finally
            {
                // Console.Out is restored even if a wait above times out, or later tests would
                // write into this StringWriter.
                Console.SetOut(Out);
            }
            // The driver was given this folder, so it left it behind; the test removes it.
            Directory.Delete(DataHome, true);
        }

        [Fact]
        public void TheBreedingGuideShowsEachTypeAndTicksTheBredOnes()
        {
            using (GameDriver Driver = new GameDriver())
            {
                Driver.StartFromIntro();
                Driver.CloseHelp();
                FishType RedGuppy = Driver.Game.GetFishDatabase().GetType("Red Guppy");
                Driver.Game.GetCurrentTank().AddBredType(RedGuppy);
                // Y opens the breeding guide from the tank, and Y again later closes it.
                Driver.Press(Keys.Y);
                BreedingGuide Guide = Driver.WaitFor<BreedingGuide>();
                Driver.CloseHelp();
                ButtonWidget First = (ButtonWidget)Guide.CurrentWidget;
                // Selection starts on the button of the first type in category 0, and each button
                // carries its FishType as its Tag.
                Assert.Same(Driver.Game.GetFishDatabase().GetTypes().First(Type => Type.GetCategoryID() == 0), First.Tag);
                // Ticks are found by their sprite's source rectangle; only Red Guppy was marked
                // bred, so exactly one may be visible.
                Assert.Equal(1, Guide.Widgets.OfType<SpriteWidget>().Count(Widget => Widget.Visible &&
                    Widget.GetSprite().SourceRectangle == Driver.Sprite("Tick").SourceRectangle));
                Driver.Press(Keys.A);
                Assert.True(Guide.IsPopupShowing()); // the type's facts
                // B closes the type's facts popup.
                Driver.Press(Keys.B);
                Driver.RunUntil(() => !Guide.IsPopupShowing());
                Driver.Press(Keys.Y);
                Driver.WaitFor<CurrentTankScreen>();
            }
        }

        [Fact]
        public void BreedingEveryTypeEndsTheGameAndAGoesBackToTheIntroWithANewGame()
        {
            using (GameDriver Driver = new GameDriver())
            {
                Driver.StartFromIntro();
                Driver.CloseHelp();
                FishTank Tank = Driver.Game.GetCurrentTank();
                // Fish food types are left out, and marking every other type bred is enough to
                // switch to the end screen without a key press.
                foreach (FishType Type in Driver.Game.GetFishDatabase().GetTypes().Where(Type => !Type.IsFishFood()))
                {
                    Tank.AddBredType(Type);
                }
                Driver.WaitFor<EndGameScreen>();
                Driver.RunFor(17.0); // congratulations, days taken, then the credits scroll up
                Driver.Press(Keys.A);
                Driver.WaitFor<PressStartScreen>();
                // Leaving the end screen starts a new game, so the tank is a new object.
                Assert.NotSame(Tank, Driver.Game.GetCurrentTank());
                // The end screen's sparkles: one of a second's life is gone after a second of the game's frames.
                ParticlePool Sparkles = new ParticlePool();
                ParticlePool.Particle Sparkle = Sparkles.CreateParticle(new Sprite(), Vector2.Zero, Vector2.UnitX, 1.0f);
                // At 60 frames a second, 61 steps of TargetElapsedTime pass the 1.0 life given to
                // CreateParticle, one step more than a second.
                for (int i = 0; i < 61; ++i)
                {
                    Sparkles.Update(new GameTime(TimeSpan.Zero, Driver.Game.TargetElapsedTime));
                }
                Assert.True(Sparkle.Life <= 0.0f);
            }
        }

        [Fact]
        public void TheSeaWeedSwaysAndTheMusicPlaysBehindTheIntro()
        {
            using (GameDriver Driver = new GameDriver())
            {
                // This test stays on the intro and only waits until it has finished appearing.
                PressStartScreen Intro = Driver.Screen<PressStartScreen>(ScreenManager.Menus.IntroScreen);
                Driver.RunUntil(() => Intro.Widgets.OfType<TextDisplay>().First().Visible);
                // The sea weed stands on the floor, up to 256 to 320 pixels high, and its upper part sways.
                int[] Before = Driver.Row(720 - 200);
                Driver.RunFor(0.5);
                // A changed row after half a second shows the upper part of the weed moving.
                Assert.NotEqual(Before, Driver.Row(720 - 200));
                // The intro's music must already be playing under the intro.
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }
    }
}
