// Part of the content builder that stands in for the XNA content pipeline (see Program.cs).
using System;

namespace ContentBuilder
{
    /// <summary>
    /// Packs rectangles into rows of one texture, tallest first, with a gap between them.
    /// </summary>
    static class Packer
    {
        /// <summary>
        /// Returns each rectangle's top-left corner (X at [i, 0], Y at [i, 1]) and the texture's size.
        /// </summary>
        public static int[,] Pack(int[] Widths, int[] Heights, int Gap, int MinWidth, out int TexWidth, out int TexHeight)
        {
            int Count = Widths.Length;
            int[] Order = new int[Count];
            TexWidth = MinWidth;
            for (int I = 0; I < Count; ++I)
            {
                Order[I] = I;
                TexWidth = Math.Max(TexWidth, Widths[I] + 2 * Gap);
            }
            Array.Sort(Order, (A, B) => Heights[B] != Heights[A] ? Heights[B] - Heights[A] : A - B);

            int[,] Places = new int[Count, 2];
            int X = Gap;
            int Y = Gap;
            int RowHeight = 0;
            foreach (int I in Order)
            {
                if (X + Widths[I] + Gap > TexWidth)
                {
                    X = Gap;
                    Y += RowHeight + Gap;
                    RowHeight = 0;
                }
                Places[I, 0] = X;
                Places[I, 1] = Y;
                X += Widths[I] + Gap;
                RowHeight = Math.Max(RowHeight, Heights[I]);
            }
            TexHeight = Y + RowHeight + Gap;
            return Places;
        }
    }
}
