// Stand-in for the content reader of the XNA SpriteSheet sample (outside code): reads the simple format
// that stubs/ContentBuilder writes: the texture, then the sprite count and each sprite's name and rectangle.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    public class SpriteSheetReader : ContentTypeReader<SpriteSheet>
    {
        protected override SpriteSheet Read(ContentReader Input, SpriteSheet ExistingInstance)
        {
            Texture2D Texture = Input.ReadObject<Texture2D>();
            int Count = Input.ReadInt32();
            List<Rectangle> Rectangles = new List<Rectangle>(Count);
            Dictionary<string, int> Indices = new Dictionary<string, int>(Count);
            for (int I = 0; I < Count; ++I)
            {
                Indices.Add(Input.ReadString(), I);
                Rectangles.Add(new Rectangle(Input.ReadInt32(), Input.ReadInt32(), Input.ReadInt32(), Input.ReadInt32()));
            }
            return new SpriteSheet(Texture, Rectangles, Indices);
        }
    }
}
