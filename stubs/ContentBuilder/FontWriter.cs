// Part of the content builder that stands in for the XNA content pipeline (see Program.cs).
using System;
using System.IO;
using StbTrueTypeSharp;

namespace ContentBuilder
{
    /// <summary>
    /// Writes a SpriteFont of the characters 32 to 126 of a TrueType font at a pixel size, rasterised with
    /// StbTrueTypeSharp, as MonoGame's SpriteFontReader reads it: texture, glyph bounds, cropping, characters,
    /// line spacing, spacing, kerning (left bearing, width, right bearing) and the default character.
    /// </summary>
    static unsafe class FontWriter
    {
        /// <summary>
        /// Only the characters 32 to 126 are written, whereas the XNA content pipeline takes the
        /// character regions from the font description.
        /// </summary>
        private const int c_First = 32;
        private const int c_Last = 126;
        private static readonly string[] s_Readers =
        {
            "Microsoft.Xna.Framework.Content.SpriteFontReader",
            Xnb.c_Texture2DReader,
            "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Rectangle, Microsoft.Xna.Framework]]",
            "Microsoft.Xna.Framework.Content.RectangleReader",
            "Microsoft.Xna.Framework.Content.ListReader`1[[System.Char, mscorlib]]",
            "Microsoft.Xna.Framework.Content.CharReader",
            "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Vector3, Microsoft.Xna.Framework]]",
            "Microsoft.Xna.Framework.Content.Vector3Reader",
        };

        public static void Write(string FileName, byte[] FontData, int PixelSize)
        {
            StbTrueType.stbtt_fontinfo Info = StbTrueType.CreateFont(FontData, 0);
            float Scale = StbTrueType.stbtt_ScaleForPixelHeight(Info, PixelSize);
            int Ascent;
            int Descent;
            int LineGap;
            StbTrueType.stbtt_GetFontVMetrics(Info, &Ascent, &Descent, &LineGap);
            int Baseline = (int)Math.Round(Ascent * Scale);
            int LineSpacing = (int)Math.Round((Ascent - Descent + LineGap) * Scale);

            int Count = c_Last - c_First + 1;
            int[] Widths = new int[Count];
            int[] Heights = new int[Count];
            int[] Lefts = new int[Count];
            int[] Tops = new int[Count];
            float[] Advances = new float[Count];
            byte[][] Bitmaps = new byte[Count][];
            for (int I = 0; I < Count; ++I)
            {
                int Advance;
                int Bearing;
                int X0;
                int Y0;
                int X1;
                int Y1;
                StbTrueType.stbtt_GetCodepointHMetrics(Info, c_First + I, &Advance, &Bearing);
                StbTrueType.stbtt_GetCodepointBitmapBox(Info, c_First + I, Scale, Scale, &X0, &Y0, &X1, &Y1);
                Widths[I] = X1 - X0;
                Heights[I] = Y1 - Y0;
                Lefts[I] = X0;
                Tops[I] = Baseline + Y0;
                Advances[I] = Advance * Scale;
                Bitmaps[I] = new byte[Widths[I] * Heights[I]];
                if (Bitmaps[I].Length > 0)
                {
                    fixed (byte* Pixels = Bitmaps[I])
                    {
                        StbTrueType.stbtt_MakeCodepointBitmap(Info, Pixels, Widths[I], Heights[I], Widths[I], Scale, Scale, c_First + I);
                    }
                }
            }

            // White glyphs with straight alpha, as XNA 3.1 made them: the game draws with non-premultiplied blending.
            int TexWidth;
            int TexHeight;
            int[,] Places = Packer.Pack(Widths, Heights, 1, 256, out TexWidth, out TexHeight);
            byte[] Rgba = new byte[TexWidth * TexHeight * 4];
            for (int I = 0; I < Count; ++I)
            {
                for (int Y = 0; Y < Heights[I]; ++Y)
                {
                    for (int X = 0; X < Widths[I]; ++X)
                    {
                        int Offset = ((Places[I, 1] + Y) * TexWidth + Places[I, 0] + X) * 4;
                        byte Alpha = Bitmaps[I][Y * Widths[I] + X];
                        Rgba[Offset] = Rgba[Offset + 1] = Rgba[Offset + 2] = 255;
                        Rgba[Offset + 3] = Alpha;
                    }
                }
            }

            Xnb.Write(FileName, s_Readers, Writer =>
            {
                Writer.Write7BitEncodedInt(2);
                Xnb.WriteTexture(Writer, TexWidth, TexHeight, Rgba);
                Writer.Write7BitEncodedInt(3);
                Writer.Write(Count);
                for (int I = 0; I < Count; ++I)
                {
                    WriteRectangle(Writer, Places[I, 0], Places[I, 1], Widths[I], Heights[I]);
                }
                Writer.Write7BitEncodedInt(3);
                Writer.Write(Count);
                for (int I = 0; I < Count; ++I)
                {
                    WriteRectangle(Writer, 0, Tops[I], Widths[I], LineSpacing);
                }
                Writer.Write7BitEncodedInt(5);
                Writer.Write(Count);
                for (int I = 0; I < Count; ++I)
                {
                    Writer.Write((char)(c_First + I));
                }
                Writer.Write(LineSpacing);
                // Spacing is always written as 0 here, whereas the XNA content pipeline takes it
                // from the font description's Spacing.
                Writer.Write(0.0f);
                Writer.Write7BitEncodedInt(7);
                Writer.Write(Count);
                for (int I = 0; I < Count; ++I)
                {
                    Writer.Write((float)Lefts[I]);
                    Writer.Write((float)Widths[I]);
                    Writer.Write(Advances[I] - Lefts[I] - Widths[I]);
                }
                // A default character of '?' is always written, whereas the XNA content pipeline
                // writes one only when the font description names a DefaultCharacter.
                Writer.Write(true);
                Writer.Write('?');
            });
        }

        private static void WriteRectangle(BinaryWriter Writer, int X, int Y, int Width, int Height)
        {
            Writer.Write(X);
            Writer.Write(Y);
            Writer.Write(Width);
            Writer.Write(Height);
        }
    }
}
