// Part of the content builder that stands in for the XNA content pipeline (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace ContentBuilder
{
    /// <summary>
    /// Writes a SpriteSheet as SpriteSheetRuntime.SpriteSheetReader (stubs/SpriteSheetRuntime) reads it: the
    /// texture, the sprite count, then each sprite's name and rectangle (X, Y, Width, Height).
    /// </summary>
    static class SheetWriter
    {
        private const string c_Reader = "SpriteSheetRuntime.SpriteSheetReader, Galactic_Aquarium";
        private const int c_Gap = 2;

        public static void Write(string FileName, List<Sprite> Sprites)
        {
            int Count = Sprites.Count;
            int[] Widths = new int[Count];
            int[] Heights = new int[Count];
            for (int I = 0; I < Count; ++I)
            {
                Widths[I] = Sprites[I].Width;
                Heights[I] = Sprites[I].Height;
            }
            int TexWidth;
            int TexHeight;
            int[,] Places = Packer.Pack(Widths, Heights, c_Gap, 256, out TexWidth, out TexHeight);

            // Each sprite's colour also fills a one-pixel border, so that stretched sprites do not blur at the edges.
            byte[] Rgba = new byte[TexWidth * TexHeight * 4];
            for (int I = 0; I < Count; ++I)
            {
                byte[] Pixel = Bytes(Sprites[I].Colour);
                for (int Y = Places[I, 1] - 1; Y <= Places[I, 1] + Heights[I]; ++Y)
                {
                    for (int X = Places[I, 0] - 1; X <= Places[I, 0] + Widths[I]; ++X)
                    {
                        Array.Copy(Pixel, 0, Rgba, (Y * TexWidth + X) * 4, 4);
                    }
                }
            }

            Xnb.Write(FileName, new string[] { c_Reader, Xnb.c_Texture2DReader }, Writer =>
            {
                Writer.Write7BitEncodedInt(2);
                Xnb.WriteTexture(Writer, TexWidth, TexHeight, Rgba);
                Writer.Write(Count);
                for (int I = 0; I < Count; ++I)
                {
                    Writer.Write(Sprites[I].Name);
                    Writer.Write(Places[I, 0]);
                    Writer.Write(Places[I, 1]);
                    Writer.Write(Widths[I]);
                    Writer.Write(Heights[I]);
                }
            });
        }

        /// <summary>The RGBA bytes of a straight 0xRRGGBBAA colour (the game draws with non-premultiplied blending).</summary>
        private static byte[] Bytes(uint Colour)
        {
            return new byte[] { (byte)(Colour >> 24), (byte)(Colour >> 16), (byte)(Colour >> 8), (byte)Colour };
        }
    }
}
