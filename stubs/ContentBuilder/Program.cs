// Stands in for the XNA content pipeline, which cannot run here: writes every asset the game loads as an
// .xnb that MonoGame reads, from the plain sources kept in src/Content. Art and sound are blank placeholders:
// each sprite a flat rectangle of its size (half-transparent and dark unless its list gives a colour), each
// sound effect silence, each song a short silent .ogg. The fish data is copied as it is.
// Usage: ContentBuilder <source folder, src/Content> <output Content folder>; files there are overwritten.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ContentBuilder
{
    static class Program
    {
        /// <summary>Straight RGBA of a sprite that gives no colour: dark and half transparent.</summary>
        public const uint c_DefaultColour = 0x1A1A1AA0;
        /// <summary>Straight RGBA of the fish highlights (the selected school in the tank).</summary>
        private const uint c_HighlightColour = 0x78B4FF70;
        /// <summary>A fish of SizeX x SizeY cells gets sprites of that many of the tank's 56-pixel cells.</summary>
        private const int c_FishCell = 56;
        private const string c_FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        static int Main(string[] Args)
        {
            if (Args.Length != 2)
            {
                Console.Error.WriteLine("Usage: ContentBuilder <source folder> <output Content folder>");
                return 1;
            }
            string Source = Args[0];
            string Output = Args[1];
            Directory.CreateDirectory(Output);

            foreach (string ListFile in Directory.GetFiles(Path.Combine(Source, "Sheets"), "*.txt"))
            {
                List<Sprite> Sprites = new List<Sprite>();
                foreach (string Line in ReadLines(ListFile))
                {
                    Sprites.Add(Sprite.Parse(Line));
                }
                SheetWriter.Write(AssetPath(Output, Path.GetFileNameWithoutExtension(ListFile)), Sprites);
            }
            WriteFishSheets(Source, Output);

            byte[] FontData = File.ReadAllBytes(c_FontFile);
            foreach (string Line in ReadLines(Path.Combine(Source, "Fonts.txt")))
            {
                int Space = Line.LastIndexOf(' ');
                FontWriter.Write(AssetPath(Output, Line.Substring(0, Space)), FontData, int.Parse(Line.Substring(Space + 1)));
            }

            foreach (string Name in ReadLines(Path.Combine(Source, "Sounds.txt")))
            {
                AudioWriter.WriteSoundEffect(AssetPath(Output, Name));
            }
            foreach (string Name in ReadLines(Path.Combine(Source, "Songs.txt")))
            {
                AudioWriter.WriteSong(AssetPath(Output, Name), Path.Combine(Source, "Silence.ogg"));
            }

            File.Copy(Path.Combine(Source, "FishTypes.xml"), Path.Combine(Output, "FishTypes.xml"), true);
            File.Copy(Path.Combine(Source, "FishInteractions.xml"), Path.Combine(Output, "FishInteractions.xml"), true);
            Console.WriteLine("ContentBuilder: wrote " + Output);
            return 0;
        }

        /// <summary>
        /// The three fish sheets, from the Texture, SizeX and SizeY of each FishType in FishTypes.xml:
        /// "Texture" (tank), "Texture Highlight" and "Texture Button", as FishTypeDB asks for them.
        /// </summary>
        private static void WriteFishSheets(string Source, string Output)
        {
            List<Sprite> Tank = new List<Sprite>();
            List<Sprite> Highlights = new List<Sprite>();
            List<Sprite> Buttons = new List<Sprite>();
            HashSet<string> Seen = new HashSet<string>();
            XmlDocument Doc = new XmlDocument();
            Doc.Load(Path.Combine(Source, "FishTypes.xml"));
            foreach (XmlElement Fish in Doc.SelectNodes("//FishType"))
            {
                string Texture = Fish.GetAttribute("Texture");
                if (!Seen.Add(Texture))
                {
                    continue;
                }
                int Width = c_FishCell * int.Parse(Fish.GetAttribute("SizeX"));
                int Height = c_FishCell * int.Parse(Fish.GetAttribute("SizeY"));
                uint Colour = FishColour(Texture);
                Tank.Add(new Sprite(Texture, Width, Height, Colour));
                Highlights.Add(new Sprite(Texture + " Highlight", Width, Height, c_HighlightColour));
                Buttons.Add(new Sprite(Texture + " Button", Width, Height, Colour));
            }
            SheetWriter.Write(AssetPath(Output, "FishTextures_Tank"), Tank);
            SheetWriter.Write(AssetPath(Output, "FishTextures_Highlights"), Highlights);
            SheetWriter.Write(AssetPath(Output, "FishTextures_Buttons"), Buttons);
        }

        /// <summary>A dark tint of its own for each fish, so that schools can be told apart.</summary>
        private static uint FishColour(string Name)
        {
            uint Hash = 17;
            foreach (char C in Name)
            {
                Hash = Hash * 31 + C;
            }
            uint Red = 40 + Hash % 90;
            uint Green = 40 + (Hash / 90) % 90;
            uint Blue = 60 + (Hash / 8100) % 90;
            return (Red << 24) | (Green << 16) | (Blue << 8) | 0xC0;
        }

        /// <summary>The lines of a list that are neither blank nor comments (#), trimmed.</summary>
        private static IEnumerable<string> ReadLines(string FileName)
        {
            foreach (string Line in File.ReadAllLines(FileName))
            {
                string Trimmed = Line.Trim();
                if (Trimmed.Length > 0 && !Trimmed.StartsWith("#"))
                {
                    yield return Trimmed;
                }
            }
        }

        /// <summary>The .xnb file of an asset name ("Sounds/X" or "Music\\Music" go into a subfolder).</summary>
        private static string AssetPath(string Output, string AssetName)
        {
            string FileName = Path.Combine(Output, AssetName.Replace('\\', '/') + ".xnb");
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            return FileName;
        }
    }
}
