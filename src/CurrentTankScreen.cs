/*
 * Shows the player's fish tank. It lists the visible schools through the inherited paged list and
 * shows money and tank value in two stat panels. Side arrows lead to the freezer, the shop and the
 * next day. Rebuild refilters the schools, updates paging visibility and formats the totals; it
 * also runs whenever the school popup closes. Update shows a popup for each newly bred type in
 * turn, then checks for the end of the game. Advancing a day is deferred to the halfway point of
 * the bubble transition to the summary screen, where the tank, the play statistics and the summary
 * are updated in order.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Galactic_Aquarium
{
 class CurrentTankScreen : SchoolListScreen
 {
   Game m_Game;

   ButtonWidget m_ShopButton;
   ButtonWidget m_FreezerButton;
   TankSchoolPopup m_FishPopup;
   JustBredPopup m_JustBredPopup;
   TextDisplay m_CurrentMoney;
   TextDisplay m_CurrentValue;
   InfoPopup m_ScreenInfoPopup;

   /// <summary>
   /// Starts false, so the welcome popup appears on the first Activate. The public property lets
   /// other code read or reset it.
   /// </summary>
   bool m_ShownHelp;
   public bool HasShownHelp
   {
     get { return m_ShownHelp; }
     set { m_ShownHelp = value; }
   }

   /// <summary>
   /// The money panel is centred 300 pixels left of the screen centre and the tank value panel 300
   /// pixels right. Each panel has a background sprite, a title line and a value line, and the
   /// value text is filled in by Rebuild.
   /// </summary>
   public CurrentTankScreen(Game MainGame,
                            ScreenManager Manager)
     : base(Manager)
   {
     m_Game = MainGame;
     m_Title.Append("Fish Tank");

     ISpriteStore SpriteStore = (ISpriteStore)MainGame.Services.GetService(typeof(ISpriteStore));

     SpriteWidget StatInfoMoney = new SpriteWidget(Manager.SpriteBatch, SpriteStore.GetSprite("Stat Info"));
     StatInfoMoney.Position = new Vector2(Manager.WindowSize.X * 0.50f - 300, c_Line2BGYPos);
     Widgets.Add(StatInfoMoney);

     TextDisplay StatMoneyTitle = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
     StatMoneyTitle.Position = new Vector2(Manager.WindowSize.X * 0.50f - 300, c_Line1YPos);
     StatMoneyTitle.Append("Money");
     StatMoneyTitle.TextAlignment = TextDisplay.TextPosition.Centre;
     Widgets.Add(StatMoneyTitle);

     m_CurrentMoney = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
     m_CurrentMoney.Position = new Vector2(Manager.WindowSize.X * 0.50f - 300, c_Line2YPos);
     m_CurrentMoney.TextAlignment = TextDisplay.TextPosition.Centre;
     Widgets.Add(m_CurrentMoney);

     SpriteWidget StatInfoValue = new SpriteWidget(Manager.SpriteBatch, SpriteStore.GetSprite("Stat Info"));
     StatInfoValue.Position = new Vector2(Manager.WindowSize.X * 0.50f + 300, c_Line2BGYPos);
     Widgets.Add(StatInfoValue);

     TextDisplay StatValueTitle = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
     StatValueTitle.Position = new Vector2(Manager.WindowSize.X * 0.50f + 300, c_Line1YPos);
     StatValueTitle.Append("Tank Value");
     StatValueTitle.TextAlignment = TextDisplay.TextPosition.Centre;
     Widgets.Add(StatValueTitle);

     m_CurrentValue = new TextDisplay(Manager.SpriteBatch, Manager.MainFont);
     m_CurrentValue.Position = new Vector2(Manager.WindowSize.X * 0.50f + 300, c_Line2YPos);
     m_CurrentValue.TextAlignment = TextDisplay.TextPosition.Centre;
     Widgets.Add(m_CurrentValue);

     m_FishPopup = new TankSchoolPopup(Manager, MainGame);
     // Closing the school popup rebuilds the list and totals, so any change made to the tank
     // through the popup is shown.
     m_FishPopup.OnClose += Rebuild;
     m_JustBredPopup = new JustBredPopup(Manager);

     m_CurrentPageWidget.OnActivated += FishSelected;

     // Shop and Next Day sit right of the list window and are flipped to point right. Freezer sits
     // left of it, unflipped. Rows 1 and 3 set their heights in cells.
     m_ShopButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
     m_ShopButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
     m_ShopButton.FlipTextureHorizontal = true;
     m_ShopButton.Text = "Shop";
     m_ShopButton.OnActivated += GoToShop;
     m_ShopButton.Position = new Vector2(m_BGWindowPosition.X + m_BGWindowSize.X + c_SideButtonXOffset, m_BGWindowPosition.Y + c_Row1Buttons * c_CellSize);
     Widgets.Add(m_ShopButton);

     m_FreezerButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
     m_FreezerButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
     m_FreezerButton.Text = "Freezer";
     m_FreezerButton.OnActivated += GoToFreezer;
     m_FreezerButton.Position = new Vector2(m_BGWindowPosition.X - c_SideButtonXOffset, m_BGWindowPosition.Y + c_Row1Buttons * c_CellSize);
     Widgets.Add(m_FreezerButton);

     ButtonWidget NextDayButton = new ButtonWidget(SpriteStore, Manager.SpriteBatch, "Arrow", "Arrow Selected", Manager.MainFont);
     NextDayButton.TextAlignment = ButtonWidget.TextPosition.BelowMiddle;
     NextDayButton.FlipTextureHorizontal = true;
     NextDayButton.Text = "Next Day";
     NextDayButton.OnActivated += GoToNextDay;
     NextDayButton.Position = new Vector2(m_BGWindowPosition.X + m_BGWindowSize.X + c_SideButtonXOffset, m_BGWindowPosition.Y + c_Row3Buttons * c_CellSize);
     Widgets.Add(NextDayButton);

     // Gamepad navigation ties each side button to its neighbours. The page widget gets a left and
     // right target for each of its three rows. Its plain NavLeft/NavRight start at the row-1
     // targets.
     m_ShopButton.NavDown = m_NextPageButton;
     m_ShopButton.NavLeft = m_CurrentPageWidget;

     m_FreezerButton.NavDown = m_LastPageButton;
     m_FreezerButton.NavRight = m_CurrentPageWidget;

     m_NextPageButton.NavUp = m_ShopButton;
     m_NextPageButton.NavDown = NextDayButton;
     m_LastPageButton.NavUp = m_FreezerButton;

     NextDayButton.NavUp = m_NextPageButton;
     NextDayButton.NavLeft = m_CurrentPageWidget;

     m_CurrentPageWidget.NavLeftRow1 = m_FreezerButton;
     m_CurrentPageWidget.NavLeftRow2 = m_LastPageButton;
     m_CurrentPageWidget.NavLeftRow3 = m_LastPageButton;

     m_CurrentPageWidget.NavRightRow1 = m_ShopButton;
     m_CurrentPageWidget.NavRightRow2 = m_NextPageButton;
     m_CurrentPageWidget.NavRightRow3 = NextDayButton;

     m_CurrentPageWidget.NavLeft = m_CurrentPageWidget.NavLeftRow1;
     m_CurrentPageWidget.NavRight = m_CurrentPageWidget.NavRightRow1;

     CurrentWidget = m_ShopButton;
     m_ScreenInfoPopup = new InfoPopup(Manager);
     m_ScreenInfoPopup.Setup("Welcome to the Galactic Aquarium! The " +
                             "aim of the game is to breed each type " +
                             "of fish. This is your fish tank. Here, " +
                             "you can see how each of your schools is " +
                             "doing, sell your fish and send them to the " +
                             "freezer. As you can see, your tank is empty, " +
                             "so go to the shop to buy some fish.");
     m_ShownHelp = false;
   }

   /// <summary>
   /// GetSelectedSchool can return null, for example for an empty cell. In that case nothing opens.
   /// </summary>
   void FishSelected(FishPageWidget Widget)
   {
     School Fish = Widget.GetSelectedSchool();
     if (Fish != null)
     {
       m_FishPopup.SetSchool(Fish);
       ShowPopup(m_FishPopup, AudioComponent.SFX.Popup);
     }
   }

   void GoToShop(ButtonWidget Widget)
   {
     Manager.SetScreen(ScreenManager.Menus.ShopScreen);
     Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, false, Manager));
   }

   void GoToFreezer(ButtonWidget Widget)
   {
     Manager.SetScreen(ScreenManager.Menus.FreezerScreen);
     Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, false, Manager));
   }

   /// <summary>
   /// The day is not advanced here. TransitionHalfWay does it when the transition reports it is
   /// halfway.
   /// </summary>
   void GoToNextDay(ButtonWidget Widget)
   {
     Manager.SetScreen(ScreenManager.Menus.Summary);
     BubbleTransition Transition = new BubbleTransition(this, Manager.CurrentScreen, Manager);
     Transition.OnHalfWay += TransitionHalfWay;
     Manager.SetTransition(Transition);
   }

   /// <summary>
   /// Order matters. The tank advances first so the summary sees the new day. Summary.Setup must
   /// run before CalculatedNetWorth is read for the highest-net-worth record. Schools with age 0
   /// after the advance are counted as bred and added to FishBred under their type.
   /// </summary>
   private void TransitionHalfWay()
   {
     PlayStats Stats;

     Stats = m_Game.GetPlayStats();
     m_Game.GetCurrentTank().GoToNextDay(m_Game.GetFishDatabase(), m_Game.GetCurrentTank().GetBredTypes());
     Stats.NumDaysPlayed++;
     SummaryScreen Summary = (SummaryScreen)Manager.GetScreen(ScreenManager.Menus.Summary);
     Summary.Setup(m_Game);
     Stats.HighestNetWorth = Math.Max(Stats.HighestNetWorth, Summary.CalculatedNetWorth);

     foreach (School NewSchool in m_Game.GetCurrentTank().GetSchools())
     {
       if (NewSchool.GetAge() == 0)
       {
         Stats.FishBred[NewSchool.GetFishType()] += NewSchool.GetTotalNumFish();
       }
     }
   }

   /// <summary>
   /// Each call with no popup open takes at most one just-bred type and shows its popup. Further
   /// types wait until that popup is dismissed. The second IsPopupShowing check keeps the end-game
   /// transition from starting while a bred popup is up.
   /// </summary>
   public override void Update(GameTime gameTime)
   {
     if (!IsPopupShowing())
     {
       FishType NextType = m_Game.GetCurrentTank().GetNextTypeJustBred();
       if (NextType != null)
       {
         m_JustBredPopup.Setup(NextType);
         ShowPopup(m_JustBredPopup, AudioComponent.SFX.BredNewFish);
       }
       if (!IsPopupShowing())
       {
         if (m_Game.HasPlayerFinished())
         {
           Manager.SetScreen(ScreenManager.Menus.EndGameScreen);
           Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, true, Manager));
         }
       }
     }

     base.Update(gameTime);
   }

   public override void Draw(Vector2 Offset)
   {
     base.Draw(Offset);
   }

   /// <summary>
   /// The Y hint is shown only when no popup is open, matching the condition under which
   /// ButtonPressed acts on Y.
   /// </summary>
   public override void DrawButtonHelp()
   {
     base.DrawButtonHelp();

     if (!IsPopupShowing())
     {
       //Help
       Manager.DrawButtonHelp(Buttons.Y, "Info", ScreenManager.ButtonHelpPos.BottomLeft);
     }
   }

   public override void Activate()
   {
     base.Activate();

     if (!m_ShownHelp)
     {
       ShowPopup(m_ScreenInfoPopup, AudioComponent.SFX.Popup);
       m_ShownHelp = true;
     }
   }

   /// <summary>
   /// A school is listed and counted towards tank value only if it has fish, its type's ability is
   /// not Ghost and it is not in limbo. Hidden schools therefore add nothing to the shown value.
   /// </summary>
   protected override void Rebuild()
   {
     FishTank CurrentTank = m_Game.GetCurrentTank();

     m_SchoolsToDisplay.Clear();

     decimal CurrentValue = 0m;
     foreach (School NewSchool in CurrentTank.GetSchools())
     {
       if ((NewSchool.GetTotalNumFish() > 0) &&
           (NewSchool.GetFishType().GetAbility() != FishType.SpecialAbility.Ghost) &&
           !NewSchool.IsInLimbo())
       {
         m_SchoolsToDisplay.Add(NewSchool);
         CurrentValue += NewSchool.CalculateValue();
       }
     }

     RebuildScreen();

     // For example, with 3 pages MaxPageIndex is 2. On page 2 the next-page button is hidden; on
     // page 0 the last-page button is hidden. With no pages MaxPageIndex is -1, so both are
     // hidden.
     int MaxPageIndex = (m_Pages.Count - 1);

     if (MaxPageIndex > m_CurrentPage)
     {
       m_NextPageButton.Visible = true;
       m_NextPageButton.NavRight = null;
     }
     else
     {
       m_NextPageButton.Visible = false;
       m_NextPageButton.NavRight = m_ShopButton;
       // Focus is not left on a hidden button. It moves to the shop button whichever page button
       // was hidden.
       if (CurrentWidget == m_NextPageButton)
       {
         CurrentWidget = m_ShopButton;
       }
     }

     if (m_CurrentPage > 0)
     {
       m_LastPageButton.Visible = true;
       m_LastPageButton.NavLeft = null;
     }
     else
     {
       m_LastPageButton.Visible = false;
       m_LastPageButton.NavLeft = m_FreezerButton;
       if (CurrentWidget == m_LastPageButton)
       {
         CurrentWidget = m_ShopButton;
       }
     }

     m_CurrentMoney.ClearText();
     m_CurrentMoney.Append("$");
     // "N0" uses the current culture with grouping and no decimals. For example, a value of
     // 12345.6 shows as $12,346 under an English culture.
     m_CurrentMoney.Append(m_Game.GetCurrentTank().GetMoney().ToString("N0"));
     m_CurrentValue.ClearText();
     m_CurrentValue.Append("$");
     m_CurrentValue.Append(CurrentValue.ToString("N0"));
   }

   /// <summary>
   /// The base handler runs first. Y and Start are then acted on only when no popup is open. Each
   /// target screen's LastMenu is set to this screen before switching, so it can come back here.
   /// </summary>
   public override void ButtonPressed(Buttons Button)
   {
     base.ButtonPressed(Button);

     if (!IsPopupShowing())
     {
       if (Button == Buttons.Y)
       {
         BreedingGuide Guide = (BreedingGuide)Manager.GetScreen(ScreenManager.Menus.BreedingGuide);
         Guide.LastMenu = ScreenManager.Menus.CurrentTank;

         Manager.SetScreen(ScreenManager.Menus.BreedingGuide);
         Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, false, true, Manager));
       }
       else if (Button == Buttons.Start)
       {
         MainMenu NewScreen = (MainMenu)Manager.GetScreen(ScreenManager.Menus.MainMenu);
         NewScreen.LastMenu = ScreenManager.Menus.CurrentTank;

         Manager.SetScreen(ScreenManager.Menus.MainMenu);
         Manager.SetTransition(new SlideTransition(this, Manager.CurrentScreen, true, true, Manager));
       }
     }
   }
 }
}
