/*
 * Describes a pipe material: its name, the new-pipe and old-pipe roughness pairs for three
 * friction formulas, Poisson ratio, modulus of elasticity, a list of diameter sets and a display
 * colour. RoughnessCoefficients holds each new/old pair and serializes itself as two doubles.
 * PipeType writes those nested objects, its scalars, a wrapped colour and the diameter collection
 * in one fixed sequence that Deserialize mirrors.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using System.Windows.Media;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.SewNet.Data.SewerTypes
{
    public class PipeType : ObservableObject, IMESSerializable, ICustomColor
    {
        public string Type
        {
            get => Get<string>();
            set => Set(value);
        }
        
        /// <summary>
        /// The three coefficient objects are get-only and created once; Deserialize fills them in
        /// place, so any code holding these instances sees the loaded values.
        /// </summary>
        public RoughnessCoefficients ManningCoefficients { get; } = new RoughnessCoefficients();

        public RoughnessCoefficients HazenWilliamsCoefficients { get; } = new RoughnessCoefficients();

        public RoughnessCoefficients ColeBrookWhiteCoefficients { get; } = new RoughnessCoefficients();

        public double PoissonRatio
        {
            get => Get<double>();
            set => Set(value);
        }

        public double ModulusOfElasticity
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Also get-only; loading fills this same collection instead of assigning a new one.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DiameterSet> Diameters { get;  } = new ObservableCollection<DiameterSet>();

        public bool ColorByLayer
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Stored through a SerializedColor wrapper on write and unwrapped with .Color on read, so
        /// both sides must use the wrapper.
        /// </summary>
        public System.Windows.Media.Color CustomColor
        {
            get => Get<Color>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Diameters is written last, after the colour, even though it is declared earlier; the
        /// stream order here, not the declaration order, is what Deserialize must follow.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Type);
            writer.Write(ManningCoefficients);
            writer.Write(HazenWilliamsCoefficients);
            writer.Write(ColeBrookWhiteCoefficients);
            writer.Write(PoissonRatio);
            writer.Write(ModulusOfElasticity);
            writer.Write(ColorByLayer);
            writer.Write(new SerializedColor(CustomColor));
            writer.Write(Diameters);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Type = reader.ReadString();
            reader.ReadObject(ManningCoefficients);
            reader.ReadObject(HazenWilliamsCoefficients);
            reader.ReadObject(ColeBrookWhiteCoefficients);
            PoissonRatio = reader.ReadDouble();
            ModulusOfElasticity = reader.ReadDouble();
            ColorByLayer = reader.ReadBoolean();
            CustomColor = reader.ReadObject<SerializedColor>().Color;
            reader.ReadListIntoCollection(Diameters);
        }
    }

    /// <summary>
    /// A new-pipe and old-pipe value for one roughness formula, stored as NewPipe then OldPipe with
    /// no version checks.
    /// </summary>
    public class RoughnessCoefficients : ObservableObject, IMESSerializable
    {
        public double NewPipe
        {
            get => Get<double>();
            set => Set(value);
        }

        public double OldPipe
        {
            get => Get<double>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(NewPipe);
            writer.Write(OldPipe);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            NewPipe = reader.ReadDouble();
            OldPipe = reader.ReadDouble();
        }
    }
}
