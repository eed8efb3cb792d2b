/*
 * Converts between 1-based spreadsheet column numbers and letter names such as "A", "Z", "AA",
 * using a bijective base-26 scheme in which A stands for 1 and Z for 26, with no zero digit.
 */
using System;

namespace DALSARIO.Utilities
{
    public static class CharIndexConverter
    {
        /// <summary>
        /// 转换索引到ExceL中列名  COLx列数-列名
        /// </summary>
        /// <param name="columnNumber">列数</param>
        /// <returns>列名</returns>
        public static string GetColNameFromIndex(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = String.Empty;
            // Each pass takes the lowest letter and prepends it. Example: 28 gives modulo 1 ('B'),
            // then dividend 1 gives 'A', so the result is "AB". Zero or a negative number returns
            // an empty string.
            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = (dividend - modulo) / 26;
            }

            return columnName;
        }

        /// <summary>
        /// 转换Excel中列名到COL数 COLx列数-列名
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <returns>列数</returns>
        public static int GetColNumberFromName(string columnName)
        {
            char[] columnNameArr = columnName.ToUpperInvariant().ToCharArray();
            int retVal = 0;
            for (int index = 0; index < columnNameArr.Length; index++)
            {
                // Input is upper-cased first, then read left to right as base 26. Example: "ab"
                // gives 1, then 1*26+2 = 28.
                retVal *= 26;
                retVal += (columnNameArr[index] - 65 + 1);
            }

            return retVal;
        }
    }

}
