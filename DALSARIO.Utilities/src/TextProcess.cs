/*
 * Two string helpers: one strips surrounding quotes and spaces, the other cuts a string at its
 * first NUL.
 */
using System;

namespace DALSARIO.Utilities
{
    public class TextProcess
    {
        public static string Trim(string Input)
        {
            return Input.Trim('\"', ' ');
        }

        public static string TrimFromZero(string input)
        {
            // "ab\0cd" gives "ab"; without a NUL the input comes back unchanged.
            var end = input.IndexOf('\0');
            if (end < 0)
            {
                return input;
            }
            else
            {
                return input.Substring(0, end);
            }
        }
    }
}
