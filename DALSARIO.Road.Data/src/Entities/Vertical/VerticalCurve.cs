/*
 * Represents a vertical curve whose length is handled by a CurveLength object built on the curve's
 * standard values. Its design speed and design type come from an optional design provider, looked
 * up at the curve point's chainage. Halt and Resume are passed on to the length. Because the curve
 * subscribes to the provider's DataChanged, it re-announces DesignSpeed and DesignType whenever
 * the design data changes. Serialization at version 3 stores only the length object; older
 * versions stored K and the length as plain doubles.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.Road.Data.RoadStandards;

namespace DALSARIO.Road.Data.Entities.Vertical
{
    public class VerticalCurve : Curve<VerticalPoint, VerticalLine, VerticalCurve>, IVerticalCurveStandardsConstrained, IMESSerializable
    {
        public VerticalCurve()
        {
            // Standards must exist before Length, because Length is built from it.
            Standards = new VerticalCurveStandardValues(this);
            RaisePropertyChanged("Standards");

            Length = new CurveLength(this, Standards);
            RaisePropertyChanged("Length");
        }

        public VerticalCurveStandardValues Standards { get; }

        public CurveLength Length { get; }

        [Delegator("Standards", "MinK")]
        public double MinK => Standards?.MinK ?? 0.0;

        public RoadVertCurveType CurveType
        {
            get { return Get<RoadVertCurveType>(); }
            set { Set(value); }
        }

        public override void Halt()
        {
            Length.Halt();
        }

        public override void Resume()
        {
            Length.Resume();
        }

        public IDesignProvider DesignProvider
        {
            get { return Get<IDesignProvider>(); }
            set
            {
                // Unhooks from the old provider before replacing it, so the replaced provider no
                // longer triggers notifications here.
                if (DesignProvider != null)
                  DesignProvider.DataChanged -= OnDesignChanged;

                Set(value);

                if (DesignProvider != null)
                    DesignProvider.DataChanged += OnDesignChanged;
            }
        }

        void OnDesignChanged(object sender, System.EventArgs e)
        {
            RaisePropertyChanged("DesignSpeed");
            RaisePropertyChanged("DesignType");
        }

        /// <summary>
        /// Falls back to 30 when there is no provider or the chainage lies outside its range.
        /// </summary>
        [Delegator("DesignProvider")]
        [Delegator("CurvePoint", "X")]
        public int DesignSpeed => DesignProvider != null && DesignProvider.ContainsChainage(CurvePoint.X) ? DesignProvider.GetDesignSpeedAt(CurvePoint.X) : 30;

        /// <summary>
        /// Falls back to a default DesignType in the same two cases.
        /// </summary>
        public DesignType DesignType => DesignProvider != null && DesignProvider.ContainsChainage(CurvePoint.X) ? DesignProvider.GetDesignAt(CurvePoint.X).Design : new DesignType();

        #region IMESSerializable

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Length);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Versions 1 and 2 store K and then the length as doubles, and the length is marked as
            // not user-defined. Version 2 also carries a parameters object, which is read and
            // discarded.
            if (version < 3)
            {
                Length.IsUserDefined = false;
                Length.K = reader.ReadDouble();
                Length.Length = reader.ReadDouble();
                if (version == 1)
                    return;

                reader.ReadObject<VerticalAlignmentParams>();
            }
            else
                reader.ReadObject(Length);
        }

        #endregion
    }
}
