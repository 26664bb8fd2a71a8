/*
 * Runs the menu layer as a drawable game component: it owns one screen per Menus value, the
 * current screen, an optional transition, and the sprite batch, fonts and animated seaweed
 * background that every screen draws over. CreateMenus must run after the constructor and before
 * any screen is set, with WindowSize already holding the window size. Each frame Update advances
 * the background, seaweed and transition, then either updates the current screen and turns gamepad
 * and keyboard input into repeat-timed ButtonPressed calls, or calls UpdateDuringGuide while the
 * Guide overlay shows. Draw layers the background, the seaweed, then the transition or the screen,
 * and queued errors appear as a Guide message box.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Galactic_Aquarium
{
	internal class ScreenManager : DrawableGameComponent
	{
	    /// <summary>
	    /// Seconds an input must stay held before it first repeats; SetScreen also loads this to
	    /// hold off input carried over from the previous screen.
	    /// </summary>
	    private const float c_FirstPadRepeatTimer = 1.0f;
	    private const float c_MultiplePadRepeatTimer = 0.5f;

	    /// <summary>
	    /// Filled by CreateMenus with one screen for every Menus value; until then GetScreen and
	    /// SetScreen throw KeyNotFoundException.
	    /// </summary>
	    private Dictionary<Menus, Screen>   m_Screens;
		private Screen                      m_CurrentScreen;
        private SpriteBatch                 m_SpriteBatch;
        /// <summary>
        /// Index 0 is the big font, 1 the main font and 2 the small font, matching the properties
        /// below; all are null until CreateMenus loads them.
        /// </summary>
        private SpriteFont[]                m_Fonts = new SpriteFont[3];

        private PlayerIndex                 m_InputPlayer;

        //allows us to do repeatable buttons, and "non-repeatable" buttons, with things like A, B, X, batch their input checking
        private struct ButtonCheckInfo
        {
            public enum ButtonType
            {
                Button,
                Key
            }

            /// <summary>
            /// Selects whether Button or Key is read; the unused one holds a placeholder because a
            /// struct constructor must assign every field.
            /// </summary>
            public ButtonType Type;
            /// <summary>
            /// The button that screens are told about, which can differ from the physical input so
            /// several inputs drive one action.
            /// </summary>
            public Buttons ReportedButton;
            public Buttons Button;
            public Microsoft.Xna.Framework.Input.Keys Key;

            public ButtonCheckInfo(Buttons ReportedButton, Buttons InputButton)
            {
                this.Type = ButtonType.Button;
                this.ReportedButton = ReportedButton;
                Button = InputButton;
                Key = Keys.A;
            }


            public ButtonCheckInfo(Buttons ReportedButton, Keys InputKey)
            {
                this.Type = ButtonType.Key;
                this.ReportedButton = ReportedButton;
                Button = Buttons.A;
                Key = InputKey;
            }
        }

        /// <summary>
        /// Checked in list order every frame; when several entries are down, the first in the list
        /// is the one reported.
        /// </summary>
        private List<ButtonCheckInfo> m_ButtonsToCheck;

	    /// <summary>
	    /// Zero means nothing is held, so the next down input fires at once; any other value is the
	    /// seconds left before the held input repeats.
	    /// </summary>
	    private float   m_PadRepeatTimer;
	    private ScreenTransition m_CurrentTransition;

        //window size.. since we can now change this
        private Vector2 m_WindowSize;

        private Sprite  m_BackgroundTexture;

        //sorry, don't know where to put this
        private Dictionary<int, Sprite> m_ButtonSprites;

        private WidgetCollection    m_BackgroundWidgets;

        /// <summary>
        /// Kept as two sets, one per sprite, so Draw binds each texture once per set.
        /// </summary>
        private List<SeaWeedWidget> m_SeaWeedWidgets1 = new List<SeaWeedWidget>();
        private List<SeaWeedWidget> m_SeaWeedWidgets2 = new List<SeaWeedWidget>();
        private Sprite              m_SeaWeedSprite1;
        private Sprite              m_SeaWeedSprite2;
        private VertexDeclaration   m_SeaWeedVertexDecl;
        private GraphicsDevice      m_Graphics;
        private Effect              m_SeaWeedEffect;

        /// <summary>
        /// Set by ShowErrorPopup and cleared once Update opens the box; a second call before then
        /// only replaces the text, so one box shows the latest error.
        /// </summary>
        private bool m_ShowError;
        private string m_ErrorToShow;

        /// <summary>
        /// Both Top rows sit 96 pixels above the window bottom and both Bottom rows 48 pixels above
        /// it, so all four lie near the bottom edge.
        /// </summary>
        public enum ButtonHelpPos
        {
            BottomLeft,
            TopLeft,
            BottomRight,
            TopRight
        }

        public enum Menus
        {
            IntroScreen,
            MainMenu,
            OptionsScreen,
            ConfirmExitScreen,
            ConfirmNewGameScreen,
            CurrentTank,
            FreezerScreen,
            ShopScreen,
            Summary,
            BreedingGuide,
            EndGameScreen,
            ThanksForPlayingTrial
        }

        public Screen CurrentScreen { get { return m_CurrentScreen; } }

		public SpriteBatch  SpriteBatch { get { return m_SpriteBatch; } }
		public SpriteFont   BigFont { get { return m_Fonts[0]; } }
		public SpriteFont   MainFont { get { return m_Fonts[1]; } }
		public SpriteFont   SmallFont { get { return m_Fonts[2]; } }

		/// <summary>
		/// The gamepad UpdateInput polls and the player the error box is shown to; keyboard state
		/// is read regardless.
		/// </summary>
		public PlayerIndex  InputPad
		{
			get { return m_InputPlayer; }
			set { m_InputPlayer = value; }
		}

        public Vector2 WindowSize
        {
            get { return m_WindowSize; }
            set { m_WindowSize = value; }
        }

		/// <summary>
		/// Only builds the input table and empty lookups; graphics resources and screens come later
		/// from CreateMenus.
		/// </summary>
		public ScreenManager(Game MainGame) : base(MainGame)
		{
			m_Screens = new Dictionary<Menus, Screen>();

            m_ButtonsToCheck = new List<ButtonCheckInfo>();
            // Thumbstick directions and arrow keys report as D-pad directions, Enter as A, Escape
            // as Start and Backspace as Back, so screens only handle gamepad buttons.
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.A, Buttons.A));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.B, Buttons.B));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.X, Buttons.X));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.Y, Buttons.Y));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadUp, Buttons.DPadUp));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadDown, Buttons.DPadDown));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadLeft, Buttons.DPadLeft));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadRight, Buttons.DPadRight));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadUp, Buttons.LeftThumbstickUp));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadDown, Buttons.LeftThumbstickDown));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadLeft, Buttons.LeftThumbstickLeft));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadRight, Buttons.LeftThumbstickRight));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.Back, Buttons.Back));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.Start, Buttons.Start));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.RightTrigger, Buttons.RightTrigger));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.RightShoulder, Buttons.RightShoulder));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.LeftTrigger, Buttons.LeftTrigger));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.LeftShoulder, Buttons.LeftShoulder));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.A, Keys.A));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.B, Keys.B));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.X, Keys.X));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.Y, Keys.Y));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadUp, Keys.Up));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadDown, Keys.Down));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadLeft, Keys.Left));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.DPadRight, Keys.Right));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.A, Keys.Enter));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.Start, Keys.Escape));
            m_ButtonsToCheck.Add(new ButtonCheckInfo(Buttons.Back, Keys.Back));

            m_ButtonSprites = new Dictionary<int,Sprite>();

		    m_PadRepeatTimer = 0.0f;
		}

		/// <summary>
		/// Screens are built after the sprite batch and fonts because their constructors read them.
		/// The seaweed projection and placement use WindowSize as it is at this call.
		/// </summary>
		public void CreateMenus()
		{
			m_SpriteBatch = new SpriteBatch(Game.GraphicsDevice);

			m_Fonts[0] = Game.Content.Load<SpriteFont>("BigFont");
			m_Fonts[1] = Game.Content.Load<SpriteFont>("MainFont");
			m_Fonts[2] = Game.Content.Load<SpriteFont>("SmallFont");

			m_Screens[Menus.IntroScreen] = new PressStartScreen(this);
			m_Screens[Menus.MainMenu] = new MainMenu(this);
			m_Screens[Menus.OptionsScreen] = new OptionsScreen(this);
			m_Screens[Menus.ConfirmExitScreen] = new ConfirmExitScreen(this);
			m_Screens[Menus.ConfirmNewGameScreen] = new ConfirmNewGame((Game)Game, this);
			m_Screens[Menus.CurrentTank] = new CurrentTankScreen((Game)Game, this);
			m_Screens[Menus.FreezerScreen] = new FreezerScreen((Game)Game, this);
			m_Screens[Menus.ShopScreen] = new ShopScreen((Game)Game, this);
			m_Screens[Menus.Summary] = new SummaryScreen((Game)Game, this);
            m_Screens[Menus.BreedingGuide] = new BreedingGuide(((Game)Game).GetFishDatabase(), this);
            m_Screens[Menus.EndGameScreen] = new EndGameScreen(this);
            m_Screens[Menus.ThanksForPlayingTrial] = new ThanksForPlayingScreen(this);

            ISpriteStore SpriteStore = (ISpriteStore)Game.Services.GetService(typeof(ISpriteStore));

            m_BackgroundTexture = SpriteStore.GetSprite("Background");

            // Only A, B, X and Y get help sprites; DrawButtonHelp draws nothing for any other
            // button.
            m_ButtonSprites[(int)Buttons.A] = SpriteStore.GetSprite("ButtonA");
            m_ButtonSprites[(int)Buttons.B] = SpriteStore.GetSprite("ButtonB");
            m_ButtonSprites[(int)Buttons.X] = SpriteStore.GetSprite("ButtonX");
            m_ButtonSprites[(int)Buttons.Y] = SpriteStore.GetSprite("ButtonY");

            // The projection maps x from 0 to the window width and y from the window height at the
            // bottom to 0 at the top, so seaweed vertices use the same pixel coordinates as the
            // sprite batch.
            m_SeaWeedEffect = new BasicEffect(Game.GraphicsDevice) { TextureEnabled = true, VertexColorEnabled = true,
                Projection = Matrix.CreateOrthographicOffCenter(0.0f, m_WindowSize.X, m_WindowSize.Y, 0.0f, 0.0f, 1.0f) };

            m_BackgroundWidgets = new WidgetCollection();
            m_Graphics = m_SpriteBatch.GraphicsDevice;
            m_SeaWeedVertexDecl = VertexPositionColorTexture.VertexDeclaration;
            
            CreateSeaWeed(SpriteStore);
		}

        /// <summary>
        /// Places 20 weeds of each sprite along the bottom edge. X starts in [0, 10) and advances
        /// by a random step below a tenth of the window width, wrapping past the right edge, and
        /// the second set continues from where the first ended; for a 1280-wide window steps
        /// average 64, so 20 weeds cover about one pass. Each weed is 80–100% of its sprite size
        /// with Y set so its base meets the bottom. The wrap loop needs a positive width to end.
        /// </summary>
        private void CreateSeaWeed(ISpriteStore SpriteStore)
        {
            m_SeaWeedSprite1 = SpriteStore.GetSprite("Sea Weed 01");
            SeaWeedWidget Widget;
            Vector2 WeedSize = new Vector2(m_SeaWeedSprite1.SourceRectangle.Width, m_SeaWeedSprite1.SourceRectangle.Height);

            Random Generator = new Random();
            float WeedXPos = (float)Generator.NextDouble() * 10.0f;

            for (int c = 0; c != 20; c++)
            {
                Widget = new SeaWeedWidget(m_Graphics, m_SeaWeedVertexDecl, m_SeaWeedSprite1,
                                            (float)Generator.NextDouble() * 10.0f, m_SeaWeedEffect);
                Vector2 Size = WeedSize * (0.8f + (float)Generator.NextDouble() * 0.2f);

                Widget.Position = new Vector2(WeedXPos, m_WindowSize.Y - Size.Y);
                Widget.Size = Size;

                WeedXPos += (float)Generator.NextDouble() * m_WindowSize.X / 10.0f;
                while (WeedXPos > m_WindowSize.X)
                    WeedXPos -= m_WindowSize.X;

                m_SeaWeedWidgets1.Add(Widget);
            }

            m_SeaWeedSprite2 = SpriteStore.GetSprite("Sea Weed 02");
            WeedSize = new Vector2(m_SeaWeedSprite2.SourceRectangle.Width, m_SeaWeedSprite2.SourceRectangle.Height);
            
            for (int c = 0; c != 20; c++)
            {
            Widget = new SeaWeedWidget(m_Graphics, m_SeaWeedVertexDecl, m_SeaWeedSprite2,
                                            (float)Generator.NextDouble() * 10.0f, m_SeaWeedEffect);
                Vector2 Size = WeedSize * (0.8f + (float)Generator.NextDouble() * 0.2f);

                Widget.Position = new Vector2(WeedXPos, m_WindowSize.Y - Size.Y);
                Widget.Size = Size;

                WeedXPos += (float)Generator.NextDouble() * m_WindowSize.X / 10.0f;
                while (WeedXPos > m_WindowSize.X)
                    WeedXPos -= m_WindowSize.X;

                m_SeaWeedWidgets2.Add(Widget);
            }
        }

        /// <summary>
        /// While the Guide overlay is visible the screen gets UpdateDuringGuide instead and no
        /// input is read, so presses cannot reach a menu under the overlay.
        /// </summary>
        public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

            m_BackgroundWidgets.UpdateWidgets(gameTime);

            foreach (SeaWeedWidget Widget in m_SeaWeedWidgets1)
            {
                Widget.Update(gameTime);
            }

            foreach (SeaWeedWidget Widget in m_SeaWeedWidgets2)
            {
                Widget.Update(gameTime);
            }
            
            // The transition advances before the screen updates; once its Update returns true it
            // is dropped and Draw goes back to the screen.
            if ((m_CurrentTransition != null) && 
                m_CurrentTransition.Update(gameTime))
            {
                m_CurrentTransition = null;
            }

			if (m_CurrentScreen != null)
			{
                if (!Guide.IsVisible)
                {
                    m_CurrentScreen.Update(gameTime);
                    UpdateInput(gameTime);
                }
                else
                {
                    m_CurrentScreen.UpdateDuringGuide();
                }
			}

            // Waits for the Guide overlay to close, since opening a message box while it is
            // visible throws; clearing the flag afterwards opens the box only once.
            if (m_ShowError && !Guide.IsVisible)
            {
                List<string> ErrorArray = new List<string>();
                ErrorArray.Add("OK");
                Guide.BeginShowMessageBox(InputPad, "Error", m_ErrorToShow, ErrorArray, 0, MessageBoxIcon.Error, new AsyncCallback(ErrorClosed), null);
                
                m_ShowError = false;
            }
		}

        private void ErrorClosed(IAsyncResult ar)
        {
            Guide.EndShowMessageBox(ar);
        }

		/// <summary>
		/// Each mapped input is polled once per frame against one shared repeat timer. Trace at 60
		/// frames per second with A held: frame 1 finds the timer at 0, sets it to 1.0 (the screen
		/// may change it) and reports A; each later frame subtracts about 0.0167; after about a
		/// second it reaches 0 or below, A is reported again and the timer becomes 0.5, so A
		/// repeats every half second.
		/// </summary>
		private void UpdateInput(GameTime gameTime)
		{
			bool    ButtonPressed = false;
			float   ElapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds; // the one repeat timer runs down once a frame

            foreach (ButtonCheckInfo Info in m_ButtonsToCheck)
            {
                bool IsDown = false;

                switch (Info.Type)
                {
                    case ButtonCheckInfo.ButtonType.Button:
                        if (GamePad.GetState(m_InputPlayer).IsButtonDown(Info.Button))
                        {
                            IsDown = true;
                        }
                        break;
                    case ButtonCheckInfo.ButtonType.Key:
                        if (Keyboard.GetState().IsKeyDown(Info.Key))
                        {
                            IsDown = true;
                        }
                        break;
                }

                if (IsDown)
                {
                    ButtonPressed = true;

                    // A different input pressed while another is held also lands in the else
                    // branch, so it waits on the shared timer instead of firing at once.
                    if (m_PadRepeatTimer == 0.0f)
                    {
                        m_PadRepeatTimer = c_FirstPadRepeatTimer;

                        //screens get first chance to change the repeat timer -
                        //text widget chops timer in two when a character is inputted
                        //for example..
                        m_CurrentScreen.GetFirstRepeatTimer(ref m_PadRepeatTimer);

                        m_CurrentScreen.ButtonPressed(Info.ReportedButton);
                    }
                    else
                    {
                        m_PadRepeatTimer -= ElapsedSeconds;
                        ElapsedSeconds = 0.0f;

                        if (m_PadRepeatTimer <= 0.0f)
                        {
                            m_PadRepeatTimer = c_MultiplePadRepeatTimer;

                            m_CurrentScreen.GetMultiRepeatTimer(ref m_PadRepeatTimer);
                            m_CurrentScreen.ButtonPressed(Info.ReportedButton);
                        }
                    }
                }
            }

            // Releasing every input resets the timer to zero so the next press fires immediately.
            if (!ButtonPressed)
            {
                m_PadRepeatTimer = 0.0f;
            }
            else
            {
                if (m_CurrentTransition != null)
                {
                    //hack to ensure that a button press can't slip through at the end of
                    //a transition, and accidentally press a button on the new screen
                    m_PadRepeatTimer = 1.0f;
                }
            }
		}
		
		/// <summary>
		/// The background is stretched over WindowSize in a first batch, the seaweed is drawn
		/// through the BasicEffect outside any batch, and the transition or screen goes in a second
		/// batch so it sits over the seaweed. Nothing is drawn until a current screen is set.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);

			if (m_CurrentScreen != null)
			{
                //draw the background
				m_SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                m_SpriteBatch.Draw(m_BackgroundTexture.Texture,
                        new Rectangle(0, 0, (int)WindowSize.X, (int)WindowSize.Y),
                        m_BackgroundTexture.SourceRectangle,
                        Color.White
                );
                m_BackgroundWidgets.Draw(Vector2.Zero);
                m_SpriteBatch.End();

                //draw the sea weed
                m_SeaWeedEffect.CurrentTechnique.Passes[0].Apply();
                Vector2 Offset = new Vector2();

                m_Graphics.Textures[0] = m_SeaWeedSprite1.Texture;
                foreach (SeaWeedWidget Widget in m_SeaWeedWidgets1)
                {
                    Widget.Draw(Offset);
                }

                m_Graphics.Textures[0] = m_SeaWeedSprite2.Texture;
                foreach (SeaWeedWidget Widget in m_SeaWeedWidgets2)
                {
                    Widget.Draw(Offset);
                }

                //then the rest of the screen
				m_SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
				
				// While a transition runs it is drawn instead of the screen, and no button help
				// appears.
				if (m_CurrentTransition != null)
				{
					m_CurrentTransition.Draw();
				}
				else
                {
                    m_CurrentScreen.Draw(Vector2.Zero);
                    m_CurrentScreen.DrawButtonHelp();
                }
				
				m_SpriteBatch.End();
			}
		}

		public Screen GetScreen(Menus Menu)
		{
			return m_Screens[Menu];
		}
		
		/// <summary>
		/// Loading the first-repeat delay instead of zero means an input still held from the
		/// previous screen is only reported after being held that long, and not at all if released
		/// sooner. Activate runs before the forced Update.
		/// </summary>
		public void SetScreen(Menus Menu)
		{
			m_PadRepeatTimer = c_FirstPadRepeatTimer;
			m_CurrentScreen = m_Screens[Menu];
			m_CurrentScreen.Activate();

			//required for the case where the current screen calls setscreen
			//(e.g. intro screen or the options screen)
			m_CurrentScreen.Update(new GameTime());
		}

		/// <summary>
		/// The page-change cue plays only when the runtime type is exactly SlideTransition; a
		/// subclass compares unequal under GetType and plays nothing.
		/// </summary>
		public void SetTransition(ScreenTransition Transition)
		{
			m_CurrentTransition = Transition;

            if (Transition.GetType() == typeof(SlideTransition))
            {
                Galactic_Aquarium.Game.Audio.PlayCue(AudioComponent.SFX.ChangePage);   
            }
		}

		/// <summary>
		/// Runs inside the batch Draw opens around the screen's DrawButtonHelp. Pos is the button
		/// centre because the sprite is drawn about its Centre origin, and text is raised by half
		/// its height to line up with it. Right positions draw text first: for width 1280, text 100
		/// and button 40 wide, Pos.X is 1200 − (16 + 100 + 20) = 1064, the text spans 1064–1164 and
		/// the button centre lands at 1200, mirroring the left side's centre at 80.
		/// </summary>
		public void DrawButtonHelp(Buttons Button, string Text, ButtonHelpPos Position)
		{
            if (m_ButtonSprites.ContainsKey((int)Button))
            {
                Sprite  ButtonTexture = m_ButtonSprites[(int)Button];

                Vector2 Pos = new Vector2();

                const float Margin = 16.0f;
                const float Left = 80.0f;
                const float Right = 80.0f;

                switch (Position)
                {
                    case ButtonHelpPos.TopLeft:
                        Pos = new Vector2(Left, m_WindowSize.Y - 96.0f);
                        break;
                    case ButtonHelpPos.TopRight:
                        Pos = new Vector2(m_WindowSize.X - Left, m_WindowSize.Y - 96.0f);
                        Pos.X -= (Margin + SmallFont.MeasureString(Text).X + (0.5f * ButtonTexture.SourceRectangle.Width));
                        break;
                    case ButtonHelpPos.BottomLeft:
                        Pos = new Vector2(Right, m_WindowSize.Y - 48.0f);
                        break;
                    case ButtonHelpPos.BottomRight:
                        Pos = new Vector2(m_WindowSize.X - Right, m_WindowSize.Y - 48.0f);
                        Pos.X -= (Margin + SmallFont.MeasureString(Text).X + (0.5f * ButtonTexture.SourceRectangle.Width));
                        break;
                }

                if ((Position == ButtonHelpPos.TopLeft) ||
                    (Position == ButtonHelpPos.BottomLeft))
                {
                    SpriteBatch.Draw(ButtonTexture.Texture, Pos, ButtonTexture.SourceRectangle, Color.White,
                    0, ButtonTexture.Centre, 1, SpriteEffects.None, 0);

                    Pos.X += 0.5f * ButtonTexture.SourceRectangle.Width;
                    Pos.X += Margin;                                            //gap between the button image and the text
                    Pos.Y -= 0.5f * SmallFont.MeasureString(Text).Y;            //align with the centre of the button texture

                    SpriteBatch.DrawString(SmallFont, Text, Pos, Color.White);
                }
                else
                {
                    Vector2 StartPos = Pos;
                    Pos.Y -= 0.5f * SmallFont.MeasureString(Text).Y;            //align with the centre of the button texture
                    SpriteBatch.DrawString(SmallFont, Text, Pos, Color.White);

                    Pos = StartPos;
                    Pos.X += SmallFont.MeasureString(Text).X;
                    Pos.X += Margin;                                            //gap between the button image and the text
                    Pos.X += 0.5f * ButtonTexture.SourceRectangle.Width;

                    SpriteBatch.Draw(ButtonTexture.Texture, Pos, ButtonTexture.SourceRectangle, Color.White,
                        0, ButtonTexture.Centre, 1, SpriteEffects.None, 0);
                }
            }
		}

        internal bool IsTransitionPlaying()
        {
            return (m_CurrentTransition != null);
        }

        /// <summary>
        /// Only queues the message; Update opens the box on a later frame once no Guide overlay is
        /// visible.
        /// </summary>
        internal void ShowErrorPopup(string Error)
        {
            m_ShowError = true;
            m_ErrorToShow = Error;
        }
	}
}
