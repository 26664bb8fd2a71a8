/*
 * Holds one fish species. Its fixed numbers come from a FishTypeConfig copied in at construction.
 * Its relationships are wired up afterwards: the types it eats, the types it breeds with, and the
 * parent pairs that can produce it. Sprites, the fish-food flag and the index are also assigned
 * later through setters. The constructor creates the three lists empty, so the Add methods and
 * lookups never meet null. The getters hand out the live lists, so changes a caller makes to them
 * change this type. The eats and breeds-with checks compare references, since the class defines no
 * Equals, whereas CanBreedFromTypes compares indices.
 */
using System;
using System.Collections.Generic;

namespace Galactic_Aquarium
{
    public class FishType
    {
        /// <summary>
        /// A pair of parent types; CanBreedFromTypes accepts the pair in either order.
        /// </summary>
        public struct ParentTypes
        {
            public FishType Parent1;
            public FishType Parent2;

            public ParentTypes(FishType Type1, FishType Type2)
            {
                Parent1 = Type1;
                Parent2 = Type2;
            }
        }

        /// <summary>
        /// A plain struct, so assigning it to m_Config copies it, and later edits to the caller's
        /// copy do not reach this type.
        /// </summary>
        public struct FishTypeConfig
        {
            public string Name;
            public string TextureName;
            public string HighlightTextureName;
            public string ButtonTextureName;
            public int Category;
            public int StartWeight;
            public int GrowthPerDay;
            public int MaxAge;
            public int MinAgeForBreeding;
            public int MaxAgeForBreeding;
            public float BreedingProbability;
            public decimal Cost;
            public decimal DailyValue;
            public float DeathProbabilityMultiplier;
            public float MaxDeathProbability;
            public bool CanBuy;
            public SpecialAbility Ability;
            public int SizeX;
            public int SizeY;
        }

        public enum SpecialAbility
        {
            None,
            Ghost,
            EncourageBreeding,
            DiscourageBreeding,
            TimeWarp,
            Chameleon,
            Mystery,
            LastFish,
            Emo,
        }

        private FishTypeConfig m_Config;

        /// <summary>
        /// Stays 0 until SetIndex is called; CanBreedFromTypes relies on types having distinct
        /// indices.
        /// </summary>
        private int m_Index;
        private List<FishType> m_TypesCanEat;
        private List<FishType> m_TypesCanBreedWith;
        private List<ParentTypes> m_ParentTypes;
        /// <summary>
        /// Defaults to false and changes only through SetIsFishFood.
        /// </summary>
        private bool m_IsFishFood;
        private Sprite m_Sprite;
        private Sprite m_SelectedHighlight;
        private Sprite m_ButtonSprite;
        private string m_Notes = "";

        public FishType(FishTypeConfig Config)
        {
            m_Config = Config;
            m_IsFishFood = false;

            m_TypesCanBreedWith = new List<FishType>();
            m_TypesCanEat = new List<FishType>();
            m_ParentTypes = new List<ParentTypes>();
        }

        public void SetNotes(string Notes)
        {
            m_Notes = Notes;
        }

        public string GetNotes()
        {
            return m_Notes;
        }

		public decimal GetCost()
		{
			return m_Config.Cost;
		}

		public decimal GetDailyValue()
		{
			return m_Config.DailyValue;
		}

        public bool CanBuy()
        {
            return m_Config.CanBuy;
        }

        public int GetCategoryID()
        {
            return m_Config.Category;
        }

		/// <summary>
		/// Returns the config's DeathProbabilityMultiplier field.
		/// </summary>
		public float GetDeathProbability()
		{
			return m_Config.DeathProbabilityMultiplier;
		}

		public float GetMaxDeathProbability()
		{
			return m_Config.MaxDeathProbability;
		}
        public string GetTextureName()
        {
            return m_Config.TextureName;
        }
        public string GetHighlightTextureName()
        {
            return m_Config.HighlightTextureName;
        }
        public string GetButtonTextureName()
        {
            return m_Config.ButtonTextureName;
        }
        public void SetSprite(Sprite Sprite)
        {
            m_Sprite = Sprite;
        }

