/*
 * Stores two height levels, interpolates linearly between them, and reads either a one-level or a
 * two-level stream layout.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class WallHeightInfo : ObservableObject, IMESSerializable
    {
        public WallHeightInfo() : this(0, 0) { }

        public WallHeightInfo(double zLevel1, double zLevel2)
        {
            ZLevel1 = zLevel1;
            ZLevel2 = zLevel2;
        }

        /// <summary>
        /// Returns ZLevel1 at t = 0 and ZLevel2 at t = 1; for levels 10 and 20, t = 0.25 gives 10 +
        /// 0.25 × 10 = 12.5. A t outside 0 to 1 extrapolates.
        /// </summary>
        public double ZLevel(double t)
        {
            return ZLevel1 + t * (ZLevel2 - ZLevel1);
        }

        public double ZLevel1 { get { return Get<double>(); } set { Set(value); } }
        public double ZLevel2 { get { return Get<double>(); } set { Set(value); } }

        #region IMESSerializable Members
        public uint Version { get { return 2; } }
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 held a single level, which is copied to both ends so every t yields that
            // level.
            if (version == 1)
            {
                var zLevel = reader.ReadDouble();
                ZLevel1 = zLevel;
                ZLevel2 = zLevel;
                return;
            }
            ZLevel1 = reader.ReadDouble();
            ZLevel2 = reader.ReadDouble();
        }
        #endregion

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(ZLevel1);
            writer.Write(ZLevel2);
        }
    }
}
