/*
 * Import settings that combine an EW import settings object with pipe entity import parameters.
 * Units and polygon import settings come from the EW part. Both parts are written in order. When
 * reading, the version decides whether the second entry is PipeImportSettings or three older
 * per-network parameter objects.
 */
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Parameters;
using DALSARIO.SewNet.Data.Parameters;

namespace DALSARIO.MiTS.Data.Parameters
{
    /// <summary>
    /// Both parts are supplied by the caller and are only filled in place by Deserialize, never
    /// replaced.
    /// </summary>
    public class MiTSImportSettings : ObservableObject, IImportSettings, IMESSerializable, IPipeEntityImport
    {
        public EWImportSettings EW { get; }

        public MiTSImportSettings(EWImportSettings ew, PipeEntityImportParameters pipeImportSettings)
        {
            EW = ew;
            PipeImportSettings = pipeImportSettings;
        }

        public PipeEntityImportParameters PipeImportSettings { get; }

        #region Common Settings
        /// <summary>
        /// Units and PolyImports read from EW on each access, so they track that object.
        /// </summary>
        public ImportUnitSettings Units => EW.EWUnits;

        public Polygon2DImport PolyImports => EW.PolyImports;
        #endregion

        public uint Version
        {
            get { return 2; }
        }

        /// <summary>
        /// Version 1 streams hold DraNet, LoopWin and SewNet import parameters after EW. These are
        /// read only to move past them and are then dropped, so PipeImportSettings keeps the values
        /// it was constructed with.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(EW);
            if (version == 1)
            {
                reader.ReadObject<DraNetImportParameters>();
                reader.ReadObject<LoopWinImportParameters>();
                reader.ReadObject<SewNet.Data.Parameters.SewNetImportParameters>();
                return;
            }
            reader.ReadObject(PipeImportSettings);
        }

        /// <summary>
        /// This order must match Deserialize for version 2.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(EW);
            writer.Write(PipeImportSettings);
        }
    }
}
