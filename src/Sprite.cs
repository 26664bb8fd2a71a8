/*
 * Pairs a texture with a source rectangle and a draw centre in pixels. The constructor defaults
 * the rectangle to the whole texture and the centre to its middle. The Centre setter treats a
 * negative component as a fraction of the rectangle, so X = -0.25 on a 64-wide rectangle stores
 * 16. Zero or positive values are kept as pixels.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
    public struct Sprite
    {
        private Vector2 m_Centre;

        public Texture2D Texture { get; private set; }

        public Vector2 Centre
        {
            get { return m_Centre; }
            set
            {
                if (value.X < 0)
                    m_Centre.X = SourceRectangle.Width * (-1f * value.X);
                else
                    m_Centre.X = value.X;

                if (value.Y < 0)
                    m_Centre.Y = SourceRectangle.Height * (-1f * value.Y);
                else
                    m_Centre.Y = value.Y;
            }
        }

        public Rectangle SourceRectangle { get; private set; }

        public Sprite(Texture2D Tex, Nullable<Rectangle> Rect)
            : this()
        {
            Texture = Tex;
            if (Rect.HasValue)
                SourceRectangle = Rect.Value;
            else
                SourceRectangle = new Rectangle(0, 0, Tex.Width, Tex.Height);

            m_Centre.X = 0.5f * SourceRectangle.Width;
            m_Centre.Y = 0.5f * SourceRectangle.Height;
        }
    }
}
