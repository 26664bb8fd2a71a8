/*
 * Shows one frozen school in a popup: its sprite, six lines of details, and Defrost, Sell and
 * Close buttons. SetSchool must run before the popup is used, because it fills the widgets, lays
 * them out from the sprite's size, and stores the school that every action reads. Defrost moves
 * the school from the freezer into the current tank and closes. Sell opens a separate sell screen,
 * and this popup closes only once that screen reports a sale. Close and the B button just close.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using SpriteSheetRuntime;

namespace Galactic_Aquarium
{
    class FreezerSchoolPopup : Popup
    {
        #region Fields

        /// <summary>
        /// Gap between the bottom of the fish sprite's bounding box and the first text line. Four
        /// times this value (128) is also the X below which SetSchool shifts the whole layout
        /// right.
        /// </summary>
        private const float c_FishPadding = 32.0f;
        /// <summary>
        /// Vertical step between consecutive text lines, so the six lines sit 32 apart.
        /// </summary>
        private const float c_TextPadding = 32.0f;
        
        private SpriteWidget m_FishTexture;
        /// <summary>
        /// Set by SetSchool and read by the Defrost and Sell actions.
        /// </summary>
        private School m_CurrentSchool;
        private ButtonWidget m_UnfreezeButton;
        private ButtonWidget m_SellButton;
        private ButtonWidget m_CancelButton;

        private TextDisplay m_Name;
        private TextDisplay m_Value;
        private TextDisplay m_Age;
        private TextDisplay m_NumFish;
        private TextDisplay m_NumUnderweight;
        private TextDisplay m_NumSeriouslyUnderweight;

        /// <summary>
        /// Used to reach the freezer and the current tank when defrosting.
        /// </summary>
        private Game m_Game;

        /// <summary>
        /// Created once in the constructor and reused for every sale. Its OnClose is wired to
        /// SellPopupClosed.
        /// </summary>
        private SellFishScreen  m_SellPopup;

        #endregion

        #region Construction

        public FreezerSchoolPopup( ScreenManager Manager, Game Game )
            : base( Manager )
        {
            m_FishTexture = new SpriteWidget( Manager.SpriteBatch );
            Widgets.Add( m_FishTexture );

            m_Game = Game;

            ISpriteStore SpriteStore = ( ISpriteStore )Manager.Game.Services.GetService( typeof( ISpriteStore ) );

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

            m_UnfreezeButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
            m_UnfreezeButton.Text = "Defrost";
            m_UnfreezeButton.OnActivated += UnfreezeSelected;
            Widgets.Add( m_UnfreezeButton );

            m_SellButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
            m_SellButton.Text = "Sell";
            m_SellButton.OnActivated += SellSelected;
            Widgets.Add( m_SellButton );

            m_CancelButton = new ButtonWidget( SpriteStore, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont );
            m_CancelButton.Text = "Close";
            m_CancelButton.OnActivated += CloseSelected;
            Widgets.Add( m_CancelButton );

            // The buttons form a left-right chain Defrost, Sell, Close, with no wrap at either
            // end. Focus starts on Close.
            m_UnfreezeButton.NavRight = m_SellButton;
            m_SellButton.NavRight = m_CancelButton;
            m_SellButton.NavLeft = m_UnfreezeButton;
            m_CancelButton.NavLeft = m_SellButton;

            CurrentWidget = m_CancelButton;

            // The sell screen is built once here and shown again on each Sell press. When it
            // closes, SellPopupClosed decides whether this popup should close too.
            m_SellPopup = new SellFishScreen( Game, Manager );
            m_SellPopup.OnClose += SellPopupClosed;
        }

        #endregion

        #region Actions

        public void UnfreezeSelected( ButtonWidget Widget )
        {
            // Moves the same School object from the freezer to the current tank, removing it
            // before adding it, and then closes the popup.
            m_Game.GetFreezer().RemoveSchool( m_CurrentSchool );
            m_Game.GetCurrentTank().AddSchool( m_CurrentSchool );

            Close();
        }

        public void SellSelected( ButtonWidget Widget )
        {
            // Passes the current school to the sell screen, with true as the second argument, and
            // shows it over the current screen with the popup sound. This popup does not close
            // here.
            m_SellPopup.SetSchoolToSell( m_CurrentSchool, true );
            Manager.CurrentScreen.ShowPopup( m_SellPopup, AudioComponent.SFX.Popup );
        }

        public void SellPopupClosed()
        {
            // Closes this popup only after a sale. If the sell screen was dismissed without
            // selling, this popup stays up so another action can be chosen.
            if ( m_SellPopup.Sold == true )
            {
                Close();
            }
        }

        public void CloseSelected( ButtonWidget Widget )
        {
            Close();
        }

        #endregion

        #region General

        public void SetSchool( School Fish )
        {
            m_CurrentSchool = Fish;

            // The sprite widget's position is set to half the sprite's source size, so a 200 by
            // 120 sprite gets position (100, 60). HalfImageWidth then serves as the horizontal
            // centre for the text lines and the middle button.
            m_FishTexture.SetSprite( Fish.GetDisplayedType().GetSprite() );
            float HalfImageWidth = 0.5f * Fish.GetDisplayedType().GetSprite().SourceRectangle.Width;
            float HalfImageHeight = 0.5f * Fish.GetDisplayedType().GetSprite().SourceRectangle.Height;
            m_FishTexture.Position = new Vector2( HalfImageWidth, HalfImageHeight );

            m_Name.ClearText();
            m_Name.Append( Fish.GetDisplayedType().GetName() );

            m_Value.ClearText();
            m_Value.Append( "Value: $" );
            // "N0" formats the value with group separators and no decimal places.
            m_Value.Append( Fish.CalculateValue().ToString( "N0" ) );

            m_Age.ClearText();
            m_Age.Append( "Age: " );
            m_Age.Append( Fish.GetAge().ToString() );
            // Only an age of exactly 1 uses the singular, so 0 reads "Age: 0 days old" and 1 reads
            // "Age: 1 day old".
            if ( Fish.GetAge() == 1 )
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

            // Text starts c_FishPadding below the sprite's bounding box bottom and moves down
            // c_TextPadding per line. With the bottom at 150, the lines sit at 182, 214, 246, 278,
            // 310 and 342, and UpperTextLimit ends at 374.
            Vector2 UpperTextLimit = new Vector2( HalfImageWidth, m_FishTexture.CalculateBoundingBox().Max.Y + c_FishPadding );

            m_Name.Position = UpperTextLimit;
            UpperTextLimit.Y += c_TextPadding;
            m_Value.Position = UpperTextLimit;
            UpperTextLimit.Y += c_TextPadding;
            m_Age.Position = UpperTextLimit;
            UpperTextLimit.Y += c_TextPadding;
            m_NumFish.Position = UpperTextLimit;
            UpperTextLimit.Y += c_TextPadding;
            m_NumUnderweight.Position = UpperTextLimit;
            UpperTextLimit.Y += c_TextPadding;
            m_NumSeriouslyUnderweight.Position = UpperTextLimit;
            UpperTextLimit.Y += c_TextPadding;

            // Buttons sit 44 below the slot after the last text line, 192 apart and centred on
            // HalfImageWidth. With HalfImageWidth 100 and UpperTextLimit.Y 374, they land at X
            // -92, 100 and 292, all at Y 418.
            m_UnfreezeButton.Position = new Vector2( HalfImageWidth - 192.0f, UpperTextLimit.Y + 44.0f );
            m_SellButton.Position = new Vector2( HalfImageWidth, UpperTextLimit.Y + 44.00f );
            m_CancelButton.Position = new Vector2( HalfImageWidth + 192.0f, UpperTextLimit.Y + 44.00f );

            // When the left button's X is below 128, every widget is moved by minus the left edge
            // of CalculateWidgetArea, which brings that edge to X zero. In the example above, -92
            // is below 128, so the shift applies.
            if ( m_UnfreezeButton.Position.X < ( 4.0f * c_FishPadding ) )
            {
                Vector2 Move = new Vector2( -this.CalculateWidgetArea().Min.X, 0.0f );
                m_FishTexture.Position += Move;
                m_UnfreezeButton.Position += Move;
                m_SellButton.Position += Move;
                m_CancelButton.Position += Move;
                m_Name.Position += Move;
                m_Value.Position += Move;
                m_Age.Position += Move;
                m_NumFish.Position += Move;
                m_NumUnderweight.Position += Move;
                m_NumSeriouslyUnderweight.Position += Move;
            }
        }

        #endregion

        #region Button Input

        public override void ButtonPressed( Buttons Button )
        {
            // B closes the popup just as the Close button does, and the press is still passed on
            // to the base popup afterwards.
            if ( Button == Buttons.B )
            {
                CloseSelected( null );
            }

            base.ButtonPressed( Button );
        }

        #endregion
    }
}
