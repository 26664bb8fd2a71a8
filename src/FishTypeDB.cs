/*
 * Builds the game's catalogue of fish types and answers lookups on it. Generate first adds a
 * built-in food type, then reads FishTypes.xml category by category into FishType objects. It
 * numbers every type by its list position and attaches sprites, then reads FishInteractions.xml to
 * link parents, breeding partners and diets between the types already loaded. The other methods
 * read the list Generate filled, so Generate must run once before they are used; the category
 * names stay null until then. FindOffspringType picks a random child type for a pair of parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Galactic_Aquarium
{
    public class FishTypeDB
    {
        /// <summary>
        /// All types in load order, with the food type at position 0; each entry's position is the
        /// index later given to it by SetIndex.
        /// </summary>
        private List<FishType> m_Types;
        /// <summary>
        /// Highest category ID seen; it starts at 0, so the food type's -1 never counts.
        /// </summary>
        private int m_MaxCategory;
        /// <summary>
        /// Category names in file order, so a category ID indexes its own name because both are
        /// counted in the same loop.
        /// </summary>
        private List<string> m_CategoryNames;

        public FishTypeDB()
        {
            m_Types = new List<FishType>();
        }

        public void Generate(ISpriteStore Sprites)
        {
            FishType.FishTypeConfig ConfigFood = new FishType.FishTypeConfig()
                {
                    CanBuy = true,
                    Category = -1,
                    Cost = 1,
                    MaxAge = -1,
                    MinAgeForBreeding = 1,
                    Name = "Fish Food",
                    StartWeight = 10,
                    TextureName = "",
                };
            m_Types.Add(new FishType(ConfigFood));
            // Looked up by name right after being added, so this string must match the config's
            // Name exactly or the lookup returns null.
            GetType("Fish Food").SetIsFishFood(true);
            
            XmlDocument Doc = new XmlDocument();
            Doc.Load(TitleContainer.OpenStream("Content\\FishTypes.xml"));
            m_CategoryNames = new List<string>();

            XmlNode FishNode = Doc.SelectSingleNode(@"FishTypes");
            int Category = 0;
            // Category advances for every Category element, even one with no fish types, which
            // keeps names and IDs aligned.
            foreach (XmlNode CategoryRoot in FishNode.SelectNodes(@"Category"))
            {
                m_CategoryNames.Add(CategoryRoot.Attributes["Name"].Value);
                XmlNodeList Nodes = CategoryRoot.SelectNodes(@"FishType");
                foreach (XmlNode Node in Nodes)
                {
                    // Every attribute and child element read here is required, since a missing one
                    // gives null and the access throws. Floats and decimals use InvariantCulture,
                    // so a value like 0.5 parses the same on any locale; the ints use the current
                    // culture.
                    FishType.FishTypeConfig Config = new FishType.FishTypeConfig()
                    {
                        Name = Node.Attributes["Name"].Value,
                        TextureName = Node.Attributes["Texture"].Value,
                        HighlightTextureName = Node.Attributes["Texture"].Value + " Highlight",
                        ButtonTextureName = Node.Attributes["Texture"].Value + " Button",
                        SizeX = int.Parse(Node.Attributes["SizeX"].Value),
                        SizeY = int.Parse(Node.Attributes["SizeY"].Value),
                        StartWeight = int.Parse(Node.SelectSingleNode("StartWeight").InnerText),
                        GrowthPerDay = int.Parse(Node.SelectSingleNode("GrowthRate").InnerText),
                        MaxAge = int.Parse(Node.SelectSingleNode("MaxAge").InnerText),
                        MinAgeForBreeding = int.Parse(Node.SelectSingleNode("MinBreedingAge").InnerText),
                        MaxAgeForBreeding = int.Parse(Node.SelectSingleNode("MaxBreedingAge").InnerText),
                        BreedingProbability = float.Parse(Node.SelectSingleNode("BreedingProbability").InnerText,CultureInfo.InvariantCulture),
                        Cost = decimal.Parse(Node.SelectSingleNode("Cost").InnerText, CultureInfo.InvariantCulture),
                        DailyValue = decimal.Parse(Node.SelectSingleNode("DailyValue").InnerText, CultureInfo.InvariantCulture),
                        DeathProbabilityMultiplier = float.Parse(Node.SelectSingleNode("DeathProbabilityMultiplier").InnerText, CultureInfo.InvariantCulture),
                        MaxDeathProbability = float.Parse(Node.SelectSingleNode("MaxDeathProbability").InnerText, CultureInfo.InvariantCulture),
                        CanBuy = false,
                        Category = Category,
                    };
                    // CanBuy stays false unless the attribute is present.
                    if (Node.Attributes["CanBuy"] != null)
                        Config.CanBuy = bool.Parse(Node.Attributes["CanBuy"].Value);

                    XmlNode AbilityNode = Node.SelectSingleNode("Ability");
                    Config.Ability = FishType.SpecialAbility.None;
                    if (AbilityNode != null)
                    {
                        // The text must match a case exactly; any other text leaves the ability at
                        // None.
                        switch (AbilityNode.InnerText)
                        {
                            case "Ghost":
                                Config.Ability = FishType.SpecialAbility.Ghost;
                                break;
                            case "EncourageBreeding":
                                Config.Ability = FishType.SpecialAbility.EncourageBreeding;
                                break;
                            case "DiscourageBreeding":
                                Config.Ability = FishType.SpecialAbility.DiscourageBreeding;
                                break;
                            case "TimeWarp":
                                Config.Ability = FishType.SpecialAbility.TimeWarp;
                                break;
                            case "Chameleon":
                                Config.Ability = FishType.SpecialAbility.Chameleon;
                                break;
                            case "Emo":
                                Config.Ability = FishType.SpecialAbility.Emo;
                                break;
                            case "Mystery":
                                Config.Ability = FishType.SpecialAbility.Mystery;
                                break;
                            case "LastFish":
                                Config.Ability = FishType.SpecialAbility.LastFish;
                                break;
                        }
                    }

                    FishType Type = new FishType(Config);
                    m_Types.Add(Type);

                    /* notes on fish */
                    XmlNode Notes = Node.SelectSingleNode("Notes");
                    if (Notes != null)
                    {
                        Type.SetNotes(Notes.InnerText);
                    }

                    // Each loaded type is made a breeding partner of itself and passed as both
                    // parents of itself before any cross-type links are read.
                    Type.AddBreedsWith(Type);
                    Type.AddParentTypes(Type, Type);
                }
                ++Category;
            }

            m_MaxCategory = 0;
            // Runs only after every XML type is added, so the indices and the category maximum
            // cover the whole list.
            for (int i = 0; i < m_Types.Count; ++i)
            {
                m_Types[i].SetIndex(i);
                m_MaxCategory = System.Math.Max(m_Types[i].GetCategoryID(), m_MaxCategory);
                // Types with an empty texture name, such as the food entry, get no sprites; the
                // others need sprites named from the texture plus " Highlight" and " Button".
                if (m_Types[i].GetTextureName().Length > 0)
                {
                    m_Types[i].SetSprite(Sprites.GetSprite(m_Types[i].GetTextureName()));
                    m_Types[i].SetHighlight(Sprites.GetSprite(m_Types[i].GetHighlightTextureName()));
                    m_Types[i].SetButtonSprite(Sprites.GetSprite(m_Types[i].GetButtonTextureName()));
                }
            }

            XmlDocument InteractionsDoc = new XmlDocument();
            InteractionsDoc.Load(TitleContainer.OpenStream("Content\\FishInteractions.xml"));
            XmlNode Interactions = InteractionsDoc.SelectSingleNode(@"Interactions");
            XmlNode ParentNode = Interactions.SelectSingleNode(@"Parents");
            XmlNodeList ParentNodes = ParentNode.SelectNodes(@"Parents");
            // Each element names a child Fish and two parents, and every name must resolve through
            // GetType or the call on null throws. Breeding links are added in both directions,
            // each one only when CanBreedWithType returns false.
            foreach (XmlNode Node in ParentNodes)
            {
                string Type1 = Node.SelectSingleNode("Parent1").InnerText;
                string Type2 = Node.SelectSingleNode("Parent2").InnerText;
                GetType(Node.Attributes["Fish"].Value).AddParentTypes(GetType(Type1), GetType(Type2));
                FishType First = GetType(Type1);
                FishType Second = GetType(Type2);
                if (First.CanBreedWithType(Second) == false)
                    First.AddBreedsWith(Second);
                if (Second.CanBreedWithType(First) == false)
                    Second.AddBreedsWith(First);
            }
            XmlNode FoodNode = Interactions.SelectSingleNode(@"Feeding");
            XmlNodeList FoodNodes = FoodNode.SelectNodes(@"Food");
            // Each Food element adds the Eats type to the diet of the Fish type, under the same
            // naming rule.
            foreach (XmlNode Node in FoodNodes)
            {
                string Eats = Node.Attributes["Eats"].Value;
                GetType(Node.Attributes["Fish"].Value).AddEats(GetType(Eats));
            }
            {
                // sort the eating lists
                FishComparer_ByFishType Comparer = new FishComparer_ByFishType();
                // Diet lists are sorted only after every Feeding entry has been added.
                foreach (FishType Type in m_Types)
                {
                    Type.GetTypesCanEat().Sort(Comparer);
                }
            }
        }

        public int GetNumTypes()
        {
            return m_Types.Count;
        }

        /// <summary>
        /// Index is the position set by SetIndex in Generate; a value outside 0 to GetNumTypes() -
        /// 1 throws.
        /// </summary>
        public FishType GetType(int Index)
        {
            return m_Types[Index];
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so callers see and share the database's own
        /// state.
        /// </summary>
        public List<FishType> GetTypes()
        {
            return m_Types;
        }

        /// <summary>
        /// Linear scan comparing names exactly; the first match wins, and null means no type has
        /// that name.
        /// </summary>
        public FishType GetType(string Name)
        {
            for (int i = 0; i < m_Types.Count; ++i)
            {
                if (m_Types[i].GetName() == Name)
                    return m_Types[i];
            }
            return null;
        }

        /// <summary>
        /// Tests every type, including the food type, with CanBreedFromTypes for this parent pair
        /// and returns one match chosen uniformly. With 3 candidates, Rand.Next(3) gives index 0, 1
        /// or 2, and with none the result is null.
        /// </summary>
        public FishType FindOffspringType(FishType ParentType1, FishType ParentType2)
        {
            List<FishType> Canditates = new List<FishType>();
            for (int i = 0; i < m_Types.Count; ++i)
            {
                if (m_Types[i].CanBreedFromTypes(ParentType1, ParentType2) == true)
                    Canditates.Add(m_Types[i]);
            }

            if (Canditates.Count == 0)
                return null;
            return Canditates[Game.Rand.Next(Canditates.Count)];
        }

        public int GetMaxCategory() { return m_MaxCategory; }
        /// <summary>
        /// Index is a category ID as counted in Generate, so this is only valid after Generate has
        /// run.
        /// </summary>
        public string GetCategoryName(int Index) { return m_CategoryNames[Index]; }
    }
}
