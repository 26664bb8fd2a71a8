/*
 * Plays the real game through GameDriver by pressing keys, then checks the tank, sell, freezer and
 * shop screens by reading their private widgets with reflection. Get walks the class hierarchy to
 * find a field, and Text reads the buffer behind a TextDisplay. Tap waits for closing popups to
 * finish before each key, and for screen transitions afterwards, so no press is dropped.
 * StartInTank runs an optional setup on the game before the intro, then lands on the tank screen
 * with its help closed; GoTo does the same for screens reached later, whose first visit also opens
 * help.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Galactic_Aquarium.Tests
{
    /// <summary>The fish tank, selling, the freezer and the shop, played with keys on the real game.</summary>
    public class TankTests
    {
        // Helpers: the screens' private widgets, and keys pressed once closing popups (which ignore keys) have gone.

        static T Get<T>(object Owner, string Name)
        {
            // Private fields of a base class are not returned by GetField on a derived type, so
            // each type up the chain is searched in turn.
            for (Type T0 = Owner.GetType(); T0 != null; T0 = T0.BaseType)
            {
                FieldInfo Field = T0.GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (Field != null) return (T)Field.GetValue(Owner);
            }
            // A renamed or missing widget field fails the test here, naming the runtime type.
            throw new MissingFieldException(Owner.GetType().Name, Name);
        }

        static string Text(object Owner, string Name)
        {
            // Reads the text a TextDisplay holds rather than what was drawn.
            return Get<StringBuilder>(Get<TextDisplay>(Owner, Name), "m_SingleLineText").ToString();
        }

        static List<Popup> Popups(Screen S) { return Get<List<Popup>>(S, "m_Popups"); }
        /// <summary>
        /// The topmost popup is the last in the list; null when none is open.
        /// </summary>
        static Popup Top(GameDriver D) { return Popups(D.Current).LastOrDefault(); }
        /// <summary>
        /// "N0" gives grouped thousands with no decimals under the current culture. This is the
        /// money format the expected screen text is built with.
        /// </summary>
        static string Money(decimal Amount) { return "$" + Amount.ToString("N0"); }

        /// <summary>Presses the keys in turn, each once no popup is closing (closing popups ignore keys), and waits for that again.</summary>
        static void Tap(GameDriver D, params Keys[] Presses)
        {
            foreach (Keys Key in Presses)
            {
                // Waits before each key, because a popup that is still closing would swallow it.
                D.RunUntil(() => !Popups(D.Current).Any(P => P.IsClosing));
                D.Press(Key);
            }
            // After the last key, waits for any screen transition and closing popups, so the
            // assertions see the settled state.
            D.RunUntil(() => !D.Manager.IsTransitionPlaying() && !Popups(D.Current).Any(P => P.IsClosing));
        }

        /// <summary>
        /// Starts a game (Setup may stock its tank or freezer first), goes to the tank and closes the help.
        /// </summary>
        static GameDriver StartInTank(Action<Game, FishTypeDB> Setup = null)
        {
            GameDriver D = new GameDriver();
            // Setup runs before the intro, so the tank screen builds its pages from the stocked
            // schools.
            if (Setup != null) Setup(D.Game, D.Game.GetFishDatabase());
            D.StartFromIntro();
            D.CloseHelp();
            return D;
        }

        static void GoTo<TScreen>(GameDriver D) where TScreen : Screen
        {
            D.WaitFor<TScreen>();
            // The first visit to a screen opens its help InfoPopup, which must be closed before
            // keys reach the screen.
            Assert.IsType<InfoPopup>(Top(D)); // the help on the first visit
            D.CloseHelp();
        }

        [Fact]
        public void TankPagesSchoolsShowsTheirFactsAndFreezesOne()
        {
            School Blue = null;
            using (GameDriver D = StartInTank((G, DB) =>
            {
                // 96 single-fish Red Guppy schools, worth $5 each, fill exactly one page, which
                // pushes the Blue school onto a second.
                for (int i = 0; i < 96; ++i) G.GetCurrentTank().AddSchool(new School(DB.GetType("Red Guppy"), 1));
                Blue = new School(DB.GetType("Blue Guppy"), DB.GetType("Blue Guppy"), 3, 10, 2, 1); // $8 a fish: 7 + 2/2 + 1/4
                G.GetCurrentTank().AddSchool(Blue);
            }))
            {
                CurrentTankScreen Tank = (CurrentTankScreen)D.Current;
                Assert.Equal(2, Get<List<FishPage>>(Tank, "m_Pages").Count); // 96 cells a page
                Assert.Equal(Money(1000), Text(Tank, "m_CurrentMoney"));
                Assert.Equal(Money(96 * 5 + 66), Text(Tank, "m_CurrentValue"));
                Assert.False(Get<ButtonWidget>(Tank, "m_LastPageButton").Visible);

                // Down then A moves focus from Shop to Next Page and presses it. The Next Page
                // button hides on the last page and the Last Page button appears.
                Tap(D, Keys.Down, Keys.A); // Shop -> Next Page, pressed
                Assert.False(Get<ButtonWidget>(Tank, "m_NextPageButton").Visible);
                Assert.True(Get<ButtonWidget>(Tank, "m_LastPageButton").Visible);
                Tap(D, Keys.Left); // Shop -> the page
                Assert.Same(Blue, Get<FishPageWidget>(Tank, "m_CurrentPageWidget").GetSelectedSchool());
                Assert.Equal("Blue Guppy (10)      $66      Age: 3", Text(Tank, "m_CurrentFishInfo"));

                Tap(D, Keys.A);
                TankSchoolPopup Popup = Assert.IsType<TankSchoolPopup>(Top(D));
                Assert.Equal(new[] { "Blue Guppy", "Value: $66", "Age: 3 days old", "Total number in school: 10",
                                     "Number underweight: 2", "Number seriously underweight: 1" },
                             new[] { "m_Name", "m_Value", "m_Age", "m_NumFish", "m_NumUnderweight", "m_NumSeriouslyUnderweight" }
                                 .Select(N => Text(Popup, N)));
                Tap(D, Keys.A); // Close
                Assert.False(Tank.IsPopupShowing());
                Assert.Contains(Blue, D.Game.GetCurrentTank().GetSchools());

                // The school popup's buttons run Close, Sell, Freeze from right to left. Freezing
                // removes the school from the tank; the emptied second page is dropped and the
                // view returns to page 1.
                Tap(D, Keys.A, Keys.Left, Keys.Left, Keys.A); // the popup, Close -> Sell -> Freeze
                Assert.DoesNotContain(Blue, D.Game.GetCurrentTank().GetSchools());
                Assert.Contains(Blue, D.Game.GetFreezer().GetSchools());
                Assert.Single(Get<List<FishPage>>(Tank, "m_Pages")); // the emptied page goes, back on page 1
                Assert.False(Get<ButtonWidget>(Tank, "m_LastPageButton").Visible);
                Assert.Equal(Money(96 * 5), Text(Tank, "m_CurrentValue"));
            }
        }

        [Fact]
        public void SellingPartOfASchoolKeepsTheRestCancelKeepsAllAndSellAllSellsAll()
        {
            School Red = null;
            using (GameDriver D = StartInTank((G, DB) =>
            {
                // 8 healthy × $7 + 2 underweight × $3.50 = $63 for the whole school.
                Red = new School(DB.GetType("Red Guppy"), DB.GetType("Red Guppy"), 2, 10, 2, 0); // $7 a healthy fish
                G.GetCurrentTank().AddSchool(Red);
            }))
            {
                FishTank Tank = D.Game.GetCurrentTank();
                FishType RedType = Red.GetFishType();
                Tap(D, Keys.Left, Keys.A, Keys.Left, Keys.A); // Shop -> the page, its popup: Close -> Sell
                SellFishScreen Sell = Assert.IsType<SellFishScreen>(Top(D));
                NumberSelector Amount = Get<NumberSelector>(Sell, "m_AmountSelector");
                Assert.Equal(10, Amount.Value);
                Assert.Equal("Value: $63", Text(Sell, "m_Value"));
                Tap(D, Keys.Right); // no more than the school
                Assert.Equal(10, Amount.Value);
                // Four Left presses take the amount from 10 down to 6.
                Tap(D, Keys.Left, Keys.Left, Keys.Left, Keys.Left);
                Assert.Equal(6, Amount.Value);
                // Selling 6: the 2 underweight first at $3.50 each ($7), then 4 healthy at $7
                // ($28), for $35 in all.
                Assert.Equal("Value: $35", Text(Sell, "m_Value")); // the two underweight go first

                Tap(D, Keys.Down, Keys.A); // Cancel
                Assert.IsType<TankSchoolPopup>(Top(D));
                Assert.Equal(1000m, Tank.GetMoney());
                Assert.Equal(10, Red.GetTotalNumFish());

                Tap(D, Keys.A, Keys.Left, Keys.A); // Sell again, Cancel -> OK
                Assert.False(D.Current.IsPopupShowing());
                // OK credits the $35 and adds the 6 sold fish to the play stats. The 4 left are
                // all healthy, worth $28.
                Assert.Equal(1035m, Tank.GetMoney());
                Assert.Equal(6m, D.Game.GetPlayStats().FishSold[RedType]);
                Assert.Contains(Red, Tank.GetSchools());
                Assert.Equal(4, Red.GetTotalNumFish());
                Assert.Equal(0, Red.GetNumUnderweight());
                Assert.Equal("Red Guppy (4)      $28      Age: 2", Text(D.Current, "m_CurrentFishInfo"));

                Tap(D, Keys.A, Keys.A, Keys.Right, Keys.Right, Keys.A); // the popup, Sell, OK -> Cancel -> Sell All
                // Sell All takes the last 4 for $28 (1035 + 28), removes the school, and brings
                // the total sold to 10.
                Assert.Equal(1063m, Tank.GetMoney());
                Assert.Equal(10m, D.Game.GetPlayStats().FishSold[RedType]);
                Assert.DoesNotContain(Red, Tank.GetSchools());
                Assert.Equal(Money(1063), Text(D.Current, "m_CurrentMoney"));
                Assert.Equal(Money(0), Text(D.Current, "m_CurrentValue"));
            }
        }

        [Fact]
        public void FreezerSellsAndDefrostsItsSchools()
        {
            School Red = null, Angel = null;
            using (GameDriver D = StartInTank((G, DB) =>
            {
                G.GetFreezer().AddSchool(Red = new School(DB.GetType("Red Guppy"), 10));
                G.GetFreezer().AddSchool(Angel = new School(DB.GetType("Angel Fish"), 4));
            }))
            {
                Freezer Freezer = D.Game.GetFreezer();
                FishTank Tank = D.Game.GetCurrentTank();
                Tap(D, Keys.Left, Keys.A); // Shop -> (empty page) -> Freezer
                GoTo<FreezerScreen>(D);
                FreezerScreen Screen = (FreezerScreen)D.Current;
                // 10 Red Guppies at $5 plus 4 Angel Fish at $40.
                Assert.Equal(Money(50 + 160), Text(Screen, "m_CurrentValue"));

                FishPageWidget Page = Get<FishPageWidget>(Screen, "m_CurrentPageWidget");
                Tap(D, Keys.Left); // Tank -> the page, nearest school: the Angel (1x2) right of the Guppy
                Assert.Same(Angel, Page.GetSelectedSchool());
                Tap(D, Keys.Left);
                Assert.Same(Red, Page.GetSelectedSchool());
                Tap(D, Keys.Right);
                Assert.Same(Angel, Page.GetSelectedSchool());
                Tap(D, Keys.A);
                Assert.IsType<FreezerSchoolPopup>(Top(D));
                Tap(D, Keys.A); // Close
                Assert.False(Screen.IsPopupShowing());
                Assert.Equal(2, Freezer.GetNumSchools());

                Tap(D, Keys.A, Keys.Left, Keys.A); // the popup, Close -> Sell
                Assert.IsType<SellFishScreen>(Top(D));
                // The amount defaults to the whole school, so OK sells all 4 Angels for $160,
                // bringing the tank's money to 1160.
                Tap(D, Keys.Down, Keys.Left, Keys.A); // Cancel -> OK, with all 4
                Assert.False(Screen.IsPopupShowing());
                Assert.DoesNotContain(Angel, Freezer.GetSchools());
                Assert.DoesNotContain(Angel, Tank.GetSchools());
                Assert.Equal(1160m, Tank.GetMoney());
                Assert.Equal(4m, D.Game.GetPlayStats().FishSold[Angel.GetFishType()]);
                Assert.Equal(Money(50), Text(Screen, "m_CurrentValue"));

                Assert.Same(Red, Page.GetSelectedSchool());
                // Defrost moves the Red school into the tank. The page empties and focus falls
                // back to the Tank button.
                Tap(D, Keys.A, Keys.Left, Keys.A); // the popup, Sell -> Defrost
                Assert.Empty(Freezer.GetSchools());
                Assert.Contains(Red, Tank.GetSchools());
                Assert.Equal(Money(0), Text(Screen, "m_CurrentValue"));
                Assert.Same(Get<ButtonWidget>(Screen, "m_TankButton"), Screen.CurrentWidget);

                Tap(D, Keys.A); // Tank
                D.WaitFor<CurrentTankScreen>();
                Assert.Equal(Money(50), Text(D.Current, "m_CurrentValue"));
            }
        }

        [Fact]
        public void ShopBuysWhatTheMoneyAllowsAndNotMore()
        {
            using (GameDriver D = StartInTank())
            {
                FishTank Tank = D.Game.GetCurrentTank();
                PlayStats Stats = D.Game.GetPlayStats();
                Tap(D, Keys.A); // Shop
                GoTo<ShopScreen>(D);
                ShopScreen Shop = (ShopScreen)D.Current;
                // These are the types shown on the shop's single page.
                Assert.Equal(new[] { "Red Guppy", "Blue Guppy", "Angel Fish", "Striped Angel", "Nebula Fish" },
                             Get<List<ButtonWidget>>(Shop, "m_Buttons").Where(B => B.Visible).Select(B => ((FishType)B.Tag).GetName()));
                Assert.False(Get<ButtonWidget>(Shop, "m_NextPageButton").Visible);
                Assert.Equal("Red Guppy      $5", Text(Shop, "m_CurrentFishInfo"));

                Tap(D, Keys.A);
                BuyFishScreen Buy = Assert.IsType<BuyFishScreen>(Top(D));
                NumberSelector Amount = Get<NumberSelector>(Buy, "m_AmountSelector");
                while (Amount.Value < 10) Tap(D, Keys.Right);
                Assert.Equal("Cost: $50", Text(Buy, "m_Value"));
                // White marks a cost the tank can pay.
                Assert.Equal(Color.White, Get<TextDisplay>(Buy, "m_Value").DrawColour);
                Tap(D, Keys.Down, Keys.A); // OK
                Assert.False(Shop.IsPopupShowing());
                Assert.Equal(950m, Tank.GetMoney());
                Assert.Equal(Money(950), Text(Shop, "m_CurrentMoney"));
                // The tank already holds schools with no fish, so the purchase is found as the one
                // school that has fish.
                School Bought = Tank.GetSchools().Single(S => S.GetTotalNumFish() > 0);
                Assert.Equal("Red Guppy", Bought.GetFishType().GetName());
                Assert.Equal(10, Bought.GetTotalNumFish());
                Assert.Equal(10m, Stats.FishBought[Bought.GetFishType()]);

                Tap(D, Keys.Right, Keys.Right, Keys.Right);
                Assert.Equal("Striped Angel      $50", Text(Shop, "m_CurrentFishInfo"));
                Tap(D, Keys.A, Keys.Up); // OK (kept from last time) -> amount
                while (Amount.Value * 50 <= 950) Tap(D, Keys.Right);
                Assert.Equal(Color.Red, Get<TextDisplay>(Buy, "m_Value").DrawColour);
                Tap(D, Keys.Down, Keys.A); // OK: can't afford
                // OK on an unaffordable amount leaves the buy screen open and takes no money.
                Assert.Same(Buy, Top(D));
                Assert.Equal(950m, Tank.GetMoney());
                Tap(D, Keys.Right, Keys.A); // Cancel
                Assert.False(Shop.IsPopupShowing());
                Assert.Equal(950m, Tank.GetMoney());
                Assert.Single(Tank.GetSchools(), S => S.GetTotalNumFish() > 0);
                // The play stats keep an entry for Striped Angel with zero bought.
                Assert.Equal(0m, Stats.FishBought.Single(P => P.Key.GetName() == "Striped Angel").Value);
            }
        }

        [Fact]
        public void TheTrialOnlySellsCategoriesZeroAndOneAndTheBoughtGameSellsAll()
        {
            // Guide.IsTrialMode is set through reflection. The game starts in trial mode here,
            // which limits the shop to fish categories 0 and 1.
            PropertyInfo Trial = typeof(Guide).GetProperty("IsTrialMode");
            TextWriter Out = Console.Out;
            try
            {
                using (GameDriver D = StartInTank())
                {
                    Tap(D, Keys.A);
                    GoTo<ShopScreen>(D);
                    // Nebula Fish is in category 2, so the trial shows its own popup instead of
                    // the buy screen.
                    Tap(D, Keys.Right, Keys.Right, Keys.Right, Keys.Right, Keys.A); // Nebula Fish, category 2
                    Assert.IsType<TrialModeBuyFishPopup>(Top(D));

                    StringWriter Printed = new StringWriter();
                    // Console output is captured to catch the marketplace's refusal, which is
                    // printed rather than shown on screen.
                    Console.SetOut(Printed);
                    Tap(D, Keys.A); // Buy: the marketplace refuses
                    // Two extra frames let the refused marketplace call print before the console
                    // is restored.
                    D.Frames(2);
                    Console.SetOut(Out);
                    Assert.Contains("Error: You do not have permission to access the marketplace", Printed.ToString());
                    Assert.IsType<TrialModeBuyFishPopup>(Top(D));
                    Tap(D, Keys.Right, Keys.A); // Cancel
                    Assert.False(D.Current.IsPopupShowing());

                    Tap(D, Keys.A);
                    Assert.IsType<TrialModeBuyFishPopup>(Top(D));
                    // Leaving trial mode while its popup is open makes the popup close by itself.
                    Trial.SetValue(null, false); // bought meanwhile: the trial popup goes by itself
                    D.RunUntil(() => !D.Current.IsPopupShowing());
                    Tap(D, Keys.A);
                    Assert.IsType<BuyFishScreen>(Top(D));
                    Tap(D, Keys.Down, Keys.A); // OK, 1 fish
                    // One Nebula Fish costs $150 of the $1000.
                    Assert.Equal(850m, D.Game.GetCurrentTank().GetMoney());
                    Assert.Contains(D.Game.GetCurrentTank().GetSchools(), S => S.GetFishType().GetName() == "Nebula Fish");
                }
            }
            finally
            {
                // The console and trial mode are always restored, so later tests start in trial
                // mode as this one did.
                Console.SetOut(Out);
                Trial.SetValue(null, true);
            }
        }
    }
}
