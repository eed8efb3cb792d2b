/*
 * Holds per-chainage superelevation data for roads. SuperElevLaneIndexer reads a list of
 * SuperElevationItem by chainage. It clamps to the first or last value outside the list and
 * interpolates between neighbouring items inside it. SuperEOutput maps each SuperEEntries key to
 * an item list, and SuperEOutputs holds one such output per road side. SuperESection is an
 * immutable record of one section's chainage, type and left and right slopes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.Road.Engine.Superelevation
{
    public sealed class SuperElevLaneIndexer : IEnumerable<SuperElevationItem>
    {
        /// <summary>
        /// Read as ordered by rising chainage. The list is kept as given and not copied.
        /// </summary>
        private IList<SuperElevationItem> _items;
        public SuperElevLaneIndexer(IList<SuperElevationItem> s)
        {
            this._items = s;
        }

        public double this[double index]
        {
            get
            {
                // A null or empty list reads as 0 at every chainage.
                if (_items == null || _items.Count == 0) return 0;
                if (index <= _items[0].Chainage)
                {
                    return _items[0].SuperE;
                    
                }
                if (index >= _items.Last().Chainage)
                {
                    return _items.Last().SuperE;
                }

                // Only chainages strictly between the first and last items reach locate.
                return locate(index);
                
            }
        }



        #region IEnumerable<SuperElevationItem> Members

        public IEnumerator<SuperElevationItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }


        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        #endregion

        #region private function
        /// <summary>
        /// Returns an item's SuperE when the chainage matches exactly. Otherwise it passes the two
        /// neighbouring chainages, their SuperE values and the chainage to XMath.LinearInterpolate.
        /// For example, with items at 0 and 100, chainage 25 uses those two items.
        /// </summary>
        private double locate(double chainage)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].Chainage == chainage)
                {
                    return _items[i].SuperE;
                }
                // When called from the indexer, the chainage lies after the first item, so this
                // test cannot succeed at i = 0, and i - 1 is always a valid index.
                if (_items[i].Chainage > chainage)// (PrevCh, pointCh)
                {
                    return XMath.LinearInterpolate(_items[i - 1].Chainage, _items[i].Chainage, _items[i - 1].SuperE, _items[i].SuperE, chainage);
                }

            }
            return 0;
        }
        #endregion

    }




    /// <summary>
    /// SuperElevation output with the list for each edges
    /// </summary>
    public class SuperEOutput
    {
        #region Construtors
        public SuperEOutput()
        {
            _superEEntries = new Dictionary<SuperEEntries, IList<SuperElevationItem>>();
        }

        /// <summary>
        /// Stores the given dictionary itself, so later changes to it show through this output.
        /// </summary>
        internal SuperEOutput(Dictionary<SuperEEntries,IList<SuperElevationItem>> dict)
        {
            this._superEEntries = dict;
        }
        #endregion
        /// <summary>
        /// SuperElevation items for the specified edge
        /// </summary>
        /// <param name="key">edge entry</param>
        /// <returns>returns the stored list, or an empty list when the entry is not set</returns>
        public IList<SuperElevationItem> this[SuperEEntries key]
        {
            get
            {
                IList<SuperElevationItem> xEntry;
                bool entryIsFound = this._superEEntries.TryGetValue(key, out xEntry);
                if (entryIsFound)
                    return xEntry;
                // The empty list is not stored, so adding items to it does not change this output.
                // Use the setter instead.
                return new List<SuperElevationItem>();
            }
            set => this._superEEntries[key] = value;
        }

        #region Private
        private readonly Dictionary<SuperEEntries, IList<SuperElevationItem>> _superEEntries;
        #endregion

    }

    /// <summary>
    /// SuperElevation outputs for both sides
    /// </summary>
    public class SuperEOutputs
    {

        #region constructors
        public SuperEOutputs()
        {
            this.LeftSide = new SuperEOutput();
            this.RightSide = new SuperEOutput() ;

        }


        #endregion
        /// <summary>
        /// Get superelevation output for the left side
        /// </summary>
        public SuperEOutput LeftSide { get; set; }


        /// <summary>
        /// Get superelevation output for the right side
        /// </summary>
        public SuperEOutput RightSide { get; set; }


        public SuperEOutput GetOutput(bool leftside)
        {

            return leftside ? LeftSide : RightSide;
        }

        /// <summary>
        /// Only RoadOffsetDirection.Left selects LeftSide; every other direction gets RightSide.
        /// </summary>
        public SuperEOutput GetOutput(RoadOffsetDirection direction)
        {

            return GetOutput(direction == RoadOffsetDirection.Left) ;
        }
    }
    public class SuperESection
    {
        public readonly double Chainage;
        public readonly SuperEType Type;
        public readonly double LeftSlope, RightSlope;

      
        public SuperESection(double chainage, SuperEType type, double leftSlope, double rightSlope)
        {
            this.Chainage = chainage;
            this.Type = type;
            this.LeftSlope = leftSlope;
            this.RightSlope = rightSlope;

        }
      

    }
}
