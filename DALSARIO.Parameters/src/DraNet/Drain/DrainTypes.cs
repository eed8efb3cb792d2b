/*
 * Groups one parameter set for each drain type and serializes them as a single versioned block; it
 * also converts DrainType values to short codes and display strings. DrainTypes creates every
 * drain in its constructor. Serialize writes a version number and then each drain's own versioned
 * record in a fixed order, and Deserialize reads them back into the existing instances in that
 * same order. Newer versions append drains at the end, so each version's reader calls the previous
 * one first and then reads the added drains.
 */
using System;
using System.IO;
using System.Collections.Generic;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Utils;
using System.Linq;

namespace DALSARIO.Parameters.DraNet.Drain
{
    public class DrainTypes : IParameter<DrainTypes>
    {
        /// <summary>
        /// Each drain's constructor loads its defaults, so a new DrainTypes is fully populated.
        /// Deserialize relies on these instances existing, since it reads into them rather than
        /// creating new ones.
        /// </summary>
        public DrainTypes()
        {            
            HalfRound    = new HalfRoundDrain();
            Box          = new BoxDrain();
            VShape       = new VShapeDrain();
            Block        = new BlockDrain();
            PipeCulvert  = new PipeCulvertDrain();
            BoxCulvert   = new BoxCulvertDrain();
            Trapezoid    = new TrapezoidDrain();
            UDrainStandard = new UDrainStandard();
            UDrainDWF = new UDrainDWF();
            SuDrain = new SUDrain();
        }

        /// <summary>
        /// Resets every drain in place; the drain objects themselves are kept, so references held
        /// elsewhere point at the same, now reset, objects.
        /// </summary>
        public void LoadDefaults()
        {
            HalfRound.LoadDefaults();
            Box.LoadDefaults();
            VShape.LoadDefaults();
            Block.LoadDefaults();
            PipeCulvert.LoadDefaults();
            BoxCulvert.LoadDefaults();
            Trapezoid.LoadDefaults();
            UDrainStandard.LoadDefaults();
            UDrainDWF.LoadDefaults();
            SuDrain.LoadDefaults();
        }

        /// <summary>
        /// return <see cref="UDrainStandard"/>
        /// </summary>
        public UDrainStandard UDrainStandard { get; set; }
        /// <summary>
        /// return <see cref="UDrainDWF"/>
        /// </summary>
        public UDrainDWF UDrainDWF { get; set; }
        /// <summary>
        /// return <see cref="HalfRoundDrain"/>
        /// </summary>
        public HalfRoundDrain HalfRound { get; set; }
        /// <summary>
        /// return <see cref="BoxDrain"/>
        /// </summary>
        public BoxDrain Box { get; set; }
        /// <summary>
        /// return <see cref="SUDrain"/>
        /// </summary>
        public SUDrain SuDrain { get;  }
        /// <summary>
        /// return <see cref="VShapeDrain"/>
        /// </summary>
        public VShapeDrain VShape { get; set; }
        /// <summary>
        /// return <see cref="BlockDrain"/>
        /// </summary>
        public BlockDrain Block { get; set; }
        /// <summary>
        /// return <see cref="PipeCulvertDrain"/>
        /// </summary>
        public PipeCulvertDrain PipeCulvert { get; set; }
        /// <summary>
        /// return <see cref="BoxCulvertDrain"/>
        /// </summary>
        public BoxCulvertDrain BoxCulvert { get; set; }
        /// <summary>
        /// return <see cref="TrapezoidDrain"/>
        /// </summary>
        public TrapezoidDrain Trapezoid { get; set; }

        /// <summary>
        /// Writes version 3: the seven original drains, then UDrainStandard and UDrainDWF, then
        /// SuDrain. Each drain writes its own version number first, so a drain's format can change
        /// without changing this one.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 3;
            writer.Write(version);

            switch (version)
            {
                case 1:
                    SerializeVer1(writer);
                    return;
                case 2:
                    SerializeVer2(writer);
                    return;
                case 3:
                    SerializeVer3(writer);
                    return;
                default:
                    throw new Exception($"{version} not found");
            }
        }

        private void SerializeVer1(BinaryWriter writer)
        {            
            HalfRound.Serialize(writer);
            Box.Serialize(writer);
            VShape.Serialize(writer);
            Block.Serialize(writer);
            PipeCulvert.Serialize(writer);
            BoxCulvert.Serialize(writer);
            Trapezoid.Serialize(writer);
        }

        private void SerializeVer2(BinaryWriter writer)
        {
            SerializeVer1(writer);
            UDrainStandard.Serialize(writer);
            UDrainDWF.Serialize(writer);
        }

        private void SerializeVer3(BinaryWriter writer)
        {
            SerializeVer2(writer);
            SuDrain.Serialize(writer);
        }

        /// <summary>
        /// Reads the block version and fills the drains from the stream. For versions 1 and 2 the
        /// drains added later are not read and keep their current values. Unknown versions throw.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    return;
                case 2:
                    DeserializeVer2(reader);
                    return;
                case 3:
                    DeserializeVer3(reader);
                    return;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.DrainTypes.Deserialize");
            }
        }

        /// <summary>
        /// SuDrain has only a getter, so it can be filled in place like this but never replaced.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            SuDrain.Deserialize(reader);
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            UDrainStandard.Deserialize(reader);
            UDrainDWF.Deserialize(reader);
        }

        /// <summary>
        /// The order here must match SerializeVer1 exactly; reading the drains in a different order
        /// would hand one drain's bytes to another drain's reader.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {            
            HalfRound.Deserialize(reader);
            Box.Deserialize(reader);
            VShape.Deserialize(reader);
            Block.Deserialize(reader);
            PipeCulvert.Deserialize(reader);
            BoxCulvert.Deserialize(reader);
            Trapezoid.Deserialize(reader);
        }

        public void CopyTo(DrainTypes target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DrainTypes source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }


    public class DrainTypeStringConverter
    {
        /// <summary>
        /// Maps each DrainType to a short code, for example DrainType.BoxCulvert gives "BOXC". An
        /// enum value without a case here throws.
        /// </summary>
        public static string ToShortString(DrainType type)
        {
            switch (type)
            {
                case DrainType.HalfRound:
                    return "HR";
                case DrainType.Box:
                    return "BOXD";
                case DrainType.VShape:
                    return "VD";
                case DrainType.Block:
                    return "BD";
                case DrainType.PipeCulvert:
                    return "PIPEC";
                case DrainType.BoxCulvert:
                    return "BOXC";
                case DrainType.Trapezoid:
                    return "TD";
                case DrainType.UDrainStandard:
                    return "UStandard";
                case DrainType.UDrainDWF:
                    return "UDWF";
                case DrainType.SUDrain:
                    return "SUDrain";
                default:
                    throw new Exception("Drain type not found!");
            }
        }
        
        /// <summary>
        /// Uses the enum value's description text through EnumUtils; FromString is the reverse
        /// lookup.
        /// </summary>
        public static string ToString(DrainType type)
        {
            return EnumUtils.Description(type);
        }

        public static DrainType FromString(string str)
        {

            return EnumUtils.GetValueFromDescription<DrainType>(str);
        }

        /// <summary>
        /// Builds a new list on every access from the descriptions EnumUtils returns for DrainType,
        /// keeping only their text values.
        /// </summary>
        public static List<string> DrainStr
        {
            get
            {
                return
                    EnumUtils.GetDescriptions<DrainType>(true).Select(keyVal => keyVal.Value).ToList();
            }
        }
    }
}
