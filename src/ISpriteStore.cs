/*
 * Abstracts sprite access: sheets are loaded by name and GetSprite returns a Sprite by name, as
 * FishTypeDB.Generate uses it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpriteSheetRuntime;

namespace Galactic_Aquarium
{
    public interface ISpriteStore
    {
        void LoadSpriteSheet(string Sheet);
        Sprite GetSprite(string Name);
    }
}
