/*
 * Shows a popup where the player picks how many fish of one type to buy, sees the total cost, and
 * confirms or cancels. The constructor builds the widgets and links them for gamepad navigation.
 * SetTypeToBuy must run before the popup is used, because it stores the fish type and lays every
 * widget out around the fish sprite. UpdateValue redraws the cost line each time the amount
 * changes. OKPressed takes money from the current tank and adds a new school, while Cancel or the
 * B button just closes the popup.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Galactic_Aquarium
{
    class BuyFishScreen : Popup
    {
        /// <summary>
        /// c_FishPadding is the gap between the bottom of the fish sprite and the name text;
        /// c_TextPadding is the vertical step from the name line to the cost line.
        /// </summary>
        const float c_FishPadding = 32.0f;
        const float c_TextPadding = 32.0f;

        Game m_Game;
        /// <summary>
        /// Stays null until SetTypeToBuy runs, and both UpdateValue and OKPressed read it.
        /// </summary>
        FishType m_TypeToBuy;
        SpriteWidget m_FishSprite;
        NumberSelector m_AmountSelector;
        ButtonWidget m_BuyButton;
        ButtonWidget m_CancelButton;
        SpriteWidget m_PlusSymbol, m_MinusSymbol;
        /// <summary>
        /// The selected variants sit at the same positions as the plain plus and minus sprites, and
        /// Update switches their visibility with the selector's focus.
        /// </summary>
        SpriteWidget m_PlusSymbolSelected, m_MinusSymbolSelected;
        TextDisplay m_Name;
        TextDisplay m_Value;
        TextDisplay m_HowManyText;

        public BuyFishScreen(Game MainGame, ScreenManager Manager)
            : base(Manager)
        {
            m_Game = MainGame;

            ISpriteStore SpriteSheet = (ISpriteStore)MainGame.Services.GetService(typeof(ISpriteStore));

            m_FishSprite = new SpriteWidget(Manager.SpriteBatch);
            Widgets.Add(m_FishSprite);

            m_Name = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            Widgets.Add(m_Name);
            m_Name.TextAlignment = TextDisplay.TextPosition.Centre;

            m_Value = new TextDisplay(Manager.SpriteBatch, Manager.SmallFont);
            m_Value.TextAlignment = TextDisplay.TextPosition.Centre;
            Widgets.Add(m_Value);

            // The amount can be 1 to 10000, so a purchase always has at least one fish and a cost
            // of at least one unit price.
            m_AmountSelector = new NumberSelector(SpriteSheet, Manager.SpriteBatch, "Text Box", "Text Box Selected", Manager.MainFont);
            m_AmountSelector.MaxValue = 10000;
            m_AmountSelector.MinValue = 1;
            m_AmountSelector.Value = 1;
            // The handler is attached only after the first Value is set, so UpdateValue cannot run
            // here while no fish type has been chosen.
            m_AmountSelector.OnValueChanged += new NumberSelector.AmountChanged(UpdateValue);
            Widgets.Add(m_AmountSelector);

            m_PlusSymbol = new SpriteWidget(Manager.SpriteBatch, SpriteSheet.GetSprite("Plus"));
            Widgets.Add(m_PlusSymbol);
            m_MinusSymbol = new SpriteWidget(Manager.SpriteBatch, SpriteSheet.GetSprite("Minus"));
            Widgets.Add(m_MinusSymbol);

            m_PlusSymbolSelected = new SpriteWidget(Manager.SpriteBatch, SpriteSheet.GetSprite("Plus Selected"));
            Widgets.Add(m_PlusSymbolSelected);
            m_MinusSymbolSelected = new SpriteWidget(Manager.SpriteBatch, SpriteSheet.GetSprite("Minus Selected"));
            Widgets.Add(m_MinusSymbolSelected);

            m_HowManyText = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
            m_HowManyText.Append("How many do you want to buy?");
            m_HowManyText.TextAlignment = TextDisplay.TextPosition.Centre;
            Widgets.Add(m_HowManyText);

            
            m_BuyButton = new ButtonWidget(SpriteSheet, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont);
            m_BuyButton.Text = "OK";
            m_BuyButton.OnActivated += new ButtonWidget.Activated(OKPressed);
            Widgets.Add(m_BuyButton);

            m_CancelButton = new ButtonWidget(SpriteSheet, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont);
            m_CancelButton.Text = "Cancel";
            m_CancelButton.OnActivated += new ButtonWidget.Activated(CancelPressed);
            // SetTypeToBuy replaces this position when it lays out the screen.
            m_CancelButton.Position = new Vector2(374.0f, 300.0f);
            Widgets.Add(m_CancelButton);

            // Down from the selector goes to OK. Up from either button returns to the selector,
            // and left and right move between the two buttons.
            m_AmountSelector.NavDown = m_BuyButton;
            m_BuyButton.NavUp = m_AmountSelector;
            m_BuyButton.NavRight = m_CancelButton;
            m_CancelButton.NavUp = m_AmountSelector;
            m_CancelButton.NavLeft = m_BuyButton;

            // Focus starts on the selector, so the highlighted plus and minus sprites show as soon
            // as the popup opens.
            CurrentWidget = m_AmountSelector;
        }

        /// <summary>
        /// Rebuilds the cost line as unit cost times amount, formatted with "N0" (group separators,
        /// no decimals). For example, a unit cost of 250 and an amount of 5 shows "Cost: $1,250",
        /// drawn red if the current tank holds less than 1250 and white otherwise.
        /// </summary>
        void UpdateValue()
        {
            m_Value.ClearText();
            m_Value.Append("Cost: $");
            Decimal Cost = m_TypeToBuy.GetCost() * m_AmountSelector.Value;
            m_Value.Append(Cost.ToString("N0"));

            if (Cost > m_Game.GetCurrentTank().GetMoney())
            {
                m_Value.DrawColour = Microsoft.Xna.Framework.Color.Red;
            }
            else
            {
                m_Value.DrawColour = Microsoft.Xna.Framework.Color.White;
            }
        }

        /// <summary>
        /// Lays out top to bottom on the column x = half the sprite width. For a 200x100 sprite,
        /// the fish goes at (100, 50). The name sits c_FishPadding below the sprite's bounds, the
        /// cost 32 below that, the question 40 lower, and the selector 64 lower still, with minus
        /// and plus 128 to either side. OK and Cancel go 44 below the selector's bounds, at x - 128
        /// and x + 128.
        /// </summary>
        public void SetTypeToBuy(FishType Fish)
        {
            m_TypeToBuy = Fish;

            m_FishSprite.SetSprite(Fish.GetSprite());
            float FishX = 0.5f * Fish.GetSprite().SourceRectangle.Width;
            float FishY = 0.5f * Fish.GetSprite().SourceRectangle.Height;
            m_FishSprite.Position = new Vector2(FishX, FishY);

            m_Name.ClearText();
            m_Name.Append(Fish.GetName());

            // Needs m_TypeToBuy, which was set just above.
            UpdateValue();

            Vector2 TextPos = new Vector2(FishX, m_FishSprite.CalculateBoundingBox().Max.Y + c_FishPadding);
            m_Name.Position = TextPos;

            TextPos.Y += c_TextPadding;
            m_Value.Position = TextPos;

            TextPos.Y += (c_TextPadding + 8);
            m_HowManyText.Position = TextPos;

            TextPos.Y += 64;
            m_AmountSelector.Position = TextPos;
            BoundingBox AmountSelectorBounds = m_AmountSelector.CalculateBoundingBox();

            m_MinusSymbol.Position = m_AmountSelector.Position - new Vector2(128, 0);
            m_PlusSymbol.Position = m_AmountSelector.Position + new Vector2(128, 0);
            m_PlusSymbolSelected.Position = m_PlusSymbol.Position;
            m_MinusSymbolSelected.Position = m_MinusSymbol.Position;

            m_BuyButton.Position = new Vector2(FishX - 128.0f, AmountSelectorBounds.Max.Y + 44.0f);
            m_CancelButton.Position = new Vector2(FishX + 128.0f, AmountSelectorBounds.Max.Y + 44.0f);

            // A narrow sprite pulls the OK button too far left. For a sprite 100 wide, FishX is
            // 50, so OK lands at x = -78. All widgets then shift right by the negated left edge of
            // CalculateWidgetArea, which puts that edge at x = 0 and keeps their spacing.
            if (m_BuyButton.Position.X < 128.0f)
            {
                Vector2 Offset = new Vector2(-CalculateWidgetArea().Min.X, 0.0f);

                m_FishSprite.Position += Offset;
                m_BuyButton.Position += Offset;
                m_CancelButton.Position += Offset;
                m_Name.Position += Offset;
                m_Value.Position += Offset;
                m_AmountSelector.Position += Offset;
                m_MinusSymbol.Position += Offset;
                m_PlusSymbol.Position += Offset;
                m_MinusSymbolSelected.Position += Offset;
                m_PlusSymbolSelected.Position += Offset;
                m_HowManyText.Position += Offset;
            }
        }

        /// <summary>
        /// Recomputes the cost instead of reading the displayed text. If the tank can't afford it,
        /// only a sound plays and the popup stays open. Otherwise the money is deducted, a new
        /// school of the chosen size is added, and the type's FishBought count grows by the amount.
        /// </summary>
        private void OKPressed(ButtonWidget Button)
        {
            Decimal TotalValue = m_TypeToBuy.GetCost() * m_AmountSelector.Value;

            if (TotalValue > m_Game.GetCurrentTank().GetMoney())
            {
                Game.Audio.PlayCue(AudioComponent.SFX.CantAfford);
            }
            else
            {
                Game.Audio.PlayCue(AudioComponent.SFX.Cash);
                m_Game.GetCurrentTank().SubtractMoney(TotalValue);
                m_Game.GetCurrentTank().AddSchool(new School(m_TypeToBuy, m_AmountSelector.Value));
                m_Game.GetPlayStats().FishBought[m_TypeToBuy] += m_AmountSelector.Value;

                // The popup closes only after a successful purchase.
                Close();
            }
        }

        private void CancelPressed(ButtonWidget Button)
        {
            Close();
        }

        /// <summary>
        /// Shows the highlighted plus and minus sprites only while the amount selector has focus,
        /// so they mark which widget the gamepad is changing.
        /// </summary>
        public override bool Update(GameTime gameTime)
        {
            if (CurrentWidget == m_AmountSelector)
            {
                m_PlusSymbolSelected.Visible = true;
                m_MinusSymbolSelected.Visible = true;
            }
            else
            {
                m_PlusSymbolSelected.Visible = false;
                m_MinusSymbolSelected.Visible = false;
            }

            return base.Update(gameTime);
        }

        /// <summary>
        /// B works like Cancel; the button is still passed to the base popup afterwards.
        /// </summary>
        public override void ButtonPressed(Buttons Button)
        {
            if (Button == Buttons.B)
            {
                CancelPressed(null);
            }

            base.ButtonPressed(Button);
        }
    }
}
