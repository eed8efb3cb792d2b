/*
 * Stores a list of 3D polygons as one delimited table with columns Index, X, Y, Z. Saving numbers
 * each polygon's points from 1 and puts a blank line after each polygon; reading collects the
 * records as strings and starts a new polygon whenever the Index field equals 1, appending every
 * other row to the latest polygon. The Index values therefore carry the grouping, and the blank
 * lines are not used for it.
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
    public class Polygon3DListParser : IASCIIReadParse<List<Polygon3D>>
    {
        public char Delimiter { get; }

        public Polygon3DListParser() : this(',')
        {
            /* Empty */
        }

        public Polygon3DListParser(char delimiter)
        {
            this.Delimiter = delimiter;
        }

        public List<Polygon3D> Parse(string filePath)
        {
            using (CsvReader csv = new CsvReader(new StreamReader(filePath), true, this.Delimiter))
            {
                // The column count comes from the header row, so each record keeps as many fields
                // as there are headers.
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
                //Convert data to 3D PolygonDs
                return GetPolygon3D(data);
            }
        }

        private List<Polygon3D> GetPolygon3D(List<string[]> data)
        {
            List<Polygon3D> plgs = new List<Polygon3D>();

            for (int i = 0; i < data.Count; i++)
            {
                //i-th is the Index;
                string[] strs = data[i];

                // Coordinates come from columns 1 to 3; column 0 only marks where polygons start.
                Point3D pt = new Point3D(double.Parse(strs[1], CultureInfo.InvariantCulture), double.Parse(strs[2], CultureInfo.InvariantCulture), double.Parse(strs[3], CultureInfo.InvariantCulture));

                // For example, Index values 1,2,3,1,2 give a polygon of three points followed by
                // one of two.
                if (double.Parse(strs[0]) == 1)
                {
                    //It is a new polygon!
                    plgs.Add(new Polygon3D());
                }
                // If the first record's Index is not 1, no polygon exists yet and this index of -1
                // throws.
                plgs[plgs.Count - 1].PtList.Add(pt);

            }
            return plgs;
        }

        public void Save(string filePath, params Polygon3D[] list)
        {
            this.Save(filePath, list.ToList());
        }

        public void Save(string filePath, List<Polygon3D> list)
        {
            using (StreamWriter streamWriter = new StreamWriter(filePath))
            {
                this.Save(streamWriter, list);
            }
        }
        /// <summary>
        /// Coordinates are written in the invariant culture; the writer is not flushed or closed
        /// here.
        /// </summary>
        public void Save(StreamWriter streamWriter, List<Polygon3D> list)
        {
            streamWriter.Write("Index");
            streamWriter.Write(this.Delimiter);
            streamWriter.Write("X");
            streamWriter.Write(this.Delimiter);
            streamWriter.Write("Y");
            streamWriter.Write(this.Delimiter);
            streamWriter.Write("Z");
            streamWriter.WriteLine();

            foreach (var plg in list)
            {
                for (int i = 0; i < plg.PtList.Count; i++)
                {
                    // Indexes restart at 1 for each polygon, which is what the reader uses to
                    // split them.
                    streamWriter.Write(i + 1);
                    streamWriter.Write(this.Delimiter);
                    streamWriter.Write(plg.PtList[i].X.ToString(CultureInfo.InvariantCulture));
                    streamWriter.Write(this.Delimiter);
                    streamWriter.Write(plg.PtList[i].Y.ToString(CultureInfo.InvariantCulture));
                    streamWriter.Write(this.Delimiter);
                    streamWriter.Write(plg.PtList[i].Z.ToString(CultureInfo.InvariantCulture));
                    streamWriter.WriteLine();
                }
                streamWriter.WriteLine();
            }
        }
    }
}
