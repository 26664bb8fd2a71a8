/*
 * Keeps a list of widgets with one focused widget, updates and draws them, and routes gamepad
 * presses. A press goes to the focused widget first; only if it returns true does a D-pad
 * direction move focus along that widget's Nav links, and a change of focus plays the menu sound.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galactic_Aquarium
{
  class WidgetCollection
  {
    List<Widget> m_Widgets;
    Widget m_CurrentWidget;

    public List<Widget> Widgets
    {
      get
      {
        return m_Widgets;
      }
    }
    public Widget CurrentWidget 
    {
      get 
      {
        return m_CurrentWidget; 
      }
      set 
      {
        // The old widget is deselected before the new one is selected, and the new one is told
        // which widget lost focus.
        Widget PrevWidget = m_CurrentWidget;

        if (m_CurrentWidget != null)
        {
          m_CurrentWidget.OnDeselect();
        }

        m_CurrentWidget = value;

        if (m_CurrentWidget != null)
        {
          m_CurrentWidget.OnSelect(PrevWidget);
        }
      }
    }

    public WidgetCollection()
    {
      m_Widgets = new List<Widget>();
    }
    public void UpdateWidgets(GameTime gameTime)
    { 
      foreach(Widget Widget in m_Widgets)
      {
        Widget.Update(gameTime);
      }
    }
    public virtual void ButtonPressed(Buttons Button)
    {
      if (m_CurrentWidget != null)
      {
        // A true return means the widget left the press for navigation.
        if (CurrentWidget.ButtonPressed(Button))
        {
          Widget CurrentBefore = CurrentWidget;
          switch (Button)
          {
            case Buttons.DPadUp:
              NavigateUp();
              break;

            case Buttons.DPadDown:
              NavigateDown();
              break;

            case Buttons.DPadRight:
              NavigateRight();
              break;

            case Buttons.DPadLeft:
              NavigateLeft();
              break;
          }

          // The sound plays only when navigation actually moved focus, not on every D-pad press.
          if (CurrentBefore != CurrentWidget)
          {
            Game.Audio.PlayCue(AudioComponent.SFX.ChangeMenuOption);
          }
        }
      }
    }
    protected void NavigateUp()
    {
      Widget NavTo = CurrentWidget.NavUp;
      // Hidden widgets are passed over by following their own link in the same direction; if the
      // chain ends in null, focus stays where it is.
      while (NavTo != null && !NavTo.Visible)
      {
        NavTo = NavTo.NavUp;
      }

      if (NavTo != null)
      {
        CurrentWidget = NavTo;
      }
    }
    protected void NavigateDown()
    {
      Widget NavTo = CurrentWidget.NavDown;
      // Same skipping of hidden widgets as NavigateUp, along NavDown links; left and right below
      // work the same way.
      while (NavTo != null && !NavTo.Visible)
      {
        NavTo = NavTo.NavDown;
      }

      if (NavTo != null)
      {
        CurrentWidget = NavTo;
      }
    }
    protected void NavigateLeft()
    {
      Widget NavTo = CurrentWidget.NavLeft;
      while (NavTo != null && !NavTo.Visible)
      {
        NavTo = NavTo.NavLeft;
      }

      if (NavTo != null)
      {
        CurrentWidget = NavTo;
      }
    }
    protected void NavigateRight()
    {
      Widget NavTo = CurrentWidget.NavRight;
      while (NavTo != null && !NavTo.Visible)
      {
        NavTo = NavTo.NavRight;
      }

      if (NavTo != null)
      {
        CurrentWidget = NavTo;
      }
    }
    /// <summary>
    /// Hidden widgets are skipped and the rest share one offset.
    /// </summary>
    public virtual void Draw(Vector2 Offset)
    {
      foreach(Widget Widget in m_Widgets)
      {
        if (Widget.Visible)
        {
          Widget.Draw(Offset);
        }
      }
    }
    public BoundingBox CalculateWidgetArea()
    {
      // Starts from a default box at the origin, so the result always contains (0,0,0) even if
      // every widget lies elsewhere, and stays that empty box for an empty list.
      BoundingBox Area = new BoundingBox();

      foreach (Widget Widget in m_Widgets)
      {
        Area = BoundingBox.CreateMerged(Widget.CalculateBoundingBox(), Area);
      }

      return Area;
    }
  }
}
