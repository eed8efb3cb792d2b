/*
 * Cleans a label before it is parsed as a number: strips tabs, backspaces and every configured
 * substring in list order, trims spaces, and turns a single inner space into a decimal point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public class TextPreProcessor
    {
        readonly IEnumerable<string> _remove; 
        public TextPreProcessor(IEnumerable<string> remove)
        {
            _remove = remove; 
        }
        public string Process(string input)
        {
            string s = input; 
            if (s.Contains("\t"))
            {
                s = s.Replace("\t", "");
            }
            if (s.Contains("\b"))
            {
                s = s.Replace("\b", "");
            }

            foreach (string r in _remove)
            {
                s = s.Replace(r, ""); 
            }
            s = s.TrimStart(' ').TrimEnd(' '); 
            // Example: "12 50" has no dot and exactly one space, so it becomes "12.50"; "1 2 3"
            // and "12.5 m" are left unchanged.
            if(!s.Contains(".") && (s.Length - s.Replace(" ", "").Length) == 1)
            {
                s = s.Replace(" ", "."); 
            }

            return s; 
        }
    }
}
