/*
 * Reads and writes points as delimited text, one X, Y, Z triple per line with no header. Both
 * directions choose the number format the same way, so a file saved here reads back under the same
 * current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LumenWorks.Framework.IO.Csv;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry.Parser
{
    public class Point3DListParse : IASCIIReadParse<List<Point3D>>
    {
        public char Delimiter { get; }

        public Point3DListParse() : this(',')
        {
            /* Empty*/
        }

        public Point3DListParse(char delimiter)
        {
            this.Delimiter = delimiter;
        }

        public List<Point3D> Parse(string filePath)
        {
            using (StreamReader sr = new StreamReader(filePath))
            {
                return this.Parse(sr);
            }
        }

        /// <summary>
        /// The reader is not disposed here; the caller owns it.
        /// </summary>
        public List<Point3D> Parse(StreamReader sr)
        {
            List<Point3D> lists = new List<Point3D>();
            IFormatProvider provider = this.NumberFormat();
            // Reads until the reader reports end of stream; a blank line splits into one field and
            // so fails the three-field check.
            while (sr.Peek() >= 0)
            {
                string line = sr.ReadLine();
                string[] strs = line.Split(new char[] { this.Delimiter });
                if(strs.Length!=3)
                    throw new ArgumentException();
                // Numbers are parsed with the current culture, unless its decimal separator is the delimiter.
                lists.Add(new Point3D(double.Parse(strs[0], provider), double.Parse(strs[1], provider), double.Parse(strs[2], provider)));
            }

            return lists;
        }

        public void Save(string filePath, List<Point3D> list)
        {
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                this.Save(sw, list);
            }
        }

        /// <summary>
        /// Nothing is flushed here; the text reaches the stream when the caller flushes or disposes
        /// the writer, as the path overload does.
        /// </summary>
        public void Save(StreamWriter textWriter, List<Point3D> list)
        {
            IFormatProvider provider = this.NumberFormat();
            foreach (var pt in list)
            {
                textWriter.Write(pt.X.ToString(provider));
                textWriter.Write(this.Delimiter);
                textWriter.Write(pt.Y.ToString(provider));
                textWriter.Write(this.Delimiter);
                textWriter.Write(pt.Z.ToString(provider));
                textWriter.WriteLine();
            }
        }

        private IFormatProvider NumberFormat()
        {
            // With a comma delimiter under a culture whose decimal separator is also a comma, 1,5
            // would split into two fields, so the invariant culture and its point are used
            // instead.
            return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == this.Delimiter.ToString()
                ? CultureInfo.InvariantCulture
                : CultureInfo.CurrentCulture;
        }
    }
}
