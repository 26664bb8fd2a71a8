using Galactic_Aquarium;
using Microsoft.Xna.Framework;

namespace Galactic_Aquarium.Tests
{
    /// <summary>
    /// A sprite store with no sheets: every sprite is an empty 1x1 rectangle.
    /// </summary>
    internal class FakeSpriteStore : ISpriteStore
    {
        /// <summary>
        /// Nothing is loaded, so any sheet name is accepted and no file is needed.
        /// </summary>
        public void LoadSpriteSheet(string Sheet)
        {
        }

        public Sprite GetSprite(string Name)
        {
            // The texture is null, so this suits code that reads sizes but never draws.
            return new Sprite(null, new Rectangle(0, 0, 1, 1));
        }
    }
}
