/*
 * A widget that draws its own child widgets inside a fixed-size, scissor-clipped area. While
 * selected, that area scrolls vertically with the left thumbstick, the D-pad or the keyboard
 * arrows. RecalculateContentSize sets the scroll range from the children and Size, so it must be
 * called after either changes. Arrows drawn at the right edge show whether more content lies above
 * or below.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
 class ScrollableViewport : Widget
 {
   /// <summary>
   /// Scroll speeds in pixels per second. The thumbstick value scales the first.
   /// </summary>
   const float c_ThumbScrollSpeed = 1800.0f;
   const float c_DPadScrollSpeed = 800.0f;

   WidgetCollection m_Widgets;
   public List<Widget> Widgets
   {
     get { return m_Widgets.Widgets; }
   }

   Vector2 m_Size;
   public Vector2 Size
   {
     set { m_Size = value; }
   }
   float m_CurrentOffset;
   float m_MaxOffset;
   bool m_IsSelected;

   Sprite m_ArrowSprite;
   Vector2 m_WindowSize;

   ScreenManager m_Manager;
   RasterizerState m_ScissorState = new RasterizerState { ScissorTestEnable = true };

   public ScrollableViewport(ScreenManager Manager,
                             SpriteBatch SpriteBatch,
                             ISpriteStore SpriteStore,
                             Vector2 WindowSize)
     : base(SpriteBatch)
   {
     m_Manager = Manager;
     m_Widgets = new WidgetCollection();
     m_FirstRepeatTimer = 0.1f;
     m_MultipleRepeatTimer = 0.05f;
     m_WindowSize = WindowSize;

     m_ArrowSprite = SpriteStore.GetSprite("Down Arrow");
   }

   /// <summary>
   /// Children's positions are relative to the viewport's top. Scrolling stops when the lowest
   /// child bottom meets the viewport bottom. For example, bottoms up to 900 with height 600 give a
   /// maximum offset of 300. Content shorter than the viewport gives 0, so it does not scroll. The
   /// current offset also resets to the top.
   /// </summary>
   public void RecalculateContentSize()
   {
     m_CurrentOffset = 0.0f;
     m_MaxOffset = 0.0f;
     foreach (Widget NewWidget in Widgets)
     {
       m_MaxOffset = Math.Max(m_MaxOffset, NewWidget.CalculateBoundingBox().Max.Y);
     }
     m_MaxOffset -= m_Size.Y;
     if (m_MaxOffset < 0.0f)
     {
       m_MaxOffset = 0.0f;
     }
   }

   public override void Update(GameTime gameTime)
   {
     base.Update(gameTime);

     if (m_IsSelected)
     {
       // The thumbstick reads positive when pushed up, so it is subtracted to scroll up. At 60
       // frames per second, full deflection moves 30 pixels per frame. The D-pad and keyboard each
       // add 800 per second and stack with each other.
       float TimeRatio = (float)gameTime.ElapsedGameTime.TotalSeconds;
       float Distance = c_ThumbScrollSpeed * TimeRatio;
       m_CurrentOffset -=
         GamePad.GetState(m_Manager.InputPad).ThumbSticks.Left.Y * Distance;

       float ButtonDistance = c_DPadScrollSpeed * TimeRatio;

       {
         GamePadState State = GamePad.GetState(m_Manager.InputPad);
         if (State.IsButtonDown(Buttons.DPadUp))
         {
           m_CurrentOffset -= ButtonDistance;
         }
       }

       {
         KeyboardState State = Keyboard.GetState();
         if (State.IsKeyDown(Keys.Up))
         {
           m_CurrentOffset -= ButtonDistance;
         }
       }

       if (GamePad.GetState(m_Manager.InputPad).IsButtonDown(Buttons.DPadDown))
       {
         m_CurrentOffset += ButtonDistance;
       }

       if (Keyboard.GetState().IsKeyDown(Keys.Down))
       {
         m_CurrentOffset += ButtonDistance;
       }

       // The offset is clamped into the range 0 to m_MaxOffset after all inputs are applied.
       if (m_CurrentOffset > m_MaxOffset)
       {
         m_CurrentOffset = m_MaxOffset;
       }

       if (m_CurrentOffset < 0.0f)
       {
         m_CurrentOffset = 0.0f;
       }
     }
   }

   public override void OnSelect(Widget LastWidget)
   {
     base.OnSelect(LastWidget);
     m_IsSelected = true;
   }

   public override void OnDeselect()
   {
     base.OnDeselect();
     m_IsSelected = false;
   }

   public override void Draw(Vector2 Offset)
   {
     base.Draw(Offset);

     Vector2 Origin = Position + Offset;
     // The clip starts as the viewport's screen rectangle and is trimmed to the window. For
     // example, X of -50 with width 300 becomes X 0 with width 250. If the viewport lies wholly
     // off-screen, nothing is drawn, not even the arrows.
     Rectangle Clip = new Rectangle((int)Origin.X, (int)Origin.Y, (int)m_Size.X, (int)m_Size.Y);

     if (Clip.X < 0)
     {
       Clip.Width -= -Clip.X;
       Clip.X = 0;
     }

     if (Clip.Y < 0)
     {
       Clip.Height -= -Clip.Y;
       Clip.Y = 0;
     }

     if (Clip.Width < 0)
     {
       return;
     }

     if (Clip.Height < 0)
     {
       return;
     }

     if (Clip.X >= (int)m_WindowSize.X)
     {
       return;
     }

     if (Clip.Y >= (int)m_WindowSize.Y)
     {
       return;
     }

     if (Clip.X + Clip.Width > (int)m_WindowSize.X)
     {
       Clip.Width = (int)m_WindowSize.X - Clip.X;
     }

     if (Clip.Y + Clip.Height > (int)m_WindowSize.Y)
     {
       Clip.Height = (int)m_WindowSize.Y - Clip.Y;
     }

     // The batch is restarted with scissor testing so only the children are clipped. Deferred
     // sprites are drawn at End, so the scissor rectangle set after Begin is the one in effect.
     SpriteBatch.End();
     SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, m_ScissorState);
     SpriteBatch.GraphicsDevice.ScissorRectangle = Clip;

     Origin = Position + Offset;
     Origin.Y -= m_CurrentOffset;
     m_Widgets.Draw(Origin);

     // The batch is restarted without scissoring so the arrows, which sit outside the clip, can be
     // drawn.
     SpriteBatch.End();
     SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

     // The down-arrow sprite, flipped, marks content above; its left edge is at the viewport's
     // top-right corner. The unflipped arrow below marks content below, with its bottom at the
     // viewport's bottom-right corner.
     if (m_CurrentOffset > 0.0f)
     {
       SpriteBatch.Draw(m_ArrowSprite.Texture,
                        Position + new Vector2(m_Size.X, 0) + Offset,
                        m_ArrowSprite.SourceRectangle,
                        Color.White,
                        0,
                        Vector2.Zero,
                        1.0f,
                        SpriteEffects.FlipVertically,
                        0.0f);
     }

     if (m_CurrentOffset < m_MaxOffset)
     {
       SpriteBatch.Draw(m_ArrowSprite.Texture,
                        Position + m_Size - new Vector2(0, m_ArrowSprite.SourceRectangle.Height) + Offset,
                        m_ArrowSprite.SourceRectangle,
                        Color.White,
                        0,
                        Vector2.Zero,
                        1.0f,
                        SpriteEffects.None,
                        0.0f);
     }
   }

   /// <summary>
   /// Covers only the visible area set by Size. CalculateWidgetBoundingBox gives the full area of
   /// the scrolled content.
   /// </summary>
   public override BoundingBox CalculateBoundingBox()
   {
     return new BoundingBox(new Vector3(Position, 0), new Vector3(Position + m_Size, 0));
   }

   public BoundingBox CalculateWidgetBoundingBox()
   {
     return m_Widgets.CalculateWidgetArea();
   }
 }
}
