using System;
using System.Collections.Generic;

namespace Galactic_Aquarium
{
    /// <summary>
    /// A group of fish of one type and one age, kept together in the tank or the freezer.
    /// Each fish in a school is healthy, underweight or seriously underweight.
    /// </summary>
    public class School
    {
        /// <summary>
        /// What happened to a school during the last day, for the daily summary.
        /// </summary>
        public class DailyStats
        {
            public int NumDiedOfStarvation;
            public int NumDiedOfNaturalCauses;
            public int NumDiedOfOldAge;
            public int NumEaten;
            public bool SentIntoLimbo;
            public bool CameOutOfLimbo;
            public int NumBred;
            public School BredWith;
            public int NumOffspring;
            public School Offspring;

            /// <summary>
            /// Returns true if anything worth reporting happened to the school.
            /// </summary>
            public bool AreNonZero()
            {
                return NumDiedOfStarvation > 0 || NumDiedOfNaturalCauses > 0 || NumDiedOfOldAge > 0 ||
                    NumEaten > 0 || SentIntoLimbo || CameOutOfLimbo || NumBred > 0 || NumOffspring > 0;
            }
        }

        #region Constants

        /// <summary>
        /// An underweight fish is worth this part of a healthy one.
        /// </summary>
        private const decimal c_UnderweightValue = 0.5m;

        /// <summary>
        /// A seriously underweight fish is worth this part of a healthy one.
        /// </summary>
        private const decimal c_SeriouslyUnderweightValue = 0.25m;

        /// <summary>
        /// How much each fish of an EncourageBreeding (or DiscourageBreeding) type adds to
        /// (or takes from) the chance of every pair in the tank breeding.
        /// </summary>
        private const float c_BreedingEffectPerFish = 0.01f;

        /// <summary>
        /// The chance each day that a TimeWarp school sends another school into the future.
        /// </summary>
        private const double c_TimeWarpProbability = 0.25;

        /// <summary>
        /// Time-warped schools spend 1 to 3 days in limbo.
        /// </summary>
        private const int c_MinDaysInLimbo = 1;
        private const int c_MaxDaysInLimbo = 3;

        #endregion

        #region Fields

        private FishType m_Type;
        private FishType m_DisplayedType;
        private int m_Age;
        private int m_NumFish;
        private int m_NumUnderweight;
        private int m_NumSeriouslyUnderweight;
        private int m_NumDaysLeftInLimbo;
        private int m_NumUsedForBreeding;
        private bool m_IsFlipped;
        private DailyStats m_DailyStats;

        #endregion

        #region Construction

        /// <summary>
        /// A new school of healthy fish, age 0.
        /// </summary>
        public School(FishType Type, int NumFish)
            : this(Type, Type, 0, NumFish, 0, 0)
        {
        }

