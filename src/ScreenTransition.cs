/*
 * Base for a transition between two screens, holding both screens and the manager for subclasses.
 * A true return from Update signals the transition is done; the base finishes at once and draws
 * nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
  class ScreenTransition
  {
    Screen m_FromScreen;
    Screen m_ToScreen;
    ScreenManager m_Manager;

    protected Screen FromScreen
    {
      get
      {
        return m_FromScreen;
      }
    }
    protected Screen ToScreen
    {
      get
      {
        return m_ToScreen;
      }
    }
    protected ScreenManager Manager
    {
      get
      {
        return m_Manager;
      }
    }
    public ScreenTransition(Screen From, Screen To, ScreenManager Manager)
    {
      m_FromScreen = From;
      m_ToScreen = To;
      m_Manager = Manager;
    }
    public virtual bool Update(GameTime gameTime)
    {
      return true;
    }
    public virtual void Draw()
    {
    }
  }
}
