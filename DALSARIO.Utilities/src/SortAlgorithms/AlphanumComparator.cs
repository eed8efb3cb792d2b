/*
 * Natural-order string comparison, so "file9" sorts before "file10". Both strings are cut into
 * alternating runs of digits and non-digits, and runs at the same position are compared pair by
 * pair. Two digit runs are compared by numeric value without parsing; any other pair uses
 * culture-sensitive string CompareTo. The first pair that differs decides the result. A string
 * that runs out while the other still has runs is the smaller one.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.Utilities.SortAlgorithms
{
    public class AlphanumComparator : IComparer<string>
    {
        private enum ChunkType { Alphanumeric, Numeric };

        /// <summary>
        /// True when ch is of the same kind, digit or not, as otherCh, the first character of the
        /// current run.
        /// </summary>
        private bool InChunk(char ch, char otherCh)
        {
            var type = ChunkType.Alphanumeric;

            if (char.IsDigit(otherCh))
                type = ChunkType.Numeric;

            if ((type == ChunkType.Alphanumeric && char.IsDigit(ch))
                || (type == ChunkType.Numeric && !char.IsDigit(ch)))
            {
                return false;
            }

            return true;
        }

        public int Compare(string x, string y)
        {
            int ix = 0, iy = 0;
            string s1 = x;
            string s2 = y;

            // A null on either side makes the strings compare as equal.
            if (s1 == null || s2 == null)
            {
                return 0;
            }

            while (ix < s1.Length || iy < s2.Length)
            {
                // One string is exhausted and the other is not, so the shorter one sorts first:
                // "ab" before "ab1".
                if (ix >= s1.Length)
                    return -1;

                if (iy >= s2.Length)
                    return 1;

                char ch1 = s1[ix];
                char ch2 = s2[iy];

                var space1 = new System.Text.StringBuilder();
                var space2 = new System.Text.StringBuilder();

                // Takes at least one character, then extends the run while characters stay of the
                // kind its first character set.
                do
                {
                    space1.Append(ch1);
                    ix++;

                    if (ix < s1.Length)
                        ch1 = s1[ix];
                }
                while (ix < s1.Length && InChunk(ch1, space1[0]));

                do
                {
                    space2.Append(ch2);
                    iy++;

                    if (iy < s2.Length)
                        ch2 = s2[iy];
                }
                while (iy < s2.Length && InChunk(ch2, space2[0]));

                var str1 = space1.ToString();
                var str2 = space2.ToString();

                int result;

                if (char.IsDigit(space1[0]) && char.IsDigit(space2[0]))
                {
                    // Digit runs are compared by value without conversion, so any length works. Leading zeros
                    // make "007" equal to "7", so the scan moves on to the next chunk.
                    var thisNumericChunk = str1.TrimStart('0');
                    var thatNumericChunk = str2.TrimStart('0');

                    // After trimming, a longer digit string is the larger number: "12" against "9"
                    // compares lengths 2 and 1 and returns 1. Equal lengths compare ordinally,
                    // which here works digit by digit.
                    result = thisNumericChunk.Length.CompareTo(thatNumericChunk.Length);
                    if (result == 0) { result = Math.Sign(string.CompareOrdinal(thisNumericChunk, thatNumericChunk)); }

                }
                else
                {
                    // This branch also handles a digit run facing a letter run, which compares
                    // culture-sensitively as text.
                    result = str1.CompareTo(str2);
                }

                if (result != 0)
                    return result;
            }

            return 0;
        }
    }
}
