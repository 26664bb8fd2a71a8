// Part of the content builder that stands in for the XNA content pipeline (see Program.cs).
using System;
using System.Globalization;

namespace ContentBuilder
{
    /// <summary>
    /// One placeholder sprite: its name, size and flat straight-alpha colour (0xRRGGBBAA).
    /// </summary>
    class Sprite
    {
        public string Name;
        public int Width;
        public int Height;
        public uint Colour;

        public Sprite(string Name, int Width, int Height, uint Colour)
        {
            this.Name = Name;
            this.Width = Width;
            this.Height = Height;
            this.Colour = Colour;
        }

        /// <summary>
        /// Reads a line of a sheet list: "name WIDTHxHEIGHT", optionally followed by "#RRGGBBAA".
        /// </summary>
        public static Sprite Parse(string Line)
        {
            uint Colour = Program.c_DefaultColour;
            string[] Words = Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int Last = Words.Length - 1;
            if (Words[Last].StartsWith("#"))
            {
                Colour = uint.Parse(Words[Last].Substring(1), NumberStyles.HexNumber);
                --Last;
            }
            string[] Size = Words[Last].Split('x');
            string Name = string.Join(" ", Words, 0, Last);
            return new Sprite(Name, int.Parse(Size[0]), int.Parse(Size[1]), Colour);
        }
    }
}
