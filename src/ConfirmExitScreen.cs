/*
 * Shows an exit confirmation over the menus, with a message and No and Yes buttons stacked
 * vertically inside a background window sized to fit them. Choosing No, or pressing B, slides back
 * to the main menu. Choosing Yes either exits the game or, in trial mode, moves to the
 * thanks-for-playing screen. Each widget's position is computed from the bounding box of the
 * widget above it, so the background can only be sized once every widget has been placed.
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
    class ConfirmExitScreen : Screen
    {
        public ConfirmExitScreen(ScreenManager Manager) : base(Manager)
        {
            m_Title.Append("Exit");

            // The sprite store comes from the game's service container, so it must be registered
            // before this screen is built.
            ISpriteStore Sprites = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));
            
            //Background
            Window BG = new Window(Sprites, Manager.SpriteBatch, "Popup Window");
            Widgets.Add(BG);

            TextDisplay Text = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            Text.Append("Are you sure you want to exit?");
            Text.TextAlignment = TextDisplay.TextPosition.Centre;
            // The message is centred horizontally at a fixed height of 256, and the buttons hang
            // below it.
            Text.Position = new Vector2(0.5f*Manager.WindowSize.X, 256);
            Widgets.Add(Text);
            
            //Buttons
            ButtonWidget No = new ButtonWidget(Sprites, Manager.SpriteBatch,
                "Medium Long Button", "Medium Long Button Selected",
                Manager.MainFont);
            No.Text = "No";
            No.TextAlignment = ButtonWidget.TextPosition.Centre;
            // Each button's Y comes from the previous widget's bounding box bottom plus
            // MainMenu.c_ButtonSpacing (64), so a taller message pushes both buttons down.
            No.Position = new Vector2(0.5f*Manager.WindowSize.X,
                Text.CalculateBoundingBox().Max.Y + MainMenu.c_ButtonSpacing);
            No.OnActivated += new ButtonWidget.Activated(NoPressed);
            Widgets.Add(No);
            
            ButtonWidget Yes = new ButtonWidget(Sprites, Manager.SpriteBatch,
                "Medium Long Button", "Medium Long Button Selected",
                Manager.MainFont);
            Yes.Text = "Yes";
            Yes.TextAlignment = ButtonWidget.TextPosition.Centre;
            Yes.Position = new Vector2(0.5f*Manager.WindowSize.X,
                No.CalculateBoundingBox().Max.Y + MainMenu.c_ButtonSpacing);
            Yes.OnActivated += new ButtonWidget.Activated(YesPressed);
            Widgets.Add(Yes);
            
            //Finish by positioning the BG
            No.NavDown = Yes;
            Yes.NavUp = No;
            // The background spans the merged box of the message and the lowest button, plus 32 of
            // padding on each side. For a 400 by 200 box this gives a 464 by 264 window, centred
            // horizontally, whose top edge is 32 above the message.
            BoundingBox BGBounds = BoundingBox.CreateMerged(Text.CalculateBoundingBox(), Yes.CalculateBoundingBox());
            Vector2 BGSize = new Vector2(BGBounds.Max.X - BGBounds.Min.X,
                BGBounds.Max.Y - BGBounds.Min.Y);
            BGSize.X += MainMenu.c_BGWindowPadding*2;
            BGSize.Y += MainMenu.c_BGWindowPadding*2;
            BG.Position = new Vector2(0.5f*(Manager.WindowSize.X - BGSize.X), BGBounds.Min.Y - MainMenu.c_BGWindowPadding);
            BG.Size = BGSize;
            
            // No is selected by default, so a stray confirm press does not quit.
            CurrentWidget = No;
        }
        
        #region Control Callbacks
        void YesPressed(ButtonWidget Button)
        {
            // In trial mode, Yes leads to the thanks screen instead of calling Game.Exit.
            if (Guide.IsTrialMode)
            {
                Manager.SetScreen(ScreenManager.Menus.ThanksForPlayingTrial);
                Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, true, Manager));
            }
            else
            {
                Manager.Game.Exit();
            }
        }
        
        void NoPressed(ButtonWidget Button)
        {
            Manager.SetScreen(ScreenManager.Menus.MainMenu);
            Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, false, Manager));
        }
        #endregion

        public override void ButtonPressed(Buttons Button)
        {
            // B acts like No, and the press is still passed on to the base screen afterwards.
            if (Button == Buttons.B)
                NoPressed(null);
            
            base.ButtonPressed(Button);
        }
    }
}
