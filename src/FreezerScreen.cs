/*
 * Lists the fish schools stored in the freezer across pages, with the player's money and the
 * freezer's total value shown in two panels above the list. Selecting a school opens a popup for
 * it. When that popup closes, Rebuild refreshes the list, the paging buttons and both totals. An
 * arrow button and the B button lead back to the tank, Y opens the breeding guide and Start opens
 * the main menu. A help popup is shown the first time the screen is activated, unless HasShownHelp
 * has already been set, for example by loading a save.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
    class FreezerScreen : SchoolListScreen
    {
        Game m_Game;
        ButtonWidget m_TankButton;
        FreezerSchoolPopup m_FishPopup;
        TextDisplay m_CurrentMoney;
        TextDisplay m_CurrentValue;
        InfoPopup m_ScreenInfoPopup;

        /// <summary>
        /// If it's false, shows the screen help when this screen is first displayed. Can be set true after, manually
        /// </summary>
        bool m_ShownHelp;
        /// <summary>
        /// SaveGame reads this flag when saving and sets it when loading, which is how the help
        /// popup is remembered across sessions.
        /// </summary>
        public bool HasShownHelp
        {
            get { return m_ShownHelp; }
            set { m_ShownHelp = value; }
        }
            
        public FreezerScreen(Game MainGame, ScreenManager Manager)
            : base(Manager)
        {
            m_Game = MainGame;

            m_Title.Append("Freezer");

            ISpriteStore Sprites = (ISpriteStore)MainGame.Services.GetService(typeof(ISpriteStore));

            //The little stat indicators
            SpriteWidget CurMoneyWidget = new SpriteWidget(Manager.SpriteBatch, Sprites.GetSprite("Stat Info"));
            // The two stat panels sit 300 pixels either side of the window centre. Each has a
            // background sprite, a caption line and a value line.
            CurMoneyWidget.Position = new Vector2(Manager.WindowSize.X * 0.5f - 300, c_Line2BGYPos);
            Widgets.Add(CurMoneyWidget);

            TextDisplay CurMoneyText = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            CurMoneyText.Position = new Vector2(Manager.WindowSize.X * 0.5f - 300, c_Line1YPos);
            CurMoneyText.Append("Money");
            CurMoneyText.TextAlignment = TextDisplay.TextPosition.Centre;
            Widgets.Add(CurMoneyText);

            m_CurrentMoney = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            m_CurrentMoney.Position = new Vector2(Manager.WindowSize.X * 0.5f - 300, c_Line2YPos);
            m_CurrentMoney.TextAlignment = TextDisplay.TextPosition.Centre;
            Widgets.Add(m_CurrentMoney);

            SpriteWidget ValueWidget = new SpriteWidget(Manager.SpriteBatch, Sprites.GetSprite("Stat Info"));
            ValueWidget.Position = new Vector2(Manager.WindowSize.X * 0.5f + 300, c_Line2BGYPos);
            Widgets.Add(ValueWidget);

            TextDisplay ValueText = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            ValueText.Position = new Vector2(Manager.WindowSize.X * 0.5f + 300, c_Line1YPos);
            ValueText.Append("Freezer Value");
            ValueText.TextAlignment = TextDisplay.TextPosition.Centre;
            Widgets.Add(ValueText);

            m_CurrentValue = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            m_CurrentValue.Position = new Vector2(Manager.WindowSize.X*0.5f + 300, c_Line2YPos);
            m_CurrentValue.TextAlignment = TextDisplay.TextPosition.Centre;
            Widgets.Add(m_CurrentValue);

            //Set up fish selected popup
            m_FishPopup = new FreezerSchoolPopup(Manager, MainGame);
            // Closing the school popup triggers Rebuild, so changes made in the popup show up in
            // the list and in the totals.
            m_FishPopup.OnClose += new Popup.Closed(Rebuild);

            m_CurrentPageWidget.OnActivated += new FishPageWidget.Activated(FishSelected);

            //Tank button
            m_TankButton = new ButtonWidget(Sprites, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
            m_TankButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
            m_TankButton.FlipTextureHorizontal = true;
            m_TankButton.Text = "Tank";
            m_TankButton.OnActivated += new ButtonWidget.Activated(GoToTank);
            m_TankButton.Position = new Vector2(m_BGWindowPosition.X + m_BGWindowSize.X + c_SideButtonXOffset,
                m_BGWindowPosition.Y + c_Row1Buttons * c_CellSize);
            Widgets.Add(m_TankButton);

            //Navigation
            m_TankButton.NavDown = m_NextPageButton;
            m_TankButton.NavLeft = m_CurrentPageWidget;

            m_NextPageButton.NavUp = m_TankButton;
            m_LastPageButton.NavUp = m_CurrentPageWidget;

            // The page widget's side navigation depends on the row. Every row goes left to the
            // previous-page button, row 1 goes right to the tank button, and rows 2 and 3 go right
            // to the next-page button. The plain NavLeft and NavRight start at the row 1 targets.
            m_CurrentPageWidget.NavLeftRow1 = m_LastPageButton;
            m_CurrentPageWidget.NavLeftRow2 = m_LastPageButton;
            m_CurrentPageWidget.NavLeftRow3 = m_LastPageButton;
            m_CurrentPageWidget.NavRightRow1 = m_TankButton;
            m_CurrentPageWidget.NavRightRow2 = m_NextPageButton;
            m_CurrentPageWidget.NavRightRow3 = m_NextPageButton;
            m_CurrentPageWidget.NavLeft = m_CurrentPageWidget.NavLeftRow1;
            m_CurrentPageWidget.NavRight = m_CurrentPageWidget.NavRightRow1;
            CurrentWidget = m_TankButton;

            //Info popup
            m_ScreenInfoPopup = new InfoPopup(Manager);
            m_ScreenInfoPopup.Setup("This is your freezer. Any fish you put in here will not age, die or eat anything. " +
                "It's a good place to store fish that are ready to breed if you're still raising their potential partners.");
            m_ShownHelp = false;
        }

        #region Control Callbacks

        #region Fish Selected
        void FishSelected(FishPageWidget Widget)
        {
            School Fish = Widget.GetSelectedSchool();
            // GetSelectedSchool can return null, for example when the selected cell is empty, and
            // then no popup opens.
            if (Fish != null)
            {
                m_FishPopup.SetSchool(Fish);
                ShowPopup(m_FishPopup, AudioComponent.SFX.Popup);
            }
        }
        #endregion

        void GoToTank(ButtonWidget Widget)
        {
            Manager.SetScreen(ScreenManager.Menus.CurrentTank);
            Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, false, Manager));
        }

        #endregion

        #region Interface: Screen
        public override void Draw(Vector2 Offset)
        {
            base.Draw(Offset);
        }

        public override void DrawButtonHelp()
        {
            base.DrawButtonHelp();
            
            // The Y Info hint is only drawn when no popup is open, which matches ButtonPressed
            // ignoring Y while a popup shows.
            if (!IsPopupShowing())
            {
                Manager.DrawButtonHelp(Buttons.Y, "Info", ScreenManager.ButtonHelpPos.BottomLeft);
            }
        }

        public override void Activate()
        {
            base.Activate();
            
            // The help is shown only on the first activation, and the flag is then set so later
            // visits skip it.
            if (!m_ShownHelp)
            {
                ShowPopup(m_ScreenInfoPopup, AudioComponent.SFX.Popup);
                m_ShownHelp = true;
            }
        }
        #endregion

        protected override void Rebuild()
        {
            Freezer theFreezer = m_Game.GetFreezer();

            // The display list is rebuilt from scratch on each call, so a school that has been
            // emptied or removed disappears from it.
            m_SchoolsToDisplay.Clear();
            decimal FreezerValue = 0;
            foreach (School Current in theFreezer.GetSchools())
            {
                // Schools with zero fish are neither listed nor counted toward the freezer value.
                if (Current.GetTotalNumFish() > 0)
                {
                    FreezerValue += Current.CalculateValue();
                    m_SchoolsToDisplay.Add(Current);
                }
            }

            // RebuildScreen runs before the paging checks below because those checks read m_Pages
            // and m_CurrentPage.
            RebuildScreen();

            int TheLastPage = m_Pages.Count - 1;
            // With 3 pages (indices 0 to 2), the next-page button shows on pages 0 and 1 and hides
            // on page 2. With no schools there are no pages, so TheLastPage is -1 and both paging
            // buttons hide.
            if (TheLastPage > m_CurrentPage)
            {
                m_NextPageButton.Visible = true;
                m_NextPageButton.NavRight = null;
            }
            else
            {
                m_NextPageButton.Visible = false;
                m_NextPageButton.NavRight = m_TankButton;
                // If the focused button has just been hidden, focus moves to the tank button so
                // the selection never rests on an invisible widget.
                if (CurrentWidget == m_NextPageButton)
                {
                    CurrentWidget = m_TankButton;
                }
            }
            if (m_CurrentPage > 0)
            {
                m_LastPageButton.Visible = true;
            }
            else
            {
                m_LastPageButton.Visible = false;
                if (CurrentWidget == m_LastPageButton)
                {
                    CurrentWidget = m_TankButton;
                }
            }

            m_CurrentMoney.ClearText();
            m_CurrentMoney.Append("$");
            // Money comes from the current tank, not the freezer. The "N0" format rounds to a
            // whole number and adds group separators, so in an English culture 12345.6 shows as
            // "$12,346".
            m_CurrentMoney.Append(m_Game.GetCurrentTank().GetMoney().ToString("N0"));
            m_CurrentValue.ClearText();
            m_CurrentValue.Append("$");
            m_CurrentValue.Append(FreezerValue.ToString("N0"));
        }
        
        public override void ButtonPressed(Buttons Button)
        {
            // The base screen handles the press first. The shortcuts below only act when no popup
            // is showing.
            base.ButtonPressed(Button);

            if (!IsPopupShowing())
            {
                if (Button == Buttons.Y)
                {
                    BreedingGuide Screen = (BreedingGuide)Manager.GetScreen(ScreenManager.Menus.BreedingGuide);
                    // LastMenu tells the breeding guide which screen to return to.
                    Screen.LastMenu = ScreenManager.Menus.FreezerScreen;
                    Manager.SetScreen(ScreenManager.Menus.BreedingGuide);
                    Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, true, Manager));
                }
                if (Button == Buttons.Start)
                {
                    MainMenu Screen = (MainMenu)Manager.GetScreen(ScreenManager.Menus.MainMenu);
                    // Setting LastMenu lets the main menu's Continue button slide back to this
                    // freezer screen.
                    Screen.LastMenu = ScreenManager.Menus.FreezerScreen;
                    Manager.SetScreen(ScreenManager.Menus.MainMenu);
                    Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, true, Manager));
                }
                if (Button == Buttons.B)
                {
                    GoToTank(null);
                }
            }
        }
    }
}
