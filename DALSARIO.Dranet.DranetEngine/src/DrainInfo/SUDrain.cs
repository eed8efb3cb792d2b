/*
 * Extends the rectangular Box drain with a Cantilever value, which only serialization touches
 * here. Its stream is a version tag of 1, then the full Box stream, then Cantilever.
 */
using System.ComponentModel;
using System.IO;
using Utilities = DALSARIO.Utilities;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("SUDrain")]
    public class SUDrain : Box
    {
        public SUDrain()
            : this(new SumpInfo(), new SumpInfo(), new Parameters.DraNet.Drain.SUDrain(), new RainfallInfo(), string.Empty)
        {
        }
        public SUDrain(SumpInfo firstNode, SumpInfo secondNode, Parameters.DraNet.Drain.DrainConfigBase config, RainfallInfo rainfallInfo, string partFamily)
            : base(firstNode, secondNode, config, rainfallInfo, partFamily)
        {

        }
        public double Cantilever { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            int VerCurr = 1;
            writer.Write(VerCurr);
            base.Serialize(writer);
            writer.Write(Cantilever);
        }
        public override void Deserialize(BinaryReader reader)
        {
            // Reads the version tag but does not check it; this single layout is always assumed.
            reader.ReadInt32();
            base.Deserialize((reader));
            Cantilever = reader.ReadDouble();
        }
    }


}
