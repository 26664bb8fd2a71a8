/*
 * Shows a confirmation popup before a new game replaces the current one. The constructor builds a
 * background window, two centred lines of text and a No/Yes pair of buttons. It then sizes the
 * window to fit around them and puts focus on No. Yes starts the new game and bubbles to the tank
 * screen. No, or the B button, slides back to the main menu.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Galactic_Aquarium
{
 class ConfirmNewGame : Screen
 {
   Game m_Game;

   /// <summary>
   /// Widgets are placed top to bottom, each button's Y taken from the bottom of the widget above
   /// it plus the menu button spacing. The window is sized last because it depends on all their
   /// final positions.
   /// </summary>
   public ConfirmNewGame(Game MainGame, ScreenManager Manager) : base (Manager)
   {
     m_Game = MainGame;

     m_Title.Append("New Game");

     ISpriteStore SpriteStore = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));

     Window Background = new Window(SpriteStore, Manager.SpriteBatch, "Popup Window");
     Widgets.Add(Background);

     TextDisplay ConfirmMessage = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
     ConfirmMessage.Append("Are you sure you want to start a new game?");
     ConfirmMessage.TextAlignment = TextDisplay.TextPosition.Centre;
     ConfirmMessage.Position = new Vector2(0.5f * Manager.WindowSize.X, 196);
     Widgets.Add(ConfirmMessage);

     TextDisplay ConfirmMessageB = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
     ConfirmMessageB.Append("You will lose your current progress.");
     ConfirmMessageB.TextAlignment = TextDisplay.TextPosition.Centre;
     ConfirmMessageB.Position = new Vector2(0.5f * Manager.WindowSize.X, 260);
     Widgets.Add(ConfirmMessageB);

     ButtonWidget NoButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Medium Long Button", "Medium Long Button Selected", Manager.MainFont);
     NoButton.Text = "No";
     NoButton.TextAlignment = ButtonWidget.TextPosition.Centre;
     NoButton.Position = new Vector2(0.5f * Manager.WindowSize.X, ConfirmMessageB.CalculateBoundingBox().Max.Y + MainMenu.c_ButtonSpacing);
     NoButton.OnActivated += NoPressed;
     Widgets.Add(NoButton);

     ButtonWidget YesButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Medium Long Button", "Medium Long Button Selected", Manager.MainFont);
     YesButton.Text = "Yes";
     YesButton.TextAlignment = ButtonWidget.TextPosition.Centre;
     YesButton.Position = new Vector2(0.5f * Manager.WindowSize.X, NoButton.CalculateBoundingBox().Max.Y + MainMenu.c_ButtonSpacing);
     YesButton.OnActivated += YesPressed;
     Widgets.Add(YesButton);

     NoButton.NavDown = YesButton;
     YesButton.NavUp = NoButton;

     // The merge runs from the first message's top to the Yes button's bottom. Padding is added on
     // every side. For example, if that box spans Y 180 to 400 and the padding were 20, the window
     // would be 260 high with its top at 160, and centred horizontally.
     BoundingBox InnerBorder = BoundingBox.CreateMerged(ConfirmMessage.CalculateBoundingBox(), YesButton.CalculateBoundingBox());
     Vector2 Size = new Vector2(InnerBorder.Max.X - InnerBorder.Min.X, InnerBorder.Max.Y - InnerBorder.Min.Y);
     Size.X += MainMenu.c_BGWindowPadding*2;
     Size.Y += MainMenu.c_BGWindowPadding*2;

     Background.Position = new Vector2(0.5f * (Manager.WindowSize.X - Size.X),
                                       InnerBorder.Min.Y - MainMenu.c_BGWindowPadding);
     Background.Size = Size;
     
     CurrentWidget = NoButton;
   }

   /// <summary>
   /// SetScreen comes before SetTransition because the transition takes Manager.CurrentScreen as
   /// its destination, and that must already be the new screen.
   /// </summary>
   void YesPressed(ButtonWidget Button)
   {
     m_Game.StartNewGame(true);
     Manager.SetScreen(ScreenManager.Menus.CurrentTank);
     Manager.SetTransition(new BubbleTransition(this, Manager.CurrentScreen, Manager));
   }

   void NoPressed(ButtonWidget Button)
   {
     Manager.SetScreen(ScreenManager.Menus.MainMenu);
     Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, false, Manager));
   }

   /// <summary>
   /// B behaves like pressing No. The press is still passed to the base screen afterwards.
   /// </summary>
   public override void ButtonPressed(Buttons Button)
   {
     if (Button == Buttons.B)
     {
       NoPressed(null);
     }
     base.ButtonPressed(Button);
   }
 }
}
