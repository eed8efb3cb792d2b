/*
 * Keeps one side of a road cross-section as a linked chain of entries running from the median
 * outward. Each entry holds at most one RoadOffsetItem. Enumeration walks the chain and yields
 * only the filled entries, so list positions come from that walk. Adding, removing and moving
 * items work on the entries and then raise CollectionChanged. The class's own handler listens to
 * that event: it pushes LastLength into new items, subscribes to their events, and raises
 * RoadOffsetsChanged. Serialization writes the fixed entries in version 4 layout and reads
 * versions 1 to 4.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections;
using System.Windows;
using System.Linq;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public partial class RoadOffsetsSide : ObservableObject, IEnumerable<RoadOffsetItem>, INotifyCollectionChanged, IMESSerializable
    {
        /// <summary>
        /// These entries form the fixed skeleton of the chain. Extra carriageway entries are linked
        /// in after the last carriageway entry.
        /// </summary>
        private MedianEntry _median;
        private MovableEntry<Shoulder> _shoulder;
        private MovableEntry<Kerb> _kerb;
        private MovableEntry<Verge> _verge;
        private DrainReserveEntry _drain;
        private CarriagewayEntry _cwsHead;
        private CutsideDrainReserveEntry _cutDrain;
        private FillsideVergeEntry _fillVerge;

        /// <summary>
        /// The walk starts at the median entry and follows Outer while an entry is an InnerEntry.
        /// An entry of any other type is still yielded but ends the walk.
        /// </summary>
        private IEnumerable<IRoadOffsetEntry> AllEntries 
        {
            get
            {
                IRoadOffsetEntry current = _median;
                while (current != null)
                {
                    yield return current;
                    if (current is InnerEntry inner)
                        current = inner.Outer;
                    else
                        break;
                }
            }
        }
        /// <summary>
        /// Returns null when no entry in the chain holds the item.
        /// </summary>
        private IRoadOffsetEntry GetEntryFor(RoadOffsetItem item)
        {
            return AllEntries.FirstOrDefault(e => e.Item == item);
        }

        /// <summary>
        /// all items in type of Carriageway
        /// </summary>
        public IList<Carriageway> Carriageways
        {
            // A new list is built on each call, so changing it does not change this side.
            get { return this.OfType<Carriageway>().ToList(); }
        }

        /// <summary>
        /// The chain is linked in this order: median, first carriageway, shoulder, kerb, verge,
        /// drain reserve, cut-side drain reserve, fill-side verge. The enumeration order and every
        /// index follow this order.
        /// </summary>
        public RoadOffsetsSide()
        {
            _median = new MedianEntry();
            _median.Outer = _cwsHead = new CarriagewayEntry();
            _cwsHead.Outer = _shoulder = new MovableEntry<Shoulder>();
            _shoulder.Outer = _kerb = new MovableEntry<Kerb>();
            _kerb.Outer = _verge = new MovableEntry<Verge>();
            _verge.Outer = _drain = new DrainReserveEntry();
            _drain.Outer = _cutDrain = new CutsideDrainReserveEntry();
            _cutDrain.Outer = _fillVerge = new FillsideVergeEntry();
            // The class subscribes to its own event, so every change raised below also runs
            // OnItemsChanged.
            CollectionChanged += OnItemsChanged;
        }

        /// <summary>
        /// The length is stored so that items added later or restored by a Reset receive the same
        /// value.
        /// </summary>
        public void UpdateTotalLength(double length)
        {
            LastLength = length;
            foreach (var item in this)
                item.UpdateTotalLength(length);
        }

        public double LastLength { get; private set; }

        /// <summary>
        /// The value is always null. Listeners react only to its change notification, which
        /// OnItemPropertyChanged raises.
        /// </summary>
        public object CosmeticChangeMonitor { get {  return null; } }

        /// <summary>
        /// This handler keeps the item event subscriptions in step with membership and ends by
        /// raising RoadOffsetsChanged for every kind of change.
        /// </summary>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset carries no item lists, so every current item gets LastLength and is
            // subscribed again.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var item in this)
                {
                    item.UpdateTotalLength(LastLength);
                    item.OffsetChanged += RaiseOffsetsChanged;
                    item.PropertyChanged += OnItemPropertyChanged;
                }
            }
            // Removed items are unsubscribed so that they stop triggering RoadOffsetsChanged.
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.Cast<RoadOffsetItem>())
                {
                    item.OffsetChanged -= RaiseOffsetsChanged;
                    item.PropertyChanged -= OnItemPropertyChanged;

                }
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.Cast<RoadOffsetItem>())
                {
                    item.UpdateTotalLength(LastLength);
                    item.OffsetChanged += RaiseOffsetsChanged;
                    item.PropertyChanged += OnItemPropertyChanged;
                }
            }
            RaiseOffsetsChanged();
        }

        /// <summary>
        /// Either carriageway cosmetic monitor is forwarded as a change of this side's
        /// CosmeticChangeMonitor.
        /// </summary>
        private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Carriageway.CutSectionCosmeticMonitor))
                RaisePropertyChanged(nameof(CosmeticChangeMonitor));
            if (e.PropertyName == nameof(Carriageway.FillSectionCosmeticMonitor))
                RaisePropertyChanged(nameof(CosmeticChangeMonitor));
        }

        /// <summary>
        /// The optional parameters let this method serve directly as an item's OffsetChanged
        /// handler.
        /// </summary>
        public void RaiseOffsetsChanged(object sender = null, EventArgs e = null)
        {
            RoadOffsetsChanged?.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler RoadOffsetsChanged;

        /// <summary>
        /// Each fixed slot holds at most one item. Setting a slot again without removing the old
        /// item first throws InvalidOperationException.
        /// </summary>
        private void AddUnique<T>(T item, IRoadOffsetEntry<T> entry, string name) where T : RoadOffsetItem
        {
            if (entry.Item != null)
                throw new InvalidOperationException("Remove existing " + name + " first.");
            entry.SetEntry(item);
            // The index is taken after the item is placed, so it is the item's position among the
            // filled entries.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, IndexOf(item)));
        }

        public Median Median
        {
            get { return (Median)_median.Item; }
            set { AddUnique(value, _median, "median"); }
        }

        public CutsideDrainReserve CutDrain
        {
            get { return (CutsideDrainReserve)_cutDrain.Item; }
            set { AddUnique(value, _cutDrain, "cutdrain"); }
        }
        public FillsideVerge FillVerge
        {
            get { return (FillsideVerge)_fillVerge.Item; }
            set { AddUnique(value, _fillVerge, "fillverge"); }
        }

        /// <summary>
        /// The index counts positions among all items of the side, not only carriageways.
        /// </summary>
        public void AddCarriageway(Carriageway item, int index = int.MaxValue)
        {
            // The first carriageway fills the head entry, and index is not used in this case.
            if (_cwsHead.Item == null)
            {
                _cwsHead.SetEntry(item);
            }
            else
            {
                // The new entry is linked directly after the last carriageway entry in the chain.
                var lastCarriageway = AllEntries.OfType<CarriagewayEntry>().Last();
                CarriagewayEntry newentry = new CarriagewayEntry();
                newentry.SetEntry(item);
                var lastOuter = lastCarriageway.Outer;
                newentry.Inner = lastCarriageway;
                newentry.Outer = lastOuter;
                // For example, if the new item ends up at position 3 and index is 1, then num is 2
                // and the loop runs two MoveIn steps. With the default int.MaxValue, num is
                // negative and the item stays last.
                var num = IndexOf(item) - index;
                for (int i = 0; i < num; i++)
                {
                    newentry.MoveIn();
                    newentry = newentry.Inner as CarriagewayEntry;
                }
            }
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, IndexOf(item)));
        }
        public Shoulder Shoulder
        {
            get { return (Shoulder)_shoulder.Item; }
            set { AddUnique(value, _shoulder, "shoulder"); }
        }
        public Kerb Kerb
        {
            get { return (Kerb)_kerb.Item; }
            set { AddUnique(value, _kerb, "kerb"); }
        }
        public Verge Verge
        {
            get { return (Verge)_verge.Item; }
            set { AddUnique(value, _verge, "verge"); }
        }
        public DrainReserve DrainReserve
        {
            get { return (DrainReserve)_drain.Item; }
            set { AddUnique(value, _drain, "drain reserve"); }
        }

        public void Remove(RoadOffsetItem item)
        {
            IRoadOffsetEntry entry = GetEntryFor(item);
            if (entry == null)
                throw new ArgumentException();
            // The index is captured before removal, because the item leaves the enumeration
            // afterwards.
            var oldindex = IndexOf(item);
            entry.Remove();
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, oldindex));
        }

        /// <summary>
        /// The index is computed by enumerating the whole chain each time. It returns -1 for an
        /// item not held here.
        /// </summary>
        public int IndexOf(RoadOffsetItem item)
        {
            return this.ToList().IndexOf(item);
        }

        /// <summary>
        /// Returns false for an item that is not in the chain.
        /// </summary>
        public bool CanMoveIn(RoadOffsetItem item)
        {
            IRoadOffsetEntry entry = GetEntryFor(item);
            return entry != null && entry.CanMoveIn;
        }

        public void MoveIn(RoadOffsetItem item)
        {
            IRoadOffsetEntry entry = GetEntryFor(item);
            if (!entry.CanMoveIn)
                throw new InvalidOperationException();
            entry.MoveIn();
            // The index is read after the move, so the event reports the new position, with the
            // old position one further out (index + 1).
            var index = IndexOf(item);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, index, index + 1));
        }

        public bool CanMoveOut(RoadOffsetItem item)
        {
            IRoadOffsetEntry entry = GetEntryFor(item);
            return entry != null && entry.CanMoveOut;
        }

        public void MoveOut(RoadOffsetItem item)
        {
            IRoadOffsetEntry entry = GetEntryFor(item);
            if (!entry.CanMoveOut)
                throw new InvalidOperationException();
            entry.MoveOut();
            // After moving outward, the old position is one further in (index - 1).
            var index = IndexOf(item);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, index, index - 1));
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
        }
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Empty entries are skipped, so positions count only filled entries.
        /// </summary>
        public IEnumerator<RoadOffsetItem> GetEnumerator()
        {
            return AllEntries.Select(e => e.Item).Where(i => i != null).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        uint IMESSerializable.Version => 4;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Writing always uses the version 4 layout, which matches the declared Version.
            SerializeVer4(writer);
        }
        /// <summary>
        /// Version 1 layout: the six entries, with verge written before kerb and no length value.
        /// </summary>
        private void SerializeVer1(IMESSerializer writer)
        {
            writer.Write(_median);
            writer.Write(_cwsHead);
            writer.Write(_shoulder);
            writer.Write(_verge);
            writer.Write(_kerb);
            writer.Write(_drain);
        }
        /// <summary>
        /// Version 2 layout is the length followed by the version 1 layout.
        /// </summary>
        private void SerializeVer2(IMESSerializer writer)
        {
            writer.Write(LastLength);
            SerializeVer1(writer);
        }
        /// <summary>
        /// Version 3 adds the cut-side drain entry after the drain reserve.
        /// </summary>
        private void SerializeVer3(IMESSerializer writer)
        {
            writer.Write(LastLength);
            writer.Write(_median);
            writer.Write(_cwsHead);
            writer.Write(_shoulder);
            writer.Write(_verge);
            writer.Write(_kerb);
            writer.Write(_drain);
            writer.Write(_cutDrain);
        }
        private void SerializeVer4(IMESSerializer writer)
        {
            writer.Write(LastLength);
            writer.Write(_median);
            writer.Write(_cwsHead);
            writer.Write(_shoulder);
            writer.Write(_verge);
            writer.Write(_kerb);
            writer.Write(_drain);
            writer.Write(_cutDrain);
            writer.Write(_fillVerge);
        }
        /// <summary>
        /// A version 1 stream holds no cut-drain or fill-verge entries. The ones created in the
        /// constructor are therefore kept and linked behind the new drain reserve entry. The Reset
        /// then resubscribes all items and reapplies LastLength.
        /// </summary>
        private void DeserializeVer1(IMESDeserializer reader)
        {
            reader.ReadObject(_median);
            _cwsHead = reader.ReadObject<CarriagewayEntry>();
            _shoulder = reader.ReadObject<MovableEntry<Shoulder>>();
            _verge = reader.ReadObject<MovableEntry<Verge>>();
            _kerb = reader.ReadObject<MovableEntry<Kerb>>();
            _drain = reader.ReadObject<DrainReserveEntry>();
            _drain.Outer = _cutDrain; // 설정해야 이후 Entry가 연결됨.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        private void DeserializeVer2(IMESDeserializer reader)
        {
            LastLength = reader.ReadDouble();
            DeserializeVer1(reader);
        }
        /// <summary>
        /// In version 3 only the fill-verge entry is missing, so the one created in the constructor
        /// is linked behind the cut-drain entry that was read.
        /// </summary>
        private void DeserializeVer3(IMESDeserializer reader)
        {
            LastLength = reader.ReadDouble();
            reader.ReadObject(_median);
            _cwsHead = reader.ReadObject<CarriagewayEntry>();
            _shoulder = reader.ReadObject<MovableEntry<Shoulder>>();
            _verge = reader.ReadObject<MovableEntry<Verge>>();
            _kerb = reader.ReadObject<MovableEntry<Kerb>>();
            _drain = reader.ReadObject<DrainReserveEntry>();
            _cutDrain = reader.ReadObject<CutsideDrainReserveEntry>();
            _cutDrain.Outer = _fillVerge; // 설정해야 이후 Entry가 연결됨.
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        private void DeserializeVer4(IMESDeserializer reader)
        {
            LastLength = reader.ReadDouble();
            // The median entry is filled in place, while every other fixed entry is replaced by a
            // newly read object.
            reader.ReadObject(_median);
            _cwsHead = reader.ReadObject<CarriagewayEntry>();
            _shoulder = reader.ReadObject<MovableEntry<Shoulder>>();
            _verge = reader.ReadObject<MovableEntry<Verge>>();
            _kerb = reader.ReadObject<MovableEntry<Kerb>>();
            _drain = reader.ReadObject<DrainReserveEntry>();
            _cutDrain = reader.ReadObject<CutsideDrainReserveEntry>();
            _fillVerge = reader.ReadObject<FillsideVergeEntry>();
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        /// <summary>
        /// Versions 1 to 4 are dispatched by number. Any other version throws.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1: DeserializeVer1(reader); break;
                case 2: DeserializeVer2(reader); break;
                case 3: DeserializeVer3(reader); break;
                case 4: DeserializeVer4(reader); break;
                default: throw new Exception("serialization version not found " + version);
            }
        }

    }
}
