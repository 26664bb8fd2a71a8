/*
 * Shows a full-screen trial-over image and waits for the game to leave trial mode, then switches
 * to the main menu with a slide transition. A exits the game, and X opens the marketplace for the
 * input pad, with a privilege error from that call turned into an error popup. The base
 * constructor is given false, so no title widgets are created, and the image is drawn from its
 * top-left corner at the screen origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Galactic_Aquarium
{
    // Screen that tells a user that trial mode is over
	class ThanksForPlayingScreen : Screen
    {
        SpriteWidget m_ThanksForPlaying;

		// Constructor
		public ThanksForPlayingScreen(ScreenManager Manager)
            : base(Manager, false)
		{
            ISpriteStore spriteDatabase = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));
            m_ThanksForPlaying = new SpriteWidget(Manager.SpriteBatch, spriteDatabase.GetSprite("TrialScreen"));
            m_ThanksForPlaying.Position = Vector2.Zero;
            m_ThanksForPlaying.Origin = SpriteWidget.SpriteOrigin.TopLeft;
            Widgets.Add(m_ThanksForPlaying);
        }

        // Update
        public override void Update(GameTime gameTime)
        {
            // Move once trial mode is over
            if (!Guide.IsTrialMode && !Manager.IsTransitionPlaying())
            {
                // SetScreen comes first so Manager.CurrentScreen is already the main menu when the
                // transition from this screen to it is built.
                Manager.SetScreen(ScreenManager.Menus.MainMenu);
                Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, true, Manager));
            }

            base.Update(gameTime);
        }

        // Process button presses
        public override void ButtonPressed(Buttons Button)
        {
            // Input is ignored during a transition, so neither exiting nor the marketplace can
            // start mid-slide.
            if (!Manager.IsTransitionPlaying())
            {
                // Exit the game when A is pressed
                if (Button == Buttons.A)
                {
                    Manager.Game.Exit();
                }
                // Go to marketplace when X is pressed
                if (Button == Buttons.X)
                {
                    try
                    {
                        Guide.ShowMarketplace(Manager.InputPad);
                    }
                    // Privilege errors will end up here
                    catch (GamerPrivilegeException)
                    {
                        Manager.ShowErrorPopup("You do not have permission to access the marketplace. Please sign in with a valid profile to purchase this game.");
                    }
                }
            }
        }

        // Draw button help
        public override void DrawButtonHelp()
        {
            Manager.DrawButtonHelp(Buttons.A, "Continue", ScreenManager.ButtonHelpPos.BottomRight);
            Manager.DrawButtonHelp(Buttons.X, "Get full game", ScreenManager.ButtonHelpPos.BottomLeft);
        }
	}
}
