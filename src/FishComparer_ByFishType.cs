/*
 * Compares schools by their fish type's index, and fish types by their own index, in ascending
 * order. Equal indices compare as equal.
 */
using System;
using System.Collections.Generic;

namespace Galactic_Aquarium
{
 class FishComparer_ByFishType : IComparer<School>, IComparer<FishType>
 {
   #region IComparer<School> Members

   public int Compare(School First, School Second)
   {
     return First.GetFishType().GetIndex().CompareTo(Second.GetFishType().GetIndex());
   }

   #endregion

   #region IComparer<FishType> Members

   public int Compare(FishType First, FishType Second)
   {
     return First.GetIndex().CompareTo(Second.GetIndex());
   }

   #endregion
 }
}
