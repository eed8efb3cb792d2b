using System.IO;
using System.Xml.Linq;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.XML;
using Xunit;
using Msma1 = DALSARIO.PondCAD.Engine.IDF;
using Msma2 = DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.PondCAD.Data.Tests
{
    /// <summary>
    /// One IDF location per edition, loaded from a file as a user's table is, and WPF weak events
    /// off (Mono has none).
    /// </summary>
    public static class Setup
    {
        static Setup() => Binding.WeakEventsAllowed = false;

        private static string Write(string xml)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, xml);
            return path;
        }

        // MSMA 2: i = 60 T^0.2 / (d + 0.5)^0.8 (d in hours) for every ARI, CCF 1.2.
        // MSMA 1: ln I = 5 - 0.5 ln t for the 2, 10, 20 and 50-year storms.
        public static void Tables()
        {
            const string ari = "><a>60</a><b>0.2</b><c>0.5</c><d>0.8</d><CCF>1.2</CCF></ARI>";
            string aris = "";
            foreach (var year in new[] { "TwoYears", "FiveYears", "TenYears", "TwentyYears", "FiftyYears", "OneHundredYears" })
                aris += "<ARI Year='" + year + "'" + ari;
            Assert.True(Msma2.FC4UrbanCentre.Instance.Load(Write(
                "<FCDetails><FCDetail State='Selangor' Location='Station' Side='WestCoast'><Coefficient>" + aris + "</Coefficient>" +
                "<latitude><deg>3</deg><min>10</min><sec>30</sec><rad>0.0555</rad></latitude>" +
                "<longitude><deg>101</deg><min>40</min><sec>0</sec><rad>1.7744</rad></longitude></FCDetail></FCDetails>")));
            string coefficients = "";
            foreach (var year in new[] { "TwoYears", "TenYears", "TwentyYears", "FiftyYears" })
                coefficients += "<coefficient id='" + year + "'><a>5</a><b>-0.5</b><c>0</c><d>0</d></coefficient>";
            Assert.True(Msma1.FC4UrbanCentre.Instance.Load(Write(
                "<FCDetails><FCDetail State='Selangor' Location='Test' Side='WestCoast' Period='2000'><V2P24H>100</V2P24H>" +
                "<Coefficients>" + coefficients + "</Coefficients></FCDetail></FCDetails>")));
        }

        /// <summary>The program's serializer: XML, with the pond module's legacy type names.</summary>
        public static ISerializer<XContainer, XContainer> Serializer =>
            new Serializer<XContainer, XContainer>(new XMLSerializationConfig(), null, new LegacyMapping(new LegacyTypeMappings().Definitions));

        public static T RoundTrip<T>(T item) where T : IMESSerializable
        {
            var document = new XDocument();
            Serializer.Serialize(item, document);
            return Serializer.Deserialize<T>(XDocument.Parse(document.ToString()));
        }
    }
}
