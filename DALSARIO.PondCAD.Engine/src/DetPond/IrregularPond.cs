using System;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public sealed class IrregularPond : IPondAreaProvider, IMESSerialize
    {
        #region Attributes and Properties
        private double depth;
        private double invLevel;
        /// <summary>
        /// These are never assigned, so AreaLength and AreaWidth always return 0.
        /// </summary>
        private double Length;
        private double Width;
        private int _Count = 2;

        /// <summary>
        /// Number of row in the data grid (Detail Done)
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }

            set
            {
                // Values below 2 are ignored silently, because the table needs at least a top row
                // and a bottom row.
                if (value < 2)
                {
                    return;
                }

                _Count = value;
                buildList();
            }
        }

        /// <summary>
        /// Depths to calculate Storage. (Detail Done)
        /// </summary>
        public double[] Depths { get; private set; } = new double[2];

        /// <summary>
        /// Area corrected on the depth. (Detail Done)
        /// </summary>
        public double[] Areas { get; private set; } = new double[2];

        /// <summary>
        /// This method get the length of the free surface of the water. In the case of irregular Pond, just return a default value of 0.
        /// </summary>
        /// <param name="invLevel"></param>
        /// <returns></returns>
        public double AreaLength(double invLevel)
        {
            return Length;
        }

        /// <summary>
        /// This method get the width of the free surface of the water. In the case of irregular Pond, just return a default value of 0.
        /// </summary>
        /// <param name="invLevel"></param>
        /// <returns></returns>
        public double AreaWidth(double invLevel)
        {
            return Width;
        }
        #endregion

        #region Constructor
        public IrregularPond()
        {
        }
        #endregion

        #region Behaviours

        /// <summary>
        /// Initialize the list. Create in the Value Grid is still set on the values. '2' is the default minimum. Then, it will only calculate max and min on the specified List's.
        /// </summary>
        public void ensureDefaults()
        {
            if (Depths.Length != _Count)
            {
                var arr = new double[_Count];
                Depths = arr;
            }

            Depths[0] = depth + invLevel;
            Depths[_Count - 1] = invLevel;

            if (Areas.Length != _Count)
            {
                var arr = new double[_Count];
                arr[0] = Areas[0];
                arr[_Count - 1] = Areas.Last();
                Areas = arr;
            }
        }

        /// <summary>
        /// Always called when user changed the '_Count' value. As this only has 2 values by default, this will calculate the min and max values base on the values given from the '_Count'. <b>Without user involements</b>
        /// </summary>
        public void buildList()
        {
            // Fills the middle rows by stepping down in equal rounded steps. Example: depth 2 and
            // Count 5 give a step of 0.5. Because of rounding the last middle row may not land
            // exactly on an even step.
            ensureDefaults(); //range: 2 (min) - 102 (max) = 100 (interval)
       
            var interval = Count - 1;
            var depthInterval = Math.Round((this.depth / interval), 3, MidpointRounding.AwayFromZero); // range: 100 / 100 = 1 step depth
            var areaInterval = Math.Round(((Areas.First() - Areas.Last()) / interval), 3, MidpointRounding.AwayFromZero); // range : 10 - 2 = 8 / 100 = 0.08 step area

            var currentDepth = Depths[0];
            var currentArea = Areas[0];
            for (var i = 1; i < interval; i++)
            {
                currentDepth -= depthInterval;
                currentArea -= areaInterval;

                Depths[i] = currentDepth;
                Areas[i] = currentArea;
            }
        }

        /// <summary>
        /// Set Depth and Area list.
        /// </summary>
        /// <param name="pondDepth"></param>
        /// <param name="pondArea"></param>
        public void SetValues(double[] pondDepth, double[] pondArea)
        {
            if(pondDepth.Length != pondArea.Length)
            {
                return;
            }

            // Count is changed through the field, not the property, so the given rows are kept as
            // they are and not rebuilt.
            if(pondArea.Length != _Count)
            {
                _Count = pondArea.Length;

                Depths = new double[_Count];
                Areas = new double[_Count];
                
            }

            Array.Copy(pondDepth, this.Depths, _Count);
            Array.Copy(pondArea, this.Areas, _Count);

            // The depth is worked out from the rows, so it always matches the loaded table.
            this.depth = Depths.First() - Depths.Last();
        }

        #endregion

        #region IPondAreaProvider implementation

        /// <summary>
        /// GETTER Also Sets depth and rebuilds the Depth & Area 'array'. (Detail Done).
        /// </summary>
        public double PondDepth
        {
            get { return this.depth; }
            set
            {
                // Setting the same value does nothing, so the table is not rebuilt and
                // hand-entered areas survive.
                if (value != this.depth)
                {
                    this.depth = value;
                    ensureDefaults();
                    buildList();
                }
            }
        }
        /// <summary>
        /// GETTER Also Sets invlevel and rebuilds the list. (Detail Done).
        /// </summary>
        public double PondInvertLevel
        {
            get { return this.invLevel; }
            set 
            { 
                if (value != this.invLevel)
                {
                    this.invLevel = value;
                    buildList();
                }
            }
        }
        
        public PondDetailingType PondType => PondDetailingType.Irregular;

        /// <summary>
        /// Returns Irregular Pond Area (Specific) From the Specified Depth. If the Pond Area depth value is the same, return the same value. If this is the First Depth of the Result, Returns 0. If the value is base upon the range, check between Depths
        /// </summary>
        /// <param name="invLevel">Current invLeval + CalcInvLvl</param>
        /// <returns></returns>
        public double GetArea(double invLevel)
        {
            // The argument is taken relative to the invert and turned into an absolute level to
            // match Depths.
            invLevel += this.PondInvertLevel;
            // Exact match only; values that differ by a rounding amount fall through to
            // interpolation.
            if (this.Depths.Contains(invLevel))
            {
                return this.Areas[Array.IndexOf(this.Depths, invLevel)];
            }

            var depthList = (double[])this.Depths.Clone();
            // Depths are stored from the top down. They are reversed to ascending order, and the
            // areas the same way, so the index pairs still line up.
            Array.Reverse(depthList);

            int lowbound, highbound;
            ValuesInBetween.InBetweenIndex(depthList, invLevel, out lowbound, out highbound);

            var areaList = (double[])this.Areas.Clone();
            Array.Reverse(areaList);

            var lownum = areaList[lowbound];
            var highnum = areaList[highbound];

            return XMath.LinearInterpolate(depthList[lowbound], depthList[highbound], lownum, highnum, invLevel);
        }

        #endregion

        #region IMESSerialize implementation

        public void Serialize(BinaryWriter writer)
        {
            uint version = 1;

            // The version is a uint. Deserialize reads it back but does not act on it.
            writer.Write(version);
            writer.Write(PondDepth);
            writer.Write(PondInvertLevel);
            writer.Write(Count);

            for (var i = 0; i < Count; i++)
            {
                writer.Write(Depths[i]);
                writer.Write(Areas[i]);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            uint version = reader.ReadUInt32();
            // Setting these rebuilds the default rows. SetValues below then replaces them with the
            // saved table.
            PondDepth = reader.ReadDouble();
            PondInvertLevel = reader.ReadDouble();
            int Count = reader.ReadInt32();
            double[] Depths = new double[Count];
            double[] Areas = new double[Count];

            for (var i = 0; i < Count; i++)
            {
                Depths[i] = reader.ReadDouble();
                Areas[i] = reader.ReadDouble();
            }

            SetValues(Depths, Areas);
        }

        #endregion
    }
}
