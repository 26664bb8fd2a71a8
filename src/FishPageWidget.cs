/*
 * Shows one FishPage as a grid of cells, where each School may cover several cells, and moves a
 * cursor over that grid with the D-pad. Setup and OnSelect place the cursor. ValidateSelectedCell
 * pulls it back onto an occupied cell. ButtonPressed jumps it to the nearest different school and
 * sets NavLeft/NavRight for the row band it ends in. Draw renders each school once, fitted to its
 * cells without squashing, with a highlight under the cursor's school while the widget is
 * selected. GetSelectedSchool reads the same cursor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Galactic_Aquarium
{
    class FishPageWidget : Widget
    {
        /// <summary>
        /// Page whose schools fill the grid. While it is null the widget is hidden, Draw stops
        /// after base.Draw and ButtonPressed skips all grid work.
        /// </summary>
        FishPage m_CurrentPage;

        /// <summary>
        /// Cursor cell as column and row; every GetSchool call in this class passes the column
        /// first, then the row.
        /// </summary>
        int m_CurrentXPos;
        int m_CurrentYPos;

        /// <summary>
        /// Pixel size of one grid cell and the gap left at each school's top-left edge; Draw
        /// truncates both to int when building rectangles.
        /// </summary>
        float m_CellSize;
        float m_CellPadding;
        /// <summary>
        /// Grid width in columns and height in rows, the bounds of every scan below.
        /// </summary>
        int m_XDimension;
        int m_YDimension;

        /// <summary>
        /// Widgets beside the grid for each band of rows. OnSelect compares against them to place
        /// the cursor on entry, and ButtonPressed copies one pair into NavLeft and NavRight.
        /// </summary>
        public Widget NavLeftRow1;
        public Widget NavLeftRow2;
        public Widget NavLeftRow3;
        public Widget NavRightRow1;
        public Widget NavRightRow2;
        public Widget NavRightRow3;

        /// <summary>
        /// Scratch flags indexed [row, column] for one Draw call, marking cells already covered so
        /// a school spanning several cells is drawn once.
        /// </summary>
        bool[,] m_DrawnCells;

        /// <summary>
        /// True between OnSelect and OnDeselect; only then does Draw add the highlight.
        /// </summary>
        bool m_Selected = false;

        /// <summary>
        /// Raised with this widget when A is pressed while a page is set.
        /// </summary>
        public delegate void Activated(FishPageWidget Widget);
        public event Activated OnActivated;

        public FishPageWidget(SpriteBatch SpriteBatch, int XDimension, int YDimension, float CellSize, float CellPadding) : base(SpriteBatch)
        {
            m_CellSize = CellSize;
            m_CellPadding = CellPadding;
            m_XDimension = XDimension;
            m_YDimension = YDimension;

            // Rows come first so the index order matches Draw's [row, col] use.
            m_DrawnCells = new bool[YDimension, XDimension];
        }

        public override void OnSelect(Widget LastWidget)
        {
            base.OnSelect(LastWidget);
            m_Selected = true;
            
            // Entering from a side widget puts the cursor on that side: band 1 maps to row 0, band
            // 2 to the fixed row 3 and band 3 to the last row. Left widgets give column 0 and
            // right ones the last column. Any other previous widget leaves the cursor where it
            // was.
            if (LastWidget == NavLeftRow1)
            {
                m_CurrentYPos = 0;
                m_CurrentXPos = 0;
            }
            else if (LastWidget == NavLeftRow2)
            {
                m_CurrentYPos = 3;
                m_CurrentXPos = 0;
            }
            else if (LastWidget == NavLeftRow3)
            {
                m_CurrentYPos = m_YDimension - 1;
                m_CurrentXPos = 0;
            }
            else if (LastWidget == NavRightRow1)
            {
                m_CurrentYPos = 0;
                m_CurrentXPos = m_XDimension - 1;
            }
            else if (LastWidget == NavRightRow2)
            {
                m_CurrentYPos = 3;
                m_CurrentXPos = m_XDimension - 1;
            }
            else if (LastWidget == NavRightRow3)
            {
                m_CurrentYPos = m_YDimension - 1;
                m_CurrentXPos = m_XDimension - 1;
            }

            // The chosen cell may be empty, so the cursor is moved onto a school before input
            // arrives.
            ValidateSelectedCell();
        }

        public override void OnDeselect()
        {
            base.OnDeselect();
            m_Selected = false;
        }

        /// <summary>
        /// Scans left along the cursor's row for an occupied cell, then restarts from the original
        /// column one row higher. For example, from (3, 2) with row 2 empty in columns 0 to 3, it
        /// checks (2, 2), (1, 2), (0, 2) and then (3, 1). It stops on (0, 0) even if that cell is
        /// empty, and does nothing without a page.
        /// </summary>
        private void ValidateSelectedCell()
        {
            int lastGoodX = m_CurrentXPos;
            
            if (m_CurrentPage != null)
            {
                while (m_CurrentPage.GetSchool(m_CurrentXPos, m_CurrentYPos) == null)
                {
                    if (m_CurrentXPos > 0)
                    {
                        m_CurrentXPos--;
                    }
                    else if (m_CurrentYPos > 0)
                    {
                        m_CurrentXPos = lastGoodX;
                        m_CurrentYPos--;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The cursor keeps its cell from the previous page and is then validated against the new
        /// one, so it may shift left or up.
        /// </summary>
        public void Setup(FishPage Page)
        {
            m_CurrentPage = Page;
            if (Page == null)
            {
                Visible = false;
            }
            else
            {
                Visible = true;
            }
            ValidateSelectedCell();
        }

        /// <summary>
        /// A move first measures how far the current school extends across the line perpendicular
        /// to the move. It then steps outward one column or row at a time and takes the first cell
        /// within that extent holding a different, non-null school. It returns false once the
        /// cursor has moved. Otherwise, including A or no school in that direction, it refreshes
        /// NavLeft/NavRight and returns true.
        /// </summary>
        public override bool ButtonPressed(Buttons Button)
        {
            if (m_CurrentPage != null)
            {
                // currentSchool is null when validation left the cursor on an empty cell; the
                // spans below then cover neighbouring empty cells.
                School currentSchool = m_CurrentPage.GetSchool(m_CurrentXPos, m_CurrentYPos);
                School newSchool = null;
                int newX;
                int newY;
                int startX = m_CurrentXPos;
                int startY = m_CurrentYPos;

                // Find the nearest school node
                int xMin, xMax, yMin, yMax;
                // All bounds start at the cursor cell, so the axis not measured stays a single
                // cell.
                newX = m_CurrentXPos;
                newY = m_CurrentYPos;
                xMin = m_CurrentXPos;
                yMin = m_CurrentYPos;
                xMax = m_CurrentXPos;
                yMax = m_CurrentYPos;
                switch (Button)
                {
                    case Buttons.DPadLeft:
                        {
                            // Grows yMin upward while the cell above still holds the current
                            // school, stepping back one on the first mismatch. For example, a
                            // school on rows 2 to 4 seen from row 3 gives yMin 2.
                            yMin = m_CurrentYPos;
                            while (yMin > 0)
                            {
                                yMin--;
                                if (m_CurrentPage.GetSchool(m_CurrentXPos, yMin) != currentSchool)
                                {
                                    yMin++;
                                    break;
                                }
                            }

                            // Grows yMax downward the same way, capped at the last row; the
                            // example above gives yMax 4.
                            yMax = m_CurrentYPos;
                            while (yMax < m_YDimension - 1)
                            {
                                yMax++;
                                if (m_CurrentPage.GetSchool(m_CurrentXPos, yMax) != currentSchool)
                                {
                                    yMax--;
                                    break;
                                }
                            }

                            // Columns are scanned leftward, each tested from yMin down to yMax, so
                            // the highest match in the nearest column wins.
                            newY = yMin;
                            while (newX > 0)
                            {
                                newX--;
                                for (int tempY = newY; tempY <= yMax; tempY++)
                                {
                                    newSchool = m_CurrentPage.GetSchool(newX, tempY);
                                    if (newSchool != null && newSchool != currentSchool)
                                    {
                                        m_CurrentXPos = newX;
                                        m_CurrentYPos = tempY;
                                        // If the target column has a school on the starting row,
                                        // that row is used instead, so sideways moves stay level
                                        // where possible.
                                        if (m_CurrentPage.GetSchool(newX, startY) != null)
                                        {
                                            m_CurrentYPos = startY;
                                            newSchool = m_CurrentPage.GetSchool(newX, startY);
                                        }
                                        // The sound plays only on an actual move; a press with
                                        // nothing in that direction is silent.
                                        Game.Audio.PlayCue(AudioComponent.SFX.ChangeMenuOption);
                                        return false;
                                    }
                                }
                            }
                        }
                        break;

                    // Mirror of DPadLeft, scanning columns toward the last one.
                    case Buttons.DPadRight:
                        {
                            yMin = m_CurrentYPos;
                            while (yMin > 0)
                            {
                                yMin--;
                                if (m_CurrentPage.GetSchool(m_CurrentXPos, yMin) != currentSchool)
                                {
                                    yMin++;
                                    break;
                                }
                            }

                            yMax = m_CurrentYPos;
                            while (yMax < m_YDimension - 1)
                            {
                                yMax++;
                                if (m_CurrentPage.GetSchool(m_CurrentXPos, yMax) != currentSchool)
                                {
                                    yMax--;
                                    break;
                                }
                            }

                            newY = yMin;
                            while (newX < m_XDimension - 1)
                            {
                                newX++;
                                for (int tempY = newY; tempY <= yMax; tempY++)
                                {
                                    newSchool = m_CurrentPage.GetSchool(newX, tempY);
                                    if (newSchool != null && newSchool != currentSchool)
                                    {
                                        m_CurrentXPos = newX;
                                        m_CurrentYPos = tempY;
                                        if (m_CurrentPage.GetSchool(newX, startY) != null)
                                        {
                                            m_CurrentYPos = startY;
                                            newSchool = m_CurrentPage.GetSchool(newX, startY);
                                        }
                                        Game.Audio.PlayCue(AudioComponent.SFX.ChangeMenuOption);
                                        return false;
                                    }
                                }
                            }
                        }
                        break;

                    // Up and Down repeat the search with the axes swapped. The span is measured
                    // along the cursor's row and rows are scanned, keeping the starting column
                    // when the target row has a school there.
                    case Buttons.DPadUp:
                        {
                            xMin = m_CurrentXPos;
                            while (xMin > 0)
                            {
                                xMin--;
                                if (m_CurrentPage.GetSchool(xMin, m_CurrentYPos) != currentSchool)
                                {
                                    xMin++;
                                    break;
                                }
                            }

                            xMax = m_CurrentXPos;
                            while (xMax < m_XDimension - 1)
                            {
                                xMax++;
                                if (m_CurrentPage.GetSchool(xMax, m_CurrentYPos) != currentSchool)
                                {
                                    xMax--;
                                    break;
                                }
                            }

                            newX = xMin;
                            while (newY > 0)
                            {
                                newY--;
                                for (int tempX = newX; tempX <= xMax; tempX++)
                                {
                                    newSchool = m_CurrentPage.GetSchool(tempX, newY);
                                    if (newSchool != null && newSchool != currentSchool)
                                    {
                                        m_CurrentXPos = tempX;
                                        m_CurrentYPos = newY;
                                        if (m_CurrentPage.GetSchool(startX, newY) != null)
                                        {
                                            m_CurrentXPos = startX;
                                            newSchool = m_CurrentPage.GetSchool(startX, newY);
                                        }
                                        Game.Audio.PlayCue(AudioComponent.SFX.ChangeMenuOption);
                                        return false;
                                    }
                                }
                            }
                        }
                        break;

                    case Buttons.DPadDown:
                        {
                            xMin = m_CurrentXPos;
                            while (xMin > 0)
                            {
                                xMin--;
                                if (m_CurrentPage.GetSchool(xMin, m_CurrentYPos) != currentSchool)
                                {
                                    xMin++;
                                    break;
                                }
                            }

                            xMax = m_CurrentXPos;
                            while (xMax < m_XDimension - 1)
                            {
                                xMax++;
                                if (m_CurrentPage.GetSchool(xMax, m_CurrentYPos) != currentSchool)
                                {
                                    xMax--;
                                    break;
                                }
                            }

                            newX = xMin;
                            while (newY < m_YDimension - 1)
                            {
                                newY++;
                                for (int tempX = newX; tempX <= xMax; tempX++)
                                {
                                    newSchool = m_CurrentPage.GetSchool(tempX, newY);
                                    if (newSchool != null && newSchool != currentSchool)
                                    {
                                        m_CurrentXPos = tempX;
                                        m_CurrentYPos = newY;
                                        if (m_CurrentPage.GetSchool(startX, newY) != null)
                                        {
                                            m_CurrentXPos = startX;
                                            newSchool = m_CurrentPage.GetSchool(startX, newY);
                                        }
                                        Game.Audio.PlayCue(AudioComponent.SFX.ChangeMenuOption);
                                        return false;
                                    }
                                }
                            }
                        }
                        break;

                    // A fires OnActivated only when a handler is attached, then still falls
                    // through to the nav update and returns true.
                    case Buttons.A:
                        {
                            if (OnActivated != null)
                            {
                                OnActivated.Invoke(this);
                            }
                        }
                        break;
                }
            }

            // Rows 0 to 1 use the first pair of side widgets, rows 2 to 4 the second and later
            // rows the third. With at least six rows, each entry row OnSelect picks lies in its
            // widget's band.
            if (m_CurrentYPos < 2)
            {
                NavLeft = NavLeftRow1;
                NavRight = NavRightRow1;
            }
            else if (m_CurrentYPos < 5)
            {
                NavLeft = NavLeftRow2;
                NavRight = NavRightRow2;
            }
            else
            {
                NavLeft = NavLeftRow3;
                NavRight = NavRightRow3;
            }

            return true;
        }

        /// <summary>
        /// Each school is drawn at the cell where the row-major scan first meets it, which is its
        /// top-left cell when it covers a rectangle.
        /// </summary>
        public override void Draw(Vector2 Offset)
        {
            base.Draw(Offset);

            if (m_CurrentPage == null)
            {
                return;
            }

            Vector2 pos = Position + Offset;

            // Cleared on each call so marks from the previous draw do not hide schools.
            for (int row = 0; row < m_YDimension; row++)
            {
                for (int col = 0; col < m_XDimension; col++)
                {
                    m_DrawnCells[row, col] = false;
                }
            }

            School currentlySelectedSchool = m_CurrentPage.GetSchool(m_CurrentXPos, m_CurrentYPos);

            for (int row = 0; row < m_YDimension; row++)
            {
                for (int col = 0; col < m_XDimension; col++)
                {
                    if (!m_DrawnCells[row, col])
                    {
                        School school = m_CurrentPage.GetSchool(col, row);
                        if (school != null)
                        {
                            Sprite icon = school.GetDisplayedType().GetSprite();
                            int schoolXSize = school.GetDisplayedType().GetXSize();
                            int schoolYSize = school.GetDisplayedType().GetYSize();

                            Vector2 offsetPos = pos;
                            offsetPos.X += col * m_CellSize;
                            offsetPos.Y += row * m_CellSize;
                            // The rectangle starts one padding in from the cell corner and spans
                            // the school's cells less one padding. For example, cell 64, padding 4
                            // and a 2x1 school give width 124 and height 60.
                            Rectangle bounds = new Rectangle((int)offsetPos.X + (int)m_CellPadding, (int)offsetPos.Y + (int)m_CellPadding, schoolXSize * (int)m_CellSize - (int)m_CellPadding, schoolYSize * (int)m_CellSize - (int)m_CellPadding);

                            // Make sure image displayed does not squash.
                            float horizontalRatio = (float)bounds.Width / (float)icon.SourceRectangle.Width;
                            float verticalRatio = (float)bounds.Height / (float)icon.SourceRectangle.Height;
                            // The smaller ratio wins, and the other side is shrunk and centred.
                            // For example, bounds 124x60 and an icon 62x20 give ratios 2 and 3, so
                            // the height becomes 40 and Y moves down by 10.
                            if (verticalRatio > horizontalRatio)
                            {
                                // Too tall
                                int oldHeight = bounds.Height;
                                bounds.Height = (int)(((float)icon.SourceRectangle.Height) * horizontalRatio);
                                int diff = oldHeight - bounds.Height;
                                int yDiff = diff / 2;
                                bounds.Y += yDiff;
                            }
                            else if (horizontalRatio > verticalRatio)
                            {
                                // Too wide
                                int oldWidth = bounds.Width;
                                bounds.Width = (int)(((float)icon.SourceRectangle.Width) * verticalRatio);
                                int diff = oldWidth - bounds.Width;
                                int xDiff = diff / 2;
                                bounds.X += xDiff;
                            }

                            SpriteEffects flip = SpriteEffects.None;
                            if (school.IsFlipped)
                            {
                                flip = SpriteEffects.FlipHorizontally;
                            }

                            // The highlight fills the same rectangle before the icon, so it sits
                            // beneath it. The check compares against the cursor's school, so
                            // whichever cell first reaches the draw is the one that matches.
                            if (m_Selected && school == currentlySelectedSchool)
                            {
                                Sprite highlight = currentlySelectedSchool.GetDisplayedType().GetHighlight();
                                SpriteBatch.Draw(highlight.Texture, bounds, highlight.SourceRectangle, Color.White, 0.0f, new Vector2(), flip, 0.0f);
                            }

                            SpriteBatch.Draw(icon.Texture, bounds, icon.SourceRectangle, Color.White, 0.0f, new Vector2(), flip, 0.0f);

                            // Marks every cell the school covers, from its displayed type's size,
                            // so later cells of that school are skipped.
                            for (int tempRow = 0; tempRow < schoolYSize; tempRow++)
                            {
                                for (int tempCol = 0; tempCol < schoolXSize; tempCol++)
                                {
                                    m_DrawnCells[row + tempRow, col + tempCol] = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// What school are we currently pointed at?
        /// I.e. the big icon
        /// </summary>
        /// <returns>School, possibly null</returns>
        internal School GetSelectedSchool()
        {
            if (m_CurrentPage != null)
            {
                // Null when the cursor is on an empty cell, which ValidateSelectedCell can leave
                // at (0, 0).
                return m_CurrentPage.GetSchool(m_CurrentXPos, m_CurrentYPos);
            }
            return null;
        }
    }
}
