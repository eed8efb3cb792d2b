using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using DALSARIO.Library.Serialization.Binary;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.Utilities;
using DALSARIO.Library.Serialization.XML;
using Xunit;

namespace DALSARIO.Library.Serialization.Tests
{
    public class SerializerTests
    {
        /// <summary>
        /// Each theory runs once per format.
        /// </summary>
        public static IEnumerable<object[]> Formats => new[] { new object[] { "xml" }, new object[] { "binary" } };

        private static Serializer<XContainer, XContainer> Xml(ILegacyMapping mapping = null) =>
            new Serializer<XContainer, XContainer>(new XMLSerializationConfig(), null, mapping);

        private static readonly Serializer<BinaryWriter, BinaryReader> Binary =
            new Serializer<BinaryWriter, BinaryReader>(new BinarySerializationConfig());

        private static XDocument ToXml(IMESSerializable obj)
        {
            var doc = new XDocument();
            Xml().Serialize(obj, doc);
            // Through text, as a file would carry it.
            return XDocument.Parse(doc.ToString());
        }

        /// <summary>Writes obj in the format and reads it back, into the prototype when one is given.</summary>
        private static T RoundTrip<T>(string format, IMESSerializable obj, T prototype = default) where T : IMESSerializable
        {
            if (format == "xml")
            {
                var doc = ToXml(obj);
                return prototype == null ? Xml().Deserialize<T>(doc) : Xml().Deserialize(doc, prototype);
            }

            using (var ms = new MemoryStream())
            {
                // leaveOpen is true so disposing the writer flushes it without closing ms, which
                // is then rewound and read.
                using (var w = new BinaryWriter(ms, Encoding.UTF8, true)) Binary.Serialize(obj, w);
                ms.Position = 0;
                using (var r = new BinaryReader(ms)) return prototype == null ? Binary.Deserialize<T>(r) : Binary.Deserialize(r, prototype);
            }
        }

        private static Node Sample()
        {
            // The edge values are null strings and lists, '\0' and a negative fraction. This leaf
            // is both Next and Children[0], so one instance is written twice.
            var leaf = new Node { Name = null, Mark = '\0', Numbers = null, Value = -0.1 };
            return new Node
            {
                Name = "root <&> ü", Value = 1.0 / 3, Price = 12.345m, Big = long.MinValue, Shape = Shape.Oval,
                Day = DayOfWeek.Friday, Optional = 2.5, Blob = new byte[] { 0, 1, 255 }, Mark = 'x', Next = leaf,
                Children = { leaf, new Node { Optional = null, Blob = null } }, Numbers = new List<int> { 3, -1, 7 },
                Table = { ["a"] = 1.5, ["b"] = double.NaN }, Points = { (1, 2, 3), (4.5, 5.5, 6.5) },
            };
        }

        private static void AssertSame(Node expected, Node actual)
        {
            Assert.Equal(expected.Name, actual.Name);
            Assert.Equal(expected.Empty, actual.Empty);
            Assert.Equal(expected.Value, actual.Value);
            Assert.Equal(expected.Price, actual.Price);
            Assert.Equal(expected.Big, actual.Big);
            Assert.Equal(expected.Shape, actual.Shape);
            Assert.Equal(expected.Day, actual.Day);
            Assert.Equal(expected.Optional, actual.Optional);
            Assert.Equal(expected.Blob, actual.Blob);
            Assert.Equal(expected.Mark, actual.Mark);
            Assert.Equal(expected.Numbers, actual.Numbers);
            // double.Equals counts NaN equal to NaN, so the "b" entry compares equal.
            Assert.Equal(expected.Table, actual.Table);
            Assert.Equal(expected.Points, actual.Points);
            // Only presence is compared. In Sample, Next is the same leaf as Children[0], whose
            // content is checked below.
            Assert.Equal(expected.Next == null, actual.Next == null);
            Assert.Equal(expected.Children.Count, actual.Children.Count);
            for (var i = 0; i < expected.Children.Count; i++) AssertSame(expected.Children[i], actual.Children[i]);
        }

