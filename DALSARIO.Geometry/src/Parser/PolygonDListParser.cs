/*
 * Stores a list of 2D polygons as one delimited table with columns Index, X and Y. Each polygon's
 * points are written with indexes counting up from 1 and a blank line after the polygon; on
 * reading, a record whose Index is 1 opens a new polygon and every following record is added to it
 * until the next 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LumenWorks.Framework.IO.Csv;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry.Parser
{
    public class PolygonDListParser : IASCIIReadParse<List<PolygonD>>
    {
        public char Delimiter { get; }

        public PolygonDListParser() : this(',')
        {
            /* Empty */
        }

        public PolygonDListParser(char delimiter)
        {
            this.Delimiter = delimiter;
        }

        public List<PolygonD> Parse(string filePath)
        {

            using (CsvReader csv = new CsvReader(new StreamReader(filePath), true, this.Delimiter))
            {
                // The header row fixes the column count used for every record.
                int fieldCount = csv.FieldCount;//Number of column of the csv file.

                string[] headers = csv.GetFieldHeaders();

                List<string[]> data = new List<string[]>();
                while (csv.ReadNextRecord())
                {
                    string[] strs = new string[fieldCount];
                    for (int i = 0; i < fieldCount; i++)
                    {
                        strs[i] = csv[i];
                    }
                    data.Add(strs);
                }
                //Convert data to PolygonDs
                return GetPolygonD(data);
            }
        }

        private List<PolygonD> GetPolygonD(List<string[]> data)
        {
            List<PolygonD> plgs = new List<PolygonD>();

            for (int i = 0; i < data.Count; i++)
            {
                //i-th is the Index;
                string[] strs = data[i];

                // X and Y come from columns 1 and 2 in the invariant culture; any columns past
                // these are ignored.
                PointD pt = new PointD(double.Parse(strs[1], CultureInfo.InvariantCulture), double.Parse(strs[2], CultureInfo.InvariantCulture));

                // For example, Index values 1,2,1,2,3,4 yield a two-point polygon and then a
                // four-point one.
                if (double.Parse(strs[0]) == 1)
                {
                    //It is a new polygon!
                    plgs.Add(new PolygonD());
                }
                // A table whose first Index is not 1 leaves the list empty here, so indexing at -1
                // throws.
                plgs[plgs.Count - 1].PointList.Add(pt);

            }
            return plgs;
        }

        public void Save(string filePath, params PolygonD[] list)
        {
            this.Save(filePath,list.ToList());
        }

        public void Save(string filePath, List<PolygonD> list)
        {
            using (StreamWriter streamWriter = new StreamWriter(filePath))
            {
                this.Save(streamWriter, list);
            }
        }

        /// <summary>
        /// Private, so callers save only through the path overloads, which own and dispose the
        /// writer.
        /// </summary>
        private void Save(StreamWriter streamWriter, List<PolygonD> list)
        {
            streamWriter.Write("Index");
            streamWriter.Write(this.Delimiter);
            streamWriter.Write("X");
            streamWriter.Write(this.Delimiter);
            streamWriter.Write("Y");
            streamWriter.WriteLine();

            foreach (var plg in list)
            {
                for (int i = 0; i < plg.PointList.Count; i++)
                {
                    // Numbering starts again at 1 for each polygon so the reader can find the
                    // boundaries.
                    streamWriter.Write(i + 1);
                    streamWriter.Write(this.Delimiter);
                    streamWriter.Write(plg.PointList[i].X.ToString(CultureInfo.InvariantCulture));
                    streamWriter.Write(this.Delimiter);
                    streamWriter.Write(plg.PointList[i].Y.ToString(CultureInfo.InvariantCulture));
                    streamWriter.WriteLine();
                }
                streamWriter.WriteLine();
            }
        }

    }

}
