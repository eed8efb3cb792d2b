/*
 * Turns text lines of surveyed points into SurveyorPoint objects. A single regex, built once in
 * the constructor, matches an optional point number, three signed decimal coordinates and an
 * optional trailing code. ParseLine matches one line and returns null when it fails. The two Parse
 * overloads feed it either an array of lines or the lines of a file, and throw as soon as any line
 * fails, so one bad or blank line rejects the whole input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DALSARIO.EW3D.Data.Parser
{
    public class PointsFileParser
    {
        /// <summary>
        /// Shared by every ParseLine call; the Compiled option makes it cheaper to reuse than to
        /// rebuild.
        /// </summary>
        Regex parser;

        /// <summary>
        /// IgnorePatternWhitespace lets the spaces and # notes stay in the pattern. Example: "12,
        /// 100.5, 200, 3.25 TREE" gives number 12, x 100.5, y 200, z 3.25 and code TREE. For "100
        /// 200 3" the optional number group backtracks away, giving x 100, y 200, z 3. Exponents
        /// such as 1e5 are not matched.
        /// </summary>
        string inputFormat = @"^((?<number>\w+)?            # Pt #
                                       [\s,]+)?                     # delimeter
                                       (?<x>-?[0-9]+(\.[0-9]+)?)    # X point
                                       [\s,]+                       # delimeter
                                       (?<y>-?[0-9]+(\.[0-9]+)?)    # Y point
                                       [\s,]+                       # delimeter
                                       (?<z>-?[0-9]+(\.[0-9]+)?)    # Z point
                                       ([\s,]+                      # delimeter
                                       (?<code>.+)?)?               # Code
                                      ";

        public PointsFileParser()
        {
            parser = new Regex(inputFormat,
                 RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);
        }

        public SurveyorPoint ParseLine(string line)
        {
            SurveyorPoint surveyorPoint = null;
            // Without the Multiline option, ^ only anchors at the start of the string, so there is
            // at most one match and the loop runs at most once.
            var matches = parser.Matches(line);
            if (matches.Count > 0)
            {
                string number = null, code = null;
                foreach (var m in matches)
                {
                    var gp = ((Match)m).Groups;
                    
                    // A group that took no part in the match yields an empty string, not null, so
                    // a missing number or code becomes "".
                    number = gp["number"].Value;
                    code = gp["code"].Value;
                     
                    double x, y, z;
                    // InvariantCulture fixes the dot as the decimal separator whatever the
                    // machine's locale is; if any coordinate fails to parse, the point stays null.
                    if (Double.TryParse(gp["x"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && Double.TryParse(gp["y"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out y) && Double.TryParse(gp["z"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out z))
                    {
                        surveyorPoint = new SurveyorPoint(number, x, y, z, code);
                    }
                }
            }
            return surveyorPoint;
        }

        /// <summary>
        /// An empty array returns null rather than an empty list, and a null array fails on
        /// data.Length.
        /// </summary>
        public List<SurveyorPoint> Parse(string[] data)
        { 
            List<SurveyorPoint> points = null;
            if (data.Length != 0)
            {
                points = new List<SurveyorPoint>();
                foreach (var line in data)
                {
                    var point = ParseLine(line);
                    if (point != null)
                    {
                        points.Add(point);
                    }
                    else
                    {
                        throw new Exception("Malformed input file.");
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Unlike the array overload, an empty file yields an empty list; any malformed line throws
        /// and discards the points already read.
        /// </summary>
        public List<SurveyorPoint> Parse(string filePath)
        {
            System.IO.StreamReader file = null;
            List<SurveyorPoint> lst = null;
            try
            {
                file = new System.IO.StreamReader(filePath);
                lst = new List<SurveyorPoint>();
               

                string line;
                while ((line = file.ReadLine()) != null)
                {
                    var point = ParseLine(line);
                    if (point != null)
                    {
                        lst.Add(point);
                    }
                    else
                    {
                        throw new Exception("Malformed input file");
                    }
                }

            }
            catch (Exception)
            { throw; }
            finally 
            {
                // Runs in finally so the file handle is released even when the malformed-line
                // exception propagates.
                if( file != null )  file.Close();
            }

            return lst;
        }
    }
}
