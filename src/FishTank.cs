/*
 * Holds the player's tank: its schools, its money and the fish types bred so far. GoToNextDay
 * advances one day. It drops empty non-food schools and resets daily stats, then either adds the
 * CodFather school or runs special abilities, ageing, feeding in type order, a shuffle and
 * breeding. During breeding, offspring of the same type merge into one new school. The day's net
 * money drop is stored as AmountSpentOnFishFood. Each type bred for the first time is recorded
 * permanently and also queued, and GetNextTypeJustBred hands the queued types out one at a time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Galactic_Aquarium
{
    /// <summary>
    /// Represents the player's tank.
    /// </summary>
    public class FishTank
    {
        /// <summary>
        /// Its order changes every day because of the sort and the shuffle, so an index from
        /// GetSchool is only valid until the next GoToNextDay.
        /// </summary>
        List<School> m_Schools;
        /// <summary>
        /// Built from database type 0 with no fish and added as the tank's first school.
        /// </summary>
        School m_Molluscs;
        decimal m_Money;
        /// <summary>
        /// Taken from the change in money across the whole of GoToNextDay; it is positive when
        /// money went down.
        /// </summary>
        decimal m_AmountSpentOnFishFood;
        List<FishType> m_TypesThatHaveBeenBred;
        /// <summary>
        /// A queue drained by GetNextTypeJustBred, unlike m_TypesThatHaveBeenBred, which only
        /// grows.
        /// </summary>
        List<FishType> m_TypesThatHaveJustBeenBred;

        public decimal AmountSpentOnFishFood
        {
            get
            {
                return m_AmountSpentOnFishFood;
            }
        }

        public FishTank(FishTypeDB Database)
        {
            m_Schools = new List<School>();

            // Every new tank starts with 1000.
            m_Money = 1000.0M;

            m_Molluscs = new School(Database.GetType(0), 0);
            AddSchool(m_Molluscs);

            m_TypesThatHaveBeenBred = new List<FishType>();
            m_TypesThatHaveJustBeenBred = new List<FishType>();
        }

        public void AddSchool(School NewSchool)
        {
            m_Schools.Add(NewSchool);
        }

        public void RemoveSchool(School School)
        {
            m_Schools.Remove(School);
        }

        public int GetNumSchools()
        {
            return m_Schools.Count;
        }

        public School GetSchool(int Index)
        {
            return m_Schools[Index];
        }

        /// <summary>
        /// TypesAlreadyBred is used only by the CodFather check.
        /// </summary>
        public void GoToNextDay(FishTypeDB TypeDatabase, List<FishType> TypesAlreadyBred)
        {
            // First, get rid of schools filled with 0 fish, except fish food schools.
            decimal BeforeFeeding = m_Money;

            // A fish-food school stays even when it is empty; every other school with zero fish is
            // dropped.
            m_Schools.RemoveAll(delegate(School CurrentSchool)
            {
                return CurrentSchool.GetTotalNumFish() == 0 && !CurrentSchool.GetFishType().IsFishFood();
            }
            );

            // Reset the daily stats
            foreach (School CurrentSchool in m_Schools)
            {
                CurrentSchool.ResetDailyStats();
            }

            // Check for possible CodFather breeding.
            if (!CheckForCodFather(TypeDatabase, TypesAlreadyBred))
            {
                // Let schools do their special abilities first, to get the combined effect for breeding.
                foreach (School CurrentSchool in m_Schools)
                {
                    // Abilities all run before any breeding effect is added up, so the breeding
                    // step sees their combined result.
                    CurrentSchool.UpdateSpecialAbility(m_Schools);
                }

                // Then do other updates.
                foreach (School CurrentSchool in m_Schools)
                {
                    CurrentSchool.UpdateAge();
                }

                // Now sort the schools by fish type
                FishComparer_ByFishType Comparer = new FishComparer_ByFishType();
                // The sort fixes feeding to the order FishComparer_ByFishType defines.
                m_Schools.Sort(Comparer);

                // Now, let the schools feed. They're fed in order of fish type.
                foreach (School CurrentSchool in m_Schools)
                {
                    CurrentSchool.UpdateFeeding(this);
                }

                // Shuffle school list... (because we want anything to be possible regardless of order!)
                ShuffleSchools();

                // Now check for breeding. We go in a completely random order (we shuffled the list above).
                float BreedingEffect = 0.0f;
                // The effect is summed over all schools first, and the same total is then passed
                // to every Breed call.
                foreach (School CurrentSchool in m_Schools)
                {
                    BreedingEffect += CurrentSchool.CalculateBreedingEffect();
                }

                List<School> NewSchools = new List<School>();
                int SchoolIndex = 0;

                // New schools are collected in NewSchools and added only after the loop, because
                // adding to m_Schools while foreach walks it would throw
                // InvalidOperationException.
                foreach (School CurrentSchool in m_Schools)
                {
                    School NewSchool = CurrentSchool.Breed(m_Schools, TypeDatabase, BreedingEffect);

                    if (NewSchool != null)
                    {
                        // Offspring of a type already produced today join that school. For
                        // example, two parents each yielding 3 of type X give one new school of 6.
                        bool MergedWithOtherEggs = false;
                        foreach (School SchoolToMergeWith in NewSchools)
                        {
                            if (SchoolToMergeWith.GetFishType() == NewSchool.GetFishType())
                            {
                                MergedWithOtherEggs = true;
                                SchoolToMergeWith.AddFish(NewSchool.GetTotalNumFish());
                                break;
                            }
                        }

                        if (!MergedWithOtherEggs)
                        {
                            NewSchools.Add(NewSchool);
                        }

                        // A type is queued and recorded only the first time it is ever bred.
                        if (!m_TypesThatHaveBeenBred.Contains(NewSchool.GetFishType()) &&
                            !m_TypesThatHaveJustBeenBred.Contains(NewSchool.GetFishType()))
                        {
                            m_TypesThatHaveJustBeenBred.Add(NewSchool.GetFishType());
                            m_TypesThatHaveBeenBred.Add(NewSchool.GetFishType());
                        }
                    }
                    ++SchoolIndex;
                }

                m_Schools.AddRange(NewSchools);
            }

            m_AmountSpentOnFishFood = BeforeFeeding - m_Money;
        }

        /// <summary>
        /// Every non-food type except the LastFish one needs a school of that type at or in
        /// breeding age whose type is also in TypesAlreadyBred. With types 1 to 5 normal and type 6
        /// LastFish, qualifying schools of types 1 to 5 add one school of type 6 holding 1 fish,
        /// and the method returns true. If no LastFish type is seen, the method returns false.
        /// </summary>
        bool CheckForCodFather(FishTypeDB TypeDatabase, List<FishType> TypesAlreadyBred)
        {
            // The CodFather appears when every other non-food type is in the tank at breeding age
            // and appears in TypesAlreadyBred.
            int NumSchools = m_Schools.Count;
            int NumTypes = TypeDatabase.GetNumTypes();
            bool FoundAllTypes = true;
            bool FoundThisFish;
            int CodFatherIndex = -1;

            for (int TypeIndex = 0; TypeIndex < NumTypes; ++TypeIndex)
            {
                if (!TypeDatabase.GetType(TypeIndex).IsFishFood())
                {
                    if (TypeDatabase.GetType(TypeIndex).GetAbility() != FishType.SpecialAbility.LastFish)
                    {
                        // Look for this type in schools...
                        FoundThisFish = false;
                        for (int SchoolIndex = 0; SchoolIndex < NumSchools; ++SchoolIndex)
                        {
                            // The school's type index is compared with its position in the
                            // database, so the two must match.
                            if (m_Schools[SchoolIndex].GetFishType().GetIndex() == TypeIndex &&
                                m_Schools[SchoolIndex].IsInOrAtBreedingAge() &&
                                TypesAlreadyBred.Contains(m_Schools[SchoolIndex].GetFishType()))
                            {
                                FoundThisFish = true;
                                break;
                            }
                        }

                        if (!FoundThisFish)
                        {
                            FoundAllTypes = false;
                            break;
                        }
                    }
                    else
                    {
                        // If several types had LastFish, the last one scanned would be used.
                        CodFatherIndex = TypeIndex;
                    }
                }
            }

            if (FoundAllTypes && CodFatherIndex != -1)
            {
                FishType CodFatherType = TypeDatabase.GetType(CodFatherIndex);
                School CodFatherSchool = new School(CodFatherType, 1);
                m_Schools.Add(CodFatherSchool);

                if (!m_TypesThatHaveJustBeenBred.Contains(CodFatherType) && 
                    !m_TypesThatHaveBeenBred.Contains(CodFatherType))
                {
                    m_TypesThatHaveJustBeenBred.Add(CodFatherType);
                    m_TypesThatHaveBeenBred.Add(CodFatherType);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Fisher–Yates shuffle: each position i swaps with a random position from i to the end,
        /// drawn from Game.Rand. With zero or one school the loop does not run.
        /// </summary>
        void ShuffleSchools()
        {
            int NumSchools = m_Schools.Count;

            for (int SchoolIndex = 0; SchoolIndex < (NumSchools - 1); ++SchoolIndex)
            {
                int NewPos = Game.Rand.Next(NumSchools - SchoolIndex) + SchoolIndex;
                School CurrentPos = m_Schools[SchoolIndex];
                m_Schools[SchoolIndex] = m_Schools[NewPos];
                m_Schools[NewPos] = CurrentPos;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers change the tank.
        /// </summary>
        public List<School> GetSchools()
        {
            return m_Schools;
        }

        public void AddMoney(decimal Amount)
        {
            m_Money += Amount;
        }

        public void SetMoney(decimal Amount)
        {
            m_Money = Amount;
        }

        public decimal GetMoney()
        {
            return m_Money;
        }

        /// <summary>
        /// Subtracts the amount as given; the buy screen compares against GetMoney before calling
        /// it.
        /// </summary>
        public void SubtractMoney(decimal Amount)
        {
            m_Money -= Amount;
        }

        /// <summary>
        /// Returns queued types in the order they were bred, then null, so a caller can loop until
        /// null.
        /// </summary>
        public FishType GetNextTypeJustBred()
        {
            if (m_TypesThatHaveJustBeenBred.Count > 0)
            {
                FishType Type = m_TypesThatHaveJustBeenBred[0];
                m_TypesThatHaveJustBeenBred.RemoveAt(0);
                return Type;
            }
            return null;
        }

        public bool HasTypeBeenBred(FishType Fish)
        {
            return m_TypesThatHaveBeenBred.Contains(Fish);
        }

        internal List<FishType> GetBredTypes()
        {
            return m_TypesThatHaveBeenBred;
        }

        /// <summary>
        /// Records the type permanently without queuing it, so GetNextTypeJustBred never returns
        /// it.
        /// </summary>
        internal void AddBredType(FishType FishType)
        {
            if (!m_TypesThatHaveBeenBred.Contains(FishType))
            {
                m_TypesThatHaveBeenBred.Add(FishType);
            }
        }
    }
}