        /// <summary>
        /// A school as it was saved.
        /// </summary>
        public School(FishType RealType, FishType DisplayedType, int Age, int NumFish, int NumUnderweight,
            int NumSeriouslyUnderweight)
        {
            m_Type = RealType;
            m_DisplayedType = DisplayedType;
            m_Age = Age;
            m_NumFish = NumFish;
            m_NumUnderweight = NumUnderweight;
            m_NumSeriouslyUnderweight = NumSeriouslyUnderweight;
            m_NumDaysLeftInLimbo = 0;
            // Facing is picked at random on every construction and is not saved.
            m_IsFlipped = Game.Rand.Next(2) == 0;
            m_DailyStats = new DailyStats();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether the school is drawn facing the other way.
        /// </summary>
        public bool IsFlipped
        {
            get { return m_IsFlipped; }
        }

        public FishType GetFishType()
        {
            return m_Type;
        }

        /// <summary>
        /// The type the school shows itself as: its own, unless it is a Chameleon in disguise.
        /// </summary>
        public FishType GetDisplayedType()
        {
            return m_DisplayedType;
        }

        public int GetAge()
        {
            return m_Age;
        }

        public int GetTotalNumFish()
        {
            return m_NumFish;
        }

        public int GetNumUnderweight()
        {
            return m_NumUnderweight;
        }

        public int GetNumSeriouslyUnderweight()
        {
            return m_NumSeriouslyUnderweight;
        }

        public int GetNumDaysLeftInLimbo()
        {
            return m_NumDaysLeftInLimbo;
        }

        public void SetNumDaysLeftInLimbo(int NumDays)
        {
            m_NumDaysLeftInLimbo = NumDays;
        }

        /// <summary>
        /// A school in limbo has been sent into the future: it is not in the tank until it comes back.
        /// </summary>
        public bool IsInLimbo()
        {
            return m_NumDaysLeftInLimbo > 0;
        }

        public bool IsInOrAtBreedingAge()
        {
            return m_Age >= m_Type.GetMinAgeForBreeding() && m_Age <= m_Type.GetMaxAgeForBreeding();
        }

        public DailyStats GetDailyStats()
        {
            return m_DailyStats;
        }

        public void ResetDailyStats()
        {
            m_DailyStats = new DailyStats();
            // This also frees every fish for breeding again; it needs to run before the day's
            // Breed calls.
            m_NumUsedForBreeding = 0;
        }

        #endregion

        #region Buying and Selling

        public void AddFish(int NumFish)
        {
            m_NumFish += NumFish;
        }

        /// <summary>
        /// Removes fish sold: the thinnest go first.
        /// </summary>
        public void SellFish(int NumFish)
        {
            RemoveThinnest(NumFish);
        }

        /// <summary>
        /// The value of the whole school.
        /// </summary>
        public decimal CalculateValue()
        {
            return CalculateValue(m_NumFish);
        }

        /// <summary>
        /// The value of the fish SellFish(Count) would remove. A healthy fish is worth its cost plus its
        /// daily value for each day of its age; underweight fish are worth less.
        /// </summary>
        public decimal CalculateValue(int Count)
        {
            // Counts the thinnest first, matching RemoveThinnest. With 10 fish (2 seriously
            // underweight, 3 underweight), Count 4 takes 2 seriously underweight and 2
            // underweight, worth 1.5 healthy fish.
            int NumLeft = Math.Max(0, Math.Min(Count, m_NumFish));
            int NumSeriouslyUnderweight = Math.Min(NumLeft, m_NumSeriouslyUnderweight);
            NumLeft -= NumSeriouslyUnderweight;
            int NumUnderweight = Math.Min(NumLeft, m_NumUnderweight);
            NumLeft -= NumUnderweight;

            // With cost 10, daily value 2 and age 5, a healthy fish is worth 20.
            decimal FishValue = m_Type.GetCost() + m_Type.GetDailyValue() * m_Age;
            return FishValue * (NumLeft + NumUnderweight * c_UnderweightValue +
                NumSeriouslyUnderweight * c_SeriouslyUnderweightValue);
        }

        #endregion

        #region Daily Updates

        /// <summary>
        /// The first step of a day: TimeWarp, Chameleon and Emo schools do what they do.
        /// </summary>
        public void UpdateSpecialAbility(List<School> Schools)
        {
            // Empty schools and schools in limbo use no ability.
            if (m_NumFish == 0 || IsInLimbo())
            {
                return;
            }

            switch (m_Type.GetAbility())
            {
                case FishType.SpecialAbility.TimeWarp:
                    WarpSchool(Schools);
                    break;
                case FishType.SpecialAbility.Chameleon:
                    ChooseDisguise(Schools);
                    break;
                case FishType.SpecialAbility.Emo:
                    Despair(Schools);
                    break;
            }
        }

        /// <summary>
        /// A school in limbo counts down its days and does not age. Any other school gets a day older:
        /// fish past their lifespan die of old age, and each fish may die of natural causes, with a chance
        /// that grows with age up to the type's maximum.
        /// </summary>
        public void UpdateAge()
        {
            if (IsInLimbo())
            {
                // The day a school is sent away does not count. Sent for 2 days on day D, it
                // reaches 1 on D+1 and comes out on D+2.
                if (m_DailyStats.SentIntoLimbo)
                {
                    return;
                }

                --m_NumDaysLeftInLimbo;
                if (IsInLimbo())
                {
                    return;
                }

                // On the day a school comes out of limbo it falls through and ages as usual.
                m_DailyStats.CameOutOfLimbo = true;
            }

            if (m_NumFish == 0)
            {
                return;
            }

            ++m_Age;

            // A maximum age of -1 means no limit.
            if (m_Type.GetMaxAge() != -1 && m_Age > m_Type.GetMaxAge())
            {
                m_DailyStats.NumDiedOfOldAge += m_NumFish;
                m_NumFish = 0;
                m_NumUnderweight = 0;
                m_NumSeriouslyUnderweight = 0;
                return;
            }

            // The chance rises linearly with age and is capped. At 0.01 per day and age 30 it is
            // 0.3, unless the type's maximum is lower.
            double Chance = Math.Min(m_Type.GetDeathProbability() * m_Age, m_Type.GetMaxDeathProbability());
            int NumSeriouslyUnderweightDied = CountDeaths(m_NumSeriouslyUnderweight, Chance);
            int NumUnderweightDied = CountDeaths(m_NumUnderweight, Chance);
            // Every weight class gets the same chance. The healthy count is derived from the
            // total.
            int NumHealthyDied = CountDeaths(m_NumFish - m_NumUnderweight - m_NumSeriouslyUnderweight, Chance);

            m_NumSeriouslyUnderweight -= NumSeriouslyUnderweightDied;
            m_NumUnderweight -= NumUnderweightDied;
            int NumDied = NumSeriouslyUnderweightDied + NumUnderweightDied + NumHealthyDied;
            m_NumFish -= NumDied;
            m_DailyStats.NumDiedOfNaturalCauses += NumDied;
        }

        /// <summary>
        /// Each fish needs its daily growth in food. The school eats the types it can, in order: fish food is
        /// bought from the tank's money, other types are taken from the other schools in the tank.
        /// Fed fish gain a step of weight back, the rest lose one: healthy, underweight, seriously
        /// underweight, then dead of starvation. The thinnest are fed first.
        /// </summary>
        public void UpdateFeeding(FishTank Tank)
        {
            if (m_NumFish == 0 || IsInLimbo())
            {
                return;
            }

            int GrowthRate = m_Type.GetDailyGrowthRate();
            // 4 fish growing 3 a day need 12 food.
            int FoodNeeded = m_NumFish * GrowthRate;
            int FoodEaten = 0;

            // Food types are tried in the order GetTypesCanEat gives them, so earlier types are
            // used up first.
            foreach (FishType FoodType in m_Type.GetTypesCanEat())
            {
                if (FoodType.IsFishFood())
                {
                    FoodEaten += BuyFishFood(Tank, FoodType, FoodNeeded - FoodEaten);
                }
                else
                {
                    foreach (School Prey in Tank.GetSchools())
                    {
                        if (Prey != this && Prey.m_Type == FoodType && FoodEaten < FoodNeeded)
                        {
                            FoodEaten += Prey.BeEaten(FoodNeeded - FoodEaten);
                        }
                    }
                }
            }

            int NumFed = m_NumFish;
            // With zero growth every fish counts as fed, and the division is skipped.
            if (GrowthRate > 0)
            {
                NumFed = Math.Min(m_NumFish, FoodEaten / GrowthRate);
            }

            // Example: 10 fish (2 seriously underweight, 3 underweight) with food for 4. The 2
            // seriously underweight become underweight and 2 underweight become healthy. The unfed
            // underweight fish becomes seriously underweight and the 5 healthy become underweight.
            // Nobody starves.
            int NumSeriouslyUnderweightFed = Math.Min(NumFed, m_NumSeriouslyUnderweight);
            NumFed -= NumSeriouslyUnderweightFed;
            int NumUnderweightFed = Math.Min(NumFed, m_NumUnderweight);
            NumFed -= NumUnderweightFed;
            int NumHealthyUnfed = m_NumFish - m_NumUnderweight - m_NumSeriouslyUnderweight - NumFed;

            int NumStarved = m_NumSeriouslyUnderweight - NumSeriouslyUnderweightFed;
            // The new seriously underweight count must be taken from the old underweight count
            // before m_NumUnderweight is overwritten.
            m_NumSeriouslyUnderweight = m_NumUnderweight - NumUnderweightFed;
            m_NumUnderweight = NumSeriouslyUnderweightFed + NumHealthyUnfed;
            m_NumFish -= NumStarved;
            m_DailyStats.NumDiedOfStarvation += NumStarved;
        }

        /// <summary>
        /// This school's share of the tank's breeding effect.
        /// </summary>
        public float CalculateBreedingEffect()
        {
            if (IsInLimbo())
            {
                return 0.0f;
            }

            switch (m_Type.GetAbility())
            {
                case FishType.SpecialAbility.EncourageBreeding:
                    // 20 fish of this type add 0.2 to the breeding chance.
                    return c_BreedingEffectPerFish * m_NumFish;
                case FishType.SpecialAbility.DiscourageBreeding:
                    return -c_BreedingEffectPerFish * m_NumFish;
            }

            return 0.0f;
        }

        /// <summary>
        /// Pairs this school's fish with the fish of another school, picked at random from those in the
        /// tank, of breeding age, whose type this type can breed with. Each fish breeds once a day at most.
        /// Each pair has a young with the mean of the two types' breeding probabilities plus the tank's
        /// breeding effect.
        /// </summary>
        /// <returns>The school of young, or null.</returns>
        public School Breed(List<School> Schools, FishTypeDB Database, float BreedingEffect)
        {
            if (!CanBreedToday())
            {
                return null;
            }

            List<School> Partners = new List<School>();
            foreach (School Other in Schools)
            {
                // Only this type's CanBreedWithType is asked, not the partner's.
                if (Other != this && Other.CanBreedToday() && m_Type.CanBreedWithType(Other.m_Type))
                {
                    Partners.Add(Other);
                }
            }

            if (Partners.Count == 0)
            {
                return null;
            }

            School Partner = Partners[Game.Rand.Next(Partners.Count)];
            // Each call picks one partner. The fish in NumPairs on both sides are used up for the
            // day even if no young are born.
            int NumPairs = Math.Min(GetNumFreeToBreed(), Partner.GetNumFreeToBreed());
            m_NumUsedForBreeding += NumPairs;
            Partner.m_NumUsedForBreeding += NumPairs;

            // A probability at or above 1 makes every pair breed; at or below 0, none.
            double Probability = 0.5 * (m_Type.GetBreedingProbability() + Partner.m_Type.GetBreedingProbability()) +
                BreedingEffect;
            int NumYoung = 0;
            for (int Pair = 0; Pair < NumPairs; ++Pair)
            {
                if (Game.Rand.NextDouble() < Probability)
                {
                    ++NumYoung;
                }
            }

            if (NumYoung == 0)
            {
                return null;
            }

            FishType YoungType = Database.FindOffspringType(m_Type, Partner.m_Type);
            if (YoungType == null)
            {
                return null;
            }

            School Young = new School(YoungType, NumYoung);
            // Set only when young are born. A second call the same day overwrites these rather
            // than adding.
            m_DailyStats.NumBred = NumPairs;
            m_DailyStats.BredWith = Partner;
            m_DailyStats.NumOffspring = NumYoung;
            m_DailyStats.Offspring = Young;
            return Young;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Sends a random other school in the tank into the future, now and then.
        /// </summary>
        private void WarpSchool(List<School> Schools)
        {
            // Acts on about a quarter of days.
            if (Game.Rand.NextDouble() >= c_TimeWarpProbability)
            {
                return;
            }

            List<School> Targets = new List<School>();
            foreach (School Other in Schools)
            {
                if (Other != this && Other.m_NumFish > 0 && !Other.IsInLimbo() &&
                    Other.m_Type.GetAbility() != FishType.SpecialAbility.LastFish)
                {
                    Targets.Add(Other);
                }
            }

            if (Targets.Count > 0)
            {
                School Target = Targets[Game.Rand.Next(Targets.Count)];
                // Next's upper bound is exclusive, so the +1 makes 3 days reachable.
                Target.m_NumDaysLeftInLimbo = Game.Rand.Next(c_MinDaysInLimbo, c_MaxDaysInLimbo + 1);
                Target.m_DailyStats.SentIntoLimbo = true;
            }
        }

        /// <summary>
        /// Shows the school as another type in the tank, or as itself when there is none.
        /// </summary>
        private void ChooseDisguise(List<School> Schools)
        {
            List<FishType> Disguises = new List<FishType>();
            foreach (School Other in Schools)
            {
                FishType.SpecialAbility Ability = Other.m_Type.GetAbility();
                // Several schools of one type add it several times, making that disguise more
                // likely. The Chameleon's own type, Ghost and LastFish are never chosen.
                if (Other.m_NumFish > 0 && !Other.IsInLimbo() && Other.m_Type != m_Type &&
                    Ability != FishType.SpecialAbility.Ghost && Ability != FishType.SpecialAbility.LastFish)
                {
                    Disguises.Add(Other.m_Type);
                }
            }

            // The disguise is picked afresh each day.
            m_DisplayedType = m_Type;
            if (Disguises.Count > 0)
            {
                m_DisplayedType = Disguises[Game.Rand.Next(Disguises.Count)];
            }
        }

        /// <summary>
        /// Half the school (rounded up) dies of despair when nothing else in the tank can breed with it.
        /// </summary>
        private void Despair(List<School> Schools)
        {
            foreach (School Other in Schools)
            {
                if (Other != this && Other.m_NumFish > 0 && !Other.IsInLimbo() &&
                    m_Type.CanBreedWithType(Other.m_Type))
                {
                    return;
                }
            }

            // Half rounded up: 5 fish lose 3, and 1 fish loses 1.
            int NumDied = (m_NumFish + 1) / 2;
            RemoveThinnest(NumDied);
            m_DailyStats.NumDiedOfNaturalCauses += NumDied;
        }

        /// <summary>
        /// Buys enough fish food for the food still needed, as far as the tank's money goes.
        /// </summary>
        /// <returns>The weight of food bought.</returns>
        private int BuyFishFood(FishTank Tank, FishType FoodType, int FoodNeeded)
        {
            // Portions are rounded up and the surplus is lost. Needing 10 with weight 4 buys 3
            // portions, giving 12 food. A weight below 1 counts as 1, which avoids dividing by
            // zero.
            int Weight = Math.Max(1, FoodType.GetStartingWeight());
            int NumPortions = Math.Max(0, (FoodNeeded + Weight - 1) / Weight);
            decimal Cost = FoodType.GetCost();
            if (Cost > 0)
            {
                // Capped by money: with 25 money and a cost of 10, at most 2 portions are bought.
                NumPortions = (int)Math.Min(NumPortions, Math.Max(0, Math.Floor(Tank.GetMoney() / Cost)));
            }

            Tank.SubtractMoney(NumPortions * Cost);
            return NumPortions * Weight;
        }

        /// <summary>
        /// Gives up enough fish, thinnest first, to make the food needed, as far as the school goes.
        /// </summary>
        /// <returns>The weight of fish eaten.</returns>
        private int BeEaten(int FoodNeeded)
        {
            if (m_NumFish == 0 || IsInLimbo())
            {
                return 0;
            }

            // Prey weighs more with age. Start weight 2, growth 1 and age 3 give 5 each, so
            // needing 12 eats 3 fish for 15 food.
            int Weight = Math.Max(1, m_Type.GetStartingWeight() + m_Type.GetDailyGrowthRate() * m_Age);
            int NumEaten = Math.Min(m_NumFish, (FoodNeeded + Weight - 1) / Weight);
            RemoveThinnest(NumEaten);
            m_DailyStats.NumEaten += NumEaten;
            return NumEaten * Weight;
        }

        private bool CanBreedToday()
        {
            return GetNumFreeToBreed() > 0 && !IsInLimbo() && IsInOrAtBreedingAge();
        }

        private int GetNumFreeToBreed()
        {
            return Math.Max(0, m_NumFish - m_NumUsedForBreeding);
        }

        /// <summary>
        /// Removes fish, the seriously underweight first, then the underweight, then the healthy.
        /// </summary>
        private void RemoveThinnest(int Count)
        {
            int NumLeft = Math.Max(0, Math.Min(Count, m_NumFish));
            // The healthy count is derived from the total, so only the two underweight counters
            // change below.
            m_NumFish -= NumLeft;
            int NumSeriouslyUnderweight = Math.Min(NumLeft, m_NumSeriouslyUnderweight);
            m_NumSeriouslyUnderweight -= NumSeriouslyUnderweight;
            NumLeft -= NumSeriouslyUnderweight;
            m_NumUnderweight -= Math.Min(NumLeft, m_NumUnderweight);
        }

        private static int CountDeaths(int NumFish, double Chance)
        {
            int NumDied = 0;
            // A chance of zero or less skips the rolls.
            if (Chance > 0.0)
            {
                for (int Fish = 0; Fish < NumFish; ++Fish)
                {
                    if (Game.Rand.NextDouble() < Chance)
                    {
                        ++NumDied;
                    }
                }
            }
            return NumDied;
        }

        #endregion
    }
}