        [Theory, MemberData(nameof(Formats))]
        public void ObjectGraphIsWrittenAndReadBackEqual(string format)
        {
            var source = Sample();

            var read = RoundTrip<Node>(format, source);

            AssertSame(source, read);
        }

        [Theory, MemberData(nameof(Formats))]
        public void SharedInstancesAndCyclesStayShared(string format)
        {
            var shared = new Node { Name = "shared" };
            var root = new Node { Name = "root", Children = { new Node { Next = shared }, new Node { Next = shared } } };
            shared.Next = root;

            var read = RoundTrip<Node>(format, root);

            // Identity must survive: both children point to one instance, and the cycle leads back
            // to the root.
            Assert.Same(read.Children[0].Next, read.Children[1].Next);
            Assert.Equal("shared", read.Children[0].Next.Name);
            Assert.Same(read, read.Children[0].Next.Next);
        }

        [Fact]
        public void FileIsWrittenAndReadWithInvariantNumbersWhateverTheCulture()
        {
            ISerializer serializer = Xml();
            var file = Path.GetTempFileName();
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes 1,5, so the file holding "1.5" shows numbers are written
                // invariantly.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                serializer.Write(new Node { Value = 1.5 }, file);

                Assert.Contains("<Double>1.5</Double>", File.ReadAllText(file));
                // Writing must leave the caller's culture as it was.
                Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal(1.5, serializer.Read<Node>(file).Value);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }

        [Theory, MemberData(nameof(Formats))]
        public void ReadIntoPrototypeFillsItAndRefusesAnotherType(string format)
        {
            var prototype = new OldPoint();

            var read = RoundTrip(format, new OldPoint { X = 4 }, prototype);

            Assert.Same(prototype, read);
            Assert.Equal(4, prototype.X);
            var other = new NewPoint { X = 9 };
            // A prototype of another type is refused before it is filled: X stays 9.
            Assert.Throws<SerializationException>(() => RoundTrip<IMESSerializable>(format, new OldPoint(), other));
            Assert.Equal(9, other.X);
        }

        [Fact]
        public void OlderDataIsReadLevelByLevelWithTheVersionItWasWrittenWith()
        {
            try
            {
                // The base level is written at version 1, so AddedInVersion2 is left out.
                // CurrentVersion is 2 again when reading, so only the stored version can explain
                // the result.
                Base.CurrentVersion = 1;
                var written = new Derived { A = 7, AddedInVersion2 = "not written", B = "b" };
                var doc = ToXml(written);
                Base.CurrentVersion = 2;

                var read = Xml().Deserialize<Derived>(doc);

                // Each level gets the version it was written with: 1 for Base, 3 for Derived.
                Assert.Equal((1u, 3u), (read.ReadBaseVersion, read.ReadDerivedVersion));
                Assert.Equal((7, "b", null), (read.A, read.B, read.AddedInVersion2));
            }
            finally
            {
                Base.CurrentVersion = 2;
            }
        }

        [Fact]
        public void LegacyMappingReadsARenamedType()
        {
            var asm = typeof(OldPoint).Assembly.GetName();
            // Maps OldPoint's full name to NewPoint within the same assembly and version.
            var mapping = new LegacyMapping(new[] { new TypeMapping.TypeMapping(asm.Name, typeof(OldPoint).FullName, typeof(NewPoint).FullName, asm.Version) });

            var read = Xml(mapping).Deserialize<NewPoint>(ToXml(new OldPoint { X = 2.25 }));

            Assert.Equal(2.25, read.X);
        }

