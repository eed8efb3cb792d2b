/*
 * Builds the next label for a list from its last entry alone. A trailing number is incremented and
 * a trailing letter is stepped, and both steps repeat until the result is not already in the list.
 * Any other last character gets "new" appended. Private helpers find the trailing run of digits
 * and step the final letter.
 */
using System.Collections.Generic;

namespace DALSARIO.Utilities.Helper
{
    public sealed class Mark
    {
        public static string GenerateNew(List<string> existingMarks)
        {
            // An empty list, or an empty last entry, yields "1" without checking whether "1" is
            // already in the list.
            string lastMark = (existingMarks.Count > 0) ? existingMarks[existingMarks.Count - 1] : string.Empty;
            
            if (lastMark == string.Empty)
            {
                return "1";
            }
            
            //生成新标记时考虑已经存在的标记（取最后一个进行处理）
            char lastChar = lastMark[lastMark.Length - 1];
            string newMark = lastMark;
            if (char.IsDigit(lastChar))
            {
                // Example: last entry "A9" with "A10" already present gives "A10" on the first
                // pass and "A11" on the second.
                do
                {
                    newMark = GenerateNextNumber(newMark);
                }
                while (existingMarks.Contains(newMark));
            }
            else if (char.IsLetter(lastChar))
            {
                do
                {
                    newMark = GenerateNextString(newMark);
                }
                while (existingMarks.Contains(newMark));
            }
            else
            {
                // This branch runs once, so its result is not checked against the list.
                newMark = lastMark + "new";
            }
            
            return newMark;
        }

        /// <summary>
        /// Returns the trailing run of digits, of lowercase letters or of uppercase letters, chosen
        /// by the last character: "ab12" gives "12" and "xYZ" gives "YZ". Any other last character
        /// gives "".
        /// </summary>
        private static string RightDigitAlphaSubString(string str)
        {
            int length = str.Length;
            char lastChar = str[length - 1];
            
            //查找最后一个数字子字符串
            if (char.IsDigit(lastChar))
            {
                int i = length - 1, n = 0;
                while ((i >= 0) && (char.IsDigit(str[i])))
                {
                    i--; n++;
                }
                return str.Substring(length - n, n);
            }
            else if (char.IsLetter(lastChar) && char.IsLower(lastChar))
            {
                int i = length - 1, n = 0;
                while ((i >= 0) && (char.IsLetter(str[i]) && char.IsLower(str[i])))
                {
                    i--;
                    n++;
                }
                return str.Substring(length - n, n);
            }
            else if (char.IsLetter(lastChar) && char.IsUpper(lastChar))
            {
                int i = length - 1, n = 0;
                while ((i >= 0) && (char.IsLetter(str[i]) && char.IsUpper(str[i])))
                {
                    i--;
                    n++;
                }
                return str.Substring(length - n, n);
            }
            return "";
        }

        private static string GenerateNextNumber(string str)
        {
            string digits = RightDigitAlphaSubString(str);
            // A digit run too long for int makes int.Parse throw. Leading zeros are lost, so
            // "Item007" becomes "Item8".
            int n = int.Parse(digits);
            n = n + 1; //数值加1
            string digitsPlus1 = n.ToString();
            return str.Substring(0, str.Length - digits.Length) + digitsPlus1;
        }

        private static string GenerateNextString(string str)
        {
            int length = str.Length;
            char lastChar = str[length - 1];
            // The ASCII ranges 65 to 89 and 97 to 121 are 'A' to 'Y' and 'a' to 'y'; these step to
            // the next letter, so "b" becomes "c".
            if ((lastChar >= 65 && lastChar < 90) || (lastChar >= 97 && lastChar < 122))
            {
                ++lastChar;
                str = str.Substring(0, length - 1);
                return str + lastChar;
            }
            else
            {
                //当字符为z或Z时，在末尾追加a或A
                if (lastChar == 122)
                {
                    str = str + "a";
                }
                else
                {
                    // This branch is reached for 'Z' and for any letter outside plain ASCII, so
                    // "AZ" becomes "AZA".
                    str = str + "A";
                }
                return str;
            }
        }
    }
}
