/*
 * Reads and writes lists of integer vertex-index pairs as delimited text, one pair per line. Parse
 * treats the file as having no header row. It reads every record and converts the first two fields
 * of each one with int.Parse, which throws on text that is not an integer. Save writes lines in
 * the same "e1<delimiter>e2" form, so a saved file can be parsed back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LumenWorks.Framework.IO.Csv;
using DALSARIO.CGAPINet;
using DALSARIO.Utilities.Interface;
namespace DALSARIO.EW3D.EWEngine.Parser
{
 internal class EdgeIndexParser : IASCIIReadParse<List<EdgeIndex>>
 {
  public char Delimiter { get; private set; }
  public EdgeIndexParser()
   : this(',')
  { }
  public EdgeIndexParser(char delimiter)
  {
   Delimiter = delimiter;
  }
  public List<EdgeIndex> Parse(string filePath)
  {
   // The false argument means the first line is read as data, not as headers.
   using (CsvReader csv = new CsvReader(new StreamReader(filePath), false, Delimiter))
   {
    int fieldcount = csv.FieldCount;
    csv.GetFieldHeaders();
    List<string[]> lineList = new List<string[]>();
    while (csv.ReadNextRecord())
    {
     // Every field of the record is copied, but only the first two are used later.
     string[] lineValues = new string[fieldcount];
     for (int i = 0; i < fieldcount; i++)
     {
      lineValues[i] = csv[i];
     }
     lineList.Add(lineValues);
    }
    return ConvertoElement(lineList);
   }
  }
  private List<EdgeIndex> ConvertoElement(List<string[]> data)
  {
   List<EdgeIndex> result = new List<EdgeIndex>();
   for (int i = 0; i < data.Count; i++)
   {
    string[] line = data[i];
    int e1 = int.Parse(line[0]);
    int e2 = int.Parse(line[1]);
    result.Add(new EdgeIndex(e1,e2));
   }
   return result;
  }
  public void Save(string filePath, params EdgeIndex[] list)
  {
   Save(filePath,list.ToList());
  }
  public void Save(string filePath, List<EdgeIndex> list)
  {
   using (StreamWriter textWriter = new StreamWriter(filePath))
   {
    Save(textWriter, list);
   }
  }
  /// <summary>
  /// The writer is not disposed here, so the caller keeps ownership of it.
  /// </summary>
  public void Save(StreamWriter textWriter,List<EdgeIndex> list)
  {
   foreach (EdgeIndex indexInstance in list)
   {
    textWriter.Write(indexInstance.e1);
    textWriter.Write(Delimiter);
    textWriter.Write(indexInstance.e2);
    textWriter.WriteLine();
   }
  }
 }
}
