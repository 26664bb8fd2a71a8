/*
 * Builds the main menu, four buttons stacked vertically inside a background window: Continue,
 * Options, New Game and Quit. Continue slides back to whichever screen was last recorded through
 * LastMenu. The other three buttons slide to the options screen or to a confirmation screen. The
 * spacing and padding constants are public because ConfirmExitScreen uses the same values for its
 * own layout.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Galactic_Aquarium
{
    class MainMenu : Screen
    {
        #region Constants
        /// <summary>
        /// This is the vertical gap between one widget's bounding box bottom and the next button's
        /// position. ConfirmExitScreen uses it as well.
        /// </summary>
        public const float c_ButtonSpacing = 64;
        /// <summary>
        /// This is the margin added on each side of the merged widget bounds when sizing a
        /// background window, so each dimension grows by twice this value.
        /// </summary>
        public const float c_BGWindowPadding = 32;
        #endregion

        #region Member Variables
        /// <summary>
        /// Other screens, such as the freezer screen on Start, set this value so that Continue
        /// knows where to return. Until it is set, it holds the enum's zero value.
        /// </summary>
        ScreenManager.Menus m_LastMenu;
        #endregion

        #region Properties
        public ScreenManager.Menus LastMenu
        {
            set { m_LastMenu = value; }
        }
        #endregion
        
        public MainMenu(ScreenManager Manager)
            : base(Manager)
        {
            m_Title.Append("Main Menu");

            ISpriteStore Sprites = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));
            
            //Background
            Window BG = new Window(Sprites, Manager.SpriteBatch, "Popup Window");
            Widgets.Add(BG);
            
            //Buttons
            ButtonWidget Continue = new ButtonWidget(Sprites, Manager.SpriteBatch,
                "Medium Long Button", "Medium Long Button Selected",
                Manager.MainFont);
            Continue.Text = "Continue";
            Continue.TextAlignment = ButtonWidget.TextPosition.Centre;
            // Only the first button has a fixed height of 256. Each later button is placed 64
            // below the bounding box of the one above it.
            Continue.Position = new Vector2(0.5f*Manager.WindowSize.X,
                256);
            Continue.OnActivated += new ButtonWidget.Activated(ContinuePressed);
            Widgets.Add(Continue);
            
            ButtonWidget Options = new ButtonWidget(Sprites, Manager.SpriteBatch,
                "Medium Long Button", "Medium Long Button Selected",
                Manager.MainFont);
            Options.Text = "Options";
            Options.TextAlignment = ButtonWidget.TextPosition.Centre;
            Options.Position = new Vector2(0.5f*Manager.WindowSize.X,
                Continue.CalculateBoundingBox().Max.Y + c_ButtonSpacing);
            Options.OnActivated += new ButtonWidget.Activated(OptionsPressed);
            Widgets.Add(Options);
            
            ButtonWidget NewGame = new ButtonWidget(Sprites, Manager.SpriteBatch,
                "Medium Long Button", "Medium Long Button Selected",
                Manager.MainFont);
            NewGame.Text = "New Game";
            NewGame.TextAlignment = ButtonWidget.TextPosition.Centre;
            NewGame.Position = new Vector2(0.5f*Manager.WindowSize.X,
                Options.CalculateBoundingBox().Max.Y + c_ButtonSpacing);
            NewGame.OnActivated += new ButtonWidget.Activated(NewGamePressed);
            Widgets.Add(NewGame);
            
            ButtonWidget Exit = new ButtonWidget(Sprites, Manager.SpriteBatch,
                "Medium Long Button", "Medium Long Button Selected",
                Manager.MainFont);
            Exit.Text = "Quit";
            Exit.TextAlignment = ButtonWidget.TextPosition.Centre;
            Exit.Position = new Vector2(0.5f*Manager.WindowSize.X,
                NewGame.CalculateBoundingBox().Max.Y + c_ButtonSpacing);
            Exit.OnActivated += new ButtonWidget.Activated(ExitPressed);
            Widgets.Add(Exit);
            
            //Finish by positioning the BG
            BoundingBox BGBounds = BoundingBox.CreateMerged(Continue.CalculateBoundingBox(), Exit.CalculateBoundingBox());
            // The background covers the merged bounds of the first and last buttons, plus 32
            // padding per side. It is centred horizontally, with its top 32 above the Continue
            // button's box.
            Vector2 BGSize = new Vector2(BGBounds.Max.X - BGBounds.Min.X,
                BGBounds.Max.Y - BGBounds.Min.Y);
            BGSize.X += c_BGWindowPadding*2;
            BGSize.Y += c_BGWindowPadding*2;
            BG.Position = new Vector2(0.5f*(Manager.WindowSize.X - BGSize.X), BGBounds.Min.Y - c_BGWindowPadding);
            BG.Size = BGSize;
            
            // Navigation is a vertical chain that does not wrap. Continue has no NavUp, and Quit
            // has no NavDown.
            Continue.NavDown = Options;
            Options.NavDown = NewGame;
            Options.NavUp = Continue;
            NewGame.NavUp = Options;
            NewGame.NavDown = Exit;
            Exit.NavUp = NewGame;
            
            // Continue starts selected, so confirming at once returns to the previous screen.
            CurrentWidget = Continue;
        }
        
        #region Control Callbacks
        void ContinuePressed(ButtonWidget Button)
        {
            // The destination is whatever LastMenu last recorded, and SetScreen runs before the
            // transition is built from Manager.CurrentScreen.
            Manager.SetScreen(m_LastMenu);
            Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, true, Manager));
        }
        
        void ExitPressed(ButtonWidget Button)
        {
            // Quit does not exit directly. It goes to the confirmation screen, which makes the
            // final decision.
            Manager.SetScreen(ScreenManager.Menus.ConfirmExitScreen);
            Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, false, Manager));
        }

        void NewGamePressed(ButtonWidget Button)
        {
            Manager.SetScreen(ScreenManager.Menus.ConfirmNewGameScreen);
            Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, false, Manager));
        }
        
        void OptionsPressed(ButtonWidget Button)
        {
            Manager.SetScreen(ScreenManager.Menus.OptionsScreen);
            Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, false, Manager));
        }
        #endregion
    }
}
