/*
 * A quadtree over a square. Each node is either a leaf holding at most one AreaElement, or split
 * into bottom-left, bottom-right, top-left and top-right children. Callers pass coordinates
 * relative to the current node, in the range 0 to 1. At each level a quadrant is picked by
 * comparing with 0.5, and the coordinate is rescaled by doubling. GetContainer walks down and
 * splits empty leaves on the way, RemoveElement clears a leaf and collapses emptied parents, and
 * the query methods report empty squares, occupied spans along each edge or all elements.
 * Serialization writes each node's element, its split flag and its four children, recursively.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.EW3D.Data.Volume
{
    public class ElementsContainer : IMESSerializable
    {
        /// <summary>
        /// The four children; they are all null unless the node is split.
        /// </summary>
        private ElementsContainer _tl, _tr, _bl, _br;

        public AreaElement Element { get; set; }

        public bool IsSplit { get; private set; }

        private ElementsContainer()
        {
        }

        public ElementsContainer(AreaElement element)
        {
            Element = element;
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Element);
            writer.Write(IsSplit);
            writer.Write(_tl);
            writer.Write(_tr);
            writer.Write(_bl);
            writer.Write(_br);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Element = reader.ReadObject<AreaElement>();
            IsSplit = reader.ReadBoolean();
            _tl = reader.ReadObject<ElementsContainer>();
            _tr = reader.ReadObject<ElementsContainer>();
            _bl = reader.ReadObject<ElementsContainer>();
            _br = reader.ReadObject<ElementsContainer>();
        }

        /// <summary>
        /// The list needs at least four items, in the order bottom-left, bottom-right, top-left,
        /// top-right. Any element held by this node is dropped.
        /// </summary>
        public void Split(List<AreaElement> elements)
        {
            _bl = new ElementsContainer(elements[0]);
            _br = new ElementsContainer(elements[1]);
            _tl = new ElementsContainer(elements[2]);
            _tr = new ElementsContainer(elements[3]);
            IsSplit = true;
            Element = null;
        }

        /// <summary>
        /// For example, x = 0.75 and y = 0.2 go to the bottom-right child as (0.5, 0.4).
        /// </summary>
        public void RemoveElement(decimal x, decimal y)
        {
            if (!IsSplit)
            {
                Element = null;
                return;
            }

            if (x < 0.5m)
            {
                if (y < 0.5m)
                {
                    _bl.RemoveElement(x * 2, y * 2);
                }
                else
                {
                    _tl.RemoveElement(x * 2, (y - 0.5m) * 2);
                }
            }
            else
            {
                if (y < 0.5m)
                {
                    _br.RemoveElement((x - 0.5m) * 2, y * 2);
                }
                else
                {
                    _tr.RemoveElement((x - 0.5m) * 2, (y - 0.5m) * 2);
                }
            }

            // Once all four children are empty leaves, this node becomes an empty leaf again. Each
            // ancestor runs this check as the recursion returns, so the collapse can reach upward.
            if (new[] { _tl, _tr, _bl, _br }.All(e => !e.IsSplit && e.Element == null))
            {
                IsSplit = false;
                _tl = _tr = _bl = _br = null;
            }
        }

        /// <summary>
        /// The size is the target's side relative to this node and doubles at each level. A leaf is
        /// returned when it reaches 1, so the size must be 1, 0.5, 0.25 and so on: 0.25 lands two
        /// levels down. Splitting a leaf that holds an element, or asking a split node for size 1,
        /// throws NotSupportedException.
        /// </summary>
        public ElementsContainer GetContainer(decimal x, decimal y, decimal size)
        {
            if (!IsSplit)
            {
                if (size == 1)
                    return this;

                if (Element != null)
                    throw new System.NotSupportedException();

                Split(new List<AreaElement> { null, null, null, null });
            }
            else if (size == 1)
                throw new System.NotSupportedException();

            var nextSize = size * 2;

            if (x < 0.5m)
            {
                if (y < 0.5m)
                {
                    return _bl.GetContainer(x * 2, y * 2, nextSize);
                }
                return _tl.GetContainer(x * 2, (y - 0.5m) * 2, nextSize);
            }
            if (y < 0.5m)
            {
                return _br.GetContainer((x - 0.5m) * 2, y * 2, nextSize);
            }
            return _tr.GetContainer((x - 0.5m) * 2, (y - 0.5m) * 2, nextSize);
        }

        /// <summary>
        /// The base coordinates and the size are in the caller's units, and each level halves the
        /// size. An empty leaf yields its origin and its side, in the order bottom-left,
        /// bottom-right, top-left, top-right.
        /// </summary>
        public IEnumerable<EmptyRegion> GetEmptyRegions(decimal baseX, decimal baseY, decimal currSize)
        {
            if (!IsSplit)
            {
                if (Element == null)
                    yield return new EmptyRegion(baseX, baseY, currSize);
            }
            else
            {
                var nextSize = currSize / 2;

                foreach (var e in _bl.GetEmptyRegions(baseX, baseY, nextSize)) yield return e;
                foreach (var e in _br.GetEmptyRegions(baseX + nextSize, baseY, nextSize)) yield return e;
                foreach (var e in _tl.GetEmptyRegions(baseX, baseY + nextSize, nextSize)) yield return e;
                foreach (var e in _tr.GetEmptyRegions(baseX + nextSize, baseY + nextSize, nextSize)) yield return e;
            }
        }

        public IEnumerable<AreaElementIndex> GetBottomRanges(decimal baseIndex, decimal size)
            => GetRanges(baseIndex, size, e => e._bl, e => e._br);
        public IEnumerable<AreaElementIndex> GetTopRanges(decimal baseIndex, decimal size)
            => GetRanges(baseIndex, size, e => e._tl, e => e._tr);
        public IEnumerable<AreaElementIndex> GetLeftRanges(decimal baseIndex, decimal size)
            => GetRanges(baseIndex, size, e => e._bl, e => e._tl);
        public IEnumerable<AreaElementIndex> GetRightRanges(decimal baseIndex, decimal size)
            => GetRanges(baseIndex, size, e => e._br, e => e._tr);

        /// <summary>
        /// Projects occupied leaves onto one edge. The two selectors pick the children along that
        /// edge, from lower to upper. For example, a split node of size 8 whose only occupied child
        /// is bottom-left yields (0, 4) for the bottom edge. Adjacent spans are not merged.
        /// </summary>
        private IEnumerable<AreaElementIndex> GetRanges(decimal baseIndex, decimal size, System.Func<ElementsContainer, ElementsContainer> lowerHalf, System.Func<ElementsContainer, ElementsContainer> upperHalf)
        {
            if (!IsSplit)
            {
                if (Element != null)
                    yield return new AreaElementIndex(baseIndex, size);
            }
            else
            {
                var half = size / 2;
                foreach (var r in lowerHalf(this).GetRanges(baseIndex, half, lowerHalf, upperHalf)) yield return r;
                foreach (var r in upperHalf(this).GetRanges(baseIndex + half, half, lowerHalf, upperHalf)) yield return r;
            }
        }

        /// <summary>
        /// The order is bottom-left, bottom-right, top-right, top-left, which differs from the
        /// order GetEmptyRegions uses.
        /// </summary>
        public IEnumerable<AreaElement> GetAllElements()
        {
            return IsSplit
                ? _bl.GetAllElements()
                    .Concat(_br.GetAllElements())
                    .Concat(_tr.GetAllElements())
                    .Concat(_tl.GetAllElements())
                : Element == null ? Enumerable.Empty<AreaElement>() : Element.Yield();
        }
    }
}
