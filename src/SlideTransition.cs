/*
 * Animates a screen change by drawing the outgoing and incoming screens one window width or height
 * apart and moving both together, so the old screen slides away as the new one slides in. Update
 * advances a 0 to 1 timer and returns true once it is full. Draw eases the timer with a sine curve
 * and picks the axis and direction from the two constructor flags.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Galactic_Aquarium
{
    class SlideTransition : ScreenTransition
    {
        /// <summary>
        /// The timer gains 2 per second, so a slide lasts half a second.
        /// </summary>
        private const float c_SlideSpeed = 2.0f;
        private float m_Timer;
        private bool m_InvertSlide;
        private bool m_UpDown;

        public SlideTransition(Screen From, Screen To, bool InvertSlide, bool UpDown, ScreenManager Manager)
            : base(From, To, Manager)
        {
            m_Timer = 0.0f;
            m_InvertSlide = InvertSlide;
            m_UpDown = UpDown;
        }

        public override bool Update(GameTime gameTime)
        {
            m_Timer += c_SlideSpeed * ((float)gameTime.ElapsedGameTime.TotalSeconds);
            if (m_Timer >= 1.0f)
            {
                // Clamped at 1 so later Draw calls show the final resting position.
                m_Timer = 1.0f;
                return true;
            }
            return false;
        }

        public override void Draw()
        {
            base.Draw();

            // Ease-out curve sin(t * pi / 2): t = 0.5 gives about 0.707, so most of the motion
            // happens early.
            float T = (float)Math.Sin(m_Timer * 0.5f * Math.PI);

            if (!m_UpDown)
            {
                Vector2 Offset = new Vector2();

                // Not inverted, the old screen moves right by T widths and the new one trails one
                // width behind it; at T = 1 the old screen is at +width and the new one at 0.
                float SlideAmount = Manager.Game.Window.ClientBounds.Width;
                Offset = new Vector2(T * SlideAmount, 0.0f);
                if (m_InvertSlide)
                {
                    // Inverting mirrors the motion, so the old screen leaves to the left and the
                    // new one enters from the right.
                    Offset.X = Offset.X * -1.0f;
                }
                FromScreen.Draw(Offset);

                if (m_InvertSlide)
                {
                    Offset.X += SlideAmount;
                }
                else
                {
                    Offset.X -= SlideAmount;
                }
                ToScreen.Draw(Offset);
            }
            else
            {
                Vector2 Offset = new Vector2();

                float SlideAmount = Manager.Game.Window.ClientBounds.Height;
                // Same scheme on the vertical axis; not inverted, the old screen moves down and
                // the new one comes in from above.
                Offset = new Vector2(0.0f, T * SlideAmount);
                if (m_InvertSlide)
                {
                    Offset.Y = Offset.Y * -1.0f;
                }
                FromScreen.Draw(Offset);

                if (m_InvertSlide)
                {
                    Offset.Y += SlideAmount;
                }
                else
                {
                    Offset.Y -= SlideAmount;
                }
                ToScreen.Draw(Offset);
            }
        }
    }
}
