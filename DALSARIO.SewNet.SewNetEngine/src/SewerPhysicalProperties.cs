/*
 * Holds the pipe's hydraulic inputs: Manning, roughness and Hazen-Williams coefficients, each for
 * a new and an old pipe, plus average flow density, gravity, viscosity and a PipeType string.
 * Equals and GetHashCode compare all ten values. The binary form is written as version 3 and read
 * as versions 1 to 3. Each version adds fields after the previous layout, so each newer reader and
 * writer first calls the older one.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class SewerPhysicalProperties : IMESSerialize
    {
        /// <summary>
        /// Always 3, so Serialize only ever reaches the version 3 case; the other cases keep the
        /// writers for older layouts.
        /// </summary>
        public int Version { get { return 3; } }
        public double ManningCoefficient_NewPipe { get; set; }
        public double ManningCoefficient_OldPipe { get; set; }
        public double AverageFlowDensity { get; set; }
        public double GravityConstant { get; set; }
        public double Viscosity { get; set; }
        public double RoughnessCoefficient_NewPipe { get; set; }
        public double RoughnessCoefficient_OldPipe { get; set; }
        public double HazenWilliam_NewPipe { get; set; }
        public double HazenWilliam_OldPipe { get; set; }

        public string PipeType { get; set; }

        /// <summary>
        /// PipeType starts empty rather than null, and GetHashCode depends on that because it calls
        /// PipeType.GetHashCode.
        /// </summary>
        public SewerPhysicalProperties()
        {
            this.PipeType = "";
        }

        public override int GetHashCode()
        {
            return this.HazenWilliam_NewPipe.GetHashCode()
                 ^ this.HazenWilliam_OldPipe.GetHashCode()
                 ^ this.RoughnessCoefficient_NewPipe.GetHashCode()
                 ^ this.RoughnessCoefficient_OldPipe.GetHashCode()
                 ^ this.Viscosity.GetHashCode()
                 ^ this.GravityConstant.GetHashCode()
                 ^ this.AverageFlowDensity.GetHashCode()
                 ^ this.ManningCoefficient_NewPipe.GetHashCode()
                 ^ this.ManningCoefficient_OldPipe.GetHashCode()
                 ^ this.PipeType.GetHashCode();
        }

        /// <summary>
        /// Uses exact comparisons, so a NaN coefficient makes an instance unequal even to itself.
        /// The argument is cast directly, so null or another type throws instead of returning
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            SewerPhysicalProperties item = (SewerPhysicalProperties)obj;

            if (this.HazenWilliam_NewPipe != item.HazenWilliam_NewPipe) return false;
            if (this.HazenWilliam_OldPipe != item.HazenWilliam_OldPipe) return false;
            if (this.RoughnessCoefficient_NewPipe != item.RoughnessCoefficient_NewPipe) return false;
            if (this.RoughnessCoefficient_OldPipe != item.RoughnessCoefficient_OldPipe) return false;
            if (this.Viscosity != item.Viscosity) return false;
            if (this.GravityConstant != item.GravityConstant) return false;
            if (this.AverageFlowDensity != item.AverageFlowDensity) return false;
            if (this.ManningCoefficient_NewPipe != item.ManningCoefficient_NewPipe) return false;
            if (this.ManningCoefficient_OldPipe != item.ManningCoefficient_OldPipe) return false;
            if (this.PipeType != item.PipeType) return false;

            return true;
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(Version);
            switch (Version)
            {
                case 1:
                    this.SerializeVer1(writer);
                    return;
                case 2:
                    SerializeVer2(writer);
                    return;
                case 3:
                    SerializeVer3(writer);
                    return;
                default:
                    throw new SerializeVersionNotFound(Version);
            }
        }

        /// <summary>
        /// Version 3 stream: the six version 1 doubles, the PipeType string, then the three
        /// old-pipe coefficients.
        /// </summary>
        private void SerializeVer3(System.IO.BinaryWriter writer)
        {
            this.SerializeVer2(writer);
            writer.Write(ManningCoefficient_OldPipe);
            writer.Write(RoughnessCoefficient_OldPipe);
            writer.Write(HazenWilliam_OldPipe);
        }

        private void SerializeVer2(System.IO.BinaryWriter writer)
        {
            this.SerializeVer1(writer);
            writer.Write(PipeType);
        }

        /// <summary>
        /// Writes only the new-pipe coefficients plus density, gravity and viscosity, in the order
        /// deserialize1 reads them.
        /// </summary>
        private void SerializeVer1(System.IO.BinaryWriter writer)
        {
            writer.Write(ManningCoefficient_NewPipe);
            writer.Write(AverageFlowDensity);
            writer.Write(GravityConstant);
            writer.Write(Viscosity);
            writer.Write(RoughnessCoefficient_NewPipe);
            writer.Write(HazenWilliam_NewPipe);
        }
        /// <summary>
        /// Version 1 has no old-pipe values, so each old coefficient is copied from its new-pipe
        /// counterpart; PipeType keeps its current value.
        /// </summary>
        private void deserialize1(System.IO.BinaryReader binaryReader)
        {
            ManningCoefficient_NewPipe = binaryReader.ReadDouble();
            ManningCoefficient_OldPipe = ManningCoefficient_NewPipe;
            AverageFlowDensity = binaryReader.ReadDouble();
            GravityConstant = binaryReader.ReadDouble();
            Viscosity = binaryReader.ReadDouble();
            RoughnessCoefficient_NewPipe = binaryReader.ReadDouble();
            RoughnessCoefficient_OldPipe = RoughnessCoefficient_NewPipe;
            HazenWilliam_NewPipe = binaryReader.ReadDouble();
            HazenWilliam_OldPipe = HazenWilliam_NewPipe;
        }

        private void Deserialize2(System.IO.BinaryReader binaryReader)
        {
            deserialize1(binaryReader);
            PipeType = binaryReader.ReadString();
        }
        /// <summary>
        /// Overwrites the old-pipe copies that deserialize1 set with the values stored in the
        /// stream.
        /// </summary>
        private void Deserialize3(System.IO.BinaryReader binaryReader)
        {
            Deserialize2(binaryReader);
            ManningCoefficient_OldPipe = binaryReader.ReadDouble();
            RoughnessCoefficient_OldPipe = binaryReader.ReadDouble();
            HazenWilliam_OldPipe = binaryReader.ReadDouble();
        }
        /// <summary>
        /// Reads the leading version number and dispatches on it; an unknown version throws
        /// SerializeVersionNotFound.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    this.deserialize1(reader);
                    return;
                case 2:
                    Deserialize2(reader);
                    return;
                case 3:
                    Deserialize3(reader);
                    return;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }
    }
}
