/*
 * Tracks which AreaElement objects occupy a grid of unit cells: the integer parts of a decimal row
 * and column pick the cell, and their fractional parts pick a sub-position handled by
 * ElementsContainer. Each cell's container is stored twice, in a row lookup indexed by column and
 * in a column lookup indexed by row. Add must keep the two in step, while Remove and Split reach
 * the container only through the row lookup and rely on the shared instance. Queries walk these
 * lists to report the elements in a cell, the uncovered regions of a grid, and the merged edge
 * ranges between adjacent rows or columns. Serialization writes both lookups and restores them
 * directly, or rebuilds them through Add for the oldest format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Volume
{
    //Represents the presence of an element over a certain area
    public class AreaElements : IMESSerializable
    {
        /// <summary>
        /// Maps a row number to a list indexed by column; a null entry is a cell with no container,
        /// used to pad the list up to a later column.
        /// </summary>
        private readonly Dictionary<int, List<ElementsContainer>> _rowLookup = new Dictionary<int, List<ElementsContainer>>();
        /// <summary>
        /// Mirror of _rowLookup, keyed by column and indexed by row, holding the same container
        /// instances so changes made through one view show in the other.
        /// </summary>
        private readonly Dictionary<int, List<ElementsContainer>> _columnLookup = new Dictionary<int, List<ElementsContainer>>();

        /// <summary>
        /// The integer parts of row and col choose the cell; the fractional parts are used only
        /// when the cell already has a container, to place the element in a sub-container of the
        /// given size. For example, Add(2.5, 3.25, e, 0.25) on an occupied cell sets e on
        /// GetContainer(0.25, 0.5, 0.25) of row 2, column 3.
        /// </summary>
        public void Add(decimal row, decimal col, AreaElement element, decimal size)
        {
            if (!_rowLookup.TryGetValue((int)row, out var rowSet))
            {
                rowSet = new List<ElementsContainer>();
                _rowLookup.Add((int)row, rowSet);
            }

            ElementsContainer container;
            var colInt = (int)col;
            if (rowSet.Count > colInt)
            {
                var current = rowSet[colInt];
                if (current == null)
                {
                    // An empty slot left by padding gets a whole-cell container; the fractional
                    // offsets are not used here.
                    rowSet[colInt] = container = new ElementsContainer(element);
                }
                else
                {
                    var subX = col - colInt;
                    var subY = row - (int)row;
                    container = rowSet[colInt];
                    rowSet[colInt].GetContainer(subX, subY, size).Element = element;
                }
            }
            else
            {
                // Pads with nulls so the new container lands exactly at index colInt; for example,
                // a list of length 1 and col 3 gets nulls at 1 and 2, then the container at 3.
                for (int i = rowSet.Count; i < colInt; i++)
                {
                    rowSet.Add(null);
                }
                container = new ElementsContainer(element);
                rowSet.Add(container);
            }

            var rowInt = (int)row;
            if (!_columnLookup.TryGetValue((int)col, out var columnSet))
            {
                columnSet = new List<ElementsContainer>();
                _columnLookup.Add((int)col, columnSet);
            }

            // The column lookup receives the same container instance, so both views share it; a
            // slot that already exists is overwritten.
            if (columnSet.Count > rowInt)
            {
                columnSet[rowInt] = container;
            }
            else
            {
                for (int i = columnSet.Count; i < rowInt; i++)
                {
                    columnSet.Add(null);
                }
                columnSet.Add(container);
            }
        }

        /// <summary>
        /// Removes only through the row lookup; because the container is shared, the column lookup
        /// sees the change too. A missing row, an out-of-range column or a null cell is ignored,
        /// and no list is shortened.
        /// </summary>
        public void Remove(decimal row, decimal col)
        {
            if (_rowLookup.TryGetValue((int)row, out var rowSet))
            {
                if (rowSet.Count > (int)col)
                {
                    var subX = col - (int)col;
                    var subY = row - (int)row;

                    rowSet[(int)col]?.RemoveElement(subX, subY);
                }
            }
        }

        /// <summary>
        /// Finds the sub-container at the fractional offset of an existing cell and hands it the
        /// elements to split into; like Remove, it does nothing for a missing row, out-of-range
        /// column or null cell.
        /// </summary>
        public void Split(decimal row, decimal col, List<AreaElement> elements, decimal size)
        {
            if (_rowLookup.TryGetValue((int)row, out var rowSet))
            {
                if (rowSet.Count > (int)col)
                {
                    var subX = col - (int)col;
                    var subY = row - (int)row;

                    rowSet[(int)col]?.GetContainer(subX, subY, size).Split(elements);
                }
            }
        }

        public IEnumerable<AreaElement> GetElementsAt(int row, int col)
        {
            if (_rowLookup.TryGetValue(row, out var rowSet))
            {
                // A negative index would make the list indexer throw, so it is answered as empty;
                // a negative row simply misses the dictionary.
                if (col < 0)
                    return Enumerable.Empty<AreaElement>();

                if (rowSet.Count > col)
                {
                    var item = rowSet[col];
                    return item == null ? Enumerable.Empty<AreaElement>() : item.GetAllElements();
                }
            }
            return Enumerable.Empty<AreaElement>();
        }

        /// <summary>
        /// Lazily yields one unit EmptyRegion for each cell that has no row, no slot or a null
        /// container, and otherwise whatever regions the cell's container reports at its x, y with
        /// size 1. Cells outside xCount by yCount are never visited.
        /// </summary>
        public IEnumerable<EmptyRegion> GetEmptyRegions(int xCount, int yCount)
        {
            for (int y = 0; y < yCount; y++)
            {
                if (_rowLookup.ContainsKey(y))
                {
                    var row = _rowLookup[y];
                    for (int x = 0; x < xCount; x++)
                    {
                        if (row.Count > x && row[x] != null)
                        {
                            foreach (var curr in row[x].GetEmptyRegions(x, y, 1))
                            {
                                yield return curr;
                            }
                            continue;
                        }
                        yield return new EmptyRegion(x, y, 1);
                    }
                }
                else
                {
                    // Empty Row
                    for (int x = 0; x < xCount; x++)
                    {
                        yield return new EmptyRegion(x, y, 1);
                    }
                }
            }
        }

        public IEnumerable<AreaElementIndex> GetRowNeighbouringElementIndices(int row)
        {
            // The list position i is the column, so each container reports its bottom edge ranges
            // at that column; null padding adds nothing.
            var rowRanges = GetRow(row).SelectMany((e, i) => e?.GetBottomRanges(i, 1) ?? Enumerable.Empty<AreaElementIndex>());
            // Row - 1 contributes its top edges, so together with the bottom edges above, the
            // result describes the border between the two rows.
            var prevRowRanges = GetRow(row - 1).SelectMany((e, i) => e?.GetTopRanges(i, 1) ?? Enumerable.Empty<AreaElementIndex>());
            // Union drops duplicate ranges by AreaElementIndex equality before the ranges are
            // merged and put in Index order.
            return Consolidate(rowRanges.Union(prevRowRanges)).OrderBy(i => i.Index);
        }

        /// <summary>
        /// Returns the stored list itself, including null padding, so callers see later changes and
        /// must not assume every entry is set.
        /// </summary>
        public IEnumerable<ElementsContainer> GetRow(int row)
        {
            if (_rowLookup.TryGetValue(row, out var rowSet))
            {
                return rowSet;
            }

            return Enumerable.Empty<ElementsContainer>();
        }

        public IEnumerable<AreaElementIndex> GetColumnNeighbouringElementIndices(int column)
        {
            // Same as the row case but for columns: left edges of this column and right edges of
            // column - 1, with list position i as the row.
            var colRanges = GetColumn(column).SelectMany((e, i) => e?.GetLeftRanges(i, 1) ?? Enumerable.Empty<AreaElementIndex>());
            var prevColRanges = GetColumn(column - 1).SelectMany((e, i) => e?.GetRightRanges(i, 1) ?? Enumerable.Empty<AreaElementIndex>());
            return Consolidate(colRanges.Union(prevColRanges)).OrderBy(i => i.Index);
        }

        public IEnumerable<ElementsContainer> GetColumn(int col)
        {
            if (_columnLookup.TryGetValue(col, out var columnSet))
            {
                return columnSet;
            }

            return Enumerable.Empty<ElementsContainer>();
        }

        /// <summary>
        /// Wraps the individual ranges while maintaining their ordering
        /// For example if an area element covers 0, Length 0.5 and the neighbours are
        /// Index      Lengths
        /// 0          0.25          from current element
        /// 0          0.5           from neighour will be wrapped into a single range
        /// 
        /// However if the neighbours are 
        /// 0          0.25        from current
        /// 0.25       0.75        from previous              would result in a different ordering by alphabetical would order
        /// It must maintain the order of
        /// 0.25       0.75
        /// 0          0.25
        /// </summary>
        private IEnumerable<AreaElementIndex> Consolidate(IEnumerable<AreaElementIndex> input)
        {
            // Groups ranges by the integer part of Index so only ranges within the same unit cell
            // are merged; ranges in different cells stay separate even if they touch.
            var lookup = new Dictionary<int, List<AreaElementIndex>>();
            foreach (var curr in input)
            {
                if (!lookup.TryGetValue((int)curr.Index, out var set))
                {
                    set = new List<AreaElementIndex>();
                    lookup.Add((int)curr.Index, set);
                }
                set.Add(curr);
            }
            
            foreach (var set in lookup.Values)
            {
                set.Sort((a, b) => a.Index != b.Index ? a.Index.CompareTo(b.Index) : a.Length.CompareTo(b.Length));

                var startIndex = set.First().Index;
                var endIndex = startIndex + set.First().Length;

                foreach (var next in set.Skip(1))
                {
                    // A gap starts a new range, while a range starting exactly at endIndex counts
                    // as touching and is merged. For example, (0, 0.25) then (0.5, 0.25) yields
                    // (0, 0.25) and (0.5, 0.25), while (0, 0.25) then (0, 0.5) yields (0, 0.5).
                    if (next.Index > endIndex)
                    {
                        yield return new AreaElementIndex(startIndex, endIndex - startIndex);
                        startIndex = next.Index;
                    }

                    endIndex = Math.Max(endIndex, next.Index + next.Length);
                }

                // The last open range of each group is emitted here; group order follows the
                // dictionary, which is why callers sort by Index afterwards.
                yield return new AreaElementIndex(startIndex, endIndex - startIndex);
            }
        }

        /// <summary>
        /// Version 2 writes both lookups; Deserialize still reads version 1, which stored column
        /// numbers only.
        /// </summary>
        uint IMESSerializable.Version => 2;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(_rowLookup);
            writer.Write(_columnLookup);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Clears first so that reading into a used instance does not hit duplicate keys in the
            // Dictionary.Add calls below.
            Clear();
            if (version == 1)
            {
                // There are no elements serialized with this version
                var rowLookup = reader.ReadDictionary<int, List<int>>();
                foreach (var curr in rowLookup)
                {
                    foreach (var currCol in curr.Value)
                    {
                        // Each stored column is re-added with a null element and size 1, which
                        // rebuilds both lookups through Add.
                        Add(curr.Key, currCol, null, 1);
                    }
                }
                // The stored column lookup is read so the reader moves past it; its content is not
                // used, since Add has already filled _columnLookup.
                var columnLookup = reader.ReadDictionary<int, List<int>>();
            }
            else
            {
                // The serializer keeps shared instances shared, so both lookups get the same
                // containers back.
                var rowLookup = reader.ReadDictionary<int,List<ElementsContainer>>();
                foreach (var curr in rowLookup)
                {
                    _rowLookup.Add(curr.Key, curr.Value);
                }

                var columnLookup = reader.ReadDictionary<int, List<ElementsContainer>>();
                foreach (var curr in columnLookup)
                {
                    _columnLookup.Add(curr.Key, curr.Value);
                }
            }
        }

        public void Clear()
        {
            _rowLookup.Clear();
            _columnLookup.Clear();
        }
    }
}
