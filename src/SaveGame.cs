/*
 * Takes a snapshot of game state (tank and freezer schools, bred fish types, money, which screens
 * still owe their first-visit help, and play statistics) and writes it to a binary stream. A
 * matching static Load reads the same layout back into live objects. Save and Load have no version
 * header or field tags, so the write order in Save and the read order in Load must stay identical.
 * The snapshot constructor copies school data into SchoolInfo values but keeps a reference to the
 * PlayStats object, so statistics are read from that object at the moment Save runs.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;


namespace Galactic_Aquarium
{
    class SaveGame
    {
        /// <summary>
        /// One school's persisted fields. Save writes each one as six 32-bit integers in a fixed
        /// order, and ReadSchool reads them back in that same order.
        /// </summary>
        struct SchoolInfo
        {
            public int TypeIndex;
            public int Age;
            public int NumFish;
            public int NumUnderweight;
            public int NumSeriouslyUnderweight;
            public int NumDaysLeftInLimbo;

            public SchoolInfo(School School)
            {
                TypeIndex = School.GetFishType().GetIndex();
                // Two fish type indexes are packed into one int, the real type in the low 16 bits
                // and the displayed type in the high 16. For example, real 3 and displayed 5 give
                // 3 | (5 << 16) = 327683. Both indexes must fit in 16 bits, or the values overlap.
                TypeIndex |= School.GetDisplayedType().GetIndex() << 16;
                Age = School.GetAge();
                NumFish = School.GetTotalNumFish();
                NumUnderweight = School.GetNumUnderweight();
                NumSeriouslyUnderweight = School.GetNumSeriouslyUnderweight();
                NumDaysLeftInLimbo = School.GetNumDaysLeftInLimbo();
            }

            /// <summary>
            /// The field order here must match the initialiser order in ReadSchool.
            /// </summary>
            internal void Write(BinaryWriter Writer)
            {
                Writer.Write(TypeIndex);
                Writer.Write(Age);
                Writer.Write(NumFish);
                Writer.Write(NumUnderweight);
                Writer.Write(NumSeriouslyUnderweight);
                Writer.Write(NumDaysLeftInLimbo);
            }

            /// <summary>
            /// The object initialiser evaluates its entries in source order, so the reads consume
            /// the six ints in the order that Write produced them.
            /// </summary>
            internal static SchoolInfo ReadSchool(BinaryReader Reader)
            {
                return new SchoolInfo()
                {
                    TypeIndex = Reader.ReadInt32(),
                    Age = Reader.ReadInt32(),
                    NumFish = Reader.ReadInt32(),
                    NumUnderweight = Reader.ReadInt32(),
                    NumSeriouslyUnderweight = Reader.ReadInt32(),
                    NumDaysLeftInLimbo = Reader.ReadInt32(),
                };
            }
        }

        /// <summary>
        /// These lists are filled only by the snapshot constructor. An instance made with the
        /// parameterless constructor has them set to null.
        /// </summary>
        List<int> m_BredTypes;
        decimal m_Money;
        List<SchoolInfo> m_TankSchools;
        List<SchoolInfo> m_FreezerSchools;
        /// <summary>
        /// This is a bit mask with one bit per ScreenManager.Menus value. A set bit means that
        /// screen has not yet shown its help.
        /// </summary>
        int m_ScreensToShowHelp;
        PlayStats m_Stats;
        
        public SaveGame()
        {

        }
        
        public SaveGame(FishTank Tank, Freezer Freezer, ScreenManager ScreenManager, PlayStats Stats)
        {
            m_TankSchools = new List<SchoolInfo>(Tank.GetNumSchools());
            foreach (School TankSchool in Tank.GetSchools())
            {
                m_TankSchools.Add(new SchoolInfo(TankSchool));
            }

            m_FreezerSchools = new List<SchoolInfo>(Freezer.GetNumSchools());
            foreach (School FreezerSchool in Freezer.GetSchools())
            {
                m_FreezerSchools.Add(new SchoolInfo(FreezerSchool));
            }

            m_BredTypes = new List<int>(Tank.GetBredTypes().Count);
            foreach (FishType BredType in Tank.GetBredTypes())
            {
                m_BredTypes.Add(BredType.GetIndex());
            }

            m_Money = Tank.GetMoney();

            // Only the freezer, breeding guide and shop screens are recorded in the mask. Load
            // marks the tank and summary screens as shown without reading any bits for them.
            m_ScreensToShowHelp = 0;
            FreezerScreen FreezerScreen = (FreezerScreen)ScreenManager.GetScreen(ScreenManager.Menus.FreezerScreen);
            if (!FreezerScreen.HasShownHelp)
                m_ScreensToShowHelp |= 1 << (int)ScreenManager.Menus.FreezerScreen;
            BreedingGuide BreedingGuide = (BreedingGuide)ScreenManager.GetScreen(ScreenManager.Menus.BreedingGuide);
            if (!BreedingGuide.HasShownHelp)
                m_ScreensToShowHelp |= 1 << (int)ScreenManager.Menus.BreedingGuide;
            ShopScreen ShopScreen = (ShopScreen)ScreenManager.GetScreen(ScreenManager.Menus.ShopScreen);
            if (!ShopScreen.HasShownHelp)
                m_ScreensToShowHelp |= 1 << (int)ScreenManager.Menus.ShopScreen;

            m_Stats = Stats;
        }

        /// <summary>
        /// The layout is: tank school count and schools, freezer school count and schools, bred
        /// type count and indexes, money as a decimal, the help mask, days played, highest net
        /// worth, and then one decimal per fish type for bought, sold and bred in turn.
        /// </summary>
        public void Save(FileStream OutputStream)
        {
            // The writer is created inside the try block, so finally closes it even if a write
            // fails partway through. Closing a BinaryWriter also closes the FileStream underneath
            // it.
            BinaryWriter Writer = null;
            try
            {
                Writer = new BinaryWriter(OutputStream);
                
                // Each list is prefixed with its count, which Load reads to know how many records
                // follow.
                Writer.Write(m_TankSchools.Count);
                foreach (SchoolInfo Info in m_TankSchools)
                {
                    Info.Write(Writer);
                }

                Writer.Write(m_FreezerSchools.Count);
                foreach (SchoolInfo Info in m_FreezerSchools)
                {
                    Info.Write(Writer);
                }

                Writer.Write(m_BredTypes.Count);
                foreach (int Type in m_BredTypes)
                {
                    Writer.Write(Type);
                }

                Writer.Write(m_Money);


                Writer.Write(m_ScreensToShowHelp);


                #region Stats
                Writer.Write(m_Stats.NumDaysPlayed);
                Writer.Write(m_Stats.HighestNetWorth);
                #region Money From Fish
                // These three lists have no count prefix. Load reads exactly one decimal per type
                // in Database.GetTypes order, so each dictionary must hold every type and
                // enumerate in that same order.
                foreach (KeyValuePair<FishType, decimal> Stat in m_Stats.FishBought)
                {
                    Writer.Write(Stat.Value);
                }
                foreach (KeyValuePair<FishType, decimal> Stat in m_Stats.FishSold)
                {
                    Writer.Write(Stat.Value);
                }
                foreach (KeyValuePair<FishType, decimal> Stat in m_Stats.FishBred)
                {
                    Writer.Write(Stat.Value);
                }
                #endregion
                #endregion
            }
            finally
            {
                if (Writer != null)
                    Writer.Close();
            }
        }

        /// <summary>
        /// Adds loaded schools and bred types to the tank and freezer passed in, and overwrites
        /// money, help flags and statistics. It does not clear what the tank or freezer already
        /// hold, so it expects empty ones. A short or malformed stream makes a BinaryReader read
        /// throw, and by then the state may be partly filled.
        /// </summary>
        public static void Load(FileStream InputStream, FishTank Tank, Freezer Freezer, FishTypeDB Database,
            ScreenManager ScreenManager, PlayStats Stats)
        {
            BinaryReader Reader = null;
            try
            {
                Reader = new BinaryReader(InputStream);

                int NumTankSchools = Reader.ReadInt32();
                for (int i = 0; i < NumTankSchools; i++)
                {
                    SchoolInfo Info = SchoolInfo.ReadSchool(Reader);
                    Tank.AddSchool(CreateSchool(Info, Database));
                }

                int NumFreezerSchools = Reader.ReadInt32();
                for (int i = 0; i < NumFreezerSchools; i++)
                {
                    SchoolInfo Info = SchoolInfo.ReadSchool(Reader);
                    Freezer.AddSchool(CreateSchool(Info, Database));
                }
                
                int NumBredTypes = Reader.ReadInt32();
                for (int i = 0; i < NumBredTypes; i++)
                {
                    int CurTypeID = Reader.ReadInt32();
                    FishType Type = Database.GetType(CurTypeID);
                    Tank.AddBredType(Type);
                }

                decimal Money = Reader.ReadDecimal();
                Tank.SetMoney(Money);
                
                // A clear bit means the help was already shown, so HasShownHelp is set true. A set
                // bit means the help is still due and HasShownHelp is set false.
                int ScreensToShowHelpOn = Reader.ReadInt32();
                ((CurrentTankScreen)ScreenManager.GetScreen(ScreenManager.Menus.CurrentTank)).HasShownHelp = true;
                ((SummaryScreen)ScreenManager.GetScreen(ScreenManager.Menus.Summary)).HasShownHelp = true;
                // The tank and summary screens above are marked as shown without checking the
                // mask. The other three screens are set from their bits.
                if ((ScreensToShowHelpOn & (1 << (int)ScreenManager.Menus.BreedingGuide)) == 0)
                    ((BreedingGuide)ScreenManager.GetScreen(ScreenManager.Menus.BreedingGuide)).HasShownHelp = true;
                else
                    ((BreedingGuide)ScreenManager.GetScreen(ScreenManager.Menus.BreedingGuide)).HasShownHelp = false;
                if ((ScreensToShowHelpOn & (1 << (int)ScreenManager.Menus.FreezerScreen)) == 0)
                    ((FreezerScreen)ScreenManager.GetScreen(ScreenManager.Menus.FreezerScreen)).HasShownHelp = true;
                else
                    ((FreezerScreen)ScreenManager.GetScreen(ScreenManager.Menus.FreezerScreen)).HasShownHelp = false;
                if ((ScreensToShowHelpOn & (1 << (int)ScreenManager.Menus.ShopScreen)) == 0)
                    ((ShopScreen)ScreenManager.GetScreen(ScreenManager.Menus.ShopScreen)).HasShownHelp = true;
                else
                    ((ShopScreen)ScreenManager.GetScreen(ScreenManager.Menus.ShopScreen)).HasShownHelp = false;
                               
                #region Stats
                // Days played is read as an unsigned 32-bit value, so the type written for
                // NumDaysPlayed must match it in width.
                Stats.NumDaysPlayed = Reader.ReadUInt32();
                Stats.HighestNetWorth = Reader.ReadDecimal();
                #region Money From Fish
                // Values are assigned with the indexer, which adds or replaces an entry for each
                // type in the database.
                foreach (FishType Type in Database.GetTypes())
                {
                    Stats.FishBought[Type] = Reader.ReadDecimal();
                }
                foreach (FishType Type in Database.GetTypes())
                {
                    Stats.FishSold[Type] = Reader.ReadDecimal();
                }
                foreach (FishType Type in Database.GetTypes())
                {
                    Stats.FishBred[Type] = Reader.ReadDecimal();
                }
                #endregion
                #endregion
                
            }
            finally
            {
                if (Reader != null)
                    Reader.Close();
            }
        }
        
        static School CreateSchool(SchoolInfo Info, FishTypeDB Database)
        {
            // Unpacks the two 16-bit indexes, so 327683 gives real type 3 and displayed type 5.
            // The days-left-in-limbo value is applied after construction through its setter.
            int RealType = Info.TypeIndex & 0x0000FFFF;
            int DisplayType = (Info.TypeIndex >> 16) & 0x0000FFFF;

            School NewSchool = new School(Database.GetType(RealType), Database.GetType(DisplayType),
                Info.Age, Info.NumFish, Info.NumUnderweight, Info.NumSeriouslyUnderweight);
            NewSchool.SetNumDaysLeftInLimbo(Info.NumDaysLeftInLimbo);

            return NewSchool;
        }
    }
}
