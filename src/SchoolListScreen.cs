/*
 * Lays out a paged grid of schools with a description bar below it and previous/next page arrows
 * beside it, and leaves the choice of which schools to show to a subclass through the abstract
 * Rebuild. Rebuild runs when the screen activates and after each arrow press. The helper
 * RebuildScreen packs m_SchoolsToDisplay into FishPage objects, lowers the page index to the last
 * page and loads that page into the grid widget. Each Update rewrites the description bar from the
 * grid's selected school, but only while the grid has focus and only when the selection has
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Galactic_Aquarium
{
    // Derived class that has extra functionality to aid in the customisation of a list of schools
    abstract class SchoolListScreen : Screen
    {
        #region Constants
        // General Info
        private static readonly Vector2 c_BoxPadding = new Vector2(32.0f, 32.0f);
        /// <summary>
        /// Moves the grid window 16 pixels below true vertical centre.
        /// </summary>
        private static readonly Vector2 c_WindowOffset = new Vector2(0.0f, 16.0f);

        // Fish Cell
        protected const float c_CellSize = 56.0f;
        private const float c_CellPadding = 0.0f;

        protected const float c_SideButtonXOffset = 72.0f;

        /// <summary>
        /// A page is 12 by 8 cells, so at 56 pixels a cell the grid is 672 by 448 pixels, and with
        /// 32 pixels of padding on each side the background window is 736 by 512.
        /// </summary>
        private const int c_NumFishInX = 12;
        private const int c_NumFishInY = 8;

        // Button Row Heights
        protected const float c_Row1Buttons = 2.0f;
        protected const float c_Row2Buttons = 4.5f;
        protected const float c_Row3Buttons = 7.0f;
        #endregion

        /// <summary>
        /// Filled by the subclass; RebuildScreenList reads it in order to pack the pages.
        /// </summary>
        protected List<School> m_SchoolsToDisplay;

        /// <summary>
        /// Page objects are kept across rebuilds and cleared and refilled rather than recreated.
        /// </summary>
        protected List<FishPage> m_Pages;
        protected FishPageWidget m_CurrentPageWidget;
        /// <summary>
        /// Index into m_Pages that the arrow buttons change; RebuildScreen lowers it to the last
        /// page when it overshoots.
        /// </summary>
        protected int m_CurrentPage;

        private TextDisplay m_CurrentFishInfo;

        /// <summary>
        /// School whose details are currently in the bar, compared by reference so the text is
        /// rebuilt only when the selection changes.
        /// </summary>
        private School m_CurrentSchool;

        protected Vector2 m_BGWindowPosition;
        protected Vector2 m_BGWindowSize;

        protected ButtonWidget m_LastPageButton;
        protected ButtonWidget m_NextPageButton;

        // Rebuild the list of schools to display
        protected abstract void Rebuild();

        // Constructor
        public SchoolListScreen(ScreenManager Manager)
            : base(Manager)
        {
            m_SchoolsToDisplay = new List<School>();

            m_Pages = new List<FishPage>();

            ISpriteStore spriteDatabase = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));

            // Add a description panel
            Window CurrentFishInfoBG = new Window(spriteDatabase, Manager.SpriteBatch, "Long Thin Window");
            Vector2 CurrentFishInfoSize = new Vector2(800.0f, 64.0f);
            CurrentFishInfoBG.Size = CurrentFishInfoSize;
            // Centred horizontally; being 64 tall and placed 84 above the bottom, the bar ends 20
            // pixels above the bottom edge.
            CurrentFishInfoBG.Position = new Vector2((Manager.WindowSize.X - CurrentFishInfoSize.X) * 0.5f, Manager.WindowSize.Y - 84.0f);
    
            Widgets.Add(CurrentFishInfoBG);

            m_CurrentFishInfo = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            m_CurrentFishInfo.TextAlignment = TextDisplay.TextPosition.Centre;
            // The text is anchored at the centre of the bar.
            m_CurrentFishInfo.Position = new Vector2(Manager.WindowSize.X * 0.5f, CurrentFishInfoBG.Position.Y + CurrentFishInfoSize.Y * 0.5f);
            Widgets.Add(m_CurrentFishInfo);

            //Generate size of the background window and where it is on the screen
            m_BGWindowSize = 2.0f * c_BoxPadding;
            m_BGWindowSize.X += c_NumFishInX * c_CellSize;
            m_BGWindowSize.Y += c_NumFishInY * c_CellSize;
            // Centres the window and then adds the offset; on a 1280 by 720 window this gives
            // (1280 - 736) / 2 = 272 and (720 - 512) / 2 + 16 = 120.
            m_BGWindowPosition = 0.5f * (Manager.WindowSize - m_BGWindowSize) + c_WindowOffset;
            
            m_CurrentPageWidget = new FishPageWidget(Manager.SpriteBatch, c_NumFishInX, c_NumFishInY, c_CellSize, c_CellPadding);
            // The grid starts inside the padding, at the top-left of the window's inner area.
            m_CurrentPageWidget.Position = m_BGWindowPosition + c_BoxPadding;
            Widgets.Add(m_CurrentPageWidget);

            // Add the previous page switcher
            m_LastPageButton = new ButtonWidget(spriteDatabase, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
            m_LastPageButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
            m_LastPageButton.Text = "Prev Page";
            m_LastPageButton.OnActivated += GoToPrevPage;
            // The arrow sits 72 pixels left of the window's left edge, level with row 2; the next
            // arrow mirrors it 72 pixels past the right edge.
            m_LastPageButton.Position = new Vector2(m_BGWindowPosition.X - c_SideButtonXOffset, m_BGWindowPosition.Y + c_Row2Buttons * c_CellSize);
            Widgets.Add(m_LastPageButton);

            // Add the next page switcher
            m_NextPageButton = new ButtonWidget(spriteDatabase, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
            m_NextPageButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
            m_NextPageButton.FlipTextureHorizontal = true;
            m_NextPageButton.Text = "Next Page";
            m_NextPageButton.OnActivated += GoToNextPage;
            m_NextPageButton.Position = new Vector2(m_BGWindowPosition.X + m_BGWindowSize.X + c_SideButtonXOffset, m_BGWindowPosition.Y + c_Row2Buttons * c_CellSize);
            Widgets.Add(m_NextPageButton);

            // Set up navigation around the fish page
            m_NextPageButton.NavLeft = m_CurrentPageWidget;
            m_LastPageButton.NavRight = m_CurrentPageWidget;

            m_CurrentPage = 0;
        }

        // Rebuild the list
        void GoToNextPage(ButtonWidget Widget)
        {
            // The new index is used as is; RebuildScreen lowers it to the last page if it goes
            // past the end.
            ++m_CurrentPage;
            Rebuild();
        }

        // Rebuild the list
        void GoToPrevPage(ButtonWidget Widget)
        {
            // Rebuild runs so the grid shows the page at the new index.
            --m_CurrentPage;
            Rebuild();
        }
        
        // Called when the screen goes active
        public override void Activate()
        {
            base.Activate();
            // Rebuilding on each activation makes the list match whatever the subclass's Rebuild
            // now gathers.
            Rebuild();
        } 

        #region Update

        // Update
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Runs after the base update so focus changes made by this frame's widget updates are
            // already applied.
            UpdateSelectedInfo();
        }

        // Update the info below the school list
        void UpdateSelectedInfo()
        {
            // If we don't have a page, the display text can be overriden
            if (CurrentWidget != m_CurrentPageWidget)
            {
                // m_CurrentSchool is kept while hidden, so returning to the same school shows the
                // old text without rebuilding it.
                m_CurrentFishInfo.Visible = false;
                return;
            }
            else
            {
                m_CurrentFishInfo.Visible = true;
            }

            // With no school selected the bar keeps its previous text.
            School CurrentSchool = m_CurrentPageWidget.GetSelectedSchool();
            if ((CurrentSchool != null) && (m_CurrentSchool != CurrentSchool))
            {
                m_CurrentFishInfo.ClearText();

                // Set the up display text
                m_CurrentSchool = CurrentSchool;
                // Builds text such as "Name (12)      $1,500      Age: 3" from the type name,
                // total fish count, value and age.
                m_CurrentFishInfo.Append(m_CurrentSchool.GetDisplayedType().GetName());
                m_CurrentFishInfo.Append(" (");
                m_CurrentFishInfo.Append(m_CurrentSchool.GetTotalNumFish().ToString());
                m_CurrentFishInfo.Append(")      ");
                m_CurrentFishInfo.Append("$");
                // N0 gives group separators and no decimals, so 1500.4 becomes "1,500" in an
                // English culture.
                m_CurrentFishInfo.Append(m_CurrentSchool.CalculateValue().ToString("N0"));
                m_CurrentFishInfo.Append("      Age: ");
                m_CurrentFishInfo.Append(m_CurrentSchool.GetAge().ToString());
            }
        }

        #endregion

        #region Helper Functions

        // Rebuild the fish list
        protected void RebuildScreen()
        {            
            RebuildScreenList();

            // If there are no pages, take the focus off the page widget so that the arrow buttons don't go away
            // because they're dependent on it.
            int MaxPages = m_Pages.Count - 1;
            m_CurrentPage = Math.Min(MaxPages, m_CurrentPage);
            if (m_CurrentPage == -1)
            {
                if (CurrentWidget == m_CurrentPageWidget)
                {
                    NavigateRight();
                }
                // Setup(null) empties the grid, and the index goes back to 0 so the next rebuild
                // that has pages starts on the first one.
                m_CurrentPageWidget.Setup(null);
                m_CurrentPage = 0;
            }
            else
            {
                m_CurrentPageWidget.Setup(m_Pages[m_CurrentPage]);
            }

            // Clearing the remembered school makes the next UpdateSelectedInfo rewrite the bar
            // even if the same school is still selected.
            m_CurrentSchool = null;
            UpdateSelectedInfo();
        }

        // Build the list
        void RebuildScreenList()
        {
            // Pages are emptied first so each rebuild repacks every school from scratch.
            foreach (FishPage Page in m_Pages)
            {
                Page.Clear();
            }

            foreach(School School in m_SchoolsToDisplay)
            {
                bool FitSchool = false;
                // First fit: each school, in list order, goes into the first page whose FitSchool
                // accepts it; the fitting rules belong to FishPage.
                foreach(FishPage Page in m_Pages)
                {
                    FitSchool = Page.FitSchool(School);

                    if(FitSchool == true)
                    {
                        break;
                    }
                }

                if(FitSchool == false)   //If the fish type was not able to fit in any existing pages
                {
                    // The new page goes on the end, so later schools can also try it.
                    FishPage NewPage = new FishPage(c_NumFishInX, c_NumFishInY);
                    NewPage.FitSchool(School);
                    m_Pages.Add(NewPage);
                }
            }

            // Pages left empty after repacking are dropped, so m_Pages.Count is the number of
            // pages actually in use.
            m_Pages.RemoveAll(delegate(FishPage CurrentPage)
            {
                // If this page is empty, remove it from the list
                return CurrentPage.IsEmpty();
            });
        }
        #endregion
    }
}
