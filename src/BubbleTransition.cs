using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Galactic_Aquarium
{
    // Screen transition that draws a bubble wipe over the screen, changing to the
    // other screen half way through.
    class BubbleTransition : ScreenTransition
    {
        // Spacing between bubbles, relative to their size
        const float c_SpacingScale = 0.5f;

        // How fast the screen fills up with bubbles
        const float c_FillSpeed = 2.0f;

        // How long until we play the next sound
        const float c_MinBubbleSoundTime = 0.5f;
        /// <summary>
        /// The gap between bubble sounds is picked at random between these bounds, in seconds.
        /// </summary>
        const float c_MaxBubbleSoundTime = 1.0f;

        // How far away to draw from the origin of the bubbles
        static readonly Vector2 c_MaxOffset = new Vector2(16.0f, 16.0f);

        // The bubble sprite
        Sprite m_BubbleSprite;

        // Where the transition timer is
        float m_Timer;

        // Whether we have covered the screen yet
        bool m_FilledScreen;

        // The seed used to determine the random patterns of the bubbles
        int m_RandomSeed;

        // When we have covered the screen
        public delegate void HitHalfWay();
        public event HitHalfWay OnHalfWay;

        // Statistics
        int m_NumDrawnThisFrame;
        int m_NumDrawnLastFrame;

        /// <summary>
        /// Starts at zero, so the first Update plays a bubble sound straight away.
        /// </summary>
        float m_TimeToNextBubbleSound;

        // Constructor
        public BubbleTransition(Screen From, Screen To, ScreenManager Manager)
            : base(From, To, Manager)
        {
            ISpriteStore spriteDatabase = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));
            m_BubbleSprite = spriteDatabase.GetSprite("Bubble");

            // The seed is kept so every Draw rebuilds the same random sequence and the bubbles
            // hold still instead of flickering.
            m_RandomSeed = new Random().Next();

            m_NumDrawnLastFrame = m_NumDrawnThisFrame = 0;
        }

        // Update the transition
        public override bool Update(GameTime gameTime)
        {
            // If we aren't transitioning from one screen to another, then the influx of 
            // bubbles is tied to a sound.
            if (!m_FilledScreen)
            {
                m_TimeToNextBubbleSound -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (m_TimeToNextBubbleSound <= 0.0f)
                {
                    Game.Audio.PlayCue(AudioComponent.SFX.Bubble);
                    m_TimeToNextBubbleSound = c_MinBubbleSoundTime + (float)Game.Rand.NextDouble() * (c_MaxBubbleSoundTime - c_MinBubbleSoundTime);
                }
            }

            // Statistics for testing/debugging only
            m_NumDrawnLastFrame = m_NumDrawnThisFrame;

            // The timer runs from 0 to 1 twice, once to cover and once to uncover. At a fill speed
            // of 2, each half takes 0.5 s.
            m_Timer += (float)gameTime.ElapsedGameTime.TotalSeconds * c_FillSpeed;

            // The first time the timer reaches 1, the screen is covered: the timer resets and
            // OnHalfWay fires. The second time, the transition reports it is finished.
            if (m_Timer >= 1.0f)
            {
                if (m_FilledScreen)
                {
                    return true;
                }
                else
                {
                    m_FilledScreen = true;
                    m_Timer = 0.0f;
                    if (OnHalfWay != null)
                    {
                        OnHalfWay();
                    }
                }
            }

            return false;
        }

        // Draw bubbles across the screen
        public override void Draw()
        {
            if (!m_FilledScreen)
            {
                FromScreen.Draw(Vector2.Zero);
            }
            else
            {
                ToScreen.Draw(Vector2.Zero);
            }

            // No sorting layers, so just draw bubbles in an individual order that should mask
            // out any overlapping bubbles

            Vector2 WindowSize = Manager.WindowSize;

            Vector2 BubbleSize = new Vector2(m_BubbleSprite.SourceRectangle.Width, m_BubbleSprite.SourceRectangle.Height);

            // Spacing between each bubble
            Vector2 filledBubbleSize = BubbleSize * c_SpacingScale;

            // So we get the same random numbers
            Random rand = new Random(m_RandomSeed);

            // Top left corner
            Vector2 drawPos = new Vector2(0.0f, -WindowSize.Y);

            // Half the size of a bubble
            drawPos.X -= 0.5f * BubbleSize.X;
            drawPos.Y += 0.5f * BubbleSize.Y;

            const int NumLayers = 5;

            m_NumDrawnThisFrame = 0;
            // Keep drawing down until they're off the bottom of the screen
            while (drawPos.Y < (WindowSize.Y + BubbleSize.Y))
            {
                // Draw multiple layers, with each layer having a uniquque position
                for (int layer = 0; layer < NumLayers; ++layer)
                {
                    // Later layers are brighter. With 5 layers, layer 0 gets 215 and layer 4 gets
                    // 255.
                    byte col = (byte)(255 - NumLayers * 10 + 10 * (layer + 1));
                    Color drawCol = new Color(col, col, col, (byte)255);
                    // Draw in all the columns for this row/layer
                    Vector2 colDrawPos = drawPos;
                    while (colDrawPos.X < (WindowSize.X + BubbleSize.X))
                    {
                        // Give the bubbles a little bit of jiggle
                        Vector2 offset = new Vector2((float)rand.NextDouble(), (float)rand.NextDouble());
                        offset *= 2.0f;
                        offset.X -= 1.0f;
                        offset.Y -= 1.0f;
                        // Maps [0, 1) to [-1, 1), then scales it, giving up to ±16 pixels each
                        // way.
                        offset *= c_MaxOffset;

                        // Before halfway, bubbles fill everything below a line rising from the
                        // bottom. Afterwards, only what lies above the line stays covered, and
                        // that shrinks upwards.
                        float currentHeight = WindowSize.Y * (1.0f - m_Timer);
                        if ((colDrawPos.Y > currentHeight && !m_FilledScreen) ||
                            (colDrawPos.Y < currentHeight && m_FilledScreen))
                        {
                            // Each slot belongs to a single layer, so each bubble is drawn once,
                            // in that layer's shade.
                            int placeMod = (int)(colDrawPos.X + colDrawPos.Y) % NumLayers;
                            // Each layer has a unique redraw position
                            if (placeMod == layer)
                            {
                                Manager.SpriteBatch.Draw(m_BubbleSprite.Texture, colDrawPos + offset, m_BubbleSprite.SourceRectangle, drawCol, 0.0f, m_BubbleSprite.Centre, 1.0f, SpriteEffects.None, 0.0f);
                                ++m_NumDrawnThisFrame;
                            }
                        }
                        colDrawPos.X += filledBubbleSize.X;
                    }
                }

                drawPos.Y += filledBubbleSize.Y;
            }
        }
    }
}
