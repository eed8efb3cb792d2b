/*
 * Describes one slope area by horizontal slope length, steepness and name, and yields its LS
 * factor by interpolating the LSFactors table from length and steepness. Equality and hashing use
 * the same three fields, so equal objects hash alike. The fields are serialized in a fixed order
 * that Deserialize mirrors.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Parameters.ESCP;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class LSFactorData : ObservableObject, IMESSerializable
    {
        public double HorizontalSlopeLength
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double SlopeSteepness
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public string AreaName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Returns false for a null argument or an object of another type.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LSFactorData;
            if (other == null)
                return false;
            return AreaName == other.AreaName && SlopeSteepness == other.SlopeSteepness &&
                   HorizontalSlopeLength == other.HorizontalSlopeLength;
        }

        public override int GetHashCode()
        {
            // XOR of the three field hashes, matching Equals, which compares exactly these fields.
            return AreaName.GetHashCode() ^ SlopeSteepness.GetHashCode() ^ HorizontalSlopeLength.GetHashCode();
        }

        [Delegator("HorizontalSlopeLength")]
        [Delegator("SlopeSteepness")]
        public double Value
        {
            get
            {
                LSFactors lsFactors = new LSFactors();
                // A new LSFactors is built on each read, so the result follows the current length
                // and steepness; nothing is cached.
                return lsFactors.Interpolate(HorizontalSlopeLength, SlopeSteepness);
            }
        }


        #region Implementation of IMESSerializable
        public uint Version => 1;


        public void Serialize(IMESSerializer writer)
        {
            writer.Write(HorizontalSlopeLength);
            writer.Write(SlopeSteepness);
            writer.Write(AreaName);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The read order must stay length, steepness, name, as Serialize writes them.
            HorizontalSlopeLength = reader.ReadDouble();
            SlopeSteepness = reader.ReadDouble();
            AreaName = reader.ReadString();
        }
        #endregion

    }
}
