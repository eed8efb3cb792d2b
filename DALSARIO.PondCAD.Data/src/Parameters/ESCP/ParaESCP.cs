/*
 * Groups five parameter sets into one serializable object and defines PFactor, the entry type of
 * the P factor list. The constructor creates each part once, and the get-only properties keep
 * those instances, so deserialization loads into them in place. Only four parts are saved; the LS
 * factor table is never written and always comes from its own defaults.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Parameters.ESCP
{
    public class ParaESCP : ObservableObject, IMESSerializable
    {
        public ParaESCP()
        {
            CFactors = new CFactors();
            RaisePropertyChanged(nameof(CFactors));

            PFactors = new PFactors();
            RaisePropertyChanged(nameof(PFactors));

            LSFactors = new LSFactors();
            RaisePropertyChanged(nameof(LSFactors));

            SoilTextures = new SoilTextures();
            RaisePropertyChanged(nameof(SoilTextures));

            PhaseConditions = new PhaseConditions();
            RaisePropertyChanged(nameof(PhaseConditions));
        }

        public CFactors CFactors { get; }
        public PFactors PFactors { get; }
        public LSFactors LSFactors { get; }

        public SoilTextures SoilTextures { get; }

        public PhaseConditions PhaseConditions { get; }

        public uint Version
        {
            // Version 2 appended PhaseConditions after SoilTextures; Deserialize treats version 1
            // data as ending before it.
            get { return 2; }
        }

        public void Serialize(IMESSerializer writer)
        {
            // Write order must match the read order in Deserialize; LSFactors is not written, as
            // its constructor rebuilds its table.
            writer.Write(CFactors);
            writer.Write(PFactors);
            writer.Write(SoilTextures);
            writer.Write(PhaseConditions);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(CFactors);
            reader.ReadObject(PFactors);
            reader.ReadObject(SoilTextures);

            // Version 1 data has no phase conditions, so the defaults created in the constructor
            // stay in place.
            if (version == 1)
                return;

            reader.ReadObject(PhaseConditions);
        }
    }

    /// <summary>
    /// One named factor, held in plain properties without change notification and serialized as
    /// name then factor.
    /// </summary>
    public class PFactor : IMESSerializable
    {
        public string Name { get; set; }
        public double Factor { get; set; }

        public PFactor() : this(string.Empty, 0)
        {
        }

        public PFactor(string name, double factor)
        {
            Name = name;
            Factor = factor;
        }

        public uint Version
        {
            get { return 1; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(Factor);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
            Factor = reader.ReadDouble();
        }
    }
}
