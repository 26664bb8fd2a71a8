/*
 * Popup for selling fish from one school, either a chosen number or the whole school, paying money
 * and counting the sale in play stats. SetSchoolToSell must run before the popup is shown, since
 * it fills the text, sets the selector's upper bound and lays out every widget relative to the
 * fish sprite. A button handler does the sale, plays the cash sound, records the result in Sold
 * and closes, so callers read Sold after closing. Gamepad focus starts on the amount selector and
 * moves between it and the three bottom buttons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galactic_Aquarium
{
  class SellFishScreen : Popup
  {
    /// <summary>
    /// Vertical gaps used by SetSchoolToSell: sprite bottom to name, and between the text lines.
    /// </summary>
    const float c_FishPadding = 32;
    const float c_TextPadding = 32;

    Game m_Game;
    School m_SchoolToSell;
    /// <summary>
    /// True only after a completed sale; Cancel and Start set it false.
    /// </summary>
    bool m_Sold;
    /// <summary>
    /// Decides which container loses the school when all of its fish are sold.
    /// </summary>
    bool m_IsInFreezer;

    SpriteWidget m_FishSprite;

    NumberSelector m_AmountSelector;
    ButtonWidget m_SellButton;
    ButtonWidget m_CancelButton;
    ButtonWidget m_SellAllButton;
    SpriteWidget m_PlusSymbol;
    SpriteWidget m_MinusSymbol;
    SpriteWidget m_PlusSymbolSelected;
    SpriteWidget m_MinusSymbolSelected;

    TextDisplay m_Name;
    TextDisplay m_Value;
    TextDisplay m_HowManyText;

    public bool Sold
    {
      get
      {
        return m_Sold;
      }
    }

    public SellFishScreen(Game MainGame, ScreenManager Manager)
      : base(Manager)
    {
      m_Game = MainGame;

      ISpriteStore Store = (ISpriteStore)MainGame.Services.GetService(typeof(ISpriteStore));

      m_FishSprite = new SpriteWidget(Manager.SpriteBatch);
      Widgets.Add(m_FishSprite);

      m_Name = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
      Widgets.Add(m_Name);
      m_Name.TextAlignment = TextDisplay.TextPosition.Centre;

      m_Value = new TextDisplay(Manager.SpriteBatch, Manager.SmallFont);
      m_Value.TextAlignment = TextDisplay.TextPosition.Centre;
      Widgets.Add(m_Value);

      m_AmountSelector = new NumberSelector(Store, Manager.SpriteBatch, "Text Box", "Text Box Selected", Manager.MainFont);
      // This bound holds until SetSchoolToSell replaces it with the school's fish count.
      m_AmountSelector.MaxValue = 200;
      m_AmountSelector.MinValue = 1;
      m_AmountSelector.Value = 10;
      // Subscribed after the starting value is set, because UpdateValue needs a school, which only
      // SetSchoolToSell provides.
      m_AmountSelector.OnValueChanged += UpdateValue;
      Widgets.Add(m_AmountSelector);

      m_PlusSymbol = new SpriteWidget(Manager.SpriteBatch, Store.GetSprite("Plus"));
      Widgets.Add(m_PlusSymbol);

      m_MinusSymbol = new SpriteWidget(Manager.SpriteBatch, Store.GetSprite("Minus"));
      Widgets.Add(m_MinusSymbol);

      m_PlusSymbolSelected = new SpriteWidget(Manager.SpriteBatch, Store.GetSprite("Plus Selected"));
      Widgets.Add(m_PlusSymbolSelected);

      m_MinusSymbolSelected = new SpriteWidget(Manager.SpriteBatch, Store.GetSprite("Minus Selected"));
      Widgets.Add(m_MinusSymbolSelected);

      m_HowManyText = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
      m_HowManyText.Append("How many do you want to sell?");
      m_HowManyText.TextAlignment = TextDisplay.TextPosition.Centre;
      Widgets.Add(m_HowManyText);

      //bottom options
      m_SellButton = new ButtonWidget(Store, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont);
      m_SellButton.Text = "OK";
      m_SellButton.OnActivated += OKPressed;
      Widgets.Add(m_SellButton);

      m_CancelButton = new ButtonWidget(Store, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont);
      m_CancelButton.Text = "Cancel";
      m_CancelButton.OnActivated += CancelPressed;
      Widgets.Add(m_CancelButton);

      m_SellAllButton = new ButtonWidget(Store, Manager.SpriteBatch, "Medium Button", "Medium Button Selected", Manager.MainFont);
      m_SellAllButton.Text = "Sell All";
      m_SellAllButton.OnActivated += SellAllPressed;
      Widgets.Add(m_SellAllButton);

      //set up which item is the first to select
      m_AmountSelector.NavDown = m_CancelButton;

      //set up nav for all the widgets
      m_SellButton.NavUp = m_AmountSelector;
      // Down from the selector lands on Cancel, the middle button; the bottom row links left and
      // right, and each button goes back up to the selector.
      m_SellButton.NavRight = m_CancelButton;

      m_CancelButton.NavUp = m_AmountSelector;
      m_CancelButton.NavLeft = m_SellButton;
      m_CancelButton.NavRight = m_SellAllButton;

      m_SellAllButton.NavLeft = m_CancelButton;
      m_SellAllButton.NavUp = m_AmountSelector;

      // Setting through the property calls OnSelect, so the selector starts focused.
      CurrentWidget = m_AmountSelector;
    }
    private void UpdateValue()
    {
      m_Value.ClearText();
      m_Value.Append("Value: $");

      // Priced for the chosen amount and shown with group separators and no decimals in the
      // current culture, for example 12345.6 as 12,346.
      decimal Value = m_SchoolToSell.CalculateValue(m_AmountSelector.Value);
      m_Value.Append(Value.ToString("N0"));
    }
    public void SetSchoolToSell(School SchoolToSell, bool IsInFreezer)
    {
      m_SchoolToSell = SchoolToSell;
      m_IsInFreezer = IsInFreezer;

      //update fish sprite
      m_FishSprite.SetSprite(SchoolToSell.GetDisplayedType().GetSprite());

      // Half the sprite size; the whole layout column is centred on x = HalfWidth.
      float HalfWidth = (0.5f * SchoolToSell.GetDisplayedType().GetSprite().SourceRectangle.Width);
      float HalfHeight = (0.5f * SchoolToSell.GetDisplayedType().GetSprite().SourceRectangle.Height);
      
      m_FishSprite.Position = new Vector2(HalfWidth, HalfHeight);

      //update stepper amount
      m_AmountSelector.MaxValue = SchoolToSell.GetTotalNumFish();

      //update informational text
      m_Name.ClearText();
      m_Name.Append(SchoolToSell.GetDisplayedType().GetName());

      // Recomputes the value text now that the school and its new maximum are set.
      UpdateValue();

      //update widget positions
      Vector2 DrawPos = new Vector2(HalfWidth, m_FishSprite.CalculateBoundingBox().Max.Y + c_FishPadding); 
      m_Name.Position = DrawPos;

      DrawPos.Y += c_TextPadding;
      m_Value.Position = DrawPos;

      DrawPos.Y += c_TextPadding;
      DrawPos.Y += 8.0f; //extra padding because of numeric choice
      
      m_HowManyText.Position = DrawPos;

      // Leaves room below the question text for the selector.
      DrawPos.Y += 64.0f;

      m_AmountSelector.Position = DrawPos;
      // Measured after the selector is placed, so the button row sits 44 below its bottom edge.
      BoundingBox AmountBox = m_AmountSelector.CalculateBoundingBox();

      //symbol positions based on amount selector pos
      m_MinusSymbol.Position = m_AmountSelector.Position - new Vector2(128, 0);
      // Minus and plus sit 128 either side of the selector; the selected variants overlay the same
      // spots and are toggled in Update.
      m_PlusSymbol.Position = m_AmountSelector.Position + new Vector2(128, 0);
      
      m_PlusSymbolSelected.Position = m_PlusSymbol.Position;
      m_MinusSymbolSelected.Position = m_MinusSymbol.Position;

      //position bottom buttons
      m_SellButton.Position = new Vector2(HalfWidth - 160, AmountBox.Max.Y + 44);
      // Buttons are 160 apart around HalfWidth; with HalfWidth 40, OK lands at x = -120, which
      // triggers the shift below.
      m_CancelButton.Position = new Vector2(HalfWidth, AmountBox.Max.Y + 44);
      m_SellAllButton.Position = new Vector2(HalfWidth + 160, AmountBox.Max.Y + 44);

      //get leftmost border of window, and move everything right if the ok button is off that border
      if (m_SellButton.Position.X < 128)
      {
        // Shifts by the negative of the leftmost widget edge, so that edge lands at x = 0; the
        // area starts from a box at the origin, so Min.X is at most 0 and the shift never moves
        // left.
        Vector2 Move = new Vector2(-CalculateWidgetArea().Min.X, 0);

        m_FishSprite.Position += Move;
        m_SellButton.Position += Move;
        m_CancelButton.Position += Move;
        m_SellAllButton.Position += Move;
        m_Name.Position += Move;
        m_Value.Position += Move;
        m_AmountSelector.Position += Move;
        m_MinusSymbol.Position += Move;
        m_PlusSymbol.Position += Move;
        m_MinusSymbolSelected.Position += Move;
        m_PlusSymbolSelected.Position += Move;
        m_HowManyText.Position += Move;
      }
    }
    void OKPressed(ButtonWidget Button)
    {
      //sold all the fish
      if (m_AmountSelector.Value >= m_SchoolToSell.GetTotalNumFish())
      {
        // Choosing at least the school's count sells it all: the total, not the chosen amount, is
        // counted and priced, and the school is removed.
        m_Game.GetPlayStats().FishSold[m_SchoolToSell.GetFishType()] +=
          m_SchoolToSell.GetTotalNumFish();

        // Money goes to the current tank even when the school is in the freezer.
        m_Game.GetCurrentTank().AddMoney(m_SchoolToSell.CalculateValue());

        //remove school from whatever tank we're looking at
        if (m_IsInFreezer)
        {
          m_Game.GetFreezer().RemoveSchool(m_SchoolToSell);
        }
        else
        {
          m_Game.GetCurrentTank().RemoveSchool(m_SchoolToSell);
        }
      }
      //partial sell
      else
      {
        m_Game.GetPlayStats().FishSold[m_SchoolToSell.GetFishType()] +=
          m_AmountSelector.Value;

        m_Game.GetCurrentTank().AddMoney(
          m_SchoolToSell.CalculateValue(m_AmountSelector.Value));

        // Stats and money are booked from the school before SellFish reduces it.
        m_SchoolToSell.SellFish(m_AmountSelector.Value);
      }

      Game.Audio.PlayCue(AudioComponent.SFX.Cash);

      m_Sold = true;
      Close();
    }
    void SellAllPressed(ButtonWidget Button)
    {
      // Same as the full-sale branch of OKPressed, whatever the selector shows.
      m_Game.GetPlayStats().FishSold[m_SchoolToSell.GetFishType()] +=
        m_SchoolToSell.GetTotalNumFish();

      m_Game.GetCurrentTank().AddMoney(m_SchoolToSell.CalculateValue());

        //remove school from whatever tank we're looking at
        if (m_IsInFreezer)
        {
          m_Game.GetFreezer().RemoveSchool(m_SchoolToSell);
        }
        else
        {
          m_Game.GetCurrentTank().RemoveSchool(m_SchoolToSell);
        }

      Game.Audio.PlayCue(AudioComponent.SFX.Cash);

      m_Sold = true;
      Close();
    }
    void CancelPressed(ButtonWidget Button)
    {
      m_Sold = false;
      Close();
    }
    public override bool Update(GameTime gameTime)
    {
      // Highlighted plus and minus show only while the selector has focus.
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
    public override void ButtonPressed(Buttons Button)
    {
      if (Button == Buttons.Start)
      {
        // Start cancels, then is still passed on to the base handler.
        CancelPressed(null);
      }

      base.ButtonPressed(Button);
    }
  }
}
