/*
 * Checks School's daily rules by adding schools to a FishTank built from the shipped fish
 * database, calling GoToNextDay, and then reading counts, daily stats, weights, money and ages.
 * The constructor reseeds the static Game.Rand with a fixed seed before building the database and
 * tank, so every random draw in a test comes from a repeatable sequence. Because that generator is
 * static, the collection turns off parallel runs. Add, NextDay and Young wrap school creation, the
 * day step and the search for newborns, and FishFoodCost works out the expected food bill on its
 * own so it can be checked against the tank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galactic_Aquarium;
using Xunit;

namespace Galactic_Aquarium.Tests
{
    /// <summary>
    /// Game.Rand is shared: these tests run on their own.
    /// </summary>
    [CollectionDefinition("School rules", DisableParallelization = true)]
    public class SchoolRulesCollection
    {
    }

    /// <summary>
    /// The day's rules of School, through FishTank.GoToNextDay, on the shipped fish data.
    /// </summary>
    [Collection("School rules")]
    public class SchoolTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own freshly generated
        /// database.
        /// </summary>
        private readonly FishTypeDB m_Database;
        /// <summary>
        /// Not readonly, because some tests replace the tank part way through with NewTank to start
        /// again without the fish added earlier.
        /// </summary>
        private FishTank m_Tank;

        public SchoolTests()
        {
            // Reseeding before the database and tank are built fixes every later random draw, so
            // the statistical bounds below are checked against the same outcome on each run.
            Game.Rand = new Random(1234);
            m_Database = new FishTypeDB();
            m_Database.Generate(new FakeSpriteStore());
            m_Tank = NewTank();
        }

        private FishTank NewTank()
        {
            FishTank Tank = new FishTank(m_Database);
            // The large balance makes food always affordable. Tests about spending or starving set
            // their own balance afterwards.
            Tank.SetMoney(1000000m);
            return Tank;
        }

        private FishType Type(string Name)
        {
            FishType Found = m_Database.GetType(Name);
            Assert.NotNull(Found);
            return Found;
        }

        private School Add(string Name, int NumFish, int Age = 0)
        {
            // The type is passed twice, and the last two arguments are the underweight and
            // seriously underweight counts (see the value test), so each added school starts fully
            // healthy.
            School NewSchool = new School(Type(Name), Type(Name), Age, NumFish, 0, 0);
            m_Tank.AddSchool(NewSchool);
            return NewSchool;
        }

        private void NextDay()
        {
            // The tank's own bred-type list is passed back in, so breeding and the LastFish check
            // see everything bred so far.
            m_Tank.GoToNextDay(m_Database, m_Tank.GetBredTypes());
        }

        private List<School> Young()
        {
            // Added schools at age 0 are age 1 after a day, so after NextDay only schools born
            // that day match. The count filter drops schools that have emptied.
            return m_Tank.GetSchools().Where(S => S.GetAge() == 0 && S.GetTotalNumFish() > 0).ToList();
        }

        /// <summary>
        /// Fish-food cost is worked out independently of the tank.
        /// </summary>
        private static int FishFoodCost(School Eater, FishType Food)
        {
            int Weight = Food.GetStartingWeight();
            int Needed = Eater.GetTotalNumFish() * Eater.GetFishType().GetDailyGrowthRate();
            // Ceiling division gives the number of food fish needed, then multiplies by the price.
            // For example, 10 eaters growing 3 each need 30 weight; with food weighing 4 that is
            // (30+3)/4 = 8 food fish.
            return (Needed + Weight - 1) / Weight * (int)Food.GetCost();
        }

        /// <summary>
        /// The natural death rate is deathProbability × age, capped at maxDeathProbability, and a
        /// school past max age dies entirely.
        /// </summary>
        [Fact]
        public void AgeingKillsByChanceGrowingWithAgeUpToTheCapAndAllPastMaxAge()
        {
            FishType Red = Type("Red Guppy");
            School Young = Add("Red Guppy", 10000, 0);
            School Middle = Add("Red Guppy", 10000, 9);
            // This guard makes sure the cap is reached well before max age, so the Old school
            // exercises the capped branch while Young exercises the linear one.
            Assert.True(Red.GetDeathProbability() * Red.GetMaxAge() > 1.5f * Red.GetMaxDeathProbability());
            School Old = Add("Red Guppy", 10000, Red.GetMaxAge() - 1);
            // Starting at max age, this school is past it after the day, so all 10 must be counted
            // as deaths from old age.
            School Ancient = Add("Red Guppy", 10, Red.GetMaxAge());

            NextDay();

            Assert.Equal(1, Young.GetAge());
            Assert.Equal(Red.GetMaxAge(), Old.GetAge());
            Assert.Equal(10, Ancient.GetDailyStats().NumDiedOfOldAge);
            Assert.Equal(0, Ancient.GetTotalNumFish());
            foreach (School S in new[] { Young, Middle, Old })
            {
                Assert.Equal(10000 - S.GetDailyStats().NumDiedOfNaturalCauses, S.GetTotalNumFish());
                // The age is read after the day, so Young uses age 1: the expectation is 10000 ×
                // deathProbability. The band of ±4 standard deviations (+1) tolerates binomial
                // noise.
                double Expected = 10000 * Math.Min(Red.GetDeathProbability() * S.GetAge(), Red.GetMaxDeathProbability());
                Assert.InRange(S.GetDailyStats().NumDiedOfNaturalCauses, Expected - 4 * Math.Sqrt(Expected) - 1,
                    Expected + 4 * Math.Sqrt(Expected) + 1);
            }
        }

        [Fact]
        public void FishFoodIsBoughtFromTheTanksMoney()
        {
            m_Tank.SetMoney(1000m);
            School Red = Add("Red Guppy", 10);
            School Blue = Add("Blue Guppy", 7);

            NextDay();

            // The first type in the database is the food the tank buys, and it is priced here with
            // FishFoodCost.
            FishType Food = m_Database.GetType(0);
            int Expected = FishFoodCost(Red, Food) + FishFoodCost(Blue, Food);
            Assert.True(Expected > 0);
            Assert.Equal(Expected, m_Tank.AmountSpentOnFishFood);
            Assert.Equal(1000m - Expected, m_Tank.GetMoney());
            // Because the food was bought, neither school is left underweight.
            Assert.Equal(0, Red.GetNumUnderweight() + Blue.GetNumUnderweight());
        }

        /// <summary>
        /// A predator eats whole prey until its school's growth need is met. The prey's weight
        /// grows with age.
        /// </summary>
        [Fact]
        public void PredatorsEatEnoughPreyForTheirGrowth()
        {
            School Angels = Add("Angel Fish", 10, 4);
            School Guppies = Add("Red Guppy", 50, 3);

            NextDay();

            FishType Red = Guppies.GetFishType();
            // The guppies' age is read after the day (4), so the prey weight is starting weight +
            // 4 × growth rate.
            int PreyWeight = Red.GetStartingWeight() + Red.GetDailyGrowthRate() * Guppies.GetAge();
            int Needed = Angels.GetTotalNumFish() * Angels.GetFishType().GetDailyGrowthRate();
            School.DailyStats Stats = Guppies.GetDailyStats();
            // Rounding up means the last prey eaten may cover more than the remaining need.
            Assert.Equal((Needed + PreyWeight - 1) / PreyWeight, Stats.NumEaten);
            // Every guppy lost is either eaten or a natural death.
            Assert.Equal(50 - Stats.NumEaten - Stats.NumDiedOfNaturalCauses, Guppies.GetTotalNumFish());
            Assert.Equal(0, Angels.GetNumUnderweight());
        }

        /// <summary>
        /// With no money, no food is bought. Hunger moves fish one step per day: underweight, then
        /// seriously underweight, then starvation. A fed fish moves back one step per day.
        /// </summary>
        [Fact]
        public void HungryFishGoUnderweightThenSeriouslyThenStarveAndFedOnesRecover()
        {
            m_Tank.SetMoney(0m);
            School Guppies = Add("Red Guppy", 10, 5);
            School Angels = Add("Striped Angel", 4, 5);

            NextDay();
            Assert.All(new[] { Guppies, Angels }, S => Assert.Equal(S.GetTotalNumFish(), S.GetNumUnderweight()));
            Assert.Equal(0, m_Tank.AmountSpentOnFishFood);
            NextDay();
            // On the second hungry day every fish is seriously underweight, and the plain
            // underweight count has emptied into it.
            Assert.All(new[] { Guppies, Angels }, S => Assert.Equal(S.GetTotalNumFish(), S.GetNumSeriouslyUnderweight()));
            Assert.Equal(0, Angels.GetNumUnderweight());

            int StarvingGuppies = Guppies.GetTotalNumFish();
            // The Blue Guppies give the Striped Angels prey. The Red Guppies still get nothing, so
            // their third hungry day kills each survivor.
            Add("Blue Guppy", 200, 5);
            NextDay();
            School.DailyStats GuppyStats = Guppies.GetDailyStats();
            Assert.Equal(StarvingGuppies, GuppyStats.NumDiedOfStarvation + GuppyStats.NumDiedOfNaturalCauses);
            Assert.True(GuppyStats.NumDiedOfStarvation > 0);
            Assert.Equal(0, Guppies.GetTotalNumFish());
            // The fed angels step back from seriously underweight to underweight, and the next fed
            // day makes them healthy.
            Assert.Equal(Angels.GetTotalNumFish(), Angels.GetNumUnderweight());
            Assert.Equal(0, Angels.GetNumSeriouslyUnderweight());
            NextDay();
            Assert.Equal(0, Angels.GetNumUnderweight() + Angels.GetNumSeriouslyUnderweight());
            Assert.True(Angels.GetTotalNumFish() > 0);
        }

        /// <summary>
        /// Red starts old enough and Blue at 0. No young appear until Blue has aged enough, which
        /// this test shows takes two days.
        /// </summary>
        [Fact]
        public void FishBreedOnlyWithAnotherSchoolOnceBothAreOldEnough()
        {
            School Red = Add("Red Guppy", 20, 4);
            School Blue = Add("Blue Guppy", 12, 0);

            NextDay();
            Assert.Empty(Young());

            NextDay();
            School Babies = Assert.Single(Young());
            Assert.Equal(Type("Purple Guppy"), Babies.GetFishType());
            // Exactly one of the pair records the breeding, with the other school as its partner.
            School Parent = Assert.Single(new[] { Red, Blue }, S => S.GetDailyStats().NumBred > 0);
            School.DailyStats Stats = Parent.GetDailyStats();
            Assert.Equal(Parent == Red ? Blue : Red, Stats.BredWith);
            // NumBred equals the smaller school's size, compared with counts after that day's
            // deaths.
            Assert.Equal(Math.Min(Red.GetTotalNumFish(), Blue.GetTotalNumFish()), Stats.NumBred);
            Assert.Equal(Babies.GetTotalNumFish(), Stats.NumOffspring);
            // At least one offspring, and no more than the number of fish that bred.
            Assert.InRange(Stats.NumOffspring, 1, Stats.NumBred);
            Assert.Equal(Babies.GetFishType(), Stats.Offspring.GetFishType());
            Assert.True(m_Tank.HasTypeBeenBred(Babies.GetFishType()));
        }

        /// <summary>
        /// Two schools of the same type both need food and produce young of their own type.
        /// </summary>
        [Fact]
        public void GhostsEatAndBreedLikeAnyOtherFish()
        {
            Add("Ghost Guppy", 20, 5);
            Add("Ghost Guppy", 20, 5);

            NextDay();

            Assert.True(m_Tank.AmountSpentOnFishFood > 0);
            Assert.Equal(Type("Ghost Guppy"), Assert.Single(Young()).GetFishType());
        }

        /// <summary>
        /// A Devil Fish in the tank stops all breeding for two days. In a fresh tank without it, a
        /// Cupid Fish makes breeding happen on the first day with one offspring per fish bred.
        /// </summary>
        [Fact]
        public void EncouragingFishMakeEveryPairBreedAndDiscouragingOnesNone()
        {
            Add("Devil Fish", 100);
            Add("Blue Guppy", 30, 5);
            Add("Blue Guppy", 30, 5);
            NextDay();
            NextDay();
            Assert.Empty(Young());

            // A new tank drops the Devil Fish so it cannot interfere with the Cupid half.
            m_Tank = NewTank();
            Add("Cupid Fish", 100);
            School First = Add("Blue Guppy", 30, 5);
            School Second = Add("Blue Guppy", 30, 5);
            NextDay();
            School.DailyStats Stats = (First.GetDailyStats().NumBred > 0 ? First : Second).GetDailyStats();
            Assert.Equal(Math.Min(First.GetTotalNumFish(), Second.GetTotalNumFish()), Stats.NumBred);
            Assert.Equal(Stats.NumBred, Stats.NumOffspring);
        }

        /// <summary>
        /// A Chrono Fish sends some school into limbo at some point, so the loop waits up to 30
        /// days for Blue to be picked.
        /// </summary>
        [Fact]
        public void TimeWarpSendsASchoolIntoTheFutureForAFewDaysAndItComesBack()
        {
            Add("Chrono Fish", 5);
            School Blue = Add("Blue Guppy", 200, 5);

            int Day = 0;
            for (; Day < 30 && !Blue.GetDailyStats().SentIntoLimbo; ++Day)
            {
                NextDay();
            }
            Assert.True(Blue.IsInLimbo());
            int Age = Blue.GetAge();
            int NumFish = Blue.GetTotalNumFish();

            int DaysAway = 1;
            for (; DaysAway <= 5 && !Blue.GetDailyStats().CameOutOfLimbo; ++DaysAway)
            {
                // While in limbo the school neither ages nor loses fish.
                Assert.Equal(Age, Blue.GetAge());
                Assert.Equal(NumFish, Blue.GetTotalNumFish());
                NextDay();
            }
            // DaysAway − 1 is the number of days spent away, which must be 1 to 3. On return the
            // school is just one day older than when it left.
            Assert.InRange(DaysAway - 1, 1, 3);
            Assert.False(Blue.IsInLimbo());
            Assert.Equal(Age + 1, Blue.GetAge());
        }

        /// <summary>
        /// A Mimic Fish shows another type present in the tank, and its own type when nothing else
        /// is there. Its real type stays Mimic.
        /// </summary>
        [Fact]
        public void ChameleonsLookLikeAnotherTypeInTheTankOrThemselves()
        {
            School Mimics = Add("Mimic Fish", 5);
            School Guppies = Add("Red Guppy", 100, 5);

            NextDay();
            Assert.Equal(Type("Red Guppy"), Mimics.GetDisplayedType());
            Assert.Equal(Type("Mimic Fish"), Mimics.GetFishType());

            m_Tank.RemoveSchool(Guppies);
            NextDay();
            Assert.Equal(Type("Mimic Fish"), Mimics.GetDisplayedType());
        }

        /// <summary>
        /// Alone with no compatible partner, a Gloom Fish school loses at least half in a day,
        /// counted as natural deaths. Once a Nebula Fish that can breed with it is present, the
        /// loss drops below half.
        /// </summary>
        [Fact]
        public void EmoFishDespairWhileNothingInTheTankCanBreedWithThem()
        {
            School Gloom = Add("Gloom Fish", 10);

            NextDay();
            Assert.True(Gloom.GetTotalNumFish() <= 5);
            Assert.Equal(10 - Gloom.GetTotalNumFish(), Gloom.GetDailyStats().NumDiedOfNaturalCauses);

            Assert.True(Type("Gloom Fish").CanBreedWithType(Type("Nebula Fish")));
            Add("Nebula Fish", 5);
            int Before = Gloom.GetTotalNumFish();
            NextDay();
            Assert.True(Before - Gloom.GetTotalNumFish() < (Before + 1) / 2, "only natural causes are left");
        }

        /// <summary>
        /// Every non-food type except the LastFish one is added at its minimum breeding age and
        /// marked as bred. After one day, a single-fish Cod school appears and its type is marked
        /// bred.
        /// </summary>
        [Fact]
        public void TheCodFatherAppearsWhenEveryTypeIsBredAndReadyAndNeedsNothing()
        {
            List<School> Others = new List<School>();
            foreach (FishType T in m_Database.GetTypes())
            {
                if (!T.IsFishFood() && T.GetAbility() != FishType.SpecialAbility.LastFish)
                {
                    Others.Add(Add(T.GetName(), 2, T.GetMinAgeForBreeding()));
                    m_Tank.AddBredType(T);
                }
            }
            FishType CodFather = m_Database.GetTypes().Single(T => T.GetAbility() == FishType.SpecialAbility.LastFish);

            NextDay();

            School Cod = Assert.Single(m_Tank.GetSchools(), S => S.GetFishType() == CodFather);
            Assert.Equal(1, Cod.GetTotalNumFish());
            Assert.True(m_Tank.HasTypeBeenBred(CodFather));
            // The other schools' ages are checked against the minimum breeding age they were added
            // at.
            Assert.All(Others, S => Assert.Equal(S.GetFishType().GetMinAgeForBreeding(), S.GetAge()));

            // In a new tank with no money, the Cod survives five days without food or prey and
            // ages from 0 to 5.
            m_Tank = NewTank();
            m_Tank.SetMoney(0m);
            m_Tank.AddSchool(Cod);
            for (int Day = 0; Day < 5; ++Day)
            {
                NextDay();
            }
            Assert.Equal(1, Cod.GetTotalNumFish());
            Assert.Equal(0, Cod.GetNumUnderweight());
            Assert.Equal(5, Cod.GetAge());
        }

        /// <summary>
        /// A fish is worth cost + age × daily value. Underweight fish count at half that and
        /// seriously underweight at a quarter: for 4 healthy, 4 underweight and 2 seriously
        /// underweight, the total is 6.5 × Each.
        /// </summary>
        [Fact]
        public void ValueIsCostPlusDailyValueByAgeLessForThinFishAndSellingTakesTheThinnest()
        {
            FishType Red = Type("Red Guppy");
            School Guppies = new School(Red, Red, 6, 10, 4, 2);
            decimal Each = Red.GetCost() + 6 * Red.GetDailyValue();

            Assert.Equal(Each * (4 + 4 * 0.5m + 2 * 0.25m), Guppies.CalculateValue());
            decimal ThreeThinnest = Guppies.CalculateValue(3);
            // Selling three prices the thinnest first: 2 × 0.25 + 1 × 0.5 = 1 × Each.
            Assert.Equal(Each * (2 * 0.25m + 0.5m), ThreeThinnest);

            Guppies.SellFish(3);
            Assert.Equal(7, Guppies.GetTotalNumFish());
            Assert.Equal(0, Guppies.GetNumSeriouslyUnderweight());
            // After the sale, one underweight fish has gone, leaving 3 underweight out of the 7
            // remaining.
            Assert.Equal(3, Guppies.GetNumUnderweight());

            m_Tank.AddSchool(Guppies);
            NextDay();
            Assert.Equal(0, Guppies.GetNumUnderweight());
            // A fed day heals the underweight fish and adds a day of value, so every fish is worth
            // Each + dailyValue.
            Assert.Equal((Each + Red.GetDailyValue()) * Guppies.GetTotalNumFish(), Guppies.CalculateValue());
        }
    }
}
