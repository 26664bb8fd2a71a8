/*
 * Draws a block of text that Append assembles into one buffer and that is split into rows lazily.
 * Any change to the buffer or to MaxWidth marks it dirty, and Draw, CalculateBoundingBox and
 * CalculateTextSize each call RebuildText first, so rows are rebuilt only when dirty. With a
 * positive MaxWidth, rows break at newlines and wrap at spaces; otherwise the whole buffer is one
 * row. Each row is placed relative to Position by TextAlignment, using Size as the box for edge
 * alignments, and rows stack downward by their measured heights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SpriteSheetRuntime;

namespace Galactic_Aquarium
{
    class TextDisplay : Widget
    {
        #region Constants, enumerations and structs

        /// <summary>
        /// The horizontal part picks left, middle or right, and the vertical part picks top, middle
        /// or bottom. Left, right, top and bottom come from the Size box centred on Position, while
        /// middle uses the text's own size.
        /// </summary>
        public enum TextPosition
        {
            TopLeft = 0,
            TopMiddle,
            TopRight,
            Left,
            Centre,
            Right,
            BottomLeft,
            BottomMiddle,
            BottomRight,
        }

        #endregion
        #region Fields

        /// <summary>
        /// Rows produced by RebuildText. The list stays empty until the first rebuild, so a display
        /// that never received text draws nothing and returns a default bounding box.
        /// </summary>
        private List<string>        m_Text;
        /// <summary>
        /// Source text from which all rows are cut.
        /// </summary>
        StringBuilder               m_SingleLineText;
        /// <summary>
        /// Set when the source text or MaxWidth changes. Alignment, Size and colour are read on
        /// every draw and need no rebuild.
        /// </summary>
        private bool                m_TextDirty;
        private SpriteFont          m_Font;
        /// <summary>
        /// Box used by the edge alignments. While it is zero, Left starts the text at Position and
        /// Right ends the text there.
        /// </summary>
        private Vector2             m_Size;
        /// <summary>
        /// Wrap width. A value of zero or below turns wrapping off.
        /// </summary>
        private float               m_MaxWidth;
        private Color               m_Colour = Color.White;

        #endregion
        #region Properties

        public TextPosition TextAlignment
        {
            get;
            set;
        }

        public Vector2 Size
        {
            get { return m_Size; }
            set
            {
                m_Size = value;
            }
        }

        public Color DrawColour
        {
            get { return m_Colour; }
            set
            {
                m_Colour = value;
            }
        }

        public float MaxWidth
        {
            set
            {
                m_MaxWidth = value;
                m_TextDirty = true;
            }
        }

        #endregion
        #region Construction

        public TextDisplay( SpriteBatch SpriteBatch, SpriteFont Font )
            : base( SpriteBatch )
        {
            m_Text = new List<string>();
            m_SingleLineText = new StringBuilder();
            m_Font = Font;
        }

        #endregion

        #region Setter functions

        public void ClearText()
        {
            // Marks the text dirty only when there was text to remove, so clearing an empty buffer
            // triggers no rebuild.
            if ( m_SingleLineText.Length > 0 )
            {
                m_SingleLineText.Length = 0;
                m_TextDirty = true;
            }
        }

        public void Append( string Text )
        {
            m_SingleLineText.Append( Text );
            m_TextDirty = true;
        }

        private void RebuildText()
        {
            if ( m_TextDirty == true )
            {
                if ( m_MaxWidth > 0.0f )
                {
                    m_Text.Clear();

                    int TextLength = m_SingleLineText.Length;
                    int LastWhiteSpace = 0;
                    int StartLine = 0;
                    for ( int TextPos = 0; TextPos < TextLength; ++TextPos )
                    {
                        // At each space or newline, the text from StartLine up to this break (not
                        // including it) is measured. LastWhiteSpace holds the index just after the
                        // last break that still fitted.
                        if ( m_SingleLineText[ TextPos ] == ' ' || m_SingleLineText[ TextPos ] == '\n' )
                        {
                            string SubString = m_SingleLineText.ToString( StartLine, TextPos - StartLine );
                            float SubStringLength = m_Font.MeasureString( SubString ).X;

                            // When that text is too wide and the line has an earlier break, the
                            // row up to LastWhiteSpace (including that space) is emitted and
                            // scanning restarts at the new line start. With room for "the quick",
                            // the text "the quick brown fox" emits "the quick " at the space after
                            // "brown" and continues from "brown". A single word wider than
                            // MaxWidth has no earlier break and stays on its line.
                            if ( SubStringLength > m_MaxWidth && LastWhiteSpace != StartLine )
                            {
                                m_Text.Add( m_SingleLineText.ToString( StartLine, LastWhiteSpace - StartLine ) );
                                StartLine = LastWhiteSpace;
                                TextPos = StartLine;
                            }
                            else
                            {
                                LastWhiteSpace = TextPos + 1;
                            }
                        }

                        // A newline ends the row before it. When the newline is the buffer's last
                        // character, it is kept in that row, and the empty remainder later becomes
                        // one more empty row.
                        if ( m_SingleLineText[ TextPos ] == '\n' )
                        {
                            int EndOfLine = TextPos;
                            if ( TextPos == ( TextLength - 1 ) )
                            {
                                ++EndOfLine;
                            }

                            m_Text.Add( m_SingleLineText.ToString( StartLine, EndOfLine - StartLine ) );
                            StartLine = TextPos + 1;
                        }
                    }

                    // The text after the last break becomes the final row. If that text is too
                    // wide, it is split once at LastWhiteSpace, and the second part is not
                    // measured again.
                    string SubStr = m_SingleLineText.ToString( StartLine, m_SingleLineText.Length - StartLine );
                    float SubStrWidth = m_Font.MeasureString( SubStr ).X;
                    if ( SubStrWidth > m_MaxWidth )
                    {
                        m_Text.Add( m_SingleLineText.ToString( StartLine, LastWhiteSpace - StartLine ) );
                        m_Text.Add( m_SingleLineText.ToString( LastWhiteSpace, m_SingleLineText.Length - LastWhiteSpace ) );
                    }
                    else
                    {
                        m_Text.Add( SubStr );
                    }
                }
                else
                {
                    // Without wrapping, the whole buffer is a single row, newlines included.
                    m_Text.Clear();
                    m_Text.Add( m_SingleLineText.ToString() );
                }

                m_TextDirty = false;
            }
        }

        #endregion
        #region Update and draw

        public override void Draw( Vector2 Offset )
        {
            base.Draw( Offset );

            Vector2 DrawPosition = this.Position + Offset;

            // Rows are rebuilt here, so text appended since the last draw is picked up.
            this.RebuildText();

            foreach ( string TextRow in m_Text )
            {
                Vector2 TextSize = m_Font.MeasureString( TextRow );
                Vector2 BoxSize = m_Size;

                Vector2 CentredTextPosition = new Vector2( 0.0f, 0.0f );

                // X Position
                if ( this.TextAlignment == TextPosition.BottomLeft || this.TextAlignment == TextPosition.Left ||
                     this.TextAlignment == TextPosition.TopLeft )
                {
                    // Left alignments start the row at the left edge of the Size box, middle ones
                    // centre the row on Position, and right ones end it at the box's right edge.
                    CentredTextPosition.X = DrawPosition.X - 0.5f * ( BoxSize.X );
                }
                else if ( this.TextAlignment == TextPosition.BottomMiddle || this.TextAlignment == TextPosition.Centre ||
                          this.TextAlignment == TextPosition.TopMiddle )
                {
                    CentredTextPosition.X = DrawPosition.X - 0.5f * TextSize.X;
                }
                else
                {
                    CentredTextPosition.X = DrawPosition.X + 0.5f * BoxSize.X - TextSize.X;
                }

                // Y Position
                if ( this.TextAlignment == TextPosition.TopLeft || this.TextAlignment == TextPosition.TopMiddle ||
                     this.TextAlignment == TextPosition.TopRight )
                {
                    // Top alignments put the row's top at the box top, middle ones centre the row
                    // on the running Y, and bottom ones put the row's bottom at the box bottom.
                    CentredTextPosition.Y = DrawPosition.Y - 0.5f * ( BoxSize.Y );
                }
                else if ( this.TextAlignment == TextPosition.Left || this.TextAlignment == TextPosition.Centre ||
                          this.TextAlignment == TextPosition.Right )
                {
                    CentredTextPosition.Y = DrawPosition.Y - 0.5f * TextSize.Y;
                }
                else if ( this.TextAlignment == TextPosition.BottomLeft || this.TextAlignment == TextPosition.BottomMiddle ||
                          this.TextAlignment == TextPosition.BottomRight )
                {
                    CentredTextPosition.Y = DrawPosition.Y + 0.5f * BoxSize.Y - TextSize.Y;
                }
                else
                {
                    // Reached only by a TextAlignment value outside the nine named members.
                    CentredTextPosition.Y = DrawPosition.Y + 0.5f * BoxSize.Y;
                }

                SpriteBatch.DrawString( m_Font, TextRow, CentredTextPosition, m_Colour );
                // Each row moves the running Y down by its own height, so rows are centred one by
                // one, not as a block. For Centre at Y 100 with rows 20 high, the first row spans
                // 90 to 110 and the second spans 110 to 130.
                DrawPosition.Y += TextSize.Y;
            }
        }

        public override BoundingBox CalculateBoundingBox()
        {
            // Uses the same placement as Draw, but with Position and no offset. Returns the
            // default BoundingBox when there are no rows.
            this.RebuildText();

            BoundingBox Result = new BoundingBox();
            float TextYAdjust = 0.0f;
            bool FirstBox = true;

            foreach ( string TextRow in m_Text )
            {
                Vector2 TextSize = m_Font.MeasureString( TextRow );
                Vector2 BoxSize = m_Size;
                if ( m_MaxWidth > 0.0f )
                {
                    // With wrapping on, each row's box is MaxWidth wide whatever the row's
                    // measured width, so for middle alignments the box spans MaxWidth centred on
                    // Position.X.
                    TextSize.X = m_MaxWidth;
                }

                Vector2 CentredTextPosition = new Vector2( 0.0f, 0.0f );

                // X Position
                if ( this.TextAlignment == TextPosition.BottomLeft || this.TextAlignment == TextPosition.Left ||
                     this.TextAlignment == TextPosition.TopLeft )
                {
                    CentredTextPosition.X = Position.X - 0.5f * ( BoxSize.X );
                }
                else if ( this.TextAlignment == TextPosition.BottomMiddle || this.TextAlignment == TextPosition.Centre ||
                          this.TextAlignment == TextPosition.TopMiddle )
                {
                    CentredTextPosition.X = Position.X - 0.5f * TextSize.X;
                }
                else
                {
                    CentredTextPosition.X = Position.X + 0.5f * BoxSize.X - TextSize.X;
                }

                // Y Position
                if ( this.TextAlignment == TextPosition.TopLeft || this.TextAlignment == TextPosition.TopMiddle ||
                     this.TextAlignment == TextPosition.TopRight )
                {
                    CentredTextPosition.Y = Position.Y - 0.5f * ( BoxSize.Y );
                }
                else if ( this.TextAlignment == TextPosition.Left || this.TextAlignment == TextPosition.Centre ||
                          this.TextAlignment == TextPosition.Right )
                {
                    CentredTextPosition.Y = Position.Y - 0.5f * TextSize.Y;
                }
                else if ( this.TextAlignment == TextPosition.BottomLeft || this.TextAlignment == TextPosition.BottomMiddle ||
                          this.TextAlignment == TextPosition.BottomRight )
                {
                    CentredTextPosition.Y = Position.Y + 0.5f * BoxSize.Y - TextSize.Y;
                }
                else
                {
                    CentredTextPosition.Y = Position.Y + 0.5f * BoxSize.Y;
                }

                // TextYAdjust holds the summed heights of the earlier rows, matching Draw's
                // downward stacking.
                CentredTextPosition.Y += TextYAdjust;
                TextYAdjust += TextSize.Y;

                BoundingBox BB = new BoundingBox( new Vector3( CentredTextPosition, 0.0f ),
                                                  new Vector3( CentredTextPosition + TextSize, 0.0f ) );

                // The first row's box seeds the result, and later boxes are merged into it.
                if ( FirstBox == true )
                {
                    Result = BB;
                    FirstBox = false;
                }
                else
                {
                    Result = BoundingBox.CreateMerged( Result, BB );
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns the size of the text that is this object only.  Does not include any
        /// max width setting.
        /// </summary>
        internal Vector2 CalculateTextSize()
        {
            // Height is the sum of the row heights. Width is the widest row, or MaxWidth whenever
            // wrapping is on and there is at least one row.
            this.RebuildText();

            Vector2 Result = new Vector2( 0.0f, 0.0f );

            foreach ( string TextRow in m_Text )
            {
                Vector2 TextSize = m_Font.MeasureString( TextRow );
                Result.Y += TextSize.Y;

                if ( m_MaxWidth > 0.0f )
                {
                    TextSize.X = m_MaxWidth;
                }
                Result.X = Math.Max( Result.X, TextSize.X );
            }

            return Result;
        }

        #endregion
    }
}
