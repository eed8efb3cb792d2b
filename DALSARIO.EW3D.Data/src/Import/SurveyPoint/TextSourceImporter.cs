/*
 * Reads point tables from Excel files or delimited text into rows keyed "Field 1", "Field 2" and
 * so on, then maps chosen fields to X, Y and Z. Read yields every row, header rows included, and
 * records in SkipLine how many rows come before the first all-numeric row, so callers can drop
 * them. Import then converts each mapped value from its field unit to the base unit given at
 * construction. Numeric checks use double.TryParse with the current culture.
 */
using LumenWorks.Framework.IO.Csv;
using DALSARIO.Utilities.Measurements;
using System; 
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syncfusion.XlsIO;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public class TextSourceImporter
    {
        private readonly Unit baseUnit;
        private readonly Func<char, IDelimitedTextParser> delimitedTextParserFactory;
        public TextSourceImporter(Func<char, IDelimitedTextParser> delimitedTextParserFactory, Unit baseUnit = default(Unit))
        {
            this.delimitedTextParserFactory = delimitedTextParserFactory;
            this.baseUnit = baseUnit;
        }

        /// <summary>
        /// Finds how many rows and columns to read by scanning for the first non-numeric cell in
        /// each row. Such a cell in column 1 ends the scan and leaves the limits as they stand, so
        /// a header in cell (1,1) keeps the whole used range. Elsewhere the limits shrink to that
        /// cell, inclusive, and the scan goes on. Example: in a 10x4 used range, text at row 3,
        /// column 3 gives limits (3, 3).
        /// </summary>
        private static Tuple<int, int> GetCellLimit(IWorksheet sheet)
        {
            int colCount = sheet.UsedRange.LastColumn;
            int rowCount = sheet.UsedRange.LastRow;
            bool hasBreak = false;
            for (int row=1; row<=sheet.UsedRange.LastRow; row++)
            {
                for (int col = 1; col <= sheet.UsedRange.LastColumn; col++)
                {
                    double parsed;
                    if (!double.TryParse(sheet[row, col].Value, out parsed))
                    {
                        if(col == 1)
                        {
                            hasBreak = true; 
                        }
                        else
                        {
                            colCount = Math.Min(colCount, col); 
                            rowCount = Math.Min(rowCount, row);
                        }
                       
                        break; 
                    }
                }

                if (hasBreak) break; 
            }
            return new Tuple<int, int>(rowCount, colCount); 
        }

        /// <summary>
        /// The whole file is copied into memory before the workbook is opened from a MemoryStream.
        /// Only the first worksheet is read, within the GetCellLimit bounds. Although rows are
        /// yielded one at a time, all cells are read on the first MoveNext.
        /// </summary>
        private IEnumerable<BindableDynamicDictionary> ReadXLS(string filePath)
        {
            FileStream openStream = new FileStream(filePath, FileMode.Open);
            byte[] buffer = new byte[openStream.Length];
            openStream.Read(buffer, 0, (int)openStream.Length);
            openStream.Close();
            IWorkbook workBook = new Syncfusion.XlsIO.ExcelEngine().Excel.Workbooks.Open(new MemoryStream(buffer), ExcelOpenType.Automatic);
            IWorksheet worksheet = workBook.Worksheets[0];
            List<List<string>> dataList = new List<List<string>>();
            var r = GetCellLimit(worksheet);
            for (int rows = 1; rows <= r.Item1; rows++)
            {
                List<string> rowString = new List<string>();
                for (int columns = 1; columns <= r.Item2; columns++)
                {
                    rowString.Add(worksheet[rows, columns].Value2.ToString());
                }
                dataList.Add(rowString);
            }
            foreach (var r1 in dataList)
            {
                var row = new BindableDynamicDictionary(); 
                int i = 1; 
                foreach(var r2 in r1)
                {
                    row["Field " + i] = r2; 
                    i++; 
                }
                yield return (row);
            }
        }

        private static bool IsXlsExtension(string extension)
        {
            if (extension == ".xls" || extension == ".xlsx")
                return true;
            return false;
        }

        public int SkipLine { get; set; }


        /// <summary>
        /// True only if every field parses as a double; a row with no fields also counts as
        /// importable.
        /// </summary>
        private bool CanImportThisRow(BindableDynamicDictionary row)
        {
            foreach (var v in row.GetDynamicMemberNames())
            {
                double d = 0;
                if(!double.TryParse((string)row[v], out d))
                {
                    return false; 
                }
            }
            return true; 
        }

        /// <summary>
        /// Same test as CanImportThisRow, applied to one parsed text record; an empty record
        /// passes.
        /// </summary>
        private bool WelldefinedLine(IEnumerable<string> parsed)
        {
            foreach (var s in parsed)
            {
                double d = 0; 
                if(!double.TryParse(s, out d))
                {
                    return false; 
                }
            }
            return true; 
        }

        /// <summary>
        /// Returns the zero-based index of the first record whose fields are all numeric, or -1 if
        /// none is found. A line the parser rejects counts as one record; a parsed line counts each
        /// record it yields. Example: an unparseable title line and then a header record give 2 if
        /// the next record is numeric.
        /// </summary>
        private int Peek(string filePath, char delimiter)
        {
            int j = 0;
            IDelimitedTextParser p = delimitedTextParserFactory(delimiter);
            
            using (StreamReader sr = new StreamReader(filePath))
            {
                string line = sr.ReadLine();
                do
                {
                    if (!p.TryParseInput(line, out var parsed))
                    {
                        j++; 
                    }
                    else
                    {
                        foreach(var elim in parsed)
                        {
                            if (WelldefinedLine(elim))
                            {
                                return j;
                            }
                            j++;
                        }
                    }

                    line = sr.ReadLine();
                } while (line != null);
            }
            return -1; 

        }

        /// <summary>
        /// An iterator, so SkipLine is reset only when enumeration starts. For Excel it keeps
        /// counting until the first all-numeric row and is final only once that row is reached. For
        /// text it is set before the first row, and a file with no numeric record yields nothing.
        /// In both cases rows before SkipLine are still yielded.
        /// </summary>
        public IEnumerable<BindableDynamicDictionary> Read(char delimiter, string filePath)
        {
            SkipLine = 0; 
            string extension = Path.GetExtension(filePath);
            bool startImporting = false; 
            if (IsXlsExtension(extension))
            {
                foreach(var row in ReadXLS(filePath))
                {
                    if(!startImporting)
                        startImporting = CanImportThisRow(row); 
                    if (!startImporting)
                        SkipLine++; 
                    yield return row; 
                }
            }
            else
            {
                int skipLine = Peek(filePath, delimiter);
                if (skipLine < 0)
                    yield break; 
                SkipLine = skipLine;
                // hasHeaders is false, so every record is returned, and the field count is taken
                // from the first record.
                using (var csv = new CsvReader(new StreamReader(filePath), false, delimiter))
                {
                    int fieldCount = csv.FieldCount;

                    while (csv.ReadNextRecord())
                    {
                        BindableDynamicDictionary row = new BindableDynamicDictionary();

                        for (int i = 0; i < fieldCount; i++)
                        {
                            row[$"Field {i + 1}"] = (csv[i]);
                        }

                        yield return row; 
                    }
                }
            }
        }

        /// <summary>
        /// Builds one point per row from the mapped fields; a later field of the same type
        /// overwrites an earlier one, and unmapped axes keep the SurveyPoint defaults. double.Parse
        /// throws on non-numeric text such as the header rows that Read still yields, and an
        /// unknown field type throws ArgumentOutOfRangeException.
        /// </summary>
        public IEnumerable<Entities.SurveyPoint> Import(IEnumerable<BindableDynamicDictionary> parsedData, IEnumerable<Field> importedFields)
        {
            foreach (BindableDynamicDictionary dataCell in parsedData)
            {
                var line = new Entities.SurveyPoint();
                foreach (Field importedField in importedFields)
                {
                    string value = (string)dataCell[importedField.Name];
                    switch (importedField.Type)
                    {
                        case FieldType.Easting:
                            line.X = GetValue(value, importedField.Unit);
                            break;
                        case FieldType.Northing:
                            line.Y = GetValue(value, importedField.Unit);
                            break;
                        case FieldType.Elevation:
                            line.Z = GetValue(value, importedField.Unit);
                            break;
                        case FieldType.Ignore:
                            // Inside the switch this continues the field loop, so ignored fields
                            // leave the point unchanged.
                            continue;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                yield return (line);
            }
        }

        /// <summary>
        /// Converts from the field's unit to the base unit given at construction, or to
        /// default(Unit) when none was passed.
        /// </summary>
        private double GetValue(string value, Unit valueUnit)
        {
            return Measurement.Convert(double.Parse(value), valueUnit, baseUnit);
        }
    }
}
