/*
 * Stores a straight between two horizontal points, together with its road standard values, its
 * design speed and its crossfall. A standards enforcer is built around the standard values and
 * this line. It is paused by Halt and restarted by Resume, for example while Deserialize restores
 * fields.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.RoadStandards;
using System;

namespace DALSARIO.Road.Data.Entities.Horizontal
{
    /// <summary>
    /// A line connecting two horizontal points
    /// </summary>
    public class HorizontalLine : Line<HorizontalPoint, HorizontalLine, HorizontalCurve>, IRoadStandardsConstrained, IMESSerializable
    {
        private readonly RoadStandardsEnforcer _standardsEnforcer;

        public HorizontalLine()
        {
            RoadStandardValues = new RoadStandardValues();
            RaisePropertyChanged(nameof(RoadStandardValues));
            _standardsEnforcer = new RoadStandardsEnforcer(RoadStandardValues, this);
            Crossfall = new CrossfallDefinition();
            RaisePropertyChanged(nameof(Crossfall));
        }
        public RoadStandardValues RoadStandardValues { get; }

        /// <summary>
        /// The design speed
        /// </summary>
        public int DesignSpeed
        {
            get { return Get<int>(); }
            set
            {
                // Zero or negative speeds are rejected with an ArgumentException rather than
                // clamped.
                if (value <= 0)
                {
                    throw new ArgumentException("Design speed must be positive");
                }
                value = (int)Math.Round((double)value);
                Set(value);
            }
        }

        public CrossfallDefinition Crossfall { get; set; }
        

        uint IMESSerializable.Version => 1;
        public override void Halt()
        {
            _standardsEnforcer.Halt();
        }

        public override void Resume()
        {
            _standardsEnforcer.Resume();
        }


        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Deserialize reads these three fields back in this same order.
            writer.Write(RoadStandardValues);
            writer.Write(DesignSpeed);
            writer.Write(Crossfall);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Halt runs before the try block, so Resume in finally always pairs with it.
            Halt();
            try
            {
                reader.ReadObject(RoadStandardValues);
                int designSpeed = reader.ReadInt32();
                // A stored speed of zero or less is skipped instead of assigned, so loading does
                // not throw from the setter; DesignSpeed then keeps its current value.
                if (designSpeed > 0)
                {
                    DesignSpeed = designSpeed;
                }
                Crossfall = reader.ReadObject<CrossfallDefinition>();
            }
            finally
            {
                Resume();
            }
        }
    }
}