        public Sprite GetSprite()
        {
            return m_Sprite;
        }
        public void SetHighlight(Sprite Sprite)
        {
            m_SelectedHighlight = Sprite;
        }

        public Sprite GetHighlight()
        {
            return m_SelectedHighlight;
        }
        public void SetButtonSprite(Sprite Sprite)
        {
            m_ButtonSprite = Sprite;
        }

        public Sprite GetButtonSprite()
        {
            return m_ButtonSprite;
        }

        public void SetIsFishFood(bool IsFishFood)
        {
            m_IsFishFood = IsFishFood;
        }

        public bool IsFishFood()
        {
            return m_IsFishFood;
        }
        public void SetIndex(int Index)
        {
            m_Index = Index;
        }

        public void AddBreedsWith(FishType Type)
        {
            m_TypesCanBreedWith.Add(Type);
        }

        public void AddEats(FishType Type)
        {
            m_TypesCanEat.Add(Type);
        }

        public void AddParentTypes(FishType Type1, FishType Type2)
        {
            m_ParentTypes.Add(new ParentTypes(Type1, Type2));
        }

        /// <summary>
        /// The live list, not a copy.
        /// </summary>
        public List<ParentTypes> GetParentTypes()
        {
            return m_ParentTypes;
        }

        public string GetName()
        {
            return m_Config.Name;
        }

        public int GetIndex()
        {
            return m_Index;
        }

        public int GetStartingWeight()
        {
            return m_Config.StartWeight;
        }

        public int GetDailyGrowthRate()
        {
            return m_Config.GrowthPerDay;
        }

        /// <summary>
        /// List.Contains here uses reference equality, so only the exact FishType objects added
        /// through AddEats match.
        /// </summary>
        public bool IsValidFoodType(FishType Fish)
        {
            return m_TypesCanEat.Contains(Fish);
        }

        /// <summary>
        /// The live list, not a copy.
        /// </summary>
        public List<FishType> GetTypesCanEat()
        {
            return m_TypesCanEat;
        }

        public int GetMaxAge()
        {
            return m_Config.MaxAge;
        }

        public int GetMinAgeForBreeding()
        {
            return m_Config.MinAgeForBreeding;
        }

        public int GetMaxAgeForBreeding()
        {
            return m_Config.MaxAgeForBreeding;
        }

        public float GetBreedingProbability()
        {
            return m_Config.BreedingProbability;
        }

        /// <summary>
        /// A one-way check: A listing B does not make B list A unless AddBreedsWith was also called
        /// on B.
        /// </summary>
        public bool CanBreedWithType(FishType OtherType)
        {
            return m_TypesCanBreedWith.Contains(OtherType);
        }

        /// <summary>
        /// Scans every registered parent pair and tries both orders, comparing by index rather than
        /// by reference. For example, with a pair (A at index 2, B at index 5), a call with (B, A)
        /// fails the first test and matches the second. With no pairs registered it returns false.
        /// </summary>
        public bool CanBreedFromTypes(FishType Type1, FishType Type2)
        {
            for (int i = 0; i < m_ParentTypes.Count; i++)
            {
                if (m_ParentTypes[i].Parent1.GetIndex() == Type1.GetIndex() &&
                    m_ParentTypes[i].Parent2.GetIndex() == Type2.GetIndex())
                {
                    return true;
                }
                if (m_ParentTypes[i].Parent1.GetIndex() == Type2.GetIndex() &&
                    m_ParentTypes[i].Parent2.GetIndex() == Type1.GetIndex())
                {
                    return true;
                }
            }

            return false;
        }

        public SpecialAbility GetAbility()
        {
            return m_Config.Ability;
        }

        public int GetXSize()
        {
            return m_Config.SizeX;
        }

        public int GetYSize()
        {
            return m_Config.SizeY;
        }
    }
}
