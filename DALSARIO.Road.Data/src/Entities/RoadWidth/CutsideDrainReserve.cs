/*
 * Defines the cut-side drain reserve as a road offset item that carries a cut drain dimension and
 * a toe drain dimension, plus an entry type that wraps it. The property-changed override runs the
 * base handling first and then turns a change to either dimension into a cut-side offset change.
 * The reserve is written at serialization version 2. Version 1 data holds only the cut drain
 * dimension, so reading it leaves the toe dimension as it was. The entry cannot move in or out and
 * receives its item only through SetEntry.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using System.ComponentModel;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class CutsideDrainReserve : RoadOffsetItem, IMESSerializable
    {
        public CutDrainDimension CutSideDimension { get { return Get<CutDrainDimension>(); } set { Set(value); } }
        public TOEDrainDimension ToeDimension { get { return Get<TOEDrainDimension>(); } set { Set(value); } }

        #region IMESSerializable

        uint IMESSerializable.Version => 2;

        public CutsideDrainReserve()
            : this(new CutDrainDimension(), new TOEDrainDimension())
        {
        }

        public CutsideDrainReserve(CutDrainDimension cutDrainDimension, TOEDrainDimension toeDimension)
            : base(3.6)
        {
            CutSideDimension = cutDrainDimension;
            RaisePropertyChanged("CutSideDimension");
            ToeDimension = toeDimension;
            RaisePropertyChanged("ToeDimension");
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Only the two dimension properties raise the cut-side offset notification; any other
            // property name goes only through the base handler.
            if (args.PropertyName == nameof(CutSideDimension) || args.PropertyName == nameof(ToeDimension))
                RaiseOffsetChangedCutside(sender, args);
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(CutSideDimension);
            writer.Write(ToeDimension);
        }

        /// <summary>
        /// Reads the fields in the same order Serialize writes them.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            CutSideDimension = reader.ReadObject<CutDrainDimension>();
            // Version 1 streams end after the cut drain dimension, so ToeDimension keeps whatever
            // value it already holds.
            if (version > 1)
            {
                ToeDimension = reader.ReadObject<TOEDrainDimension>();
            }
        }

        #endregion
    }

    public class CutsideDrainReserveEntry : RoadOffsetEntry, OuterEntry, IMESSerializable, InnerEntry, IRoadOffsetEntry<CutsideDrainReserve>
    {
        /// <summary>
        /// Both moves are reported as unavailable, and MoveIn and MoveOut throw
        /// NotSupportedException to match.
        /// </summary>
        public override bool CanMoveIn => false;
        public override bool CanMoveOut => false;

        public override void MoveIn()
        {
            throw new System.NotSupportedException();
        }

        public override void MoveOut()
        {
            throw new System.NotSupportedException();
        }

        public void SetEntry(CutsideDrainReserve item)
        {
            Item = item;
        }
    }
}
