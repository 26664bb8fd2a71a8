/*
 * Base for each UI screen: holds the ScreenManager, can add a title bar window with title and
 * subtitle text, and keeps a stack of popups over the screen's own widgets. The last entry in
 * m_Popups is the active popup: only it is updated, receives button presses and decides the repeat
 * timers and button help, while every popup is drawn over the screen in list order. ShowPopup
 * pushes a popup, and Update pops it once its own Update returns true. Activate and
 * UpdateDuringGuide are empty hooks for derived screens.
 */
using System.Collections.Generic;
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
    // Derived from WidgetCollection, and encapsulates a discrete part of the UI. Any time the user sees
    // a new, distinct part of the game (e.g. a menu), this is what controls that.
	class Screen : WidgetCollection
    {
        protected ScreenManager Manager
        {
            get { return m_Manager; }
        }

        //Widget Positions
        protected const float c_Line1YPos = 64.0f;
        protected const float c_Line2BGYPos = 96.0f;
        protected const float c_Line2YPos = 98.0f;

        private ScreenManager m_Manager;
        /// <summary>
        /// Oldest first; the last entry is the one on top.
        /// </summary>
        private List<Popup> m_Popups;

        protected TextDisplay m_Title;
        protected TextDisplay m_SubTitle;      

		public Screen(ScreenManager Manager)
		{
            this.m_Manager = Manager;
            m_Popups = new List<Popup>();

            CreateDefaultWidgets(Manager);
		}

        /// <summary>
        /// Passing false skips the title bar widgets, as ThanksForPlayingScreen does for its
        /// full-screen image.
        /// </summary>
        public Screen(ScreenManager Manager, bool CreateStandardWidgets)
        {
            this.m_Manager = Manager;
            m_Popups = new List<Popup>();

            if (CreateStandardWidgets)
                CreateDefaultWidgets(Manager);
        }
        
        private void CreateDefaultWidgets(ScreenManager Manager)
        {
            ISpriteStore spriteDatabase = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));
            
            Window Title = new Window(spriteDatabase, Manager.SpriteBatch, "Title");
            // The title window leaves 128 pixels on each side, is 128 tall and sits at the top
            // edge.
            Title.Size = new Vector2(Manager.WindowSize.X - 256.0f, 128.0f);
            Title.Position = new Vector2(128.0f, 0.0f);
            Widgets.Add(Title);

            m_Title = new TextDisplay(Manager.SpriteBatch, Manager.BigFont);
            m_Title.Position = new Vector2(Manager.WindowSize.X * 0.5f, c_Line1YPos - 32.0f);
            m_Title.DrawColour = Widget.c_UnselectedTextColour;
            m_Title.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            Widgets.Add(m_Title);

            // SubTitle
            m_SubTitle = new TextDisplay(Manager.SpriteBatch, Manager.SmallFont);
            m_SubTitle.Position = new Vector2(Manager.WindowSize.X * 0.5f, c_Line2YPos - 18.0f);
            m_SubTitle.DrawColour = Widget.c_UnselectedTextColour;
            m_SubTitle.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            Widgets.Add(m_SubTitle);
        }

        public virtual void Update(GameTime gameTime)
        {
            // The screen's own widgets keep updating while a popup shows; only input is routed to
            // the popup.
            UpdateWidgets(gameTime);
            if (m_Popups.Count > 0)
            {
                Popup currPopup = m_Popups[m_Popups.Count - 1];
                // Popups below the top one wait, unupdated, until it has been removed.
                if (currPopup.Update(gameTime))
                    m_Popups.RemoveAt(m_Popups.Count - 1);
            }
        }

        #region Input

        public override void ButtonPressed(Buttons Button)
        {
            if (m_Popups.Count > 0)
            {
                // Presses that arrive while the top popup is closing are dropped rather than
                // passed to the screen.
                if (!m_Popups[m_Popups.Count - 1].IsClosing)
                    m_Popups[m_Popups.Count - 1].ButtonPressed(Button);
            }
            else
            {
                base.ButtonPressed(Button);
            }
        }

        #endregion

        public override void Draw(Vector2 Offset)
        {
            base.Draw(Offset);
            foreach (Popup p in m_Popups)
            {
                // Popups are drawn at zero offset, so they ignore the offset applied to the
                // screen.
                p.Draw(Vector2.Zero);
            }
        }

        public virtual void DrawButtonHelp()
        {
            if (m_Popups.Count > 0)
            {
                // No button help is drawn while the top popup is closing.
                if (!m_Popups[m_Popups.Count - 1].IsClosing)
                {
                    Manager.DrawButtonHelp(Buttons.A, "Select", ScreenManager.ButtonHelpPos.BottomRight);
                }
            }
            else
            {
                Manager.DrawButtonHelp(Buttons.A, "Select", ScreenManager.ButtonHelpPos.BottomRight);
            }
        }

        // Called when the screen goes active
        public virtual void Activate()
        {
        }

        // Shows a popup screen
        public void ShowPopup(Popup NewPopup, AudioComponent.SFX SFX)
        {
            // MaxSFX means no sound is played.
            if (SFX != AudioComponent.SFX.MaxSFX)
            {
                Game.Audio.PlayCue(SFX);
            }
            m_Popups.Add(NewPopup);
            NewPopup.Show();
        }

        // Called to get the first repeat timer
        public virtual void GetFirstRepeatTimer(ref float RepeatTimer)
        {
            // RepeatTimer is left unchanged unless the focused widget has a positive timer, so the
            // caller's default stands; the top popup's focused widget takes priority over the
            // screen's.
            if (m_Popups.Count > 0)
            {
                if (m_Popups[m_Popups.Count - 1].CurrentWidget != null)
                {
                    if (m_Popups[m_Popups.Count - 1].CurrentWidget.FirstRepeatTimer > 0.0f)
                    {
                        RepeatTimer = m_Popups[m_Popups.Count - 1].CurrentWidget.FirstRepeatTimer;
                    }
                }
            }
            else
            {
                if (CurrentWidget != null)
                {
                    if (CurrentWidget.FirstRepeatTimer > 0.0f)
                    {
                        RepeatTimer = CurrentWidget.FirstRepeatTimer;
                    }
                }
            }
        }

        // Called to get the multiple repeat timer
        public virtual void GetMultiRepeatTimer(ref float RepeatTimer)
        {
            // Same rule as GetFirstRepeatTimer, applied to the multiple repeat timer.
            if (m_Popups.Count > 0)
            {
                if (m_Popups[m_Popups.Count - 1].CurrentWidget != null)
                {
                    if (m_Popups[m_Popups.Count - 1].CurrentWidget.MultipleRepeatTimer > 0.0f)
                    {
                        RepeatTimer = m_Popups[m_Popups.Count - 1].CurrentWidget.MultipleRepeatTimer;
                    }
                }
            }
            else
            {
                if (CurrentWidget != null)
                {
                    if (CurrentWidget.MultipleRepeatTimer > 0.0f)
                    {
                        RepeatTimer = CurrentWidget.MultipleRepeatTimer;
                    }
                }
            }
        }

        // Checks if we are covering the screen with a popup
        public bool IsPopupShowing()
        {
            // Stays true while the last popup is still closing, until Update removes it.
            return (m_Popups.Count > 0);
        }

        // Do guide updates
        internal virtual void UpdateDuringGuide()
        {
        }
	}
}
