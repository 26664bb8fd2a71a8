/*
 * Runs the title sequence: a splash logo fades in over white, holds and fades out, then the title
 * and droplets fade in and the white fades away. After that, Start on any of four pads, or Enter
 * for pad one, begins play. Update advances m_CurrentStage on timers, and Draw turns m_Timer into
 * alpha for the same stage. The first Start press opens a storage-device prompt. Its callbacks set
 * the flags that let a later Update switch to the tank screen with a bubble transition.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
    class PressStartScreen : Screen
    {
        SpriteWidget m_CalvaRixLogo;

        SpriteWidget m_TitleLogo;
        SpriteWidget m_Droplets;

        TextDisplay m_PressStart;
        /// <summary>
        /// Stretched over the whole window as the white backdrop in every stage except Idle.
        /// </summary>
        Sprite m_WhiteSquare;

        /// <summary>
        /// Fade stages add elapsed time times this speed and end once the timer reaches this same
        /// value, so they last one second for any value. Draw's alpha curves reach their end points
        /// only when the timer ends at 1, as it does with 1.0.
        /// </summary>
        const float c_CalvaRixFadeSpeed = 1.0f;
        /// <summary>
        /// Seconds the splash stays fully opaque.
        /// </summary>
        const float c_CalvaRixShowTimer = 2.0f;

        /// <summary>
        /// Stages run one after another in declaration order, and Idle is final.
        /// </summary>
        enum Stages
        {
            FadeInCalvaRix,
            ShowCalvaRix,
            FadeOutCalvaRix,

            FadeInLogo,
            FadeOutWhite,

            Idle,
        }
        /// <summary>
        /// What stage are we in with the animation
        /// </summary>
        Stages m_CurrentStage;
        /// <summary>
        /// Timer used for transition bits
        /// </summary>
        float m_Timer;

        /// <summary>
        /// Has the player ever been asked who to use for storage?
        /// </summary>
        bool m_SelectedStorageDeviceBegan = false;
        /// <summary>
        /// Has the device selection finished?
        /// </summary>
        bool m_SelectedStorageDeviceEnded = false;

        /// <summary>
        /// Has start been pressed?
        /// </summary>
        bool m_StartWasPressed;
        /// <summary>
        /// Should we go to the tank screen?
        /// </summary>
        bool m_GoToTankScreen;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Manager">Manager</param>
        public PressStartScreen(ScreenManager Manager) : base(Manager, false)
        {
            ISpriteStore sprites = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));
            m_WhiteSquare = sprites.GetSprite("White Square");

            m_CalvaRixLogo = new SpriteWidget(Manager.SpriteBatch, sprites.GetSprite("CalvaRix"));
            m_CalvaRixLogo.Visible = true;
            m_CalvaRixLogo.Position = 0.5f * Manager.WindowSize;
            Widgets.Add(m_CalvaRixLogo);

            m_Droplets = new SpriteWidget(Manager.SpriteBatch, sprites.GetSprite("Droplets"));
            m_Droplets.Visible = false;
            // Half of the extra 128 is added to Y, so the droplets sit 64 pixels below the window
            // centre.
            m_Droplets.Position = 0.5f * new Vector2(Manager.WindowSize.X, Manager.WindowSize.Y + 128.0f);
            Widgets.Add(m_Droplets);

            // The main title logo
            Sprite titleLogoSprite = sprites.GetSprite("Title");
            m_TitleLogo = new SpriteWidget(Manager.SpriteBatch, titleLogoSprite);
            m_TitleLogo.Visible = false;
            m_TitleLogo.Position = new Vector2(0.5f * Manager.WindowSize.X, 0.5f * titleLogoSprite.SourceRectangle.Height + 64.0f);
            Widgets.Add(m_TitleLogo);

            m_PressStart = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            m_PressStart.Append("Press Start");
            m_PressStart.TextAlignment = TextDisplay.TextPosition.Centre;
            m_PressStart.Position = new Vector2(Manager.WindowSize.X * 0.5f, Manager.WindowSize.Y - 128.0f);
            m_PressStart.Visible = false;
            Widgets.Add(m_PressStart);

            m_CurrentStage = Stages.FadeInCalvaRix;
        }

        public override void ButtonPressed(Buttons Button)
        {
            base.ButtonPressed(Button);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The return also skips the stage switch below, so the animation pauses along with
            // input while a transition plays.
            if (Manager.IsTransitionPlaying())
                return;
            // Start is polled only once the sequence is idle and this screen is current.
            if (m_CurrentStage == Stages.Idle && Manager.CurrentScreen == this)
            {
                if (m_GoToTankScreen == true)
                {
                    // The CurrentScreen passed to BubbleTransition is read after SetScreen has
                    // run.
                    Manager.SetScreen(ScreenManager.Menus.CurrentTank);
                    Manager.SetTransition(new BubbleTransition(this, Manager.CurrentScreen, Manager));
                }
                else
                {
                    // Pads are checked in order one to four, and the first holding Start becomes
                    // Manager.InputPad; Enter counts as pad one.
                    bool padPressed = false;
                    GamePadState tempPad = GamePad.GetState(PlayerIndex.One);
                    if (tempPad.IsButtonDown(Buttons.Start) || Keyboard.GetState().IsKeyDown(Keys.Enter))
                    {
                        padPressed = true;
                        Manager.InputPad = PlayerIndex.One;
                    }
                    else
                    {
                        tempPad = GamePad.GetState(PlayerIndex.Two);
                        if (tempPad.IsButtonDown(Buttons.Start))
                        {
                            padPressed = true;
                            Manager.InputPad = PlayerIndex.Two;
                        }
                        else
                        {
                            tempPad = GamePad.GetState(PlayerIndex.Three);
                            if (tempPad.IsButtonDown(Buttons.Start))
                            {
                                padPressed = true;
                                Manager.InputPad = PlayerIndex.Three;
                            }
                            else
                            {
                                tempPad = GamePad.GetState(PlayerIndex.Four);
                                if (tempPad.IsButtonDown(Buttons.Start))
                                {
                                    padPressed = true;
                                    Manager.InputPad = PlayerIndex.Four;
                                }
                            }
                        }
                    }
                    // m_StartWasPressed makes this edge-triggered: a held button acts once and is
                    // rearmed only after a frame with no Start down. Presses while the Guide is
                    // visible are ignored without rearming.
                    if (padPressed && !m_StartWasPressed && !Guide.IsVisible)
                    {
                        m_StartWasPressed = true;
                        // First press: the pressing pad is recorded as player and prompt target,
                        // and both handlers are attached before PromptForDevice is called.
                        if (!m_SelectedStorageDeviceBegan)
                        {
                            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.Player = Manager.InputPad;
                            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.PlayerToPrompt = Manager.InputPad;
                            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.DeviceSelected += StorageDeviceSelected;
                            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.DevicePromptClosed += StorageDeviceCancelled;
                            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.PromptForDevice();
                            m_SelectedStorageDeviceBegan = true;
                        }

                        else if (m_SelectedStorageDeviceEnded)
                        {
                           // The callbacks already set m_GoToTankScreen, so this branch matters
                           // when the screen is shown again after Activate cleared it; the prompt
                           // is never reopened.
                           m_GoToTankScreen = true;
                        }
                    }
                    else if (!padPressed)
                    {
                        m_StartWasPressed = false;
                    }
                }
            }

            switch (m_CurrentStage)
            {
                case Stages.FadeInCalvaRix:
                    {
                        // With c_CalvaRixFadeSpeed 1.0 the timer runs from 0 to 1 over one second,
                        // the range Draw's alpha curve expects.
                        m_Timer += ((float)gameTime.ElapsedGameTime.TotalSeconds) * c_CalvaRixFadeSpeed;

                        if (m_Timer >= c_CalvaRixFadeSpeed)
                        {
                            m_Timer = 0.0f;
                            m_CurrentStage = Stages.ShowCalvaRix;
                        }
                    }
                    break;

                case Stages.ShowCalvaRix:
                    {
                        m_Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (m_Timer >= c_CalvaRixShowTimer)
                        {
                            m_Timer = 0.0f;
                            m_CurrentStage = Stages.FadeOutCalvaRix;
                        }
                    }
                    break;

                case Stages.FadeOutCalvaRix:
                    {
                        m_Timer += ((float)gameTime.ElapsedGameTime.TotalSeconds) * c_CalvaRixFadeSpeed;

                        if (m_Timer >= c_CalvaRixFadeSpeed)
                        {
                            m_Timer = 0.0f;
                            // The splash is swapped for the title widgets once it is fully
                            // transparent. Draw's FadeInLogo curve gives them alpha 0 at timer 0.
                            m_CalvaRixLogo.Visible = false;
                            m_TitleLogo.Visible = true;
                            m_Droplets.Visible = true;
                            m_CurrentStage = Stages.FadeInLogo;
                            // Start the music now the white screen is the only thing visible
                            ((Galactic_Aquarium.Game)Manager.Game).PlayMusic();
                        }
                    }
                    break;

                case Stages.FadeInLogo:
                    {
                        m_Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (m_Timer >= 1.0f)
                        {
                            m_Timer = 0.0f;
                            m_CurrentStage = Stages.FadeOutWhite;
                        }
                    }
                    break;

                case Stages.FadeOutWhite:
                    {
                        m_Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (m_Timer >= 1.0f)
                        {
                            m_Timer = 0.0f;
                            m_PressStart.Visible = true;
                            m_CurrentStage = Stages.Idle;
                        }
                    }
                    break;

                // Idle calls PlayMusic on every Update, not just once.
                case Stages.Idle:
                    {
                        ((Galactic_Aquarium.Game)Manager.Game).PlayMusic();
                    }
                    break;
            }
        }

        /// <summary>
        /// Callback when the player decides not to use a storage device
        /// </summary>
        private void StorageDeviceCancelled(object sender, EventArgs e)
        {
            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.DeviceSelected -= StorageDeviceSelected;
            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.DevicePromptClosed -= StorageDeviceCancelled;
            // Closing the prompt without a device still lets play start, only without
            // LoadSaveGame.
            m_SelectedStorageDeviceEnded = true;
            m_GoToTankScreen = true;
        }

        /// <summary>
        /// Callback when the player picks a storage device
        /// </summary>
        private void StorageDeviceSelected(object sender, EventArgs e)
        {
            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.DeviceSelected -= StorageDeviceSelected;
            ((Galactic_Aquarium.Game)Manager.Game).StorageManager.DevicePromptClosed -= StorageDeviceCancelled;
            ((Galactic_Aquarium.Game)Manager.Game).LoadSaveGame();
            // Same flags as the cancel path; here the save is loaded first.
            m_SelectedStorageDeviceEnded = true;
            m_GoToTankScreen = true;
        }

        /// <summary>
        /// The white backdrop is drawn first and the widgets last, so widgets appear over it. Each
        /// stage sets widget colours before base.Draw so the new alpha applies this frame.
        /// </summary>
        public override void Draw(Vector2 Offset)
        {
            // Idle has no case, so only the widgets are drawn once idle.
            switch (m_CurrentStage)
            {
                case Stages.FadeInCalvaRix:
                    {
                        Manager.SpriteBatch.Draw(m_WhiteSquare.Texture, new Rectangle(0, 0, (int)Manager.WindowSize.X, (int)Manager.WindowSize.Y), m_WhiteSquare.SourceRectangle, Color.White);

                        // Alpha sin(t² · π/2) eases in slowly: t 0.5 gives sin(π/8) ≈ 0.38, and t
                        // 1 gives 1.
                        m_CalvaRixLogo.DrawColour = new Color(1.0f, 1.0f, 1.0f, (float)Math.Sin(m_Timer * m_Timer * 0.5f * Math.PI));
                    }
                    break;

                case Stages.ShowCalvaRix:
                    {
                        Manager.SpriteBatch.Draw(m_WhiteSquare.Texture, new Rectangle(0, 0, (int)Manager.WindowSize.X, (int)Manager.WindowSize.Y), m_WhiteSquare.SourceRectangle, Color.White);

                        m_CalvaRixLogo.DrawColour = Color.White;
                    }
                    break;

                case Stages.FadeOutCalvaRix:
                    {
                        Manager.SpriteBatch.Draw(m_WhiteSquare.Texture, new Rectangle(0, 0, (int)Manager.WindowSize.X, (int)Manager.WindowSize.Y), m_WhiteSquare.SourceRectangle, Color.White);
                        // Reverse of the fade-in curve, from 1 down to 0.
                        m_CalvaRixLogo.DrawColour = new Color(1.0f, 1.0f, 1.0f, (1.0f - (float)Math.Sin(m_Timer * m_Timer * 0.5f * Math.PI)));
                    }
                    break;

                case Stages.FadeInLogo:
                    {
                        Manager.SpriteBatch.Draw(m_WhiteSquare.Texture, new Rectangle(0, 0, (int)Manager.WindowSize.X, (int)Manager.WindowSize.Y), m_WhiteSquare.SourceRectangle, Color.White);
                        m_TitleLogo.DrawColour = new Color(1.0f, 1.0f, 1.0f, (float)Math.Sin(m_Timer * m_Timer * 0.5f * Math.PI));
                        // The droplets share the title's alpha.
                        m_Droplets.DrawColour = m_TitleLogo.DrawColour;
                    }
                    break;

                case Stages.FadeOutWhite:
                    {
                        // Alpha sin((1 + t²) · π/2) starts at sin(π/2) = 1 and falls to sin(π) = 0
                        // at t 1, fading the white out while the title stays opaque.
                        Manager.SpriteBatch.Draw(m_WhiteSquare.Texture, new Rectangle(0, 0, (int)Manager.WindowSize.X, (int)Manager.WindowSize.Y), m_WhiteSquare.SourceRectangle, new Color(1.0f, 1.0f, 1.0f, (float)Math.Sin((1.0f + m_Timer * m_Timer) * 0.5f * Math.PI)));
                        m_TitleLogo.DrawColour = Color.White;
                        m_Droplets.DrawColour = Color.White;
                    }
                    break;
            }

            base.Draw(Offset);
        }

        public override void DrawButtonHelp()
        {
        }

        public override void Activate()
        {
            base.Activate();
            // Cleared on each activation, so returning to this screen waits for a fresh Start
            // press. The storage flags stay set, so the prompt is not shown again.
            m_GoToTankScreen = false;
        }
    }
}
