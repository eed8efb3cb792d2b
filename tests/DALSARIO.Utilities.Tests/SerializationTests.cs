using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.Utilities.Interface;
using Xunit;

namespace DALSARIO.Utilities.Tests
{
    /// <summary>
    /// Deserialize reads fields in exactly the order Serialize writes them; this order is the
    /// stored format.
    /// </summary>
    public class Pipe : IMESSerialize
    {
        public string Name { get; set; }
        public double Length { get; set; }

        public virtual void Serialize(BinaryWriter writer)
        {
            writer.Write(Name);
            writer.Write(Length);
        }

        public virtual void Deserialize(BinaryReader reader)
        {
            Name = reader.ReadString();
            Length = reader.ReadDouble();
        }
    }

    public class PressurePipe : Pipe
    {
        public double Pressure { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            // The base fields come first, then the derived ones, in both methods. Changing the
            // order in only one of them misaligns every later read.
            base.Serialize(writer);
            writer.Write(Pressure);
        }

        public override void Deserialize(BinaryReader reader)
        {
            base.Deserialize(reader);
            Pressure = reader.ReadDouble();
        }
    }

    public class Network : IMESSerialize
    {
        public List<Pipe> Pipes { get; set; }
        public double? Slope { get; set; }
        public Pipe Outlet { get; set; }

        public void Serialize(BinaryWriter writer)
        {
            // The type is stored per element, so a PressurePipe in the list loads back as a
            // PressurePipe.
            SerializeHelperEx.WriteWithType(writer, Pipes);
            writer.Write(Slope);
            // Outlet may be null; the test expects Read<Pipe> to give null back.
            writer.Write(Outlet);
        }

        public void Deserialize(BinaryReader reader)
        {
            Pipes = SerializeHelperEx.ReadListWithType<Pipe>(reader);
            Slope = reader.ReadDoubleNullable();
            Outlet = reader.Read<Pipe>();
        }
    }

