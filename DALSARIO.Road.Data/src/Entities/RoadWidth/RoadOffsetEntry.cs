/*
 * Abstract base for the slots of a doubly linked chain of entries running from inner to outer,
 * each holding at most one road offset item. Assigning a neighbour also sets that neighbour's link
 * back to this entry.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public abstract class RoadOffsetEntry : IRoadOffsetEntry
    {
        private OuterEntry _outer;
        private InnerEntry _inner;

        public abstract bool CanMoveIn { get; }

        public abstract void MoveIn();

        public abstract bool CanMoveOut { get; }

        public abstract void MoveOut();

        public OuterEntry Outer
        {
            get { return _outer; }
            set
            {
                // The equality check ends the mutual back-link assignment. The cast requires the
                // entry to implement InnerEntry, or it throws InvalidCastException; the Inner
                // setter likewise needs OuterEntry.
                if (_outer == value) return;
                _outer = value;
                if (_outer != null) _outer.Inner = (InnerEntry)this;
            }
        }

        public InnerEntry Inner
        {
            get { return _inner; }
            set
            {
                if (_inner == value) return;
                _inner = value;
                if (_inner != null) _inner.Outer = (OuterEntry)this;
            }
        }

        public RoadOffsetItem Item { get; protected set; }

        public virtual void Remove()
        {
            Item = null;
        }

        #region Serialization

        uint IMESSerializable.Version { get { return 1; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Item);
            writer.Write(Inner);
            writer.Write(Outer);
        }

        /// <summary>
        /// Assigning Inner and Outer here also restores the neighbours' back-links. The read order
        /// must match Serialize.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Item = reader.ReadObject<RoadOffsetItem>();
            Inner = reader.ReadObject<InnerEntry>();
            Outer = reader.ReadObject<OuterEntry>();
        }

        #endregion Serialization
    }
}
