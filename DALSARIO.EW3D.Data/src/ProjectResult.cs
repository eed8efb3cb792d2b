/*
 * Holds the computed results, each wrapped in Result<T> whose Data is null when absent, and writes
 * or reads them as one block at format version 4. Replacing SnapRounded clears CutSection. On
 * reading, snap-rounded and cut section data are consumed from the stream but not kept, and slopes
 * that refer to a platform with InputIndexReference -1 are dropped. The DTM result is assigned
 * only after Slopes.
 */
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.EWData;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System.Linq;
using IDtmResult = DALSARIO.EW3D.Data.Result.Volume.IDtmResult;

namespace DALSARIO.EW3D.Data
{
    public partial class ProjectResult : ObservableObject, IEW3DResults, IMESSerializable
    {
        public Result<IDtmResult> DtmCutFill
        {
            get => Get<Result<IDtmResult>>();
            set => Set(value);
        }

        public Result<Result.CutSections> CutSection
        {
            get => Get<Result<Result.CutSections>>();
            set => Set(value);
        }

        /// <summary>
        /// CutSection is reset only when Set returns true, meaning the stored value was actually
        /// replaced.
        /// </summary>
        public Result<SnapRoundedData> SnapRounded
        {
            get => Get<Result<SnapRoundedData>>();
            set
            {
                if (Set(value))
                {
                    CutSection = default;
                }
            }
        }

        public Result<Slopes> Slopes
        {
            get => Get<Result<Slopes>>();
            set => Set(value);
        }

        public Result<GridResult> GridCutFill
        {
            get => Get<Result<GridResult>>();
            set => Set(value);
        }


        public Result<DEMResults> DEM
        {
            get => Get<Result<DEMResults>>();
            set => Set(value);
        }

        #region Serialization

        uint IMESSerializable.Version { get => 4; }

        /// <summary>
        /// Only each result's Data is written, in this order; both Deserialize paths read the same
        /// sequence.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer
                .Write(SnapRounded.Data)
                .Write(DtmCutFill.Data)
                .Write(CutSection.Data)
                .Write(Slopes.Data)
                .Write(GridCutFill.Data)
                .Write(DEM.Data)
                ;

        }

        /// <summary>
        /// Versions 1 to 3 have no DEM. Snap-rounded data exists only in version 3, and grid
        /// cut/fill only from version 2, so a version 1 stream ends after the slopes.
        /// </summary>
        private void DeserializeVerLessThan4(IMESDeserializer reader, uint version)
        {
            SnapRounded = default(Result<SnapRoundedData>);
            if (version == 3)
            {
                reader.ReadObject<SnapRoundedData>();
            }

            var dtm = reader.ReadObject<IDtmResult>();
            CutSection = default(Result<Result.CutSections>);
            reader.ReadObject<Result.CutSections>();
            // The cast applies the implicit conversion from T, so a null read gives an unavailable
            // result.
            Slopes = (Result<Slopes>)reader.ReadObject<Slopes>();

            // One platform key with InputIndexReference -1 discards the whole slope result; for
            // example, one such platform among ten drops the slopes of all ten.
            if (Slopes.IsAvailable && Slopes.Data.PlatformsWithSlopes.Keys.Any(p => p.InputIndexReference == -1))
            {
                Slopes = default;
            }

            // Assigned after Slopes, so a Slopes-change handler that clears DtmCutFill cannot wipe
            // the value just read.
            DtmCutFill = new Result<IDtmResult>(dtm);

            if (version == 1)
            {
                return;
            }

            GridCutFill = (Result<GridResult>)reader.ReadObject<GridResult>();
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version <= 3)
            {
                DeserializeVerLessThan4(reader, version);
                return;
            }

            // Resetting SnapRounded can, through its setter, also reset CutSection; the stored
            // snap-rounded data is then skipped.
            SnapRounded = default(Result<SnapRoundedData>);
            reader.ReadObject<SnapRoundedData>();

            var dtm = reader.ReadObject<IDtmResult>();


            CutSection = default(Result<Result.CutSections>);
            reader.ReadObject<Result.CutSections>();
            Slopes = (Result<Slopes>)reader.ReadObject<Slopes>();

            if (Slopes.IsAvailable && Slopes.Data.PlatformsWithSlopes.Keys.Any(p => p.InputIndexReference == -1))
            {
                Slopes = default;
            }

            DtmCutFill = new Result<IDtmResult>(dtm);

            GridCutFill = (Result<GridResult>)reader.ReadObject<GridResult>();
            DEM = (Result<DEMResults>)reader.ReadObject<DEMResults>();
        }
        #endregion Serialization
    }
}
