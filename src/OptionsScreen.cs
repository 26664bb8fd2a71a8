/*
 * Builds an options popup with two 0–100 sliders, one for sound-effect volume and one for music
 * volume, and an OK button that slides back to the main menu. The constructor stacks the widgets
 * in one column, each placed from the bounding box of the one above, then sizes a frame around
 * them. Activate loads the sliders from the current volumes, and each slider's change event writes
 * its value back as a fraction, so the sliders and audio settings stay in step both ways.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Galactic_Aquarium
{
	internal class OptionsScreen : Screen
	{
		private Slider m_SFXVol;
		private Slider m_MusicVol;

		public OptionsScreen(ScreenManager Manager) : base(Manager)
		{
			m_Title.Append("Options");

            ISpriteStore SpriteStore = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));

            Window Frame = new Window(SpriteStore, Manager.SpriteBatch, "Popup Window");
            Widgets.Add(Frame);

            TextDisplay SFXVolText = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            SFXVolText.Append("SFX Volume");
            SFXVolText.TextAlignment = TextDisplay.TextPosition.Centre;
            // The first label anchors the layout at y = 256; every widget below, and the frame, is
            // placed from this one, so changing it moves the whole column.
            SFXVolText.Position = new Vector2(0.5f * Manager.WindowSize.X, 256.0f);
            Widgets.Add(SFXVolText);

            m_SFXVol = new Slider(SpriteStore, Manager.SpriteBatch, "Slider",
                "Slider Selected", "Slider Bar");
            m_SFXVol.MinValue = 0;
            m_SFXVol.MaxValue = 100;
            m_SFXVol.OnValueChanged += new Slider.AmountChanged(SFXVol_OnValueChanged);
            m_SFXVol.Position = new Vector2(0.5f * Manager.WindowSize.X, SFXVolText.CalculateBoundingBox().Max.Y + 32.0f);
            Widgets.Add(m_SFXVol);

            TextDisplay MusicVolText = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            MusicVolText.Append("Music Volume");
            MusicVolText.TextAlignment = TextDisplay.TextPosition.Centre;
            MusicVolText.Position = new Vector2(0.5f * Manager.WindowSize.X, m_SFXVol.CalculateBoundingBox().Max.Y + 32.0f);
            Widgets.Add(MusicVolText);

            m_MusicVol = new Slider(SpriteStore, Manager.SpriteBatch, "Slider",
                "Slider Selected", "Slider Bar");
            m_MusicVol.MinValue = 0;
            m_MusicVol.MaxValue = 100;
            m_MusicVol.OnValueChanged += new Slider.AmountChanged(MusicVol_OnValueChanged);
            m_MusicVol.Position = new Vector2(0.5f * Manager.WindowSize.X, MusicVolText.CalculateBoundingBox().Max.Y + 32.0f);
            Widgets.Add(m_MusicVol);

            ButtonWidget OKButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Medium Long Button",
                "Medium Long Button Selected", Manager.MainFont);
            OKButton.OnActivated += new ButtonWidget.Activated(OKButton_OnActivated);
            OKButton.Text = "OK";
            OKButton.Position = new Vector2(0.5f * Manager.WindowSize.X, m_MusicVol.CalculateBoundingBox().Max.Y + MainMenu.c_ButtonSpacing);
            Widgets.Add(OKButton);

            // The top label and the OK button are the topmost and bottommost widgets, so their
            // merged box spans the whole column.
            BoundingBox Box = BoundingBox.CreateMerged(SFXVolText.CalculateBoundingBox(), OKButton.CalculateBoundingBox());

            Vector2 BoxSize = new Vector2(Box.Max.X - Box.Min.X, Box.Max.Y - Box.Min.Y);
            BoxSize.X += MainMenu.c_BGWindowPadding*2;
            BoxSize.Y += MainMenu.c_BGWindowPadding*2;

            // Padding is added on both sides, and X centres the padded box: for a 1280-wide
            // window, a 400-wide box and padding 32, BoxSize.X is 464 and the frame starts at 0.5
            // × (1280 − 464) = 408.
            Frame.Position = new Vector2(0.5f * (Manager.WindowSize.X - BoxSize.X), Box.Min.Y - MainMenu.c_BGWindowPadding);
            Frame.Size = BoxSize;

            // Navigation is a single column, SFX slider to music slider to OK and back up; nothing
            // is linked above the SFX slider or below OK.
            m_SFXVol.NavDown = m_MusicVol;
            m_MusicVol.NavDown = OKButton;

            OKButton.NavUp = m_MusicVol;
            m_MusicVol.NavUp = m_SFXVol;

            //should be done after all my controls are set up..
            CurrentWidget = m_SFXVol;
		}

		public override void Activate()
		{
            base.Activate();

            // Volumes are scaled to the slider's 0–100 range and truncated, so a volume of 0.755
            // becomes 75; reloading on each activation keeps the sliders matching volumes changed
            // elsewhere.
            m_MusicVol.Value = (int)(MediaPlayer.Volume * 100.0f);
            m_SFXVol.Value = (int)(Game.Audio.SFXVolume * 100.0f);
		}

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // While the Guide overlay is visible, the music slider is re-read from
            // MediaPlayer.Volume each time this runs instead of keeping its last value.
            if (Guide.IsVisible)
            {
                m_MusicVol.Value = (int)(MediaPlayer.Volume * 100.0f);
            }
        }

        private void OKButton_OnActivated(ButtonWidget Widget)
        {
            // SetScreen runs first so that Manager.CurrentScreen is already the main menu when the
            // slide transition from this screen to it is built.
            Manager.SetScreen(ScreenManager.Menus.MainMenu);
            Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, false, Manager));
        }

        private void SFXVol_OnValueChanged()
        {
            // Dividing by 100.0f keeps the division in floating point, so a slider value of 40
            // gives 0.4 rather than 0.
            Game.Audio.SFXVolume = m_SFXVol.Value / 100.0f;
        }

        private void MusicVol_OnValueChanged()
        {
            MediaPlayer.Volume = m_MusicVol.Value / 100.0f;
        }
	}
}
