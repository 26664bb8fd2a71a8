/*
 * Holds per-run play statistics: days played, highest net worth, and counts of each fish type
 * bought, bred and sold. The three dictionaries are keyed by the database's FishType objects and
 * seeded with zero for every type present when the object is built, so the database must already
 * be generated. Reset zeroes those same keys again.
 */
using System;
using System.Collections.Generic;

namespace Galactic_Aquarium
{
    class PlayStats
    {
        public uint NumDaysPlayed;
        public decimal HighestNetWorth;
        public Dictionary<FishType, decimal> FishBought;
        public Dictionary<FishType, decimal> FishBred;
        public Dictionary<FishType, decimal> FishSold;

        FishTypeDB m_Database;

        public PlayStats(FishTypeDB Database)
        {
            m_Database = Database;
            FishBought = new Dictionary<FishType,decimal>();
            FishBred = new Dictionary<FishType,decimal>();
            FishSold = new Dictionary<FishType,decimal>();

            foreach (FishType Type in Database.GetTypes())
            {
                FishBought[Type] = 0;
                FishBred[Type] = 0;
                FishSold[Type] = 0;
            }
        }

        public void Reset()
        {
            NumDaysPlayed = 0;
            HighestNetWorth = 0;
            foreach (FishType Type in m_Database.GetTypes())
            {
                FishBought[Type] = 0;
                FishBred[Type] = 0;
                FishSold[Type] = 0;
            }
        }
    }
}
