/*
 * Flat-bottomed U drain with chamfered corners of leg td. FlowAreaM2 and WettedPerimeterM account
 * for the chamfers, while partial-depth flow uses Box's rectangular FlowFunction. Serialization
 * only adds its own version tag of 1 ahead of the UDrain stream.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters.DraNet.Drain;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("UDrainStandard")]
    public class UDrainStandard : UDrain
    {
        public UDrainStandard()
            : this(new SumpInfo(), new SumpInfo(), new Parameters.DraNet.Drain.UDrainStandard(), new RainfallInfo(), string.Empty)
        {
        }
        public UDrainStandard(SumpInfo firstNode, SumpInfo secondNode, Parameters.DraNet.Drain.UDrainStandard config,
            Drain.RainfallInfo rainfallInfo, string partFmaily)
            : base(firstNode, secondNode, config, rainfallInfo, partFmaily)
        {
        }

        public override void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();

            if (ver == 1)
            {
                Deserialize1(reader);
                return;
            }
            throw new Exception(String.Format("{0} not found", ver));
        }

        protected override void DrainWallExtension()
        {
            WallHeight = EndNodeDepth - H;
        }

        void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
        }
        public override void Serialize(BinaryWriter writer)
        {
            int VerCurr = 1;
            writer.Write(VerCurr);

            if (VerCurr == 1)
            {
                Serialize1(writer);
                return;
            }
            throw new Exception(String.Format("{0} not found", VerCurr));
        }

        void Serialize1(BinaryWriter writer)
        {
            base.Serialize(writer);
        }
        /// <summary>
        /// Example: H 600, wall 200, freeboard 100, W 500 and td 50 give (700*500 − 2500)/1e6 =
        /// 0.3475 m².
        /// </summary>
        public override double FlowAreaM2 => ((!double.IsNaN(WallHeight) && IncludeWallHeightInArea) ? ((H + WallHeight - FreeBoard) * W - td * td) : ((H - FreeBoard) * W - td * td)) / 1e6;

        public override double MinH => H;
        public override double HOuter => H + tb;
        /// <summary>
        /// Each wall loses td and the base loses 2td to the chamfers, whose two slopes add 2√2·td.
        /// </summary>
        public override double WettedPerimeterM=>((!double.IsNaN(WallHeight) && IncludeWallHeightInArea) ? (2 * (H + WallHeight - FreeBoard - td) + (W - 2 * td) + 2 * Math.Sqrt(2) * td) :
            ( (2 * (H - FreeBoard - td) + (W - 2* td) + 2 * Math.Sqrt(2) * td))) / 1000;
    }
}
