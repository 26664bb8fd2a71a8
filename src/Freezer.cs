/*
 * Keeps one list of schools that callers add to, remove from and read by index or as a whole;
 * GetSchools returns the list object itself, so changes made through it are changes to the
 * freezer.
 */
using System.Collections.Generic;

namespace Galactic_Aquarium
{
    // A place for each player to freeze schools.
    public class Freezer
    {
        List <School> m_Schools;
        
        public Freezer()
        {
            m_Schools = new List<School>();
        }

        public int GetNumSchools()
        {
            return m_Schools.Count;
        }

        public School GetSchool(int Index)
        {
            return m_Schools[Index];
        }

        public List<School> GetSchools()
        {
            return m_Schools;
        }

        public void AddSchool(School NewSchool)
        {
            m_Schools.Add(NewSchool);
        }

        public void RemoveSchool(School School)
        {
            m_Schools.Remove(School);
        }
    }
}
