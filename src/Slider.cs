/*
 * A horizontal slider widget with the same input handling as NumberSelector. D-pad right and left
 * step an integer between MinValue and MaxValue, quick repeated presses double the step every
 * c_NumClicksForSpeedUp presses, and Update resets the step once the gap between presses exceeds
 * c_SpeedUpTimer. Instead of a number, it draws a bar centred on Position with a handle placed
 * along it by the value's share of the range. A selection overlay on the handle fades in and out
 * using the same timer scheme. OnValueChanged fires only on button-driven changes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Galactic_Aquarium
{
    class Slider : Widget
    {
        /// <summary>
        /// Seconds allowed between presses for them to count toward speeding up; it is also used as
        /// the base class's first repeat timing.
        /// </summary>
        private const float c_SpeedUpTimer = 0.25f;
        private const int c_NumClicksForSpeedUp = 15;
        private const float c_FadeSpeed = 5.0f;

        private int m_CurrentValue;
        private int m_MaxValue;
        private int m_MinValue;
        private Sprite m_BarSprite;
        private Sprite m_UnselectedSprite;
        private Sprite m_SelectedSprite;
        /// <summary>
        /// Runs from 0 to 1, where 1 means the current fade has finished.
        /// </summary>
        private float m_SelectedFadeTimer = 1.0f;
        private bool m_Selected;

        /// <summary>
        /// The step starts at 1 and doubles after each run of quick presses.
        /// </summary>
        private int m_CurrentStep;
        private float m_TimeSinceLastStep;
        private int m_NumClicksTillStepUp;


        public Slider(ISpriteStore SpriteStore, SpriteBatch SpriteBatch, string UnselectedSprite, string SelectedSprite, string BarSprite)
            : base(SpriteBatch)
        {
            m_FirstRepeatTimer = c_SpeedUpTimer;
            m_MultipleRepeatTimer = 0.02f;
            m_UnselectedSprite = SpriteStore.GetSprite(UnselectedSprite);
            m_SelectedSprite = SpriteStore.GetSprite(SelectedSprite);
            m_BarSprite = SpriteStore.GetSprite(BarSprite);

            m_CurrentStep = 1;
            m_NumClicksTillStepUp = c_NumClicksForSpeedUp;
        }


        override public void OnDeselect()
        {
            base.OnDeselect();
            m_Selected = false;
            // Mirrors the fade timer, so an unfinished fade restarts from 1 − t and a finished one
            // from 0.
            m_SelectedFadeTimer = 1.0f - m_SelectedFadeTimer;
        }

        override public void OnSelect(Widget LastWidget)
        {
            base.OnSelect(LastWidget);
            m_Selected = true;
            m_SelectedFadeTimer = 1.0f - m_SelectedFadeTimer;
        }

        override public void Update(GameTime gameTime)
        {
            // Clamping keeps the gap bounded. A clamped gap equals the window and is therefore not
            // counted as quick by ButtonPressed.
            m_TimeSinceLastStep += (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            if (m_TimeSinceLastStep > c_SpeedUpTimer)
            {
                m_TimeSinceLastStep = c_SpeedUpTimer;
                m_NumClicksTillStepUp = c_NumClicksForSpeedUp;
                m_CurrentStep = 1;
            }


            // At 5 per second a full fade takes 0.2 s.
            m_SelectedFadeTimer += (float)gameTime.ElapsedGameTime.TotalSeconds * c_FadeSpeed;
            if (m_SelectedFadeTimer > 1.0f)
            {
                m_SelectedFadeTimer = 1.0f;
            }
        }

        /// <summary>
        /// Returns false for D-pad right and left whether or not the value moved, and true for any
        /// other button.
        /// </summary>
        override public bool ButtonPressed(Buttons Button)
        {
            base.ButtonPressed(Button);

            if (Button == Buttons.DPadRight)
            {
                if (m_CurrentValue < m_MaxValue)
                {
                    // Overshoot from a doubled step is clamped back to the maximum.
                    m_CurrentValue += m_CurrentStep;

                    if (m_CurrentValue > m_MaxValue)
                    {
                        m_CurrentValue = m_MaxValue;
                    }

                    // Only presses under 0.25 s apart count down; every 15 of them doubles the
                    // step.
                    if (m_TimeSinceLastStep < c_SpeedUpTimer)
                    {
                        m_NumClicksTillStepUp--;
                        if (m_NumClicksTillStepUp <= 0)
                        {
                            m_NumClicksTillStepUp = c_NumClicksForSpeedUp;
                            m_CurrentStep *= 2;
                        }
                    }


                    // Reset after the quick-press test so that this press starts the next gap.
                    m_TimeSinceLastStep = 0;

                    if (OnValueChanged != null)
                    {
                        OnValueChanged();
                    }

                    Game.Audio.PlayCue(AudioComponent.SFX.MenuClick);
                }

                return false;
            }
            else if (Button == Buttons.DPadLeft)
            {
                if (m_CurrentValue > m_MinValue)
                {
                    // Undershoot from a doubled step is clamped back to the minimum.
                    m_CurrentValue -= m_CurrentStep;

                    if (m_CurrentValue < m_MinValue)
                    {
                        m_CurrentValue = m_MinValue;
                    }

                    if (m_TimeSinceLastStep < c_SpeedUpTimer)
                    {
                        m_NumClicksTillStepUp--;
                        if (m_NumClicksTillStepUp <= 0)
                        {
                            m_NumClicksTillStepUp = c_NumClicksForSpeedUp;
                            m_CurrentStep *= 2;
                        }
                    }

                    m_TimeSinceLastStep = 0;

                    if (OnValueChanged != null)
                    {
                        OnValueChanged();
                    }

                    Game.Audio.PlayCue(AudioComponent.SFX.MenuClick);
                }

                return false;
            }

            return true;
        }

        override public void Draw(Vector2 Offset)
        {
            base.Draw(Offset);

            Vector2 DrawPos = Position + Offset;
            // The bar is drawn about its centre, so Position is the bar's midpoint.
            SpriteBatch.Draw(m_BarSprite.Texture, DrawPos, m_BarSprite.SourceRectangle, Color.White,0,m_BarSprite.Centre,1.0f,SpriteEffects.None,0);

            // The usable travel is the bar width minus one handle width, which keeps the handle's
            // centre half a handle in from each end.
            float DrawOffset = m_UnselectedSprite.SourceRectangle.Width;
            float Space = m_BarSprite.SourceRectangle.Width - DrawOffset;
            // The ratio is 0 at the minimum and 1 at the maximum, and shifting it by 0.5 measures
            // from the bar's centre. For example, a 200 px bar, a 20 px handle, range 0–10 and
            // value 10 gives 0.5 × 180 = +90 px.
            float Ratio = (m_CurrentValue - m_MinValue) / (float)(m_MaxValue - m_MinValue);
            Ratio -= 0.5f;
            DrawPos.X += Ratio*Space;
            // Truncated to a whole pixel.
            DrawPos.X = (int)DrawPos.X;

            SpriteBatch.Draw(m_UnselectedSprite.Texture, DrawPos, m_UnselectedSprite.SourceRectangle, Color.White, 0, m_UnselectedSprite.Centre, 1.0f, SpriteEffects.None, 0);



            // Alpha is sin(t·π/2), inverted when unselected so the overlay fades out instead of
            // in.
            Color FadeColour = new Color(1.0f,1.0f,1.0f,(float)Math.Sin(m_SelectedFadeTimer * 0.5f * Math.PI));
            if (m_Selected == false)
            {
                FadeColour = new Color(FadeColour,1.0f-FadeColour.ToVector4().W);
            }

            // The overlay is drawn at the handle position, so it follows the handle.
            SpriteBatch.Draw(m_SelectedSprite.Texture, DrawPos, m_SelectedSprite.SourceRectangle, FadeColour, 0, m_SelectedSprite.Centre, 1.0f, SpriteEffects.None, 0);
        }

        override public BoundingBox CalculateBoundingBox()
        {
            // The box uses the bar's width and the taller of the bar and the handle, centred on
            // Position.
            Vector2 Size = new Vector2(m_BarSprite.SourceRectangle.Width, m_BarSprite.SourceRectangle.Height);
            Size.Y = Math.Max(Size.Y, m_UnselectedSprite.SourceRectangle.Height);

            BoundingBox Box = new BoundingBox(new Vector3(Position - 0.5f * Size,0),new Vector3(Position + 0.5f * Size,0));
            return Box;
        }

        public delegate void AmountChanged();
        public event AmountChanged OnValueChanged;
        
        
        public int Value
        {
            get { return m_CurrentValue; }
            // No clamping and no OnValueChanged event.
            set { m_CurrentValue = value; }
        }

        public int MaxValue
        {
            get { return m_MaxValue; }
            set
            {
                // Lowering the maximum pulls the current value down with it, while MinValue's
                // setter does not push the value up.
                m_MaxValue = value;
                if (m_CurrentValue > value)
                {
                    m_CurrentValue = value;
                }
            }
        }

        public int MinValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; }
        }
    }
}
