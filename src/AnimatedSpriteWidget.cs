using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
    /// <summary>
    /// Widget which displays an animated sprite
    /// </summary>
    class AnimatedSpriteWidget : Widget
    {
        /// <summary>
        /// List of frames
        /// Make sure these are the right size in advance, as changing each frame scaling would be hideous
        /// </summary>
        List<Sprite> m_Frames;
        /// <summary>
        /// Time until next frame change
        /// </summary>
        float m_CurrentTimer;
        /// <summary>
        /// Time between frames
        /// </summary>
        float m_FrameTime;
        /// <summary>
        /// What frame we are on
        /// </summary>
        int m_CurrentFrame;

        /// <summary>
        /// Set the FPS, duh
        /// </summary>
        public float FPS
        {
            set
            {
                // Precondition: set FPS before the first Update, because the catch-up loop there
                // only ends with a positive frame time. For example, FPS 12.5 gives 0.08 s per
                // frame.
                m_FrameTime = 1.0f / value;
            }
        }

        /// <summary>
        /// Colour the sprite will be drawn
        /// </summary>
        Color m_DrawColour = Color.White;
        /// <summary>
        /// Colour the sprite will be drawn
        /// </summary>
        public Color DrawColour
        {
            get
            {
                return m_DrawColour;
            }
            set
            {
                m_DrawColour = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="SpriteBatch">SpriteBatch</param>
        /// <param name="NumFrames">The total number of frames</param>
        public AnimatedSpriteWidget(SpriteBatch SpriteBatch, int NumFrames) : base(SpriteBatch)
        {
            // The count is only the starting capacity. The list is still empty until AddFrame is
            // called, and Draw needs at least one frame.
            m_Frames = new List<Sprite>(NumFrames);
        }

        /// <summary>
        /// Add a frame
        /// </summary>
        /// <param name="Frame">Frame</param>
        public void AddFrame(Sprite Frame)
        {
            m_Frames.Add(Frame);
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            m_CurrentTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A loop rather than an if, so a long frame can advance several frames. For example,
            // 0.25 s elapsed at 0.1 s per frame steps two frames and carries 0.05 s.
            while (m_CurrentTimer >= m_FrameTime)
            {
                m_CurrentFrame++;
                // Subtracting instead of zeroing keeps the leftover time, so playback does not
                // drift slower than FPS.
                m_CurrentTimer -= m_FrameTime;
                if (m_CurrentFrame >= m_Frames.Count)
                {
                    m_CurrentFrame = 0;
                }
            }
        }

        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="Offset">Offset</param>
        public override void Draw(Vector2 Offset)
        {
            base.Draw(Offset);
            // The frame's Centre is the origin, so Position marks the middle of the sprite, not
            // its top-left.
            SpriteBatch.Draw(m_Frames[m_CurrentFrame].Texture, Position + Offset, m_Frames[m_CurrentFrame].SourceRectangle, DrawColour, 0.0f, m_Frames[m_CurrentFrame].Centre, 1.0f, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Bounding box
        /// </summary>
        /// <returns>Bounding box</returns>
        public override BoundingBox CalculateBoundingBox()
        {
            // The box is centred on Position to match the Centre origin used in Draw. Its size
            // follows whichever frame is current.
            Vector2 size = new Vector2(m_Frames[m_CurrentFrame].SourceRectangle.Width, m_Frames[m_CurrentFrame].SourceRectangle.Height);
            return new BoundingBox(new Vector3(Position - 0.5f * size, 0.0f), new Vector3(Position + 0.5f * size, 0.0f));
        }
    }
}
