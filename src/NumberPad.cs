/*
 * A selectable widget that holds an integer entered digit by digit, drawn as a framed number with
 * a keypad of buttons beneath it. The keypad lives in its own WidgetCollection, whose coordinates
 * are relative to this widget's Position: a background window, digits 1 to 9 in a three-by-three
 * grid, and 0 and C on a fourth row. A digit press appends to the value unless the result would
 * pass MaxValue, C resets the value to zero, and either press raises OnValueChanged. Selecting the
 * widget restores the keypad button that last had focus, deselecting stores it, and ButtonPressed
 * forwards input to the keypad.
 */
using System;
using System.Collections.Generic;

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
    class NumberPad : Widget
    {
        #region Fields

        /// <summary>
        /// Raised after every digit or clear press, even when a digit was rejected and the value
        /// did not change.
        /// </summary>
        public delegate void AmountChanged();
        public event AmountChanged OnValueChanged;

        /// <summary>
        /// Grid step between keypad buttons in X and Y.
        /// </summary>
        private const float c_PadButtonSpacingX = 48.0f;
        private const float c_PadButtonSpacingY = 48.0f;
        /// <summary>
        /// Distance below the widget's Position at which the keypad's top edge is placed.
        /// </summary>
        private const float c_PadYOffset = 48.0f;

        private SpriteFont    m_Font;
        private int           m_CurrentValue;
        private Sprite        m_UnselectedSprite;
        private Sprite        m_SelectedSprite;
        private bool          m_Selected;
        private int           m_MaxValue;

        /// <summary>
        /// Keypad widgets. Their positions are relative to this widget's Position, since Draw and
        /// CalculateBoundingBox both add Position to them.
        /// </summary>
        private WidgetCollection    m_PadWidgets;

        /// <summary>
        /// The keypad button that regains focus on the next OnSelect. It starts as the "1" button.
        /// </summary>
        private Widget              m_OldPadWidget;

        #endregion
        #region Properties

        /// <summary>
        /// Gets and sets the current value.
        /// </summary>
        public int Value
        {
            get
            {
                return m_CurrentValue;
            }
            set
            {
                // Stored as given. Only the MaxValue setter and NumberPressed compare the value
                // against the maximum.
                m_CurrentValue = value;
            }
        }

        /// <summary>
        /// Sets the maximum value of the panel.
        /// </summary>
        public int MaxValue
        {
            get { return m_MaxValue; }
            set 
            {
                // Lowering the maximum below the current value pulls the value down to it, so a
                // value of 250 becomes 100 when MaxValue is set to 100. Raising the maximum leaves
                // the value alone.
                m_MaxValue = value;

                if ( m_CurrentValue > value )
                {
                    m_CurrentValue = value;
                }
            }
        }

        #endregion

        #region Construction

        public NumberPad( ISpriteStore SpriteStore, SpriteBatch SpriteBatch, string UnselectedSprite, string SelectedSprite, SpriteFont Font ) : base( SpriteBatch )
        {
            m_Font = Font;
            // These two repeat timers are not declared in this class, so they are inherited. Here
            // they are set to 0.25 and 0.02.
            m_FirstRepeatTimer    = 0.25f;
            m_MultipleRepeatTimer = 0.02f;

            m_UnselectedSprite = SpriteStore.GetSprite( UnselectedSprite );
            m_SelectedSprite   = SpriteStore.GetSprite( SelectedSprite );

            m_PadWidgets = new WidgetCollection();

            Window BGWindow = new Window( SpriteStore, SpriteBatch, "Number Panel" );
            m_PadWidgets.Widgets.Add( BGWindow );

            // Holds the 1 to 9 buttons at indices 0 to 8 and the 0 button at index 9, and is used
            // only for wiring navigation. The C button is not in it.
            List<ButtonWidget> PadButtons = new List<ButtonWidget>( 12 );

            for ( int i = 0; i < 9; i++ )
            {
                ButtonWidget TempPadButton = new ButtonWidget( SpriteStore, SpriteBatch, "Small Button", "Small Button Selected", Font );
                TempPadButton.Text = ( ( i + 1 ) ).ToString();
                TempPadButton.TextAlignment = ButtonWidget.TextPosition.Centre;
                // Column is i % 3 and row is i / 3, so button "5" (i = 4) sits at (48, 48) and "9"
                // at (96, 96) before the later shifts.
                TempPadButton.Position = new Vector2( ( i % 3 ) * c_PadButtonSpacingX, ( i / 3 ) * c_PadButtonSpacingY );
                TempPadButton.Tag = i+1;
                TempPadButton.OnActivated += NumberPressed;
                PadButtons.Add( TempPadButton );
                m_PadWidgets.Widgets.Add( TempPadButton );
            }

            ButtonWidget LowButton = new ButtonWidget( SpriteStore, SpriteBatch, "Small Button", "Small Button Selected", Font );
            LowButton.TextAlignment = ButtonWidget.TextPosition.Centre;
            LowButton.Text = "0";
            LowButton.Tag = 0;
            LowButton.OnActivated += NumberPressed;
            // The fourth row holds C in column 0 and 0 in column 1. Column 2 of that row is empty.
            LowButton.Position = new Vector2( c_PadButtonSpacingX, 3.0f * c_PadButtonSpacingY );
            m_PadWidgets.Widgets.Add( LowButton );
            PadButtons.Add( LowButton );

            ButtonWidget ClearButton = new ButtonWidget( SpriteStore, SpriteBatch, "Small Button", "Small Button Selected", Font );
            ClearButton.TextAlignment = ButtonWidget.TextPosition.Centre;
            ClearButton.Text = "C";
            ClearButton.OnActivated += ClearValue;
            ClearButton.Position = new Vector2( 0.0f, 3.0f * c_PadButtonSpacingY );
            m_PadWidgets.Widgets.Add( ClearButton );

            // Links each grid button to its neighbours inside the three-by-three grid only, with
            // no wrap at the edges.
            for ( int i = 0; i < 9; i++ )
            {
                int x = i % 3;
                if ( x > 0 )
                {
                    PadButtons[ i ].NavLeft = PadButtons[ i - 1 ];
                }
                if ( x < 2 )
                {
                    PadButtons[ i ].NavRight = PadButtons[ i + 1 ];
                }
                int y = i / 3;
                if ( y > 0 )
                {
                    PadButtons[ i ].NavUp = PadButtons[ i - 3 ];
                }
                if ( y < 2 )
                {
                    PadButtons[ i ].NavDown = PadButtons[ i + 3 ];
                }
            }

            // "8" leads down to 0 and "7" leads down to C. "9" keeps no down link.
            PadButtons[ 7 ].NavDown = LowButton;
            LowButton.NavUp = PadButtons[ 7 ];

            LowButton.NavLeft = ClearButton;

            PadButtons[ 6 ].NavDown = ClearButton;
            ClearButton.NavUp = PadButtons[ 6 ];
            ClearButton.NavRight = LowButton;

            // Place widgets correctly
            BoundingBox TempArea = m_PadWidgets.CalculateWidgetArea();
            // Shifts every keypad widget, including the window, so the top-left of their combined
            // area is at (16, 16).
            Vector2 Delta = new Vector2( -TempArea.Min.X, -TempArea.Min.Y );

            Delta.X += 16.0f;
            Delta.Y += 16.0f;

            foreach ( Widget CurrentWidget in m_PadWidgets.Widgets )
            {
                CurrentWidget.Position += Delta;
            }

            TempArea = m_PadWidgets.CalculateWidgetArea();

            // The window is then sized to the area's far corner plus 16 in each direction and
            // placed at the origin.
            Vector2 WindowSize = new Vector2( TempArea.Max.X + 16.0f, TempArea.Max.Y + 16.0f );
            BGWindow.Size = WindowSize;
            BGWindow.Position = new Vector2( 0, 0 );

            m_OldPadWidget = PadButtons[ 0 ];

            BoundingBox BB = m_PadWidgets.CalculateWidgetArea();
            // Moves the keypad left by half its width and down by c_PadYOffset, so it is
            // horizontally centred on Position and begins 48 below it. An area 176 wide moves by
            // (-88, 48).
            Vector2 Move = new Vector2( -0.5f * ( BB.Max.X - BB.Min.X ), c_PadYOffset );
            foreach ( Widget CurrentWidget in m_PadWidgets.Widgets )
            {
                CurrentWidget.Position += Move;
            }
        }

        #endregion

        #region General

        #region Action button callbacks

        private void NumberPressed( ButtonWidget Button )
        {
            // From zero, a digit replaces the value if it does not exceed MaxValue, so pressing 0
            // leaves the value at 0.
            if ( m_CurrentValue == 0 )
            {
                if ( ( int )Button.Tag <= MaxValue )
                {
                    m_CurrentValue = ( int )Button.Tag;
                }
            }
            else
            {
                // Otherwise the digit is appended as value * 10 + digit, and the press is ignored
                // if that passes MaxValue. With MaxValue 250, pressing 2, 5, 0 gives 2, 25, 250,
                // and a further 1 (2501) is ignored.
                if ( m_CurrentValue * 10 + ( int )Button.Tag <= MaxValue )
                {
                    m_CurrentValue *= 10;
                    m_CurrentValue += ( int )Button.Tag;
                }
            }

            if ( OnValueChanged != null )
            {
                OnValueChanged();
            }
        }

        private void ClearValue( ButtonWidget Button )
        {
            m_CurrentValue = 0;

            if ( OnValueChanged != null )
            {
                OnValueChanged();
            }
        }

        #endregion

        public override void OnSelect( Widget LastWidget )
        {
            base.OnSelect( LastWidget );

            m_Selected = true;

            // Gives keypad focus back to the button remembered at the last deselect.
            m_PadWidgets.CurrentWidget = m_OldPadWidget;
        }

        public override void OnDeselect()
        {
            base.OnDeselect();

            m_Selected = false;

            // Remembers the focused keypad button, and leaves the keypad with no current widget
            // while this widget is not selected.
            m_OldPadWidget = m_PadWidgets.CurrentWidget;
            m_PadWidgets.CurrentWidget = null;
        }

        public override bool ButtonPressed( Buttons Button )
        {
            // The base result is ignored. The keypad's current widget is recorded so that a change
            // of focus can be detected.
            base.ButtonPressed( Button );

            Widget TempWidget = m_PadWidgets.CurrentWidget;

            m_PadWidgets.ButtonPressed( Button );
            // Returns true when the press left keypad focus on the same button, and false when it
            // moved focus to another keypad button.
            if ( m_PadWidgets.CurrentWidget == TempWidget )
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Update and Draw

        public override void Update( GameTime gameTime )
        {
            base.Update( gameTime );

            m_PadWidgets.UpdateWidgets( gameTime );
        }

        public override void Draw( Vector2 Offset )
        {
            base.Draw( Offset );

            Vector2 DrawPosition = Position + Offset;

            if ( m_Selected == true )
            {
                SpriteBatch.Draw( m_SelectedSprite.Texture, DrawPosition, m_SelectedSprite.SourceRectangle, Color.White, 0.0f, m_SelectedSprite.Centre, 1.0f, SpriteEffects.None, 0.0f );
            }
            else
            {
                SpriteBatch.Draw( m_UnselectedSprite.Texture, DrawPosition, m_UnselectedSprite.SourceRectangle, Color.White, 0.0f, m_UnselectedSprite.Centre, 1.0f, SpriteEffects.None, 0.0f );
            }

            String NumberString = m_CurrentValue.ToString();
            // The number string is centred on Position by subtracting half its measured size. The
            // frame sprite is centred on the same point through its Centre origin.
            DrawPosition -= 0.5f * m_Font.MeasureString( NumberString );
            SpriteBatch.DrawString( m_Font, NumberString, DrawPosition, Color.White );

            // The keypad is drawn with Position plus Offset as its origin, matching its relative
            // layout.
            m_PadWidgets.Draw( Position + Offset );
        }

        public override BoundingBox CalculateBoundingBox()
        {
            // The frame's box is centred on Position and sized from the unselected sprite. The
            // keypad area is moved by Position and merged in, so the result covers both.
            Vector2 BoxSize = new Vector2( ( float )m_UnselectedSprite.SourceRectangle.Width, ( float )m_UnselectedSprite.SourceRectangle.Height );
            BoundingBox BB = new BoundingBox( new Vector3( Position - 0.5f * BoxSize, 0.0f ),
                                              new Vector3( Position + 0.5f * BoxSize, 0.0f ) );

            BoundingBox PadBB = m_PadWidgets.CalculateWidgetArea();
            PadBB.Min.X += Position.X;
            PadBB.Min.Y += Position.Y;
            PadBB.Max.X += Position.X;
            PadBB.Max.Y += Position.Y;

            return BoundingBox.CreateMerged( PadBB, BB );
        }

        #endregion
    }
}