    public class SerializationTests
    {
        /// <summary>
        /// The writer leaves the stream open so disposing it only flushes. Position is then reset
        /// to 0 before reading.
        /// </summary>
        private static T RoundTrip<T>(Action<BinaryWriter> write, Func<BinaryReader, T> read)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms, System.Text.Encoding.UTF8, true)) write(writer);
                ms.Position = 0;
                using (var reader = new BinaryReader(ms)) return read(reader);
            }
        }

        [Fact]
        public void SavedObjectGraphLoadsBackWithDerivedTypes()
        {
            var network = new Network
            {
                Pipes = new List<Pipe> { new Pipe { Name = "P1", Length = 12.5 }, new PressurePipe { Name = "P2", Length = 3, Pressure = 4.2 } },
                Slope = 0.01,
            };
            using (var file = new FileOp.TmpFile(".bin"))
            {
                SerializeHelper.Save(network, file.Path);
                var loaded = SerializeHelper.Load<Network>(file.Path);

                Assert.Equal(4.2, Assert.IsType<PressurePipe>(loaded.Pipes[1]).Pressure);
                Assert.Equal("P1", loaded.Pipes[0].Name);
                Assert.Equal(0.01, loaded.Slope);
                Assert.Null(loaded.Outlet);
                // SerializeEquals compares serialized bytes, so equal field values count as equal
                // objects.
                Assert.True(network.SerializeEquals(loaded));
            }
        }

        [Fact]
        public void CloneAndCopyGoThroughTheSerializedState()
        {
            Pipe pipe = new PressurePipe { Name = "P", Length = 2, Pressure = 7 };
            // The clone keeps the runtime type, not the declared Pipe type.
            var clone = pipe.CreateClone();
            Assert.Equal(7, Assert.IsType<PressurePipe>(clone).Pressure);

            var target = new Pipe();
            target.CopyFrom(new Pipe { Name = "Q", Length = 9 });
            Assert.Equal("Q", target.Name);
            Assert.Equal(9, target.Length);

            var list = new List<Pipe> { pipe }.CreateClone();
            Assert.NotSame(pipe, list[0]);
            Assert.IsType<PressurePipe>(list[0]);
        }

        [Fact]
        public void SerializeEqualsAndHashCompareBytes()
        {
            var a = new Pipe { Name = "A", Length = 1 };
            Assert.True(a.SerializeEquals(new Pipe { Name = "A", Length = 1 }));
            Assert.False(a.SerializeEquals(new Pipe { Name = "A", Length = 2 }));
            // "A" and "AB" differ already in the string's length prefix.
            Assert.False(a.SerializeEquals(new Pipe { Name = "AB", Length = 1 }));
            Assert.Equal(a.SerializeHashCode(), new Pipe { Name = "A", Length = 1 }.SerializeHashCode());
        }

        [Fact]
        public void DictionariesRoundTripWithTypes()
        {
            var key = new Pipe { Name = "K" };
            var map = new Dictionary<Pipe, List<Pipe>> { { key, new List<Pipe> { new PressurePipe { Name = "V", Pressure = 1 } } } };
            var read = RoundTrip(w => SerializeHelper.SerializeWithTypes(map, w), SerializeHelper.DeserializeWithTypes2<Pipe, Pipe>);
            var entry = Assert.Single(read);
            Assert.Equal("K", entry.Key.Name);
            Assert.IsType<PressurePipe>(Assert.Single(entry.Value));
        }

        [Fact]
        public void NullAndEmptyListsStayApart()
        {
            // A null list and an empty list are expected to read back as null and empty
            // respectively.
            Assert.Null(RoundTrip(w => w.Write((List<double>)null), r => r.ReadListDouble()));
            Assert.Empty(RoundTrip(w => w.Write(new List<double>()), r => r.ReadListDouble()));
            Assert.Equal(new List<string> { "a", null }, RoundTrip(w => SerializeHelper.SerializeWithTypesString(new List<string> { "a", null }, w), SerializeHelper.DeserializeWithTypesString));
            Assert.Equal(DayOfWeek.Friday, RoundTrip(w => w.WriteEnum(DayOfWeek.Friday), r => r.ReadEnum<DayOfWeek>()));
        }

        [Fact]
        public void LegacyTypeNamesAreMappedBeforeLookup()
        {
            // The hand-written stream follows the list layout: presence flag, count 1, type name,
            // then the object's fields. The map turns the stored old name into the current type
            // name before lookup.
            var read = RoundTrip(
                w => { w.Write(true); w.Write(1); w.Write("Old.Pipe"); new Pipe { Name = "L" }.Serialize(w); },
                r => SerializeHelperEx.ReadListWithType<Pipe>(r, new Dictionary<string, string> { { "Old.Pipe", typeof(Pipe).FullName } }));
            Assert.Equal("L", Assert.Single(read).Name);
        }

        [Fact]
        public void CreateObjectRejectsUnknownAndIncompatibleTypes()
        {
            Assert.Throws<TypeAccessException>(() => SerializeHelper.CreateObject<Pipe>("No.Such.Type"));
            // Pipe does not derive from PressurePipe, so creation is expected to throw
            // TypeAccessException.
            Assert.Throws<TypeAccessException>(() => SerializeHelper.CreateObject<PressurePipe>(typeof(Pipe).FullName));
        }

        /// <summary>
        /// XmlSerializer needs a public type with a parameterless constructor and public read-write
        /// properties.
        /// </summary>
        public class Settings
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void XmlHelperSavesAndReadsBack()
        {
            using (var file = new FileOp.TmpFile(".xml"))
            {
                var helper = new XmlSerializerHelper<Settings>();
                helper.Save(file.Path, new Settings { Name = "s", Count = 3 });
                var read = (Settings)helper.Read(file.Path);
                Assert.Equal("s", read.Name);
                Assert.Equal(3, read.Count);
            }
        }
    }
}
