// Stand-in for SpriteSheetRuntime.SpriteSheet, the runtime of the XNA SpriteSheet sample (outside code,
// served by no registry): only the members SpriteStore calls. Sheets are written by stubs/ContentBuilder
// and read by SpriteSheetReader.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    public class SpriteSheet
    {
        private Texture2D m_Texture;
        private List<Rectangle> m_Rectangles;
        private Dictionary<string, int> m_Indices;

        internal SpriteSheet(Texture2D Texture, List<Rectangle> Rectangles, Dictionary<string, int> Indices)
        {
            m_Texture = Texture;
            m_Rectangles = Rectangles;
            m_Indices = Indices;
        }

        /// <summary>
        /// The texture all the sprites of this sheet are packed into.
        /// </summary>
        public Texture2D Texture
        {
            get { return m_Texture; }
        }

        /// <summary>
        /// The index of the named sprite; throws KeyNotFoundException when the sheet has no such sprite.
        /// </summary>
        public int GetIndex(string Name)
        {
            return m_Indices[Name];
        }

        /// <summary>
        /// Where the sprite of that index lies in the texture; throws KeyNotFoundException past the last sprite.
        /// </summary>
        public Rectangle SourceRectangle(int Index)
        {
            if (Index < 0 || Index >= m_Rectangles.Count)
            {
                throw new KeyNotFoundException("No sprite " + Index);
            }
            return m_Rectangles[Index];
        }
    }
}
