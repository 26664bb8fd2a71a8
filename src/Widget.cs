using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Galactic_Aquarium
{
    /// <summary>
    /// Base for all UI elements. Update, Draw, selection hooks and bounds do nothing by default.
    /// </summary>
    class Widget
    {
        #region Constants
        public static readonly Color c_UnselectedTextColour = new Color(32, 72, 210, 255);
        public static readonly Color c_SelectedTextColour = new Color(255, 240, 0, 255);
        #endregion
        
        #region Member Variables

        Vector2 m_Position;
        /// <summary>
        /// Defaults to false. It only affects later Position assignments; an already stored
        /// position is not re-rounded.
        /// </summary>
        bool m_ClampPos;
        
        SpriteBatch m_SpriteBatch;

        Widget m_NavUp;
        Widget m_NavDown;
        Widget m_NavLeft;
        Widget m_NavRight;

        /// <summary>
        /// Never written by this class. Subclasses manage them, and callers only read them.
        /// </summary>
        protected float m_FirstRepeatTimer;
        protected float m_MultipleRepeatTimer;

        /// <summary>
        /// A general object that can be used for anything that needs to be associated with a widget
        /// </summary>
        public object Tag;
        #endregion

        #region Properties
        
        public bool ClampPos
        {
            set { m_ClampPos = value; }
        }

        /// <summary>
        /// This should always be used to set the position; it makes sure the coordaites are rounded, if that's what
        /// you want it to do (ClampPos is set to true).
        /// </summary>
        public Vector2 Position
        {
            get { return m_Position; }
            set
            {
                if (m_ClampPos)
                {
                    // The int cast truncates toward zero, so 3.9 becomes 3 and -2.7 becomes -2.
                    m_Position = new Vector2((int)value.X, (int)value.Y);
                }
                else
                {
                    m_Position = value;
                }
            }
        }

        protected SpriteBatch SpriteBatch
        {
            get { return m_SpriteBatch; }
        }

        /// <summary>
        /// Starts true from the constructor.
        /// </summary>
        public bool Visible
        {
            get;
            set;
        }

        /// <summary>
        /// The widget with nav up from this one should be set up with the nav down to this one. The
        /// names up and down are purely descriptive; it isn't actually reliant on screenspace.
        /// </summary>
        public Widget NavUp
        {
            get { return m_NavUp; }
            set { m_NavUp = value; }
        }

        /// <summary>
        /// Assigning a link never updates the other widget's reverse link.
        /// </summary>
        public Widget NavDown
        {
            get { return m_NavDown; }
            set { m_NavDown = value; }
        }

        /// <summary>
        /// The widget with nav left from this one should be set up with the nav right to this one. The
        /// names left and right are purely descriptive; it isn't actually reliant on screenspace.
        /// </summary>
        public Widget NavLeft
        {
            get { return m_NavLeft; }
            set { m_NavLeft = value; }
        }

        public Widget NavRight
        {
            get { return m_NavRight; }
            set { m_NavRight = value; }
        }

        public float FirstRepeatTimer
        {
            get { return m_FirstRepeatTimer; }
        }

        public float MultipleRepeatTimer
        {
            get { return m_MultipleRepeatTimer; }
        }
        #endregion

        public Widget(SpriteBatch SpriteBatch)
        {
            Visible = true;

            m_SpriteBatch = SpriteBatch;
        }

        public virtual void Update(GameTime gameTime)
        {

        }

        public virtual void Draw(Vector2 Offset)
        {

        }

        /// <summary>
        /// Returns whether the widget repeats the button. If it returns true the screen should
        /// keep sending a repeat event every so often.
        /// </summary>
        /// <param name="Button"></param>
        /// <returns></returns>
        public virtual bool ButtonPressed(Buttons Button)
        {
            // By default every button is reported as repeating.
            return true;
        }

        /// <summary>
        /// Called when a non-anchor widget is deselected. Anchor widgets are never deselected.
        /// </summary>
        public virtual void OnDeselect()
        {

        }
        /// <summary>
        /// Receives the widget that was selected before this one.
        /// </summary>
        public virtual void OnSelect(Widget LastWidget)
        {

        }
        
        public virtual BoundingBox CalculateBoundingBox()
        {
            // The default is an empty box at the origin. Merging it into other bounds stretches
            // them to include the origin.
            return new BoundingBox();
        }
    }
}
