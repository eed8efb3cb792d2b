/*
 * Records a T junction where a minor road meets a major road: the two roads, the chainage of the
 * first intersection, which side of the major road the minor one joins, whether the junction sits
 * at the minor road's start or end, and a JunctionElement for each of the left and right radius.
 * RoadString reads AtStartOfMinor and MinorRoad to decide whether a junction may be attached as
 * its start or end junction. The state is written to and read back from the serializer in one
 * fixed field order.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Utilities;

namespace DALSARIO.Road.Data.Entities.Junctions
{
    public class JunctionT : ObservableObject, IMarkedEntity, IMESSerializable
    {
        /// <summary>
        /// True when the junction lies at the start of the minor road and false at its end;
        /// RoadString.JunctionStart accepts only true and JunctionEnd only false.
        /// </summary>
        public bool AtStartOfMinor
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool AtLeftOfMajor
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public RoadString MajorRoad
        {
            get => Get<RoadString>();
            internal set => Set(value);
        }

        public RoadString MinorRoad
        {
            get => Get<RoadString>();
            internal set => Set(value);
        }

        public double InitialIntersectionChainage
        {
            get => Get<double>();
            private set => Set(value);
        }

        public JunctionElement LeftRadius
        {
            get => Get<JunctionElement>();
            private set => Set(value);
        }

        public JunctionElement RightRadius
        {
            get => Get<JunctionElement>();
            private set => Set(value);
        }

        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Leaves every property at its default, so the radii and roads are null until Deserialize
        /// assigns them.
        /// </summary>
        private JunctionT()
        {
        }

        public JunctionT(RoadString major, bool atLeftOfMajor, double chainage, RoadString minor, bool atStartOfMinor)
        {
            // Each new junction gets its own empty radius elements, so the two sides never share
            // one instance.
            LeftRadius = new JunctionElement();
            RightRadius = new JunctionElement();

            MajorRoad = major;
            MinorRoad = minor;

            InitialIntersectionChainage = chainage;

            AtLeftOfMajor = atLeftOfMajor;
            AtStartOfMinor = atStartOfMinor;
        }

        /// <summary>
        /// Return this intersection ID string
        /// </summary>
        public override string ToString()
        {
            // The constructor does not set Mark, so this returns null until Mark is assigned.
            return Mark;
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Field order must match Deserialize exactly; the radii go through LegacySerialization
        /// instead of the writer's own object writing, so both sides must keep that same path.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(AtLeftOfMajor);
            writer.Write(AtStartOfMinor);

            writer.Write(InitialIntersectionChainage);
            LegacySerialization.Write(writer, LeftRadius);
            LegacySerialization.Write(writer, RightRadius);

            writer.Write(MajorRoad);
            writer.Write(MinorRoad);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            AtLeftOfMajor = reader.ReadBoolean();
            AtStartOfMinor = reader.ReadBoolean();

            InitialIntersectionChainage = reader.ReadDouble();
            LeftRadius = LegacySerialization.Read<JunctionElement>(reader);
            RightRadius = LegacySerialization.Read<JunctionElement>(reader);

            MajorRoad = reader.ReadObject<RoadString>();
            MinorRoad = reader.ReadObject<RoadString>();
        }
    }
}
