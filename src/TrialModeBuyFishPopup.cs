/*
 * Trial-mode notice with two lines of text, a Buy button that opens the marketplace and a Cancel
 * button that closes the popup. The layout is fixed in the constructor: each line sits under the
 * previous one, the buttons sit 256 apart below, and the whole group is shifted horizontally so
 * its left edge is at x = 0. The popup closes itself once the game is no longer in trial mode.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Galactic_Aquarium
{
   class TrialModeBuyFishPopup : Popup
   {
      private TextDisplay m_OnlyGuppiesAndAngel;
      private TextDisplay m_BuyFullGame;

      private ButtonWidget m_BuyButton;
      private ButtonWidget m_CancelButton;


      public TrialModeBuyFishPopup( ScreenManager Manager )
         : base( Manager )
      {
         m_OnlyGuppiesAndAngel = new TextDisplay( Manager.SpriteBatch, Manager.MainFont );
         m_OnlyGuppiesAndAngel.Append( "Only Guppies and Angel Fish are available in the trial" );
         m_OnlyGuppiesAndAngel.TextAlignment = TextDisplay.TextPosition.TopMiddle;
         Widgets.Add( m_OnlyGuppiesAndAngel );

         m_BuyFullGame = new TextDisplay( Manager.SpriteBatch, Manager.MainFont );
         m_BuyFullGame.Append( "Get the full game to access all of the fish" );
         m_BuyFullGame.TextAlignment = TextDisplay.TextPosition.TopMiddle;
         // The second line starts 16 below the first line's bottom.
         m_BuyFullGame.Position = new Vector2( 0f, m_OnlyGuppiesAndAngel.CalculateBoundingBox().Max.Y + 16f );
         Widgets.Add( m_BuyFullGame );

         ISpriteStore SpriteStore = (ISpriteStore)Manager.Game.Services.GetService( typeof( ISpriteStore ) );

         m_BuyButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
         m_BuyButton.Text = "Buy";
         // Buy and Cancel are centred 128 to either side of x = 0, 128 below the second line.
         m_BuyButton.Position = new Vector2( -128f, m_BuyFullGame.CalculateBoundingBox().Max.Y + (128f) );
         m_BuyButton.OnActivated += BuyPressed;
         Widgets.Add( m_BuyButton );

         m_CancelButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
         m_CancelButton.Text = "Cancel";
         m_CancelButton.OnActivated += CancelPressed;
         m_CancelButton.Position = new Vector2( 128f, m_BuyButton.Position.Y );
         Widgets.Add( m_CancelButton );

         m_BuyButton.NavRight = m_CancelButton;
         m_CancelButton.NavLeft = m_BuyButton;

         // The text is centred on x = 0 and so reaches left of it. Shifting by the negated minimum
         // X puts the leftmost edge at 0; only X changes.
         Vector2 OffsetToCentre = new Vector2( -CalculateWidgetArea().Min.X, 0 );
         m_OnlyGuppiesAndAngel.Position += OffsetToCentre;
         m_BuyFullGame.Position += OffsetToCentre;
         m_BuyButton.Position += OffsetToCentre;
         m_CancelButton.Position += OffsetToCentre;

         CurrentWidget = m_BuyButton;
      }


      void BuyPressed( ButtonWidget Button )
      {
         try
         {
            // Opens the marketplace for the manager's input pad. Without the needed privilege this
            // throws GamerPrivilegeException, which is reported as an error popup instead.
            Guide.ShowMarketplace( Manager.InputPad );
         }
         catch ( GamerPrivilegeException )
         {
            Manager.ShowErrorPopup( "You do not have permission to access the marketplace. Please sign in with a valid profile to purchase this game." );
         }
      }

      void CancelPressed( ButtonWidget Button )
      {
         Close();
      }


      public override bool Update( GameTime gameTime )
      {
         // When the game stops being a trial, for example after a purchase, the popup closes. The
         // IsClosing check keeps Close from being called again on every later frame while the
         // popup is closing.
         if ( !Guide.IsTrialMode && !IsClosing )
         {
            Close();
         }

         return base.Update( gameTime );
      }


      public override void ButtonPressed( Buttons Button )
      {
         // B acts like Cancel before the base handler runs.
         if ( Button == Buttons.B )
         {
            CancelPressed( null );
         }

         base.ButtonPressed( Button );
      }
   }
}
