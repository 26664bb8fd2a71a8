// Part of the content builder that stands in for the XNA content pipeline (see Program.cs).
using System;
using System.IO;

namespace ContentBuilder
{
    /// <summary>
    /// Writes .xnb files as MonoGame's ContentManager reads them: "XNB", platform 'd' (DesktopGL), version 5,
    /// no compression, the file's size; the type readers (name and version); no shared resources; the asset.
    /// </summary>
    static class Xnb
    {
        public const string c_Texture2DReader = "Microsoft.Xna.Framework.Content.Texture2DReader";
        public const string c_Int32Reader = "Microsoft.Xna.Framework.Content.Int32Reader";

        /// <summary>
        /// Writes an asset read by Readers[0]; WriteAsset writes its data. An object the reader reads with
        /// ReadObject is written as the 1-based index of its reader (Write7BitEncodedInt) and its data.
        /// </summary>
        public static void Write(string FileName, string[] Readers, Action<BinaryWriter> WriteAsset)
        {
            MemoryStream Body = new MemoryStream();
            BinaryWriter Writer = new BinaryWriter(Body);
            Writer.Write7BitEncodedInt(Readers.Length);
            foreach (string Reader in Readers)
            {
                Writer.Write(Reader);
                Writer.Write(0);
            }
            Writer.Write7BitEncodedInt(0);
            Writer.Write7BitEncodedInt(1);
            WriteAsset(Writer);
            Writer.Flush();

            using (BinaryWriter Out = new BinaryWriter(File.Create(FileName)))
            {
                Out.Write(new byte[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d', 5, 0 });
                Out.Write((int)(10 + Body.Length));
                Out.Write(Body.GetBuffer(), 0, (int)Body.Length);
            }
        }

        /// <summary>
        /// Writes a Texture2D's data: SurfaceFormat.Color, one mip level of RGBA bytes.
        /// </summary>
        public static void WriteTexture(BinaryWriter Writer, int Width, int Height, byte[] Rgba)
        {
            Writer.Write(0);
            Writer.Write(Width);
            Writer.Write(Height);
            Writer.Write(1);
            Writer.Write(Rgba.Length);
            Writer.Write(Rgba);
        }
    }
}
