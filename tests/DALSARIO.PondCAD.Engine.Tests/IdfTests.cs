/*
 * Tests two rainfall intensity calculators, aliased as Msma1 and Msma2, against values worked out
 * by hand. Tables writes a one-location XML table to a temporary file and loads it into that
 * version's FC4UrbanCentre.Instance singleton. Every calculator reads its coefficients from that
 * shared singleton, so each test loads the table before calling SetLocation and Analyze. The last
 * test also saves the singleton back to XML and reloads it, which replaces whatever table another
 * test loaded.
 */
using System;
using System.IO;
using System.Xml.Linq;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using Xunit;
using Msma1 = DALSARIO.PondCAD.Engine.IDF;
using Msma2 = DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.PondCAD.Engine.Tests
{
    /// <summary>
    /// IDF tables loaded from a file, as a user's table is: one location each.
    /// </summary>
    public static class Tables
    {
        /// <summary>
        /// GetTempFileName creates an empty file with a unique name, and WriteAllText then
        /// overwrites it, so each call yields its own path to pass to Load.
        /// </summary>
        public static string Write(string xml)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, xml);
            return path;
        }

        // ln I = 5 - 0.5 ln t for the 10-year storm, so I = e^5 / sqrt(t).
        public static void LoadMsma1() => Assert.True(Msma1.FC4UrbanCentre.Instance.Load(Write(
            "<FCDetails><FCDetail State='Selangor' Location='Test' Side='WestCoast' Period='2000'><V2P24H>100</V2P24H>" +
            "<Coefficients><coefficient id='TenYears'><a>5</a><b>-0.5</b><c>0</c><d>0</d></coefficient></Coefficients></FCDetail></FCDetails>")));

        // i = 60 T^0.2 / (d + 0.5)^0.8, CCF 1.2, for the 10-year storm; 3°10'30" N, 101°40'0" E.
        public static void LoadMsma2() => Assert.True(Msma2.FC4UrbanCentre.Instance.Load(Write(
            "<FCDetails><FCDetail State='Selangor' Location='Station' Side='WestCoast'><Coefficient>" +
            "<ARI Year='TenYears'><a>60</a><b>0.2</b><c>0.5</c><d>0.8</d><CCF>1.2</CCF></ARI></Coefficient>" +
            "<latitude><deg>3</deg><min>10</min><sec>30</sec><rad>0.0555</rad></latitude>" +
            "<longitude><deg>101</deg><min>40</min><sec>0</sec><rad>1.7744</rad></longitude></FCDetail></FCDetails>")));
    }

    /// <summary>
    /// The tests share one table singleton, so each test reloads its table instead of relying on
    /// one loaded by another test.
    /// </summary>
    public class IdfTests
    {
        [Fact]
        public void Msma1IntensityOfAnHourStormIsTheFittedCurveAtSixtyMinutes()
        {
            Tables.LoadMsma1();
            var calc = new Msma1.IDFCalculator(false) { StormDurationMinutes = 60, ARI = ARIValues.TenYears };
            // The state and location strings must match the State and Location attributes written
            // by LoadMsma1.
            calc.SetLocation("Selangor", "Test");

            Assert.True(calc.Analyze());
            // e^5 / sqrt(60) = 148.4132 / 7.7460
            Assert.Equal(19.1601, calc.EffectiveRainfallIntensity, 4);
            // For a 60-minute storm, the depth in millimetres equals the hourly intensity, so both
            // read 19.1601.
            Assert.Equal(19.1601, calc.Output.AvgRainfallDepth, 4);
        }

        [Fact]
        public void Msma1StormUnderHalfAnHourTakesItsDepthFromThe30And60MinuteDepths()
        {
            Tables.LoadMsma1();
            // TwoP24h is set on the calculator, and with a 15-minute duration it selects the 0.80
            // Fd factor checked below.
            var calc = new Msma1.IDFCalculator(false) { StormDurationMinutes = 15, ARI = ARIValues.TenYears, TwoP24h = 100 };
            calc.SetLocation("Selangor", "Test");

            Assert.True(calc.Analyze());
            // P30 = e^5/sqrt(30)/2 = 13.5482 mm, P60 = 19.1601 mm, Fd(15 min, 2P24h 100) = 0.80:
            // depth = 13.5482 - 0.8 (19.1601 - 13.5482) = 9.0587 mm over a quarter hour.
            Assert.Equal(0.80, calc.Output.Fd, 6);
            Assert.Equal(9.0587, calc.Output.AvgRainfallDepth, 3);
            // The intensity is the depth over a quarter hour: 9.0587 × 4 = 36.2349 mm/h.
            Assert.Equal(36.2349, calc.Output.AvgRainfallIntensity, 3);
        }

        [Fact]
        public void Msma2IntensityAppliesTheClimateChangeFactorOnlyWhenIncluded()
        {
            Tables.LoadMsma2();
            // Each call builds a fresh calculator, so the two CCF cases share only the loaded
            // table.
            Func<CCFEnum, double> intensity = ccf =>
            {
                var calc = new Msma2.IDFCalculator(false, ccf) { StormDurationMinutes = 60, ARI = ARIValues.TenYears };
                calc.SetLocation("Selangor", "Station");
                Assert.True(calc.Analyze());
                return calc.EffectiveRainfallIntensity;
            };

            // 60 x 10^0.2 / 1.5^0.8 = 60 x 1.584893 / 1.383162, and 1.2 times that with the CCF
            Assert.Equal(68.7509, intensity(CCFEnum.NotInclude), 3);
            // 68.7509 × 1.2 = 82.5011, so the factor is applied only under Include.
            Assert.Equal(82.5011, intensity(CCFEnum.Include), 3);
        }

        [Fact]
        public void Msma2OutputKeepsItsClimateChangeFactorThroughSaveAndLoad()
        {
            Tables.LoadMsma2();
            var calc = new Msma2.IDFCalculator(false, CCFEnum.Include) { StormDurationMinutes = 60, ARI = ARIValues.TenYears };
            calc.SetLocation("Selangor", "Station");
            Assert.True(calc.Analyze());

            var stream = new MemoryStream();
            calc.Output.Serialize(new BinaryWriter(stream));
            // The stream must be rewound after writing, or Deserialize would start reading at its
            // end.
            stream.Position = 0;
            var loaded = new Msma2.IDFOutput(false);
            loaded.Deserialize(new BinaryReader(stream));

            // The loaded output, run again as the calculator's input, gives the same 82.5011.
            var again = new Msma2.IDFCalculator(false, CCFEnum.Include) { StormDurationMinutes = 60, ARI = ARIValues.TenYears, Input = loaded };
            // SetLocation is not called here, so this second Analyze succeeds only through what
            // the deserialized output carries as Input.
            Assert.True(again.Analyze());
            // A CCF of 1.2 shows the factor survived the binary round trip.
            Assert.Equal(1.2, loaded.CCF);
            Assert.Equal(82.5011, again.EffectiveRainfallIntensity, 3);
        }

        [Fact]
        public void CalculatorsWithoutALocationRefuseToRun()
        {
            var msma1 = new Msma1.IDFCalculator(false) { StormDurationMinutes = 60 };
            var msma2 = new Msma2.IDFCalculator(false, CCFEnum.Include) { StormDurationMinutes = 60 };

            // With no location set, PrecalcFactors throws ArgumentOutOfRangeException, while
            // Analyze reports the same failure by returning false.
            Assert.Throws<ArgumentOutOfRangeException>(() => msma1.PrecalcFactors());
            Assert.Throws<ArgumentOutOfRangeException>(() => msma2.PrecalcFactors());
            Assert.False(msma1.Analyze());
            Assert.False(msma2.Analyze());
        }

        [Fact]
        public void Msma2TableKeepsTheSecondsOfItsPositionsThroughSaveAndLoad()
        {
            Tables.LoadMsma2();
            var path = Path.GetTempFileName();
            // This overwrites the fresh temporary file with the loaded table, which is then read
            // both as raw XML and through Load.
            Msma2.FC4UrbanCentre.Instance.Save(path);

            // Reading the raw XML checks that the seconds of the latitude are written out as "30",
            // not only held in memory.
            Assert.Equal("30", XDocument.Load(path).Root.Element("FCDetail").Element("latitude").Element("sec").Value);
            Assert.True(Msma2.FC4UrbanCentre.Instance.Load(path));
            Assert.Equal(30, Msma2.FC4UrbanCentre.Instance.List[0].latitude.sec);
            // A longitude second of 0 checks that zero values also survive the reload.
            Assert.Equal(0, Msma2.FC4UrbanCentre.Instance.List[0].longitude.sec);
        }
    }
}
