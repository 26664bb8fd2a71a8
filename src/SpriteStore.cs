using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpriteSheetRuntime;

namespace Galactic_Aquarium
{
    /// <summary>
    /// This class holds a reference to the game and a list of sprite sheets
    /// </summary>
    class SpriteStore : ISpriteStore
    {
        Game m_Game;
        List<SpriteSheet> m_SpriteSheets;

        public SpriteStore(Game MainGame)
        {
            m_Game = MainGame;
            m_SpriteSheets = new List<SpriteSheet>();
        }

        public void LoadSpriteSheet(string Sheet)
        {
            SpriteSheet NewSheet = m_Game.Content.Load<SpriteSheet>(Sheet);
            // ContentManager.Load returns the cached object for an asset it already loaded, so
            // loading a sheet twice keeps one entry.
            if (!m_SpriteSheets.Contains(NewSheet))
            {
                m_SpriteSheets.Add(NewSheet);
            }
        }

        /// <summary>
        /// This function returns a sprite based on its name.
        /// If the name doesn't match any existing sprite, a 
        /// KeyNotFoundException is thrown.
        /// </summary>
        public Sprite GetSprite(string Name)
        {
            // Sheets are searched in load order, and the first sheet holding the name wins.
            foreach (SpriteSheet Sheet in m_SpriteSheets)
            {
                try
                {
                    int Index = Sheet.GetIndex(Name);
                    return new Sprite(Sheet.Texture, Sheet.SourceRectangle(Index));
                }
                catch (KeyNotFoundException)
                {
                    // Try ANOTHER sprite sheet
                }
            }
            throw new KeyNotFoundException(Name);
        }

        /// <summary>
        /// This function returns an array of sprites based on its first name
        /// and a given count. 
        /// If the first name doesn't match an existing sprite,
        /// a KeyNotFoundException is thrown.
        /// </summary>
        public Sprite[] GetSprites(string FirstName, int Count)
        {
            foreach (SpriteSheet Sheet in m_SpriteSheets)
            {
                try
                {
                    int FirstIndex = Sheet.GetIndex(FirstName);
                    // A negative Count throws OverflowException here, and a Count of 0 gives an
                    // empty array.
                    Sprite[] OutSprites = new Sprite[Count];
                    try
                    {
                        for (int I = 0; I < Count; ++I)
                        {
                            OutSprites[I] = new Sprite(Sheet.Texture, Sheet.SourceRectangle(FirstIndex + I));
                        }
                    }
                    catch (KeyNotFoundException)
                    {
                        // Return the sprites found so far.
                        OutSprites = Array.FindAll(OutSprites, Found => Found.Texture != null);
                    }
                    // Once FirstName is found, the result always comes from this sheet. If a later
                    // index is missing, the inner catch keeps the sprites found so far. The array
                    // can then be shorter than Count and no other sheet is tried.
                    return OutSprites;
                }
                catch (KeyNotFoundException)
                {
                    // Try ANOTHER sprite sheet
                }
            }
            throw new KeyNotFoundException(FirstName);
        }
    }
}
