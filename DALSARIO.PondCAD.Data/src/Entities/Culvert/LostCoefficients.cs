/*
 * A named entrance-loss coefficient ke for one kind of culvert, compared and hashed by Name alone.
 * It is stored as Name, ke, then culvert type.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class LostCoefficients : ObservableObject, IMESSerializable
    {
        public ApplicableCulvertType CulvertType { get => Get<ApplicableCulvertType>(); set => Set(value); }
        public string Name { get => Get<string>(); set => Set(value); }
        public double ke { get => Get<double>(); set => Set(value); }
        public override bool Equals(object obj)
        {
            if (!(obj is LostCoefficients myItem))
                return false;
            return this.Name == myItem.Name;
        }
        /// <summary>
        /// Consistent with Equals because both use only Name. Name must not be null when this is
        /// called.
        /// </summary>
        public override int GetHashCode() => this.Name.GetHashCode();

        #region IMESSerializable
        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(ke);
            writer.Write(CulvertType);
        }

        /// <summary>
        /// Fields are read in exactly the order Serialize writes them.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString(); ;
            ke = reader.ReadDouble();
            CulvertType = reader.ReadEnum<ApplicableCulvertType>();
        }
        #endregion
    }
}
