/*
 * Defines the fill-side verge as a road offset item with one fill verge dimension, plus an entry
 * type that wraps it. After the base property-changed handling runs, a change to that dimension is
 * passed on as a fill-side offset change. Serialization writes and reads only the dimension, at
 * version 1.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using System.ComponentModel;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class FillsideVerge : RoadOffsetItem, IMESSerializable
    {
        public FillVergeDimension FillSideDimension { get { return Get<FillVergeDimension>(); } set { Set(value); } }

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        public FillsideVerge()
            : this(new FillVergeDimension())
        {
        }

        public FillsideVerge(FillVergeDimension fillDrainDimension)
            : base(3.6)
        {
            FillSideDimension = fillDrainDimension;
            RaisePropertyChanged("FillSideDimension");
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Any other property name only reaches the base handler.
            if (args.PropertyName == nameof(FillSideDimension))
                RaiseOffsetChangedFillside(sender, args);
        }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(FillSideDimension);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            FillSideDimension = reader.ReadObject<FillVergeDimension>();
        }

        #endregion
    }

    public class FillsideVergeEntry : RoadOffsetEntry, OuterEntry, IMESSerializable, IRoadOffsetEntry<FillsideVerge>
    {
        /// <summary>
        /// The entry is fixed in place: both moves are reported as unavailable and throw
        /// NotSupportedException if called.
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

        public void SetEntry(FillsideVerge item)
        {
            Item = item;
        }
    }
}
