using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
    /// <summary>
    /// A strand of sea weed: a strip of textured quads standing up from Position, whose upper part sways.
    /// Drawn in pixel coordinates inside the sea-weed effect's pass, with the sprite's sheet texture set.
    /// </summary>
    class SeaWeedWidget : Widget
    {
        const int c_NumSegments = 8;
        const float c_SwaySpeed = 1.2f;
        const float c_SwayAmount = 0.25f;

        GraphicsDevice m_Graphics;
        VertexDeclaration m_VertexDecl;
        Sprite m_Sprite;
        float m_Phase;
        VertexPositionColorTexture[] m_Vertices;

        public Vector2 Size { get; set; }

        public SeaWeedWidget(GraphicsDevice Graphics, VertexDeclaration VertexDecl, Sprite Sprite, float Phase, Effect Effect)
            : base(null)
        {
            m_Graphics = Graphics;
            m_VertexDecl = VertexDecl;
            m_Sprite = Sprite;
            m_Phase = Phase;
            // Each of the 9 rows has two vertices, giving 18 in all. A strip of 18 vertices makes
            // 16 triangles, which is the c_NumSegments * 2 passed to DrawUserPrimitives.
            m_Vertices = new VertexPositionColorTexture[(c_NumSegments + 1) * 2];
        }

        public override void Update(GameTime gameTime)
        {
            m_Phase += (float)gameTime.ElapsedGameTime.TotalSeconds * c_SwaySpeed;
        }

        public override void Draw(Vector2 Offset)
        {
            Rectangle Source = m_Sprite.SourceRectangle;
            float TexWidth = m_Sprite.Texture.Width;
            float TexHeight = m_Sprite.Texture.Height;

            for (int Row = 0; Row <= c_NumSegments; ++Row)
            {
                // Row 0 is the foot, on the floor; the top row sways the most.
                float Height = (float)Row / c_NumSegments;
                // Sway grows with Height squared, so the foot stays put. With Size.X = 40 the top
                // moves up to ±10 px and the middle row only ±2.5 px. Adding Height to the phase
                // bends the strand rather than shifting it rigidly.
                float Sway = (float)Math.Sin(m_Phase + Height) * c_SwayAmount * Size.X * Height * Height;
                float Y = Offset.Y + Position.Y + Size.Y * (1.0f - Height);
                float Left = Offset.X + Position.X + Sway;
                float V = (Source.Y + Source.Height * (1.0f - Height)) / TexHeight;

                // Right before left, so the strip's triangles wind clockwise and are not culled.
                m_Vertices[Row * 2] = new VertexPositionColorTexture(new Vector3(Left + Size.X, Y, 0.0f), Color.White,
                    new Vector2(Source.Right / TexWidth, V));
                m_Vertices[Row * 2 + 1] = new VertexPositionColorTexture(new Vector3(Left, Y, 0.0f), Color.White,
                    new Vector2(Source.X / TexWidth, V));
            }

            m_Graphics.DrawUserPrimitives(PrimitiveType.TriangleStrip, m_Vertices, 0, c_NumSegments * 2, m_VertexDecl);
        }
    }
}
