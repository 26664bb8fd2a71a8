/*
 * Shows a modal window over a tinted full-screen overlay; the window is sized to fit the other
 * widgets and slides up from below the screen while opening and drops back down while closing.
 * Show must be called after the widgets are placed, since it measures them. Update moves
 * m_PopupTimer from 0 to 1, Draw turns it into overlay alpha and a vertical offset, and Update
 * returns true once the closing animation ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Galactic_Aquarium
{
  class Popup : WidgetCollection
  {
    static readonly Vector2 c_Padding = new Vector2(32, 32);
    /// <summary>
    /// Timer rates per second: opening takes about 0.57 s (1 / 1.75) and closing about 0.29 s (1 /
    /// 3.5).
    /// </summary>
    const float c_PopupOpenSpeed = 1.75f;
    const float c_PopupCloseSpeed = 3.5f;
    public delegate void Closed();

    ScreenManager m_Manager;
    bool m_ClosePopup;

    float m_PopupTimer;

    Vector2 m_TopLeft;
    Window m_Window;
    Sprite m_WhiteSquare;

    protected ScreenManager Manager
    {
      get
      {
        return m_Manager;
      }
    }

    public bool IsClosing
    {
      get
      {
        return m_ClosePopup;
      }
    }

    public event Closed OnClose;

    public Popup(ScreenManager Manager)
    {
      m_ClosePopup = false;
      m_Manager = Manager;

      ISpriteStore Store = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));

      m_WhiteSquare = Store.GetSprite("White Square");

      m_Window = new Window(Store, Manager.SpriteBatch, "Popup Window");
      Widgets.Add(m_Window);
    }
    public void Show()
    {
      m_ClosePopup = false;
      m_PopupTimer = 0.0f;

      // The window is in Widgets too, so it is zeroed first; otherwise its old size would enlarge
      // the measured area.
      m_Window.Size = Vector2.Zero;

      //calc window draw area
      BoundingBox WidgetArea = CalculateWidgetArea();
      Vector2 InnerArea = (new Vector2(WidgetArea.Max.X, WidgetArea.Max.Y))
                        - (new Vector2(WidgetArea.Min.X, WidgetArea.Min.Y));
      Vector2 WindowArea = InnerArea + c_Padding + c_Padding;
      m_Window.Size = WindowArea;
      // Centres the window on screen: a 1280x720 screen and a 400x300 window give a top-left of
      // (440, 210).
      m_TopLeft = (0.5f) * (Manager.WindowSize - WindowArea);
      m_TopLeft.X = (int)m_TopLeft.X;
      m_TopLeft.Y = (int)m_TopLeft.Y;
    }
    public void Close()
    {
      m_ClosePopup = true;
      m_PopupTimer = 0.0f;

      if (OnClose != null)
      {
        // OnClose fires at once, before the closing animation has played.
        OnClose();
      }
    }

    public virtual bool Update(GameTime gameTime)
    {
      if (m_PopupTimer < 1.0f)
      {
        float Speed = c_PopupOpenSpeed;
        if (m_ClosePopup)
        {
          Speed = c_PopupCloseSpeed;
        }

        m_PopupTimer += ((float)gameTime.ElapsedGameTime.TotalSeconds) * Speed;
        if (m_PopupTimer >= 1.0f)
        {
          m_PopupTimer = 1.0f;

          if (m_ClosePopup)
          {
            // Only a finished close reports true; a finished open just holds the timer at 1.
            return true;
          }
        }
      }

      if (!m_ClosePopup)
      {
        // Widgets stop updating as soon as closing starts.
        UpdateWidgets(gameTime);
      }

      return false;
    }
    public override void Draw(Vector2 Offset)
    {
      Rectangle FullScreen = new Rectangle(0, 0, 
        (int)Manager.WindowSize.X, (int)Manager.WindowSize.Y);

      float Timer = m_PopupTimer;
      if (m_ClosePopup)
      {
        Timer = 1.0f - Timer;
      }

      // Alpha eases from 0 up to 190 while opening and back to 0 while closing.
      byte Alpha = (byte)(190 * Math.Sin(Timer * 0.5f * Math.PI));

      Color FadedColour = new Color((byte)160, (byte)98, (byte)10, Alpha);

      Manager.SpriteBatch.Draw(m_WhiteSquare.Texture, FullScreen, m_WhiteSquare.SourceRectangle, FadedColour);
      
      float HalfPI = 0.5f * (float)Math.PI;
      float FiveEighthsPI = 0.625f * (float)Math.PI;

      float PopupAngle = (float)Math.Sin(m_PopupTimer * HalfPI);
      float AngleMulti = FiveEighthsPI;
      
      if (m_ClosePopup)
      {
        PopupAngle = 1.0f - PopupAngle;
        AngleMulti = HalfPI;
      }
       
      float OneOverSin = 1.0f / (float) Math.Sin(AngleMulti);
      // When opening, sin(x*5π/8)/sin(5π/8) passes 1 before x reaches 1 (about 1.08 at x = 0.8),
      // so the window rises a little past its spot and settles back; when closing, π/2 gives a
      // straight fall. DrawMul 1 puts the top at the screen bottom and 0 puts it at m_TopLeft.
      float DrawMul = 1.0f - ((float)Math.Sin(PopupAngle * AngleMulti) * OneOverSin);
      
      DrawMul *= (Manager.WindowSize.Y - m_TopLeft.Y);

      Offset.Y += (m_TopLeft.Y + DrawMul);
      Offset.X += m_TopLeft.X;

      Offset.X = (int)Offset.X;
      Offset.Y = (int)Offset.Y;

      foreach (Widget Widget in Widgets)
      {
        if (Widget.Visible)
        {
          //window background is drawn exactly where decided
          if (Widget == m_Window)
          {
            Widget.Draw(Offset);
          }
          //everything else is padded inside the box
          else
          {
            // Every other widget is laid out from the window's inner corner, 32 pixels in on each
            // axis.
            Widget.Draw(Offset + c_Padding);
          }
        }
      }
    }
  }
}
