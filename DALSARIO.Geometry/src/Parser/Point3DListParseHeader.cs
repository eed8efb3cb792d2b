/*
 * Reads and writes points as delimited text with a header row. Reading buffers the whole file in
 * memory, lets the CSV reader treat the first row as headers, collects every record as strings and
 * then turns each record's first three fields into a point. Saving goes the other way: the
 * configured headers and the points are written to a memory stream first, and the finished bytes
 * are then copied to the file in one step.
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
    public class Point3DListParseHeader : IASCIIReadParse<List<Point3D>>
    {
        public char Delimiter { get; }
        public string[] Headers { get; }
        public Point3DListParseHeader(char delimiter,string[] headers)
        {
            this.Delimiter = delimiter;
            this.Headers = headers;
        }

        /// <summary>
        /// The file is closed right after copying, before any parsing starts.
        /// </summary>
        public List<Point3D> Parse(string filePath)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                using (FileStream fileStream = File.OpenRead(filePath))
                {
                    fileStream.CopyTo(memStream);
                }
                return this.Parse(memStream);
            }


        }
        public List<Point3D> Parse(MemoryStream memStream)
        {
            // ToArray copies the whole buffer whatever the stream's position, so a memory stream
            // just filled and left at its end is still read from the start.
            using (MemoryStream stream = new MemoryStream(memStream.ToArray()))
            {
                using (CsvReader csv = new CsvReader(new StreamReader(stream), true, this.Delimiter))
                {
                    // The column count comes from the header row and sizes every record array.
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
                    //Convert data to 3D points
                    return ConvertoPoints(data);
                }
            }


        }

        private List<Point3D> ConvertoPoints(List<string[]> data)
        {
            List<Point3D> pts = new List<Point3D>();

            for (int i = 0; i < data.Count; i++)
            {
                string[] strs = data[i];
                // Only the first three columns are read, in the invariant culture. Extra columns
                // are ignored, and a header with fewer than three fields makes this index fail.
                pts.Add(new Point3D(double.Parse(strs[0], CultureInfo.InvariantCulture), double.Parse(strs[1], CultureInfo.InvariantCulture), double.Parse(strs[2], CultureInfo.InvariantCulture)));
            }
            return pts;
        }

        public void Save(string filePath, List<Point3D> list)
        {
            // If writing the text fails, the file at the path is never opened, so it is neither
            // created nor truncated.
            MemoryStream memStream = new MemoryStream();
            this.Save(memStream, list);
            using (MemoryStream stream = new MemoryStream(memStream.ToArray()))
            {

                using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    stream.WriteTo(fileStream);
                }
            }
        }

        /// <summary>
        /// Disposing the writer also closes the given stream; its contents stay readable through
        /// ToArray, which is what the path overload relies on.
        /// </summary>
        public void Save(MemoryStream memStream, List<Point3D> list)
        {
            using (StreamWriter streamWriter = new StreamWriter(memStream))
            {
                this.Save(streamWriter, list);
            }
        }
        private void Save(StreamWriter streamWriter, List<Point3D> list)
        {
            //Write headers
            for (int i = 0; i < this.Headers.Length; i++)
            {
                streamWriter.Write(this.Headers[i]);
                // Skips the delimiter after the last header, so headers A, B, C become A,B,C.
                if (i == this.Headers.Length - 1)
                    continue;
                streamWriter.Write(this.Delimiter);
            }
            streamWriter.WriteLine();

            foreach (var pt in list)
            {
                // Always three invariant-culture columns, whatever the number of headers.
                streamWriter.Write(pt.X.ToString(CultureInfo.InvariantCulture));
                streamWriter.Write(this.Delimiter);
                streamWriter.Write(pt.Y.ToString(CultureInfo.InvariantCulture));
                streamWriter.Write(this.Delimiter);
                streamWriter.Write(pt.Z.ToString(CultureInfo.InvariantCulture));
                streamWriter.WriteLine();
            }
        }
    }
}
