/*
 * Shows a paged 5 by 3 grid of fish buttons for buying fish, with side buttons for going back to
 * the tank and for stepping between pages. The constructor builds every widget once and hand-wires
 * controller navigation between them. RebuildScreen runs on each Activate and page change. It
 * refills the grid from the fish database with types that can be bought and are not fish food,
 * hides unused buttons and moves the selection onto a visible widget. Choosing a filled button
 * opens the buy popup, or in trial mode the trial popup, and closing the buy popup refreshes the
 * money text.
 */
using System;
using System.Collections.Generic;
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
    class ShopScreen : Screen
    {
        private const float c_BoxXInterSpacing = 16.0f;
        private const float c_BoxYInterSpacing = 16.0f;
        /// <summary>
        /// Gap between the background window's edge and the outer row and column of boxes, applied
        /// on both sides of each axis.
        /// </summary>
        static readonly Vector2 c_BoxPadding = new Vector2(32.0f, 32.0f);
        /// <summary>
        /// Shifts the centred grid window 16 pixels down from the exact screen centre.
        /// </summary>
        static readonly Vector2 c_WindowOffset = new Vector2(0.0f, 16.0f);
        /// <summary>
        /// Horizontal distance of the tank and page buttons from the left and right edges of the
        /// grid window.
        /// </summary>
        private const float c_SideButtonXOffset = 72.0f;
        private const int c_NumFishInX = 5;
        private const int c_NumFishInY = 3;
        /// <summary>
        /// Page size: 15 fish types per page, one per grid button.
        /// </summary>
        private const int c_TotalNumFish = c_NumFishInX * c_NumFishInY;

        private Game m_Game;
        private List<ButtonWidget> m_Buttons;
        /// <summary>
        /// Zero-based page index; RebuildScreen clamps it down to the last page that holds any
        /// fish.
        /// </summary>
        private int m_CurrentPage;
        private ButtonWidget m_FishTankButton;
        private ButtonWidget m_LastPageButton;
        private ButtonWidget m_NextPageButton;
        private BuyFishScreen m_BuyPopup;
        private TextDisplay m_CurrentMoney;
        private TextDisplay m_CurrentFishInfo;
        /// <summary>
        /// The widget whose fish info is currently shown; UpdateSelectedInfo compares it with
        /// CurrentWidget so the text is rebuilt only when the selection changes, and setting it to
        /// null forces a rebuild.
        /// </summary>
        private Widget m_CurrentFishInfoWidget;
        private InfoPopup m_ScreenInfoPopup;
        /// <summary>
        /// Whether the shop help popup has already been shown; HasShownHelp lets other code read or
        /// reset it.
        /// </summary>
        private bool m_ShownHelp;
        private TrialModeBuyFishPopup m_TrialPopup;

        public bool HasShownHelp { get { return m_ShownHelp; } set { m_ShownHelp = value; } }

        public ShopScreen(Game MainGame, ScreenManager Manager)
            : base(Manager)
        {
            m_Game = MainGame;

            m_Title.Append("Shop");

            ISpriteStore SpriteStore = (ISpriteStore)MainGame.Services.GetService(typeof(ISpriteStore));

            //Status display
            {
                SpriteWidget StatsBox = new SpriteWidget(Manager.SpriteBatch, SpriteStore.GetSprite("Stat Info"));
                // The money box and its two text lines share one X, 300 pixels left of screen
                // centre.
                StatsBox.Position = new Vector2(Manager.WindowSize.X * 0.5f - 300, c_Line2BGYPos);
                Widgets.Add(StatsBox);

                TextDisplay StatsText = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
                StatsText.Position = new Vector2(Manager.WindowSize.X * 0.5f - 300, c_Line1YPos);
                StatsText.Append("Money");
                StatsText.TextAlignment = TextDisplay.TextPosition.Centre;
                Widgets.Add(StatsText);

                m_CurrentMoney = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
                m_CurrentMoney.Position = new Vector2(Manager.WindowSize.X * 0.5f - 300, c_Line2YPos);
                m_CurrentMoney.TextAlignment = TextDisplay.TextPosition.Centre;
                Widgets.Add(m_CurrentMoney);
            }

            //Selected fish
            {
                Window SelectedFishWindow = new Window(SpriteStore, Manager.SpriteBatch, "Long Thin Window");
                Vector2 Size = new Vector2(800, 64);
                SelectedFishWindow.Size = Size;
                // The 800 by 64 info bar is centred horizontally and its top sits 84 pixels above
                // the bottom, leaving 20 pixels below it.
                SelectedFishWindow.Position = new Vector2(((Manager.WindowSize.X - Size.X) * 0.5f), Manager.WindowSize.Y - 84.0f);
                Widgets.Add(SelectedFishWindow);

                m_CurrentFishInfo = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
                m_CurrentFishInfo.TextAlignment = TextDisplay.TextPosition.Centre;
                // Centred text anchored at the middle of the info bar.
                m_CurrentFishInfo.Position = new Vector2(Manager.WindowSize.X * 0.5f, SelectedFishWindow.Position.Y + 0.5f * Size.Y);
                Widgets.Add(m_CurrentFishInfo);
            }

            //Background window
            Sprite BackgroundButton = SpriteStore.GetSprite("Box");
            Vector2 ButtonSize = new Vector2(BackgroundButton.SourceRectangle.Width, BackgroundButton.SourceRectangle.Height);
            Window BackgroundWindow = new Window(SpriteStore, Manager.SpriteBatch);
            // Window size is padding on both sides plus the gaps between boxes plus the boxes;
            // with a 100 by 100 box sprite that is 64 + 4*16 + 5*100 = 628 wide and 64 + 2*16 +
            // 3*100 = 396 high.
            Vector2 BackgroundWindowSize = 2.0f * c_BoxPadding;
            BackgroundWindowSize.X += c_BoxXInterSpacing * (c_NumFishInX - 1);
            BackgroundWindowSize.X += ButtonSize.X * c_NumFishInX;
            BackgroundWindowSize.Y += c_BoxYInterSpacing * (c_NumFishInY - 1);
            BackgroundWindowSize.Y += ButtonSize.Y * c_NumFishInY;
            BackgroundWindow.Size = BackgroundWindowSize;
            // Centres the window on screen, then applies the downward offset.
            BackgroundWindow.Position = 0.5f * (Manager.WindowSize - BackgroundWindowSize) + c_WindowOffset;
            Widgets.Add(BackgroundWindow);

            //The fish buttons
            m_Buttons = new List<ButtonWidget>();
            for (int i = 0; i < c_TotalNumFish; ++i)
             {
                ButtonWidget NextButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Box", "Box Selected", Manager.MainFont);
                // Starts from the window corner plus padding plus half a box, so each Pos lands on
                // the middle of its grid cell.
                Vector2 Pos = BackgroundWindow.Position + c_BoxPadding + 0.5f * ButtonSize;
                // Column is i % 5 and row is i / 5, so button 7 is column 2, row 1, and indices
                // run row by row.
                Pos.X += (c_BoxXInterSpacing + BackgroundButton.SourceRectangle.Width) * (i % c_NumFishInX);
                Pos.Y += (c_BoxYInterSpacing + BackgroundButton.SourceRectangle.Height) * (i / c_NumFishInX);
                NextButton.Position = Pos;
                // Every grid button shares FishSelected; the FishType stored in its Tag decides
                // what is bought.
                NextButton.OnActivated += FishSelected;
                Widgets.Add(NextButton);
                m_Buttons.Add(NextButton);
            }

            //Fish tank button
            m_FishTankButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
            m_FishTankButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
            m_FishTankButton.Text = "FishTank";
            m_FishTankButton.OnActivated += GoToTank;
            // Tank button sits left of the window, level with the top row (button 0).
            m_FishTankButton.Position = new Vector2(BackgroundWindow.Position.X - c_SideButtonXOffset, m_Buttons[0].Position.Y);
            Widgets.Add(m_FishTankButton);

            m_LastPageButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
            m_LastPageButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
            m_LastPageButton.Text = "Prev Page";
            m_LastPageButton.OnActivated += GoToPrevPage;
            // Button 9 ends the middle row, so both page buttons line up with the middle row.
            m_LastPageButton.Position = new Vector2(BackgroundWindow.Position.X - c_SideButtonXOffset, m_Buttons[9].Position.Y);
            Widgets.Add(m_LastPageButton);

            m_NextPageButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
            m_NextPageButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
            m_NextPageButton.FlipTextureHorizontal = true;
            m_NextPageButton.Text = "Next Page";
            m_NextPageButton.OnActivated += GoToNextPage;
            m_NextPageButton.Position = new Vector2(BackgroundWindow.Position.X + BackgroundWindowSize.X + c_SideButtonXOffset, m_Buttons[9].Position.Y);
            Widgets.Add(m_NextPageButton);

            // Side buttons are linked by hand here; the loop below links the grid buttons.
            m_FishTankButton.NavDown = m_LastPageButton;
            m_FishTankButton.NavRight = m_Buttons[0];

            // Up from the next-page button goes to the top-right box (index 4), left goes to the
            // end of the middle row.
            m_NextPageButton.NavUp = m_Buttons[c_NumFishInX - 1];
            m_NextPageButton.NavLeft = m_Buttons[9];

            m_LastPageButton.NavUp = m_FishTankButton;
            // Right from the prev-page button goes to index 5, the first box of the middle row.
            m_LastPageButton.NavRight = m_Buttons[c_NumFishInX];

            //Setup the navigation
            int CountIndex = 0;
            // Walks rows then columns, so CountIndex equals j*5 + k and matches the order the
            // buttons were created in.
            for (int j = 0; j < c_NumFishInY; ++j)
            {
                for (int k = 0; k < c_NumFishInX; ++k)
                {
                    //In X
                    if (k < (c_NumFishInX - 1))
                    {
                        m_Buttons[CountIndex].NavRight = m_Buttons[CountIndex + 1];
                    }
                    else
                    {
                        m_Buttons[CountIndex].NavRight = m_NextPageButton;
                    }
                    if (k > 0)
                    {
                        m_Buttons[CountIndex].NavLeft = m_Buttons[CountIndex - 1];
                    }
                    else
                    {
                        // The first column links left to the tank button on the top row and to the
                        // prev-page button on the other rows.
                        switch (j)
                        {
                            case 0:
                                m_Buttons[CountIndex].NavLeft = m_FishTankButton;
                                break;
                            default:
                                m_Buttons[CountIndex].NavLeft = m_LastPageButton;
                                break;
                        }
                    }

                    //In Y
                    if (j > 0)
                    {
                        m_Buttons[CountIndex].NavUp = m_Buttons[CountIndex - c_NumFishInX];
                    }
                    if (j < (c_NumFishInY - 1))
                    {
                        m_Buttons[CountIndex].NavDown = m_Buttons[CountIndex + c_NumFishInX];
                    }
                    
                    ++CountIndex;
                }
            }

            // Selection starts on the first fish box.
            CurrentWidget = m_Buttons[0];

            m_BuyPopup = new BuyFishScreen(MainGame, Manager);
            // Buying changes money, so the money text is refreshed when the buy popup closes.
            m_BuyPopup.OnClose += BuyPopupClosed;

            m_CurrentPage = 0;

            m_ScreenInfoPopup = new InfoPopup(Manager);
            m_ScreenInfoPopup.Setup("This is the shop. From here, you can buy some of the fish. Start by buying a couple of schools of red and blue Guppies with about 10 fish in each school. They will eat fish food (which comes out of your money at the end of each day) and breed after a couple of days. Fish from one school will only breed with fish in another school. Take a look at the breeding guide to see details about each type of fish.");
            // The help popup is shown on the first Activate only.
            m_ShownHelp = false;

            m_TrialPopup = new TrialModeBuyFishPopup(Manager);
        }

        private void BuyPopupClosed()
        {
            m_CurrentMoney.ClearText();
            m_CurrentMoney.Append("$");
            // "N0" formats with group separators and no decimals, so 12345.6 becomes "12,346"
            // under an English culture.
            m_CurrentMoney.Append(m_Game.GetCurrentTank().GetMoney().ToString("N0"));
        }

        private void GoToTank(ButtonWidget Widget)
        {
            // SetScreen runs first so Manager.CurrentScreen is already the tank when the
            // transition is built from this screen to it, as a horizontal, non-inverted slide.
            Manager.SetScreen(ScreenManager.Menus.CurrentTank);
            Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, false, Manager));
        }

        private void GoToNextPage(ButtonWidget Widget)
        {
            // RebuildScreen refills the buttons for the new page and clamps the index to the last
            // page.
            ++m_CurrentPage;
            RebuildScreen();
        }

        private void GoToPrevPage(ButtonWidget Widget)
        {
            --m_CurrentPage;
            RebuildScreen();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Keeps the info bar matched to whatever widget is selected this frame.
            UpdateSelectedInfo();
        }

        private void UpdateSelectedInfo()
        {
            // The text is cleared on every selection change, so side buttons and empty boxes (null
            // Tag) leave the bar blank.
            if (CurrentWidget != m_CurrentFishInfoWidget)
            {
                m_CurrentFishInfo.ClearText();
                m_CurrentFishInfoWidget = CurrentWidget;

                ButtonWidget CurrentButton = m_CurrentFishInfoWidget as ButtonWidget;
                if (CurrentButton != null && CurrentButton.Tag != null)
                {
                    FishType NextType = CurrentButton.Tag as FishType;
                    if (NextType != null)
                    {
                        m_CurrentFishInfo.Append(NextType.GetName());
                        // The bar reads as the name, six spaces, then "$" and the cost with group
                        // separators.
                        m_CurrentFishInfo.Append("      ");
                        m_CurrentFishInfo.Append("$");
                        m_CurrentFishInfo.Append(NextType.GetCost().ToString("N0"));
                    }
                }
            }
        }

        public override void ButtonPressed(Buttons Button)
        {
            base.ButtonPressed(Button);

            // Shortcut buttons act only when no popup is open.
            if (!IsPopupShowing())
            {
                // Y opens the breeding guide and records this screen as its last menu, sliding
                // vertically.
                if (Button == Buttons.Y)
                {
                    BreedingGuide Guide = (BreedingGuide)Manager.GetScreen(ScreenManager.Menus.BreedingGuide);
                    Guide.LastMenu = ScreenManager.Menus.ShopScreen;
                    Manager.SetScreen(ScreenManager.Menus.BreedingGuide);
                    Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, true, Manager));
                }

                // Back opens the main menu with an inverted vertical slide, again recording this
                // screen as the last menu.
                if (Button == Buttons.Back)
                {
                    MainMenu SendingMenu = (MainMenu)Manager.GetScreen(ScreenManager.Menus.MainMenu);
                    SendingMenu.LastMenu = ScreenManager.Menus.ShopScreen;
                    Manager.SetScreen(ScreenManager.Menus.MainMenu);
                    Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, true, Manager));
                }

                if (Button == Buttons.B)
                {
                    // B does the same as the tank button; GoToTank does not use its argument, so
                    // null is passed.
                    GoToTank(null);
                }
            }
        }

        private void FishSelected(ButtonWidget Button)
        {
            // Empty boxes carry a null Tag, and casting null gives null, so the check below skips
            // them.
            FishType TypeToBuy = (FishType)Button.Tag;
            if (TypeToBuy != null)
            {
                // In trial mode, only types with category ID 0 or 1 can be bought; higher IDs show
                // the trial popup instead.
                if (Guide.IsTrialMode && TypeToBuy.GetCategoryID() > 1)
                {
                    ShowPopup(m_TrialPopup, AudioComponent.SFX.Popup);
                }
                else
                {
                    // The buy popup is given the type before it is shown.
                    m_BuyPopup.SetTypeToBuy(TypeToBuy);
                    ShowPopup(m_BuyPopup, AudioComponent.SFX.Popup);
                }
            }
        }

        public override void Activate()
        {
            base.Activate();

            // Rebuilt on every activation so the fish list and money reflect changes made on other
            // screens.
            RebuildScreen();

            if (!m_ShownHelp)
            {
                ShowPopup(m_ScreenInfoPopup, AudioComponent.SFX.Popup);
                m_ShownHelp = true;
            }
        }

        private void RebuildScreen()
        {
            FishTypeDB DB = m_Game.GetFishDatabase();
            List<FishType> Types = new List<FishType>();
            foreach (FishType NextType in DB.GetTypes())
            {
                if (!NextType.IsFishFood() && NextType.CanBuy())
                {
                    Types.Add(NextType);
                }
            }

            // Integer division gives the last page index: 16 types gives 15 / 15 = 1 (two pages),
            // 15 gives 0, and 0 types gives -1 / 15 = 0 because C# truncates toward zero.
            int MaxPage = (Types.Count - 1) / c_TotalNumFish;
            // Pulls the page back if the list shrank since the page was chosen.
            m_CurrentPage = Math.Min(MaxPage, m_CurrentPage);

            //Set up the next buttons
            if (MaxPage > m_CurrentPage)
            {
                // Next page is offered only while a later page exists; if it is hidden while
                // focused, focus moves to the last box (index 14) and the search below walks back
                // to a visible one.
                m_NextPageButton.Visible = true;
            }
            else
            {
                m_NextPageButton.Visible = false;
                if (CurrentWidget == m_NextPageButton)
                {
                    CurrentWidget = m_Buttons[14];
                }
            }

            if (m_CurrentPage > 0)
            {
                // Prev page is shown only past the first page; while hidden, its NavLeft is
                // pointed at the tank button, and focus on it moves to the first box.
                m_LastPageButton.Visible = true;
                m_LastPageButton.NavLeft = null;
            }
            else
            {
                m_LastPageButton.Visible = false;
                m_LastPageButton.NavLeft = m_FishTankButton;

                if (CurrentWidget == m_LastPageButton)
                {
                    CurrentWidget = m_Buttons[0];
                }
            }

            //Setup the buttons
            int StartOffset = m_CurrentPage * c_TotalNumFish;
            // Page 1, for example, covers Types[15] up to, but not including, Types[min(count,
            // 30)].
            int Max = StartOffset + c_TotalNumFish;
            Max = Math.Min(Types.Count, Max);
            int CountNum = 0;
            for (int i = StartOffset; i < Max; ++i)
            {
                FishType NextType = Types[i];
                m_Buttons[CountNum].Overlay = NextType.GetButtonSprite();
                m_Buttons[CountNum].Visible = true;
                m_Buttons[CountNum].Tag = NextType;
                ++CountNum;
            }
            // Leftover boxes are hidden and their tags cleared, so FishSelected and the info bar
            // ignore them.
            for (; CountNum < c_TotalNumFish; ++CountNum)
            {
                m_Buttons[CountNum].Visible = false;
                m_Buttons[CountNum].Tag = null;
            }

            // If the focused widget is a grid box that is now hidden, walk backward to the nearest
            // visible box; with focus on index 12 and four fish on the page, focus lands on index
            // 3.
            int DefaultIndex = m_Buttons.FindIndex(delegate(ButtonWidget TestButton) { return TestButton == CurrentWidget; });
            if (DefaultIndex != -1)
            {
                for (; DefaultIndex >= 0 && !m_Buttons[DefaultIndex].Visible; --DefaultIndex) ;
                if (DefaultIndex == -1)
                {
                    // No visible box at or before the old index (an empty grid) means focus falls
                    // back to the tank button.
                    CurrentWidget = m_FishTankButton;
                }
                else
                {
                    CurrentWidget = m_Buttons[DefaultIndex];
                }
            }

            //Refresh stats
            m_CurrentMoney.ClearText();
            m_CurrentMoney.Append("$");
            m_CurrentMoney.Append(m_Game.GetCurrentTank().GetMoney().ToString("N0"));
            // Clearing forces UpdateSelectedInfo to rebuild even when the selection is unchanged,
            // since the same box may now hold a different fish type.
            m_CurrentFishInfoWidget = null;
            UpdateSelectedInfo();
        }

        public override void Draw(Vector2 Offset)
        {
            base.Draw(Offset);
        }

        public override void DrawButtonHelp()
        {
            base.DrawButtonHelp();

            if (!IsPopupShowing())
            {
                // The Y hint is drawn only when no popup is open, matching the Y shortcut in
                // ButtonPressed.
                Manager.DrawButtonHelp(Buttons.Y, "Info", ScreenManager.ButtonHelpPos.BottomLeft);
            }
        }
    }
}
