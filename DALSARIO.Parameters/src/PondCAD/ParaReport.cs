/*
 * A report settings type in the PondCAD namespace that adds nothing to its
 * DALSARIO.Parameters.ParaReport base. LoadDefaults, Serialize and Deserialize have empty bodies,
 * and copying goes through Copy.CopyObject.
 */
using DALSARIO.Utilities.Interface;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(DALSARIO.Utilities.PropertiesDeluxeTypeConverter))]
    public class ParaReport : DALSARIO.Parameters.ParaReport, IMESSerialize, IMESCopy<ParaReport>
    {

        public ParaReport()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
        }

        /// <summary>
        /// Writes no bytes, and Deserialize reads none, so saving or loading this object leaves the
        /// surrounding stream position unchanged.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
        }

        public void Deserialize(BinaryReader reader)
        {
        }

        private void DeserializeVer1(BinaryReader reader)
        {
        }

        #region IMESCopy Members
        public void CopyTo(ParaReport target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaReport source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }

        #endregion
    }
}
