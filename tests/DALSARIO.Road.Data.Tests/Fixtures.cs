using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.XML;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.RoadWidth;

namespace DALSARIO.Road.Data.Tests
{
    /// <summary>
    /// Under Mono the road string, its alignments, the project and the full parameter set do not
    /// load (they hold WPF colours, tracing images and WPF weak-event managers), so the jobs run on
    /// the parts that the program builds them from.
    /// </summary>
    internal static class Fixtures
    {
        // WPF weak-event managers are not implemented under Mono.
        static Fixtures() => Binding.WeakEventsAllowed = false;

        public static void Init() { }

        /// <summary>The program's serializer: XML, with the road type mappings for older files.</summary>
        public static T SaveAndLoad<T>(T item) where T : IMESSerializable
        {
            var serializer = new Serializer<XContainer, XContainer>(new XMLSerializationConfig(), null, new LegacyMapping(new LegacyTypeMappings().Definitions));
            var file = Path.GetTempFileName();
            try
            {
                serializer.Write(item, file);
                return serializer.Read<T>(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Width items of one side from the centre outwards: (type, name, [(from, to, width at from, width at to)]).</summary>
        public static IEnumerable<(string, string, (double, double, double, double)[])> Describe(IEnumerable<RoadOffsetItem> side) =>
            side.Select(i => (i.GetType().Name, i.Name, i.Offsets.Select(o => (o.From.Chainage, o.To.Chainage, o.From.Width, o.To.Width)).ToArray()));

        public static T Item<T>(string name, double width) where T : RoadOffsetItem, new()
        {
            var item = new T { Name = name };
            item.Offsets.Single().From.Width = item.Offsets.Single().To.Width = width;
            return item;
        }

        /// <summary>
        /// Old-format widths of a 100 m road: left median 1 m, a lane widening from 3.5 m to 4.5 m
        /// over 40..60 m, a 1.5 m shoulder; right a 3.5 m lane and a 2 m verge.
        /// </summary>
        public static RoadOffsetsEx OldWidths()
        {
            var old = new RoadOffsetsEx();
            old.AddMedian(RoadOffsetDirection.Left, "M", 100, 1.0, 0);
            var lane = old.AddCarriageway(RoadOffsetDirection.Left, "L1", 100, 3.5, 0);
            lane.AddSubrow(2);
            lane.UpdateSubrowChainage(0, 0, 40);
            lane.UpdateSubrowChainage(1, 40, 60);
            lane.UpdateSubrowWidth(1, 3.5, 4.5);
            lane.UpdateSubrowChainage(2, 60, 100);
            lane.UpdateSubrowWidth(2, 4.5, 4.5);
            old.AddShoulder(RoadOffsetDirection.Left, "S", 100, 1.5, 0);
            old.AddCarriageway(RoadOffsetDirection.Right, "R1", 100, 3.5, 0);
            old.AddVerge(RoadOffsetDirection.Right, "V", 100, 2.0, 0);
            return old;
        }
    }
}
