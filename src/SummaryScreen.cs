/*
 * Builds and shows the end-of-day report as a list of widgets inside a scrollable viewport. Setup
 * must run before the screen is shown, since it rebuilds the whole list. It adds one display per
 * fish type worth mentioning, or, once the player has finished, one per LastFish school, then a
 * money summary, and stacks them top to bottom. It stores net worth as money plus freezer value
 * plus tank value. Pressing A saves and returns to the tank, or goes to the end-game screen once
 * the player has finished.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Galactic_Aquarium
{
    class SummaryScreen : Screen
    {
        /// <summary>
        /// Space between the background window edge and the viewport: 128 pixels on the left and
        /// right, 4 on the top and bottom.
        /// </summary>
        static readonly Vector2 c_ViewportPadding = new Vector2(128, 4);

        private ScrollableViewport m_Viewport;
        /// <summary>
        /// Wrap width given to each fish display.
        /// </summary>
        private float m_MaxTextWidth;
        private InfoPopup m_ScreenInfoPopup;
        private bool m_ShownHelp;
        /// <summary>
        /// Filled in by Setup and read through CalculatedNetWorth.
        /// </summary>
        private decimal m_CalculatedNetWorth;

        public bool HasShownHelp { get { return m_ShownHelp; } set { m_ShownHelp = value; } }
        public decimal CalculatedNetWorth { get { return m_CalculatedNetWorth; } }

        public SummaryScreen(Game Game, ScreenManager Manager)
            : base(Manager)
        {
            m_Title.Append("Daily Summary");

            //Background window
            ISpriteStore SpriteStore = (ISpriteStore)Game.Services.GetService(typeof(ISpriteStore));
            Window BackgroundWindow = new Window(SpriteStore, Manager.SpriteBatch, "Popup Window");
            BackgroundWindow.Position = new Vector2(128, 134);
            // Subtracting twice the position insets the window equally on all sides; a 1280 by 720
            // screen gives a 1024 by 452 window.
            Vector2 BackgroundWindowSize = Manager.WindowSize - 2.0f * BackgroundWindow.Position;
            BackgroundWindow.Size = BackgroundWindowSize;
            Widgets.Add(BackgroundWindow);

            //The viewport
            m_Viewport = new ScrollableViewport(Manager, Manager.SpriteBatch, SpriteStore, Manager.WindowSize);
            m_Viewport.Position = BackgroundWindow.Position + c_ViewportPadding;
            // With the 1024 by 452 window, the viewport is 768 by 444.
            m_Viewport.Size = BackgroundWindowSize - 2.0f * c_ViewportPadding;
            Widgets.Add(m_Viewport);

            // Text is narrower than the viewport by a further 32 pixels: 1024 - (256 + 32) = 736.
            m_MaxTextWidth = BackgroundWindowSize.X - (2.0f * c_ViewportPadding.X + 32.0f);

            CurrentWidget = m_Viewport;

            m_ScreenInfoPopup = new InfoPopup(Manager);
            m_ScreenInfoPopup.Setup("After every day, you'll receive a summary of how your fish are doing. Watch out for any that are going underweight. You'll have to make sure each fish has enough food. Most fish will only eat other types of fish, not fish food!");
            m_ShownHelp = false;
        }

        public void Setup(Game MainGame)
        {
            // Cleared first so repeated calls do not pile up old entries.
            m_Viewport.Widgets.Clear();

            decimal TankValue = 0.00m;
            if (MainGame.HasPlayerFinished())
            {
                // Once the player has finished, every school still adds to the tank value, but
                // only LastFish schools get a display, one per school with no merging.
                foreach (School NextSchool in MainGame.GetCurrentTank().GetSchools())
                {
                    TankValue += NextSchool.CalculateValue();

                    if (NextSchool.GetFishType().GetAbility() == FishType.SpecialAbility.LastFish)
                    {
                        FishSummaryDisplay NewFishDisplay = new FishSummaryDisplay(Manager.SpriteBatch, Manager.MainFont);
                        NewFishDisplay.MaxWidth = m_MaxTextWidth;
                        m_Viewport.Widgets.Add(NewFishDisplay);

                        NewFishDisplay.SetFishType(NextSchool.GetFishType());
                    }
                }
            }
            else
            {
                foreach (School NextSchool in MainGame.GetCurrentTank().GetSchools())
                {
                    TankValue += NextSchool.CalculateValue();

                    School.DailyStats Stats = NextSchool.GetDailyStats();
                    // A school is reported if any daily stat is non-zero, it has underweight fish,
                    // or its age exactly equals the breeding age, which is true only on that one
                    // day.
                    if (Stats.AreNonZero()
                        || NextSchool.GetNumSeriouslyUnderweight() > 0
                        || NextSchool.GetNumUnderweight() > 0
                        || NextSchool.GetAge() == NextSchool.GetFishType().GetMinAgeForBreeding())
                    {
                        //Try to find an already existing one
                        FishSummaryDisplay ExistingDisplay = null;
                        // Schools of the same fish type share one display; the first match in the
                        // viewport is used.
                        foreach (Widget NextWidget in m_Viewport.Widgets)
                        {
                            FishSummaryDisplay SummaryDisplay = NextWidget as FishSummaryDisplay;
                            if (SummaryDisplay != null
                                && SummaryDisplay.GetFishType() == NextSchool.GetFishType())
                            {
                                ExistingDisplay = SummaryDisplay;
                                break;
                            }
                        }
                        if (ExistingDisplay == null)
                        {
                            //It didn't exist - make a new summary display
                            ExistingDisplay = new FishSummaryDisplay(Manager.SpriteBatch, Manager.MainFont);
                            ExistingDisplay.MaxWidth = m_MaxTextWidth;
                            m_Viewport.Widgets.Add(ExistingDisplay);
                            ExistingDisplay.SetFishType(NextSchool.GetFishType());
                        }

                        //Always add these stats
                        ExistingDisplay.AddStats(NextSchool);
                        // The can-breed count is added only on the day the school reaches breeding
                        // age.
                        if (NextSchool.GetAge() == NextSchool.GetFishType().GetMinAgeForBreeding())
                        {
                            ExistingDisplay.AddNumCanBreed(NextSchool.GetTotalNumFish());
                        }
                        if (Stats.NumBred > 0)
                        {
                            // Builds a line of the form "N bred with N <partner> and made M
                            // <offspring>", printing NumBred twice.
                            ExistingDisplay.AddText(Stats.NumBred.ToString());
                            ExistingDisplay.AddText(" bred with ");
                            ExistingDisplay.AddText(Stats.NumBred.ToString());
                            ExistingDisplay.AddText(" ");
                            ExistingDisplay.AddText(Stats.BredWith.GetFishType().GetName());
                            ExistingDisplay.AddText(" and made ");
                            ExistingDisplay.AddText(Stats.NumOffspring.ToString());
                            ExistingDisplay.AddText(" ");
                            ExistingDisplay.AddText(Stats.Offspring.GetFishType().GetName());
                            ExistingDisplay.AddText("\n");
                        }
                    }
                }
            }
            
            //Update the display
            {
                TextDisplay MoneySummary = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);

                // Finished players see no food-spending or remaining-money lines, only the values
                // and net worth.
                if (!MainGame.HasPlayerFinished())
                {
                    MoneySummary.Append("You spent $");
                    MoneySummary.Append(MainGame.GetCurrentTank().AmountSpentOnFishFood.ToString("N0")); ;
                    MoneySummary.Append(" on fish food\nYou have $");
                    MoneySummary.Append(MainGame.GetCurrentTank().GetMoney().ToString("N0"));
                    MoneySummary.Append(" remaining\n");
                }

                MoneySummary.Append("The value of your tank is now $");
                MoneySummary.Append(TankValue.ToString("N0"));

                MoneySummary.Append("\nThe value of your freezer is $");
                {
                    decimal FreezerValue = 0.00m;
                    foreach (School NextSchool in MainGame.GetFreezer().GetSchools())
                    {
                        FreezerValue += NextSchool.CalculateValue();
                    }
                    MoneySummary.Append(FreezerValue.ToString("N0"));

                    MoneySummary.Append("\nYour net worth is now $");
                    // Net worth is cash plus freezer value plus tank value, all as decimals.
                    m_CalculatedNetWorth = MainGame.GetCurrentTank().GetMoney() + FreezerValue + TankValue;
                    MoneySummary.Append(m_CalculatedNetWorth.ToString("N0"));
                }
                
                // Added last so it follows every fish display in the viewport list.
                m_Viewport.Widgets.Add(MoneySummary);

                //Setup the text and the positions of the display lines
                Vector2 CurrentY = new Vector2();
                // Each fish display starts where the previous one ended; SetupText runs before the
                // bounding box is measured so the box covers the final text.
                foreach (Widget NextWidget in m_Viewport.Widgets)
                {
                    FishSummaryDisplay NextDisplay = NextWidget as FishSummaryDisplay;
                    if (NextDisplay != null)
                    {
                        NextDisplay.SetupText();
                        NextDisplay.Position = CurrentY;
                        CurrentY.Y = NextDisplay.CalculateBoundingBox().Max.Y;
                    }
                }

                // The money summary is not a FishSummaryDisplay, so it was skipped above and is
                // placed below the last fish display here.
                MoneySummary.Position = CurrentY;

                // Run after every position is set so the scroll range covers the whole report.
                m_Viewport.RecalculateContentSize();
            }
        }

        public override void ButtonPressed(Buttons Button)
        {
            base.ButtonPressed(Button);

            // A is ignored while a popup or transition is active, so one press cannot save or
            // switch screens twice.
            if (!IsPopupShowing() && !Manager.IsTransitionPlaying())
            {
                if (Button == Buttons.A)
                {
                    Game MainGame = (Game)Manager.Game;

                    if (!MainGame.HasPlayerFinished())
                    {
                        // The game is saved before returning to the tank for the next day.
                        MainGame.SaveCurrentGame();

                        Manager.SetScreen(ScreenManager.Menus.CurrentTank);
                        // Back to the tank is an inverted horizontal slide; the end-game screen
                        // gets a vertical one.
                        Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, false, Manager));
                    }
                    else
                    {
                        Manager.SetScreen(ScreenManager.Menus.EndGameScreen);
                        Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, true, Manager));
                    }
                }
            }
        }

        public override void Activate()
        {
            base.Activate();

            // The help popup appears on the first activation only.
            if (!m_ShownHelp)
            {
                ShowPopup(m_ScreenInfoPopup, AudioComponent.SFX.Popup);
                m_ShownHelp = true;
            }
        }

        public override void DrawButtonHelp()
        {
            // Base help is not drawn here, so A is the only hint, labelled "Select" while a popup
            // is open.
            if (IsPopupShowing())
            {
                Manager.DrawButtonHelp(Buttons.A, "Select", ScreenManager.ButtonHelpPos.BottomRight);
            }
            else
            {
                Manager.DrawButtonHelp(Buttons.A, "Continue", ScreenManager.ButtonHelpPos.BottomRight);
            }
        }
    }
}
