/*
 * Draws a single sprite at the widget's position with a tint and rotation, using either the
 * sprite's Centre or its top-left corner as the origin. The bounding box uses the same origin, so
 * layout matches what is drawn. Nothing is drawn while the sprite has no texture.
 */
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
    class SpriteWidget : Widget
    {
        public enum SpriteOrigin
        {
            TopLeft,
            SpriteCentre
        }

        /// <summary>
        /// Write-only; defaults to SpriteCentre.
        /// </summary>
        public SpriteOrigin Origin
        {
            set { m_Origin = value; }
        }

        public Color DrawColour
        {
            get { return m_DrawColour; }
            set { m_DrawColour = value; }
        }

        public float Rotation
        {
            get { return m_Rotation; }
            set { m_Rotation = value; }
        }

        private Sprite m_Sprite;
        private float m_Rotation;
        private SpriteOrigin m_Origin = SpriteOrigin.SpriteCentre;
        private Color m_DrawColour = Color.White;

        /// <summary>
        /// Leaves the sprite unset; SetSprite supplies it later.
        /// </summary>
        public SpriteWidget(SpriteBatch SpriteBatch)
            :base(SpriteBatch)
        {
        }

        public SpriteWidget(SpriteBatch SpriteBatch, Sprite Sprite)
            :base(SpriteBatch)
        {
            m_Sprite = Sprite;
        }

        public void SetSprite(Sprite Sprite)
        {
            m_Sprite = Sprite;
        }

        public Sprite GetSprite()
        {
            return m_Sprite;
        }

        public override void Draw(Vector2 Offset)
        {
            if(m_Sprite.Texture != null)
            {
                Vector2 Centre = GetSpriteCentre();
                // Rotation turns the sprite about the chosen origin.
                SpriteBatch.Draw(m_Sprite.Texture, Position + Offset, m_Sprite.SourceRectangle, m_DrawColour,
                                 m_Rotation, Centre, 1.0f, SpriteEffects.None, 0.0f);
            }
        }

        /// <summary>
        /// TopLeft uses a zero origin, making Position the top-left corner; SpriteCentre uses the
        /// sprite's own Centre.
        /// </summary>
        private Vector2 GetSpriteCentre()
        {
            Vector2 Centre = m_Sprite.Centre;
            switch(m_Origin)
            {
                case SpriteOrigin.TopLeft:
                    Centre = new Vector2();
                    break;
                case SpriteOrigin.SpriteCentre:
                    break;
            }
            return Centre;
        }

        /// <summary>
        /// The box runs from Position minus the origin to that point plus the sprite size. For a 32
        /// by 16 sprite with Centre (16, 8) at (100, 100), the box is (84, 92) to (116, 108).
        /// </summary>
        public override BoundingBox CalculateBoundingBox()
        {
            Vector2 Size = new Vector2(m_Sprite.SourceRectangle.Width, m_Sprite.SourceRectangle.Height);
            Vector2 Offset = GetSpriteCentre();

            return new BoundingBox(new Vector3(Position - Offset, 0.0f),
                                   new Vector3(Position + Size - Offset, 0.0f));
        }
    }
}
