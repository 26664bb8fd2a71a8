/*
 * Modal message popup: a top-centred text block with one OK button below it, closed by OK or B.
 * Setup sets the text and places the button.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galactic_Aquarium
{
    class InfoPopup : Popup
    {
        const float c_MaxWidth = 1024;

        TextDisplay m_Text;
        
        ButtonWidget m_OKButton;

        public InfoPopup(ScreenManager Manager) : base(Manager) 
        {
			m_Text = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            m_Text.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            m_Text.MaxWidth = c_MaxWidth;
            m_Text.Position = new Vector2(512.0f, 0.0f);
            Widgets.Add(m_Text);

            ISpriteStore sprites = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));
            m_OKButton = new ButtonWidget(sprites, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont);
            m_OKButton.TextAlignment = ButtonWidget.TextPosition.Centre;
            m_OKButton.Text = "OK";
            m_OKButton.OnActivated += OKPressed;
            Widgets.Add(m_OKButton);
            CurrentWidget = m_OKButton;
        }

        public void Setup(string Text)
        {
            m_Text.ClearText();
            m_Text.Append(Text);
            // The button sits 96 pixels below the text's measured bottom edge, so longer text
            // pushes it lower.
            m_OKButton.Position = new Vector2(512.0f, m_Text.CalculateBoundingBox().Max.Y + 96.0f);
        }

        void OKPressed(ButtonWidget Button)
        {
            Close();
        }

        public override void ButtonPressed(Buttons Button)
        {
            // B closes the popup the same way as OK, then the press still goes to the base
            // handler.
            if (Button == Buttons.B)
            {
                OKPressed(null);
            }

            base.ButtonPressed(Button);
        }
    }

}
