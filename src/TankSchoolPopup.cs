/*
 * Popup for one school in the current tank. It shows the sprite, name, value, age, head count and
 * underweight counts, with Freeze, Sell and Close buttons in a row. The constructor builds the
 * widgets once; SetSchool must be called before display to fill the texts and lay them out for
 * that school's sprite size. Freezing moves the school from the current tank to the freezer.
 * Selling opens a nested SellFishScreen, and this popup closes when that screen closes only if a
 * sale went through.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Galactic_Aquarium
{
   class TankSchoolPopup : Popup
   {
      /// <summary>
      /// Gap between the bottom of the sprite and the name line.
      /// </summary>
      private const float c_FishPadding = 32f;
      /// <summary>
      /// Vertical step between consecutive text lines.
      /// </summary>
      private const float c_TextPadding = 32f;


      private SpriteWidget m_FishTexture;
      /// <summary>
      /// Set by SetSchool; FreezeSelected and SellSelected act on it.
      /// </summary>
      private School m_CurrentSchool;
      private ButtonWidget m_FreezeButton;
      private ButtonWidget m_SellButton;
      private ButtonWidget m_CancelButton;
      private TextDisplay m_Name;
      private TextDisplay m_Value;
      private TextDisplay m_Age;
      private TextDisplay m_NumFish;
      private TextDisplay m_NumUnderweight;
      private TextDisplay m_NumSeriouslyUnderweight;

      private Game m_Game;
      /// <summary>
      /// Created once and reused for every sale; its OnClose leads to SellPopupClosed.
      /// </summary>
      private SellFishScreen m_SellPopup;

      public TankSchoolPopup( ScreenManager Manager, Game Game )
         : base( Manager )
      {
         m_FishTexture = new SpriteWidget( Manager.SpriteBatch );
         Widgets.Add( m_FishTexture );
         m_Game = Game;
         ISpriteStore SpriteStore = (ISpriteStore)Manager.Game.Services.GetService( typeof( ISpriteStore ) );

         m_Name = new TextDisplay( Manager.SpriteBatch, Manager.MainFont );
         m_Name.TextAlignment = TextDisplay.TextPosition.Centre;
         Widgets.Add( m_Name );

         m_Value = new TextDisplay( Manager.SpriteBatch, Manager.SmallFont );
         m_Value.TextAlignment = TextDisplay.TextPosition.Centre;
         Widgets.Add( m_Value );

         m_Age = new TextDisplay( Manager.SpriteBatch, Manager.SmallFont );
         m_Age.TextAlignment = TextDisplay.TextPosition.Centre;
         Widgets.Add( m_Age );

         m_NumFish = new TextDisplay( Manager.SpriteBatch, Manager.SmallFont );
         m_NumFish.TextAlignment = TextDisplay.TextPosition.Centre;
         Widgets.Add( m_NumFish );

         m_NumUnderweight = new TextDisplay( Manager.SpriteBatch, Manager.SmallFont );
         m_NumUnderweight.TextAlignment = TextDisplay.TextPosition.Centre;
         Widgets.Add( m_NumUnderweight );

         m_NumSeriouslyUnderweight = new TextDisplay( Manager.SpriteBatch, Manager.SmallFont );
         m_NumSeriouslyUnderweight.TextAlignment = TextDisplay.TextPosition.Centre;
         Widgets.Add( m_NumSeriouslyUnderweight );

         m_FreezeButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
         m_FreezeButton.Text = "Freeze";
         m_FreezeButton.OnActivated += FreezeSelected;
         Widgets.Add( m_FreezeButton );

         m_SellButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
         m_SellButton.Text = "Sell";
         m_SellButton.OnActivated += SellSelected;
         Widgets.Add( m_SellButton );

         m_CancelButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
         m_CancelButton.Text = "Close";
         m_CancelButton.OnActivated += CloseSelected;
         Widgets.Add( m_CancelButton );

         // Left/right navigation links the three buttons in a row with no wrap-around, and Close
         // starts selected.
         m_FreezeButton.NavRight = m_SellButton;
         m_SellButton.NavRight = m_CancelButton;
         m_SellButton.NavLeft = m_FreezeButton;
         m_CancelButton.NavLeft = m_SellButton;
         CurrentWidget = m_CancelButton;


         m_SellPopup = new SellFishScreen( Game, Manager );
         m_SellPopup.OnClose += SellPopupClosed;
      }


      public void FreezeSelected( ButtonWidget Widget )
      {
         // The school is removed from the tank before it is added to the freezer, and then this
         // popup closes.
         m_Game.GetCurrentTank().RemoveSchool( m_CurrentSchool );
         m_Game.GetFreezer().AddSchool( m_CurrentSchool );
         Close();
      }

      public void SellSelected( ButtonWidget Widget )
      {
         // Hands the current school to the shared sell screen and shows that screen over the
         // manager's current screen, with the popup sound.
         m_SellPopup.SetSchoolToSell( m_CurrentSchool, false );
         Manager.CurrentScreen.ShowPopup( m_SellPopup, AudioComponent.SFX.Popup );
      }

      public void SellPopupClosed()
      {
         // Closing the sell screen without selling leaves this popup open on the same school.
         if ( m_SellPopup.Sold )
         {
            Close();
         }
      }

      public void CloseSelected( ButtonWidget Widget )
      {
         Close();
      }


      public void SetSchool( School Fish )
      {
         m_CurrentSchool = Fish;
         m_FishTexture.SetSprite( Fish.GetDisplayedType().GetSprite() );

         // The sprite is placed at half its own width and height, and the text lines are centred
         // on x = HalfImageWidth.
         float HalfImageWidth = 0.5f * Fish.GetDisplayedType().GetSprite().SourceRectangle.Width;
         float HalfImageHeight = 0.5f * Fish.GetDisplayedType().GetSprite().SourceRectangle.Height;
         m_FishTexture.Position = new Vector2( HalfImageWidth, HalfImageHeight );

         m_Name.ClearText();
         m_Name.Append( Fish.GetDisplayedType().GetName() );

         m_Value.ClearText();
         m_Value.Append( "Value: $" );
         m_Value.Append( Fish.CalculateValue().ToString( "N0" ) );

         m_Age.ClearText();
         m_Age.Append( "Age: " );
         m_Age.Append( Fish.GetAge().ToString() );
         // The singular "day" is used only for exactly 1; an age of 0 reads "0 days old".
         if (Fish.GetAge() == 1)
         {
            m_Age.Append( " day old" );
         }
         else
         {
            m_Age.Append( " days old" );
         }

         m_NumFish.ClearText();
         m_NumFish.Append( "Total number in school: " );
         m_NumFish.Append( Fish.GetTotalNumFish().ToString() );

         m_NumUnderweight.ClearText();
         m_NumUnderweight.Append( "Number underweight: " );
         m_NumUnderweight.Append( Fish.GetNumUnderweight().ToString() );

         m_NumSeriouslyUnderweight.ClearText();
         m_NumSeriouslyUnderweight.Append( "Number seriously underweight: " );
         m_NumSeriouslyUnderweight.Append( Fish.GetNumSeriouslyUnderweight().ToString() );


         // The name starts 32 below the sprite's bottom and each following line is 32 lower.
         // TextPos ends one step below the last line.
         Vector2 TextPos = new Vector2( HalfImageWidth, m_FishTexture.CalculateBoundingBox().Max.Y + c_FishPadding );
         m_Name.Position = TextPos;
         TextPos.Y += c_TextPadding;
         m_Value.Position = TextPos;
         TextPos.Y += c_TextPadding;
         m_Age.Position = TextPos;
         TextPos.Y += c_TextPadding;
         m_NumFish.Position = TextPos;
         TextPos.Y += c_TextPadding;
         m_NumUnderweight.Position = TextPos;
         TextPos.Y += c_TextPadding;
         m_NumSeriouslyUnderweight.Position = TextPos;
         TextPos.Y += c_TextPadding;

         // Buttons sit 192 apart and 44 below that point, with Sell centred under the text.
         m_FreezeButton.Position = new Vector2( HalfImageWidth - 192, TextPos.Y + 44f );
         m_SellButton.Position = new Vector2( HalfImageWidth, TextPos.Y + 44f );
         m_CancelButton.Position = new Vector2( HalfImageWidth + 192, TextPos.Y + 44f );

         // With a narrow sprite the Freeze button ends up near or left of x = 0. For example,
         // width 200 gives HalfImageWidth 100 and puts Freeze at x = -92, so every widget is
         // shifted right by the negated left edge of the widget area. From width 640 up, Freeze is
         // at 128 or more and no shift happens.
         if ( m_FreezeButton.Position.X < 128 )
         {
            Vector2 OffsetToCentre = new Vector2( -CalculateWidgetArea().Min.X, 0 );
            m_FishTexture.Position += OffsetToCentre;
            m_FreezeButton.Position += OffsetToCentre;
            m_SellButton.Position += OffsetToCentre;
            m_CancelButton.Position += OffsetToCentre;
            m_Name.Position += OffsetToCentre;
            m_Value.Position += OffsetToCentre;
            m_Age.Position += OffsetToCentre;
            m_NumFish.Position += OffsetToCentre;
            m_NumUnderweight.Position += OffsetToCentre;
            m_NumSeriouslyUnderweight.Position += OffsetToCentre;
         }
      }


      public override void ButtonPressed( Buttons Button )
      {
         if ( Button == Buttons.B )
         {
            // B acts like the Close button before the base handler runs.
            CloseSelected( null );
         }

         base.ButtonPressed( Button );
      }
   }
}
