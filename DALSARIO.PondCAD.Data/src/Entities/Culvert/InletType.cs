/*
 * A named set of inlet-control coefficients k, c and y, tied to the kind of culvert it applies to.
 * Equality and hashing use only Name. Deserialization accepts five stored layouts and maps each
 * onto the current fields.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class InletType : ObservableObject, IMESSerializable
    {
        public ApplicableCulvertType CulvertType { get => Get<ApplicableCulvertType>(); set => Set(value); }
        public string Name { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Inlet Control
        /// </summary>
        public double k { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// Inlet Control
        /// </summary>
        public double c { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// Inlet Control
        /// </summary>
        public double y { get => Get<double>(); set => Set(value); }

        /// <summary>
        /// True when all three coefficients are zero, which is the state of a newly constructed
        /// instance.
        /// </summary>
        public bool IsEmpty => ((k == 0) && (c == 0) && (y == 0));
        public override bool Equals(object obj)
        {
            if (!(obj is InletType myItem))
                return false;
            return this.Name == myItem.Name;
        }
        /// <summary>
        /// Name must be set before hashing, since its own GetHashCode is called directly.
        /// </summary>
        public override int GetHashCode() => this.Name.GetHashCode();

        public string FitCoefficient => $"k={k}, c={c}, y={y}";

        #region IMESSerializable
        public uint Version => 5;
        /// <summary>
        /// The version 5 layout is Name, k, c, y, culvert type, with no loss coefficient.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(k);
            writer.Write(c);
            writer.Write(y);
            writer.Write(CulvertType);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
            // Versions 1 and 3 store a loss value after y, which is read and discarded to keep the
            // stream aligned. They store no culvert type, so Pipe is assumed.
            if ((version == 1) || (version == 3))
            {
                k = reader.ReadDouble();
                c = reader.ReadDouble();
                y = reader.ReadDouble();
                reader.ReadDouble(); // ke
                CulvertType = ApplicableCulvertType.Pipe;
            }
            else if (version == 2)
            {
                // Version 2 stored seven values that are not used. They are read only to advance
                // the stream, and fixed coefficients are then assigned.
                reader.ReadDouble();     // Minor flood 1/1
                reader.ReadDouble();     // Major flood 1/5
                reader.ReadDouble();     // Major flood 1/10
                reader.ReadDouble();     // Major flood 1/20
                reader.ReadDouble();     // Major flood 1/50
                reader.ReadDouble();     // Major flood 1/100
                reader.ReadDouble();     // Major flood Experience
                k = 0.0098;
                c = 0.0398;
                y = 0.670;
                CulvertType = ApplicableCulvertType.Pipe;
            }
            else if (version == 4)
            {
                // Version 4 matches versions 1 and 3 but also stores the culvert type after the
                // discarded loss value.
                k = reader.ReadDouble();
                c = reader.ReadDouble();
                y = reader.ReadDouble();
                reader.ReadDouble(); // ke
                CulvertType = reader.ReadEnum<ApplicableCulvertType>();
            }
            // This is a separate check rather than else-if, so any version from 5 upward is read
            // with the current layout. Version 0 reads only the name.
            if (version >= 5)
            {
                k = reader.ReadDouble();
                c = reader.ReadDouble();
                y = reader.ReadDouble();
                CulvertType = reader.ReadEnum<ApplicableCulvertType>();
            }
        }
        #endregion
    }
}
