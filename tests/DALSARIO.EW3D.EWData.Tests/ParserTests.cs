using System.Globalization;
using System.IO;
using System.Linq;
using DALSARIO.EW3D.EWData.Parser;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.EW3D.EWData.Tests
{
    public class ParserTests
    {
        [Fact]
        public void PlatformsAreReadFromACsvFileWhereIndexOneStartsEach()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "Index,X,Y,Z,Platform name\n1,0,0,10,North\n2,10,0,10,\n3,10,10,11,\n\n1,20,0,5,South\n2,30,0,5,x\n3,30,10,5,x\n4,20,10,5,x\n");
            try
            {
                var platforms = new PlatformListParser().Parse(path);

                Assert.Equal(new[] { "North", "South" }, platforms.Select(p => p.Name));
                Assert.Equal(new[] { 3, 4 }, platforms.Select(p => p.PtList.Count));
                Assert.Equal(new Point3D(10, 10, 11), platforms[0].PtList[2]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SavedPlatformsParseBackTheSame()
        {
            var path = Path.GetTempFileName();
            try
            {
                var parser = new PlatformListParser();
                var second = Shapes.Square(2.5);
                second.Name = "P2";
                parser.Save(path, new[] { Shapes.Square(), second }.ToList());

                var platforms = parser.Parse(path);

                Assert.Equal(new[] { "P1", "P2" }, platforms.Select(p => p.Name));
                Assert.Equal(second.PtList, platforms[1].PtList);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PlatformsSavedUnderACommaDecimalCultureParseBack()
        {
            var path = Path.GetTempFileName();
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var parser = new PlatformListParser();
                var platform = Shapes.Square(2.5);
                platform.Name = "P1, east";
                parser.Save(path, new[] { platform }.ToList());

                var parsed = parser.Parse(path).Single();

                Assert.Equal("P1, east", parsed.Name);
                Assert.Equal(platform.PtList, parsed.PtList);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        [Fact]
        public void CsvWriterQuotesOnlyValuesThatNeedIt()
        {
            var text = new StringWriter();

            CsvWriter.WriteToStream(text, new[,] { { "a", "b,c" }, { "say \"hi\"", null } });

            Assert.Equal("a,\"b,c\"\n\"say \"\"hi\"\"\",\n", text.ToString());
        }
    }
}
