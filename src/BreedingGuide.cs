/*
 * Shows the fish database one category per page as a three-by-two grid of buttons, with arrows to
 * move between categories, a tick over each type the current tank has bred, and a bar at the
 * bottom naming the fish under the cursor. The constructor builds every widget and the navigation
 * links once. RebuildScreen then refills the same six buttons and ticks from the database whenever
 * the screen is activated or the page changes. Pressing A on a filled button opens a popup for
 * that type, and Update keeps the bottom bar in step with the focused widget. B and Y return to
 * the previous menu and Start opens the main menu, each through a slide transition.
 */
using System;
using System.Collections.Generic;
using SpriteSheetRuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Galactic_Aquarium
{
    class BreedingGuide : Screen
    {
        /// <summary>
        /// Gap between the background window's edge and the outer row and column of boxes, on each
        /// side.
        /// </summary>
        private static readonly Vector2 c_BoxPadding = new Vector2(32.0f, 32.0f);
        /// <summary>
        /// Added to the centred background window's position, so the grid sits 16 pixels lower than
        /// the exact centre.
        /// </summary>
        private static readonly Vector2 c_WindowOffset = new Vector2(0.0f, 16.0f);
        private const float c_BoxXInterSpacing = 16.0f;
        private const float c_BoxYInterSpacing = 16.0f;
        /// <summary>
        /// Horizontal distance from the background window's left and right edges to the page
        /// arrows.
        /// </summary>
        private const float c_SideButtonXOffset = 128.0f;
        private const int c_NumFishInX = 3;
        private const int c_NumFishInY = 2;
        /// <summary>
        /// Number of grid buttons and tick sprites, and so the number of fish types one page has
        /// slots for.
        /// </summary>
        private const int c_TotalNumFish = c_NumFishInX * c_NumFishInY;

        /// <summary>
        /// Screen that B and Y return to. Set it through LastMenu before the player can leave, or
        /// the enum's default value is used.
        /// </summary>
        private ScreenManager.Menus m_LastMenu;

        private FishTypeDB m_Database;
        private FishTypeInfoPopup m_Popup;
        /// <summary>
        /// Index of the displayed page, compared directly with each type's category ID, so page n
        /// shows category n.
        /// </summary>
        private int m_CurrentPage;
        /// <summary>
        /// Grid buttons in row-major order: index i sits in column i % 3 and row i / 3.
        /// m_TickSprites uses the same indices.
        /// </summary>
        private List<ButtonWidget> m_Buttons;
        private ButtonWidget m_LastPageButton;
        private ButtonWidget m_NextPageButton;
        private List<SpriteWidget> m_TickSprites;

        private TextDisplay m_CurrentFishInfo;
        /// <summary>
        /// Widget the bottom bar text was last built for. Setting it to null forces the next
        /// UpdateSelectedInfo to rebuild the text.
        /// </summary>
        private Widget m_CurrentFishInfoWidget;

        private InfoPopup m_ScreenInfoPopup;
        /// <summary>
        /// Set once the help popup has been shown, so Activate shows it only the first time.
        /// HasShownHelp lets other code read or reset it.
        /// </summary>
        private bool m_ShownHelp;

        public ScreenManager.Menus LastMenu
        {
            set { m_LastMenu = value; }
        }

        public bool HasShownHelp
        {
            get { return m_ShownHelp; }
            set { m_ShownHelp = value; }
        }

        public BreedingGuide(FishTypeDB Database, ScreenManager Manager)
            :base(Manager)
        {
            m_Database = Database;

            //Set the screen title.
            m_Title.Append("Breeding Guide");

            ISpriteStore Sprites = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));

            //Set up popup:
            m_Popup = new FishTypeInfoPopup(Manager);

            //Add an info bar at the bottom to describe all of the fish that are selected.
            Window BottomBar = new Window(Sprites, Manager.SpriteBatch, "Long Thin Window");
            Vector2 BottomBarSize = new Vector2(800, 64);
            BottomBar.Size = BottomBarSize;
            // X centres the 800-pixel bar across the screen; Y puts its position 84 pixels above
            // the bottom edge.
            BottomBar.Position = new Vector2((Manager.WindowSize.X - BottomBarSize.X) * 0.5f,
                                             Manager.WindowSize.Y - 84.0f);
            Widgets.Add(BottomBar);

            //Add some info text to the bottom bar.
            m_CurrentFishInfo = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            m_CurrentFishInfo.TextAlignment = TextDisplay.TextPosition.Centre;
            // Centred alignment at the screen's horizontal middle, half the bar height below the
            // bar's position.
            m_CurrentFishInfo.Position = new Vector2(Manager.WindowSize.X * 0.5f,
                                                     BottomBar.Position.Y + 0.5f * BottomBarSize.Y);
            Widgets.Add(m_CurrentFishInfo);

            //Determine some extra sizes so we can display everything properly.
            Sprite ButtonSprite = Sprites.GetSprite("Box");
            // Every grid slot has the size of the Box sprite, read once here to lay out both the
            // window and the buttons.
            Vector2 ButtonSize = new Vector2(ButtonSprite.SourceRectangle.Width, ButtonSprite.SourceRectangle.Height);

            //Window size is box size + number of boxes in X and Y + some padding
            Window BGBox = new Window(Sprites, Manager.SpriteBatch);
            // Width is two paddings, two gaps and three boxes; height is two paddings, the one gap
            // between the two rows and two boxes. A 100 by 100 box gives 64 + 32 + 300 = 396 wide
            // and 64 + 16 + 200 = 280 high.
            Vector2 WindowSize = 2.0f * c_BoxPadding;
            WindowSize.X += c_BoxXInterSpacing * (c_NumFishInX - 1);
            WindowSize.X += ButtonSize.X * c_NumFishInX;
            WindowSize.Y += c_BoxYInterSpacing;
            WindowSize.Y += ButtonSize.Y * c_NumFishInY;

            BGBox.Size = WindowSize;
            // Centres the window on screen, then shifts it down by c_WindowOffset.
            BGBox.Position = 0.5f * (Manager.WindowSize - WindowSize) + c_WindowOffset;
            Widgets.Add(BGBox);

            //For each space we need to fill...
            m_Buttons = new List<ButtonWidget>();
            m_TickSprites = new List<SpriteWidget>();
            for(int i=0;i<c_TotalNumFish;++i)
            {
                //Create a button.
                ButtonWidget FishButton = new ButtonWidget(Sprites, Manager.SpriteBatch, "Box",
                                                           "Box Selected", Manager.MainFont);
                // Button positions are centres, hence the half box size. For i = 4 the column is 4
                // % 3 = 1 and the row is 4 / 3 = 1, so the button sits one box plus one gap right
                // of and below the first slot.
                Vector2 Pos = BGBox.Position + c_BoxPadding + 0.5f * ButtonSize;
                Pos.X += (c_BoxXInterSpacing + ButtonSprite.SourceRectangle.Width) * (i % c_NumFishInX);
                Pos.Y += (c_BoxYInterSpacing + ButtonSprite.SourceRectangle.Height) * (i / c_NumFishInX);
                FishButton.Position = Pos;
                // All grid buttons share one handler, which tells slots apart by their Tag.
                FishButton.OnActivated += new ButtonWidget.Activated(FishSelected);
                FishButton.TextAlignment = ButtonWidget.TextPosition.BottomRight;

                Widgets.Add(FishButton);
                m_Buttons.Add(FishButton);

                //Also create a tick sprite.
                SpriteWidget TickSprite = new SpriteWidget(Manager.SpriteBatch, Sprites.GetSprite("Tick"));
                // The tick shares the button's centre and is added to Widgets right after it.
                TickSprite.Position = FishButton.Position;
                m_TickSprites.Add(TickSprite);
                Widgets.Add(TickSprite);
            }

            //Create the forwards and backwards buttons.
            m_LastPageButton = new ButtonWidget(Sprites, Manager.SpriteBatch, "Arrow", "Arrow Selected",
                                                Manager.MainFont);
            m_LastPageButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
            m_LastPageButton.Text = "Prev Page";
            m_LastPageButton.OnActivated += new ButtonWidget.Activated(GoToPrevPage);
            // Both arrows sit level with the last button, which is in the bottom row.
            m_LastPageButton.Position = new Vector2(BGBox.Position.X - c_SideButtonXOffset,
                                                    m_Buttons[c_NumFishInX * c_NumFishInY - 1].Position.Y);
            Widgets.Add(m_LastPageButton);

            m_NextPageButton = new ButtonWidget(Sprites, Manager.SpriteBatch, "Arrow", "Arrow Selected",
                                                Manager.MainFont);
            m_NextPageButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
            // The next arrow reuses the previous arrow's sprite, mirrored.
            m_NextPageButton.FlipTextureHorizontal = true;
            m_NextPageButton.Text = "Next Page";
            m_NextPageButton.OnActivated += new ButtonWidget.Activated(GoToNextPage);
            m_NextPageButton.Position = new Vector2(BGBox.Position.X + WindowSize.X + c_SideButtonXOffset,
                                                    m_Buttons[c_NumFishInX * c_NumFishInY - 1].Position.Y);
            Widgets.Add(m_NextPageButton);

            //Navigation.
            //Define NavLeft/Right going across each row first.
            //Also do a top and bottom specifically.
            m_NextPageButton.NavLeft = m_Buttons[c_NumFishInX * c_NumFishInY - 1];
            m_NextPageButton.NavUp = m_Buttons[c_NumFishInX - 1];
            m_LastPageButton.NavUp = m_Buttons[0];
            m_LastPageButton.NavRight = m_Buttons[c_NumFishInX];
            for(int i=0; i<c_NumFishInY; ++i)
            {
                for(int j=0; j<c_NumFishInX; ++j)
                {
                    //First, define Left/Right.
                    if(j<c_NumFishInX-1)
                    {
                        // NavDown and NavUp are first set to the right and left neighbours; the
                        // vertical links below overwrite them wherever a row above or below
                        // exists. With two rows, up on the top row moves left, down on the bottom
                        // row moves right, slot 0 gets no up link and slot 5 no down link.
                        m_Buttons[i*c_NumFishInX + j].NavRight = m_Buttons[i*c_NumFishInX + j + 1];
                        m_Buttons[i*c_NumFishInX + j].NavDown = m_Buttons[i * c_NumFishInX + j + 1];
                    }
                    else
                    {
                        // The right-most column leads to the next-page arrow, the left-most column
                        // to the previous-page arrow.
                        m_Buttons[i*c_NumFishInX + j].NavRight = m_NextPageButton;
                    }

                    if(j>0)
                    {
                        m_Buttons[i*c_NumFishInX + j].NavLeft = m_Buttons[i*c_NumFishInX + j - 1];
                        m_Buttons[i*c_NumFishInX + j].NavUp = m_Buttons[i * c_NumFishInX + j - 1];
                    }
                    else
                    {
                        m_Buttons[i*c_NumFishInX + j].NavLeft = m_LastPageButton;
                    }

                    //If we are not at the top, define the link to the fish above me.
                    if(i>0)
                    {
                        m_Buttons[i*c_NumFishInX + j].NavUp = m_Buttons[(i - 1) * c_NumFishInX + j];
                    }

                    //If we are not at the bottom, define the link to the fish below me.
                    if(i<c_NumFishInY-1)
                    {
                        m_Buttons[i*c_NumFishInX + j].NavDown = m_Buttons[(i + 1) * c_NumFishInX + j];
                    }
                }
            }

            //Set navigation and initial state.
            CurrentWidget = m_Buttons[0];
            m_CurrentPage = 0;

            //Setup and hide popup.
            m_ScreenInfoPopup = new InfoPopup(Manager);
            m_ScreenInfoPopup.Setup("This is the breeding guide. Here, you can select each of the types of fish to see what they eat, how to breed them and other details. Each type of fish you have bred will have a tick icon over it, so you can keep track of what you need to breed.");
            // The help text is prepared here but shown only from Activate.
            m_ShownHelp = false;
        }

        /// <summary>
        /// Handles A on a grid button. Empty slots carry a null Tag after RebuildScreen and open
        /// nothing.
        /// </summary>
        private void FishSelected(ButtonWidget Widget)
        {
            if(Widget.Tag != null)
            {
                FishType Type = (FishType)Widget.Tag;
                m_Popup.Setup(Type);
                ShowPopup(m_Popup, AudioComponent.SFX.Popup);
            }
        }

        private void GoToNextPage(ButtonWidget Widget)
        {
            // RebuildScreen loads the new page's types and hides the next arrow once the last page
            // is reached.
            m_CurrentPage += 1;
            Game.Audio.PlayCue(AudioComponent.SFX.ChangeMenuOption);
            RebuildScreen();
        }

        private void GoToPrevPage(ButtonWidget Widget)
        {
            // RebuildScreen hides the previous arrow again when page 0 is reached.
            m_CurrentPage -= 1;
            Game.Audio.PlayCue(AudioComponent.SFX.ChangeMenuOption);
            RebuildScreen();
        }

        public override void Activate()
        {
            base.Activate();
            // Rebuilding on every activation refreshes the ticks, so types bred since the last
            // visit show as done.
            RebuildScreen();

            if(!m_ShownHelp)
            {
                ShowPopup(m_ScreenInfoPopup, AudioComponent.SFX.Popup);
                m_ShownHelp = true;
            }
        }
        
        public override void ButtonPressed(Buttons Button)
        {
            base.ButtonPressed(Button);

            // Screen keys are handled only while no popup is open.
            if(!IsPopupShowing())
            {
                switch(Button)
                {
                    case Buttons.Y:
                        // B and Y both go back to m_LastMenu.
                        Manager.SetScreen(m_LastMenu);
                        Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, true, Manager));
                        break;

                    case Buttons.Start:
                        // Records this screen as the main menu's return target before switching to
                        // it.
                        MainMenu M = (MainMenu)Manager.GetScreen(ScreenManager.Menus.MainMenu);
                        M.LastMenu = ScreenManager.Menus.BreedingGuide;
                        Manager.SetScreen(ScreenManager.Menus.MainMenu);
                        Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, true, Manager));
                        break;

                    case Buttons.B:
                        Manager.SetScreen(m_LastMenu);
                        Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, true, Manager));
                        break;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            //Update the hover text.
            UpdateSelectedInfo();
        }

        /// <summary>
        /// Rebuilds the bar text only when the focused widget changes, so the name is not appended
        /// again every frame. Arrow buttons, whose Tag this class never sets, and empty slots leave
        /// the bar blank.
        /// </summary>
        private void UpdateSelectedInfo()
        {
            //If the text has changed, update the text widget.
            if(CurrentWidget != m_CurrentFishInfoWidget)
            {
                m_CurrentFishInfo.ClearText();

                m_CurrentFishInfoWidget = CurrentWidget;
                ButtonWidget Button = m_CurrentFishInfoWidget as ButtonWidget;

                if(Button != null)
                {
                    if(Button.Tag != null)
                    {
                        FishType Type = Button.Tag as FishType;
                        if(Type != null)
                        {
                            m_CurrentFishInfo.Append(Type.GetName());
                        }
                    }
                }
            }
        }

        private void RebuildScreen()
        {
            //Get the list of fish types in this category.
            List<FishType> TypesForDisplay = new List<FishType>();
            // Collects the types whose category ID equals the current page, in database order.
            // Their count decides how many slots are filled.
            foreach(FishType Type in m_Database.GetTypes())
            {
                if(Type.GetCategoryID() == m_CurrentPage)
                {
                    TypesForDisplay.Add(Type);
                }
            }

            //Disable the next page button if required.
            if(m_Database.GetMaxCategory() > m_CurrentPage)
            {
                m_NextPageButton.Visible = true;
            }
            else
            {
                //No more pages to the right.
                m_NextPageButton.Visible = false;
                // Focus cannot stay on a hidden arrow, so it moves to the first slot.
                if(CurrentWidget == m_NextPageButton)
                {
                    CurrentWidget = m_Buttons[0];
                }
            }

            //Disable the previous page button if required.
            if(m_CurrentPage > 0)
            {
                m_LastPageButton.Visible = true;
            }
            else
            {
                //No more pages to the left.
                m_LastPageButton.Visible = false;
                if(CurrentWidget == m_LastPageButton)
                {
                    CurrentWidget = m_Buttons[0];
                }
            }

            Game AquariumGame = (Game)Manager.Game;

            //Place these fish types in the buttons.
            int i;
            for(i=0; i<TypesForDisplay.Count; ++i)
            {
                FishType Type = TypesForDisplay[i];
                // Slot i takes the page's i-th type. The Tag is what FishSelected and
                // UpdateSelectedInfo read back.
                m_Buttons[i].Overlay = Type.GetButtonSprite();
                m_Buttons[i].Tag = Type;
                m_Buttons[i].Visible = true;

                //Determine if this fish has been seen.
                if(AquariumGame.GetCurrentTank().HasTypeBeenBred(Type))
                {
                    m_TickSprites[i].Visible = true;
                }
                else
                {
                    m_TickSprites[i].Visible = false;
                }
            }

            //Remaining buttons, not visible.
            for(;i<c_TotalNumFish; ++i)
            {
                // Slots past the page's types are hidden and cleared. The overlay becomes an empty
                // Sprite, which ButtonWidget.Draw checks through its Texture.
                m_Buttons[i].Visible = false;
                m_Buttons[i].Overlay = new Sprite();
                m_Buttons[i].Tag = null;
                m_TickSprites[i].Visible = false;
            }

            //Determine the last visible button*
            int FinalIndex = m_Buttons.FindIndex(delegate(ButtonWidget TestButton)
                                                {
                                                    return TestButton == CurrentWidget;
                                                });
            if(FinalIndex != -1)
            {
                //Step across until we find a visible button.
                while(FinalIndex >= 0 && !m_Buttons[FinalIndex].Visible)
                {
                    --FinalIndex;
                }
                CurrentWidget = m_Buttons[FinalIndex];
            }

            //Update the bottom info widget.
            m_CurrentFishInfoWidget = null;
            UpdateSelectedInfo();

            //Update the screen titles.
            m_SubTitle.ClearText();
            // The subtitle names the category shown on this page.
            m_SubTitle.Append(m_Database.GetCategoryName(m_CurrentPage));
        }

        public override void Draw(Vector2 Offset)
        {
            base.Draw(Offset);
        }

        public override void DrawButtonHelp()
        {
            base.DrawButtonHelp();

            if(!IsPopupShowing())
            {
                // The Back hint belongs to Y and is left out while a popup is open.
                Manager.DrawButtonHelp(Buttons.Y, "Back", ScreenManager.ButtonHelpPos.BottomLeft);
            }
        }
    }
}