        [Fact]
        public void TypeMappingsChainAndSkipNewerData()
        {
            var v1 = new Version(1, 0, 0, 0);
            PureTypeDefinition Def(string name, Version v) => new PureTypeDefinition(name, "Asm", v);
            var mapping = new LegacyMapping(new[]
            {
                new TypeMapping.TypeMapping("Asm", "A", "B", v1),
                new TypeMapping.TypeMapping("Asm", "B", "C", v1),
            });

            // Mappings apply inside type parameters and chain: List<A> becomes List<C> through A →
            // B → C.
            var list = new TypeDefinition(Def("List`1", v1), new List<TypeDefinition> { new TypeDefinition(Def("A", v1)) });
            Assert.Equal("C", mapping.GetCurrentType(list).TypeParameters[0].PureType.QualifiedName);
            // Data from assembly version 1.1 is newer than the 1.0 mappings and is left unmapped.
            Assert.Equal("A", mapping.GetCurrentType(new TypeDefinition(Def("A", new Version(1, 1)))).PureType.QualifiedName);
            // Applying a mapping directly to newer data throws instead of passing it through.
            Assert.Throws<ArgumentException>(() => new TypeMapping.TypeMapping("Asm", "A", "B", v1).Apply(Def("A", new Version(2, 0))));
        }

        [Fact]
        public void CloneAndCopyMakeDeepCopies()
        {
            var source = Sample();

            var clone = source.CreateClone();
            // The target has three children against the source's two; CopyFrom must leave exactly
            // two.
            var target = new Node { Name = "old", Children = { new Node(), new Node(), new Node() } };
            target.CopyFrom(source);

            AssertSame(source, clone);
            AssertSame(source, target);
            // A deep copy: nested objects are new instances.
            Assert.NotSame(source.Children[0], clone.Children[0]);
        }

        [Fact]
        public void CompactSerializerWritesAndReadsObjectsAndLists()
        {
            var ser = new CompactSerializer();

            Assert.Equal(1.5, ser.Read<OldPoint>(ser.Write(new OldPoint { X = 1.5 })).X);
            var prototype = new OldPoint();
            ser.Read(prototype, ser.Write(new OldPoint { X = -2 }));
            Assert.Equal(-2, prototype.X);
            var list = new List<OldPoint> { new OldPoint() };
            // The existing one-item list is refilled to the written length of two.
            ser.Read<OldPoint>(list, ser.Write(new List<OldPoint> { new OldPoint { X = 3 }, new OldPoint { X = 4 } }));
            Assert.Equal(new[] { 3.0, 4.0 }, list.Select(p => p.X));
        }

        [Fact]
        public void ShallowCopyUpdatesInPlaceAndTrimsLists()
        {
            var keptChild = new Settings();
            var keptItem = new Settings();
            var target = new Settings { Child = keptChild, Items = { keptItem, new Settings(), new Settings() } };
            var source = new Settings { Count = 3, Label = "s", Child = new Settings { Count = 1 }, Items = { new Settings { Label = "i" } } };

            // Nested objects and list items already in the target are updated, not replaced. Items
            // is cut down to the source's length, keeping the first instance.
            target.ShallowCopyFrom(source);

            Assert.Equal((3, "s"), (target.Count, target.Label));
            Assert.Same(keptChild, target.Child);
            Assert.Equal(1, keptChild.Count);
            Assert.Same(keptItem, Assert.Single(target.Items));
            Assert.Equal("i", keptItem.Label);
        }

        [Fact]
        public void FailuresComeOutAsSerializationExceptions()
        {
            var virtualImpl = Assert.Throws<SerializationException>(() => ToXml(new VirtualNode()));
            Assert.IsType<NotSupportedException>(virtualImpl.InnerException);

            // An unknown element Foo where the data is expected.
            Assert.Throws<SerializationException>(() => Xml().Deserialize<Node>(XDocument.Parse("<Root><Foo /></Root>")));

            // Renaming the stored type makes it unresolvable, and the error message names it.
            var gone = XDocument.Parse(ToXml(new OldPoint()).ToString().Replace(typeof(OldPoint).FullName, "Gone.Point"));
            var missing = Assert.Throws<SerializationException>(() => Xml().Deserialize<OldPoint>(gone));
            Assert.Contains("Gone.Point", missing.Message);
        }
    }
}
