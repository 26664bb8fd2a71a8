/*
 * A popup that congratulates the player on breeding a fish type for the first time. It shows that
 * type's sprite, a message beneath the sprite and an OK button beneath the message. Setup must be
 * called with the fish type before the popup is shown, because it fills in the message and lays
 * out every widget. OK and B both close the popup.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Galactic_Aquarium
{
    class JustBredPopup : Popup
    {
        SpriteWidget m_FishSprite;
        TextDisplay m_Message;
        ButtonWidget m_OKButton;
        
        public JustBredPopup(ScreenManager Manger)
            : base(Manger)
        {
            m_FishSprite = new SpriteWidget(Manager.SpriteBatch);
            m_FishSprite.Origin = SpriteWidget.SpriteOrigin.TopLeft;
            Widgets.Add(m_FishSprite);
            
            m_Message = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            m_Message.TextAlignment = TextDisplay.TextPosition.TopMiddle;
            Widgets.Add(m_Message);
            
            ISpriteStore Sprites = (ISpriteStore)Manager.Game.Services.GetService(typeof(ISpriteStore));
            m_OKButton = new ButtonWidget(Sprites, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont);
            m_OKButton.Text = "OK";
            m_OKButton.OnActivated += new ButtonWidget.Activated(OKClicked);
            Widgets.Add(m_OKButton);
            
            CurrentWidget = m_OKButton;
        }
        
        void OKClicked(ButtonWidget Button)
        {
            Close();
        }

        public void Setup(FishType Fish)
        {
            m_FishSprite.SetSprite(Fish.GetSprite());
            // The layout starts with the sprite's top-left corner at the origin. The message and
            // the button are then placed relative to the sprite.
            m_FishSprite.Position = new Vector2();

            m_Message.ClearText();
            m_Message.Append("Congratulations! You just bred your first ");
            m_Message.Append(Fish.GetName());
            // The message is centred on the sprite's centre X and starts at the sprite's bottom
            // edge, which is its source height.
            m_Message.Position = new Vector2(Fish.GetSprite().Centre.X, Fish.GetSprite().SourceRectangle.Height);
            
            // The OK button sits 72 pixels below the bottom of the message.
            m_OKButton.Position = new Vector2(Fish.GetSprite().Centre.X, m_Message.CalculateBoundingBox().Max.Y + 72);
            
            // Centred text that is wider than the sprite reaches left of zero. All three widgets
            // are then shifted right by the overhang. For example, a 300-wide message centred at X
            // 64 has a left edge of -86, so everything moves right by 86.
            float XOffset = CalculateWidgetArea().Min.X;
            if (XOffset < 0)
            {
                Vector2 Offset = new Vector2(-XOffset, 0);
                m_FishSprite.Position += Offset;
                m_Message.Position += Offset;
                m_OKButton.Position += Offset;
            }
        }

        public override void ButtonPressed(Buttons Button)
        {
            // B closes the popup just as OK does, and the base popup still receives the press.
            if (Button == Buttons.B)
                OKClicked(null);
            
            base.ButtonPressed(Button);
        }
    }
}
