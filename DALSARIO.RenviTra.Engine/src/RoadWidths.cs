/*
 * Keeps an ordered chain of RoadWidth stretches laid end to end along a road, and edits that chain
 * by splitting, inserting and removing stretches. Most edits locate a stretch with Find, adjust
 * the offsets of the stretches around the change, then insert or remove a linked-list node beside
 * it. Serialization writes a count followed by each stretch in chain order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine
{
    public class RoadWidths : IMESCopy<RoadWidths>, IMESSerialize
    {
        private LinkedList<RoadWidth> _llist = new LinkedList<RoadWidth>();

        public RoadWidths()
        { }

        public RoadWidths(double length, double width)
        {
            // Starts with a single stretch over the whole length, with the given width on both
            // sides and the default lane counts.
            _llist.AddFirst(new RoadWidth() { StartOffset = 0.0, EndOffset = length, LeftWidth = width, RightWidth = width });
        }

        public void Add(double offset)
        {
            // Splits the stretch containing offset in two at that point, both halves keeping the
            // original widths and lanes. For example, with one stretch 0 to 100, Add(40) leaves 0
            // to 40 and 40 to 100. An offset outside every stretch changes nothing.
            RoadWidth rw = Find(offset);

            if (rw == null)
                return;

            RoadWidth add = new RoadWidth();
            add.EndOffset = rw.EndOffset;
            add.StartOffset = offset;
            add.LeftWidth = rw.LeftWidth;
            add.RightWidth = rw.RightWidth;
            add.LeftLane = rw.LeftLane;
            add.RightLane = rw.RightLane;

            rw.EndOffset = offset;

            _llist.AddAfter(_llist.Find(rw), add);
        }

        public void Add(double startOffset, double endOffset, double width)
        {
            RoadWidth rw1 = Find(startOffset);
            if (rw1 == null) return;

            RoadWidth rw2 = Find(endOffset);
            if (rw2 == null) return;
            // When both offsets fall in one stretch, it is first split at endOffset so rw2 becomes
            // the part after the new stretch, which takes rw1's lane counts. For example, with one
            // stretch 0 to 100, Add(20, 60, 5) gives 0 to 20, 20 to 60 with width 5, and 60 to
            // 100.
            if (rw2 == rw1)
            {
                Add(endOffset);
                rw2 = FindNext(rw1);
            }

            rw1.EndOffset = startOffset;
            rw2.StartOffset = endOffset;

            _llist.AddAfter(_llist.Find(rw1), new RoadWidth()
            {
                StartOffset = startOffset,
                EndOffset = endOffset,
                LeftWidth = width,
                RightWidth = width,
                LeftLane = rw1.LeftLane,
                RightLane = rw1.RightLane
            });
        }

        public void Add (RoadWidth rw)
        {
            // Appends without touching offsets, so the stretch passed in has to start where the
            // current last one ends.
            if (_llist.Count == 0)
                _llist.AddFirst(rw);
            else
                _llist.AddAfter(_llist.Last, rw);
        }

        public void Remove(double offset)
        {
            RoadWidth rw = Find(offset);
            if (rw == null) return;

            var node = _llist.Find(rw);
            // The previous stretch is extended to the removed one's end so no gap opens; removing
            // the first stretch has no predecessor to extend, so coverage then begins at the next
            // stretch's start.
            if (node.Previous != null)
                node.Previous.Value.EndOffset = rw.EndOffset;

            _llist.Remove(rw);
        }

        public void Remove(RoadWidth rw)
        {
            var node = _llist.Find(rw);
            if (node != null)
            {
                if (node.Previous != null)
                    node.Previous.Value.EndOffset = rw.EndOffset;
                
                _llist.Remove(rw);
            }
        }

        public RoadWidth Find(double offset)
        {
            foreach (RoadWidth rw in _llist)
            {
                // Both ends are inclusive, so at a shared boundary the earlier stretch is
                // returned.
                if (offset >= rw.StartOffset && offset <= rw.EndOffset)
                    return rw;
            }

            return null;
        }

        public RoadWidth FindNext(RoadWidth current)
        {
            var node = _llist.Find(current);
            // current has to be in the list; otherwise Find yields null and reading Next throws.
            if (node.Next == null)
                return null;

            return node.Next.Value;
        }

        public RoadWidth FindPrevious(RoadWidth current)
        {
            var node = _llist.Find(current);
            if (node.Previous == null)
                return null;

            return node.Previous.Value;
        }

        public RoadWidth[] ToArray()
        {
            return _llist.ToArray();
        }

        public int Count
        {
            get { return _llist.Count; }
        }

        public RoadWidth First
        {
            get { return _llist.First.Value; }
        }

        public RoadWidth Last
        {
            get { return _llist.Last.Value; }
        }

        public LinkedList<RoadWidth>.Enumerator GetEnumerator()
        {
            return _llist.GetEnumerator();
        }

        /// <summary>
        /// Gets an enumerator that will iterate through the collection
        /// backwards, starting from the Last item in the collection.
        /// </summary>
        public IEnumerator<RoadWidth> GetReverseEnumerator()
        {
            // LINQ Reverse buffers the whole list before the first item is returned.
            return _llist.Reverse().GetEnumerator();
        }

        public void CopyTo(RoadWidths target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(RoadWidths source)
        {
            Copy.CopyObject(source, this);
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            writer.Write(_llist.Count);
            foreach (RoadWidth rw in _llist)
            {
                rw.Serialize(writer);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            _llist.Clear();

            int count = reader.ReadInt32();
            List<RoadWidth> list = new List<RoadWidth>();
            for (int i = 0; i < count; i++)
            {
                RoadWidth rw = new RoadWidth();
                rw.Deserialize(reader);
                list.Add(rw);
            }
            _llist = new LinkedList<RoadWidth>(list);
        }


    }
}
