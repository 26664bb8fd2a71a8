/*
 * Draws a selectable button from two sprites: a normal one and a highlight that fades in when the
 * widget gains focus and fades out when it loses it. Optional text is placed by one of twelve
 * alignments, and an optional overlay sprite is shrunk to fit. OnSelect and OnDeselect flip a
 * timer that Update advances and Draw turns into the highlight's alpha. Pressing A raises
 * OnActivated. The bounding box grows downwards when text sits below the button. Sprites are drawn
 * about their Centre, so Position is the button's middle.
 */
using System;
using SpriteSheetRuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace Galactic_Aquarium
{
    class ButtonWidget : Widget
    {
        /// <summary>
        /// Each name pairs a vertical band (top, middle, bottom or below the sprite) with a
        /// horizontal one (left, middle or right). Draw picks X and Y in two separate switches.
        /// </summary>
        public enum TextPosition
        {
            TopLeft,
            TopMiddle,
            TopRight,
            Left,
            Centre,
            Right,
            BottomLeft,
            BottomMiddle,
            BottomRight,
            BelowLeft,
            BelowMiddle,
            BelowRight
        }

        public delegate void Activated(ButtonWidget Widget);
        /// <summary>
        /// Raised only from ButtonPressed for A, and only when a handler is attached.
        /// </summary>
        public event Activated OnActivated;

        private Sprite m_ButtonTexture;
        private Sprite m_SelectedTexture;
        private bool m_FlipTextureHoriz;
        private bool m_FlipTextureVert;
        private string m_Text;
        /// <summary>
        /// Draw reads its Texture and draws no overlay when that is null.
        /// </summary>
        private Sprite m_OverlaySprite;
        private SpriteFont m_Font;
        private bool m_Selected;

        public bool FlipTextureHorizontal
        {
            get { return m_FlipTextureHoriz; }
            set { m_FlipTextureHoriz = value; }
        }

        public bool FlipTextureVertical
        {
            get { return m_FlipTextureVert; }
            set { m_FlipTextureVert = value; }
        }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public TextPosition TextAlignment { get; set; }

        public Sprite Overlay
        {
            get { return m_OverlaySprite; }
            set { m_OverlaySprite = value; }
        }

        /// <summary>
        /// Fade rate per second, so the timer goes from 0 to 1 in 0.2 seconds.
        /// </summary>
        private const float c_FadeSpeed = 5.0f;

        /// <summary>
        /// Fade progress from 0 to 1. Starting at 1 with m_Selected false gives a fully hidden
        /// highlight.
        /// </summary>
        private float m_SelectedFadeTimer = 1.0f;

        public ButtonWidget(ISpriteStore SpriteStore, SpriteBatch SpriteBatch, string ButtonTexture,
                            string ButtonSelectedTexture, SpriteFont Font)
            :base(SpriteBatch)
        {
            m_ButtonTexture = SpriteStore.GetSprite(ButtonTexture);
            m_SelectedTexture = SpriteStore.GetSprite(ButtonSelectedTexture);
            m_Font = Font;
            m_Selected = false;
            TextAlignment = TextPosition.Centre;
        }
        
        public override void Draw(Vector2 Offset)
        {
            if(Visible)
            {
                base.Draw(Offset);

                Vector2 Pos = Position + Offset;

                //Flip flags.
                SpriteEffects flip = SpriteEffects.None;
                if(m_FlipTextureHoriz)
                {
                    flip |= SpriteEffects.FlipHorizontally;
                }
                if(m_FlipTextureVert)
                {
                    flip |= SpriteEffects.FlipVertically;
                }

                //Main button sprite.
                SpriteBatch.Draw(m_ButtonTexture.Texture, Pos, m_ButtonTexture.SourceRectangle, Color.White,
                                 0.0f, m_ButtonTexture.Centre, 1.0f, flip, 0.0f);

                //Selection highlight.
                Color FadeColour = new Color(1.0f, 1.0f, 1.0f, (float)Math.Sin(m_SelectedFadeTimer * 0.5f * (float)Math.PI));
                if(!m_Selected)
                {
                    FadeColour = new Color(FadeColour, 1.0f - FadeColour.ToVector4().W);
                }
                SpriteBatch.Draw(m_SelectedTexture.Texture, Pos, m_SelectedTexture.SourceRectangle, FadeColour,
                                         0.0f, m_SelectedTexture.Centre, 1.0f, flip, 0.0f);

                //Button text.
                if (m_Text != null)
                {
                    Vector2 TextSize = m_Font.MeasureString(m_Text);
                    Vector2 SpriteSize = new Vector2(m_ButtonTexture.SourceRectangle.Width,
                                                     m_ButtonTexture.SourceRectangle.Height);
                    Vector2 DrawPos = new Vector2();

                    //Horizontal.
                    switch (TextAlignment)
                    {
                        case TextPosition.TopLeft:
                        case TextPosition.Left:
                        case TextPosition.BottomLeft:
                        case TextPosition.BelowLeft:
                            DrawPos.X = Pos.X - 0.5f * SpriteSize.X;
                            break;

                        case TextPosition.TopMiddle:
                        case TextPosition.Centre:
                        case TextPosition.BottomMiddle:
                        case TextPosition.BelowMiddle:
                            DrawPos.X = Pos.X - 0.5f * TextSize.X;
                            break;

                        default:
                            DrawPos.X = Pos.X + 0.5f * SpriteSize.X - TextSize.X;
                            break;
                    }

                    //Vertical.
                    switch(TextAlignment)
                    {
                        case TextPosition.TopLeft:
                        case TextPosition.TopMiddle:
                        case TextPosition.TopRight:
                            DrawPos.Y = Pos.Y - 0.5f * SpriteSize.Y;
                            break;

                        case TextPosition.Left:
                        case TextPosition.Centre:
                        case TextPosition.Right:
                            DrawPos.Y = Pos.Y - 0.5f * TextSize.Y;
                            break;

                        case TextPosition.BottomLeft:
                        case TextPosition.BottomMiddle:
                        case TextPosition.BottomRight:
                            DrawPos.Y = Pos.Y + 0.5f * SpriteSize.Y - TextSize.Y;
                            break;

                        default:
                            DrawPos.Y = Pos.Y + 0.5f * SpriteSize.Y;
                            break;
                    }

                    Color TextColour = c_UnselectedTextColour;
                    if(m_Selected == true)
                    {
                        TextColour = c_SelectedTextColour;
                    }

                    SpriteBatch.DrawString(m_Font, m_Text, DrawPos, TextColour);
                }

                //Overlay sprite, scaled down to fit the button.
                if(m_OverlaySprite.Texture != null)
                {
                    float HorizontalScale = (float)m_ButtonTexture.SourceRectangle.Width/(float)m_OverlaySprite.SourceRectangle.Width;
                    float VerticalScale = (float)m_ButtonTexture.SourceRectangle.Height/(float)m_OverlaySprite.SourceRectangle.Height;
                    float TotalScale = 1.0f;
                    if(HorizontalScale < 1.0f || VerticalScale < 1.0f)
                    {
                        if(HorizontalScale < VerticalScale)
                        {
                            TotalScale = HorizontalScale;
                        }
                        else
                        {
                            TotalScale = VerticalScale;
                        }
                    }

                    SpriteBatch.Draw(m_OverlaySprite.Texture, Pos, m_OverlaySprite.SourceRectangle, Color.White,
                                     0.0f, m_OverlaySprite.Centre, TotalScale, SpriteEffects.None, 0.0f);
                }
            }
        }

        public override void OnDeselect()
        {
            base.OnDeselect();

            m_Selected = false;
            // Flipping the timer turns the running fade around: a finished fade-in (t = 1) becomes
            // t = 0 of a fade-out that starts fully visible.
            m_SelectedFadeTimer = 1.0f - m_SelectedFadeTimer;
        }

        public override void OnSelect(Widget LastWidget)
        {
            base.OnSelect(LastWidget);

            m_Selected = true;
            // The same flip on select, so a finished fade-out restarts the fade-in from a hidden
            // highlight.
            m_SelectedFadeTimer = 1.0f - m_SelectedFadeTimer;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            m_SelectedFadeTimer += (float)gameTime.ElapsedGameTime.TotalSeconds * c_FadeSpeed;
            // Clamped at 1 so the alpha holds at its end value and the next flip starts from 0.
            if(m_SelectedFadeTimer > 1.0f)
            {
                m_SelectedFadeTimer = 1.0f;
            }
        }

        public override bool ButtonPressed(Buttons Button)
        {
            // Returns true for every button; only A does anything here.
            base.ButtonPressed(Button);

            switch(Button)
            {
                case Buttons.A:
                    if(OnActivated != null)
                    {
                        OnActivated(this);
                    }
                    break;
            }

            return true;
        }

        public override BoundingBox CalculateBoundingBox()
        {
            Vector2 Size = new Vector2(m_ButtonTexture.SourceRectangle.Width, m_ButtonTexture.SourceRectangle.Height);
            BoundingBox BB = new BoundingBox(new Vector3(Position - 0.5f * Size, 0.0f), new Vector3(Position + 0.5f * Size, 0.0f));

            // Text placed below the sprite extends the box down by the text height, matching where
            // Draw puts it. Other alignments draw over the sprite and leave the box as it is.
            if(m_Text != null && m_Text.Length > 0)
            {
                switch(TextAlignment)
                {
                    case TextPosition.BelowLeft:
                    case TextPosition.BelowMiddle:
                    case TextPosition.BelowRight:
                        BB.Max.Y += m_Font.MeasureString(m_Text).Y;
                        break;
                }
            }

            return BB;
        }
    }
}
