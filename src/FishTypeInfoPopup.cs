/*
 * Popup that shows the breeding guide panel for one fish type with an OK button beneath it; either
 * the button or the B button closes it. Setup must run before the popup is shown, because the
 * button can only be placed once the panel has been filled.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Galactic_Aquarium
{
   class FishTypeInfoPopup : Popup
   {
      private BreedingGuideWidget m_FishInfo;
      private ButtonWidget m_OKButton;


      public FishTypeInfoPopup( ScreenManager Manager )
         : base( Manager )
      {
         m_FishInfo = new BreedingGuideWidget( Manager );
         Widgets.Add( m_FishInfo );

         ISpriteStore SpriteStore = (ISpriteStore)Manager.Game.Services.GetService( typeof( ISpriteStore ) );

         m_OKButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
         m_OKButton.Text = "OK";
         m_OKButton.TextAlignment = ButtonWidget.TextPosition.Centre;
         m_OKButton.OnActivated += ClosePopup;
         Widgets.Add( m_OKButton );
         CurrentWidget = m_OKButton;
      }


      void ClosePopup( ButtonWidget Widget )
      {
         Close();
      }


      public void Setup( FishType Fish )
      {
         m_FishInfo.Setup( Fish );

         BoundingBox Bounds = m_FishInfo.CalculateBoundingBox();
         // Centred horizontally on the panel, which relies on the panel starting at x = 0 as
         // BreedingGuideWidget.Setup arranges, and 24 below its bottom.
         m_OKButton.Position = new Vector2( 0.5f * Bounds.Max.X, Bounds.Max.Y + 24f );
      }


      public override void ButtonPressed( Buttons Button )
      {
         // B closes the popup, and the press is still passed to the base handler afterwards.
         if ( Button == Buttons.B )
         {
            ClosePopup( null );
         }

         base.ButtonPressed( Button );
      }
   }
}
