namespace Galactic_Aquarium
{
    /// <summary>
    /// Represents a page of Fish for the Freezer screen
    /// </summary>
    class FishPage
    {
        #region Fields

        private School[,]  m_UsedBlocks;
        private bool                m_IsEmpty;

        #endregion

        #region Construction

        /// <summary>
        /// Initialises the page.
        /// </summary>
        /// <param name="NumBlocksX">The number of blocks in the X direction.</param>
        /// <param name="NumBlocksY">The number of blocks in the Y direction.</param>
        public FishPage( int NumBlocksX, int NumBlocksY )
        {
            // The array is indexed [y, x], so dimension 0 is the page height and dimension 1 its
            // width; every method here keeps that order.
            m_UsedBlocks = new School[ NumBlocksY, NumBlocksX ];
            m_IsEmpty = true;
        }

        #endregion

        #region General

        /// <summary>
        /// Empties the page of all contents.
        /// </summary>
        public void Clear()
        {
            for ( int y = 0; y < m_UsedBlocks.GetLength( 0 ); ++y )
            {
                for ( int x = 0; x < m_UsedBlocks.GetLength( 1 ); ++x )
                {
                    m_UsedBlocks[ y, x ] = null;
                }
            }

            m_IsEmpty = true;
        }

        /// <summary>
        /// Attempts to fit the given fish school into the page.  Will do nothing
        /// if it won't fit.
        /// </summary>
        /// <param name="NewSchool">The school to attempt to fit into the page.</param>
        /// <returns>Returns true if the school was placed into the page, false otherwise.</returns>
        public bool FitSchool( School NewSchool )
        {
            int InnerHeight = m_UsedBlocks.GetLength( 0 );
            int InnerWidth = m_UsedBlocks.GetLength( 1 );

            int SchoolWidth = NewSchool.GetDisplayedType().GetXSize();
            int SchoolHeight = NewSchool.GetDisplayedType().GetYSize();

            // First fit: rows are scanned top to bottom and each row left to right, and the school
            // goes at the first free spot. The bounds keep it from hanging off the page. A school
            // larger than the page makes a bound negative, so the loops never run and false is
            // returned.
            for ( int y = 0; y <= ( InnerHeight - SchoolHeight ); ++y )
            {
                for ( int x = 0; x <= ( InnerWidth - SchoolWidth ); ++x )
                {
                    // Cheap early reject: an occupied top-left cell rules out this spot without
                    // scanning the whole rectangle.
                    if ( m_UsedBlocks[ y, x ] == null )
                    {
                        bool SpaceFound = true;

                        for ( int TestY = 0; TestY < SchoolHeight && SpaceFound != false; ++TestY )
                        {
                            for ( int TestX = 0; TestX < SchoolWidth && SpaceFound != false; ++TestX )
                            {
                                if ( m_UsedBlocks[ y + TestY, x + TestX ] != null )
                                {
                                    SpaceFound = false;
                                }
                            }
                        }

                        if ( SpaceFound == true )
                        {
                            for ( int OccupyY = 0; OccupyY < SchoolHeight; ++OccupyY )
                            {
                                for ( int OccupyX = 0; OccupyX < SchoolWidth; ++OccupyX )
                                {
                                    // Every covered cell holds the same School reference, so
                                    // GetSchool returns that school from any cell it covers.
                                    m_UsedBlocks[ y + OccupyY, x + OccupyX ] = NewSchool;
                                }
                            }
                            // Only Clear sets the page back to empty.
                            m_IsEmpty = false;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if the page is empty.
        /// </summary>
        public bool IsEmpty()
        {
            return m_IsEmpty;
        }

        /// <summary>
        /// Gets the page size in the X direction.
        /// </summary>
        public int GetXDimension()
        {
            return m_UsedBlocks.GetLength( 1 );
        }

        /// <summary>
        /// Gets the page size in the Y direction.
        /// </summary>
        public int GetYDimension()
        {
            return m_UsedBlocks.GetLength( 0 );
        }

        /// <summary>
        /// Returns the School at the specified postion.
        /// </summary>
        /// <param name="X">The x part of the position.</param>
        /// <param name="Y">The y part of the position.</param>
        public School GetSchool(int X, int Y)
        {
            // Arguments are (X, Y) but the array is indexed [Y, X]. A position outside the page
            // throws IndexOutOfRangeException.
            return m_UsedBlocks[Y, X];
        }

        #endregion
    }
}
