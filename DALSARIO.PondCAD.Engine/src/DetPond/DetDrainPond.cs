using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
namespace DALSARIO.PondCAD.Engine.DetPond
{
    public sealed class DetDrainPond : IPondAreaProvider, IMESSerialize
    {
        #region Attributes & Properties

        /// <summary>
        /// These are never assigned, so AreaLength and AreaWidth always return 0.
        /// </summary>
        private double Length;
        private double Width;
        
        /// <summary>
        /// Represents the Start Ground Level. (will be the Backdrain Level)
        /// </summary>
        public double StartGL { get; set; }

        /// <summary>
        /// Represents the End Ground Level. (will be the Frontdrain Level)
        /// </summary>
        public double EndGL { get; set; }

        /// <summary>
        /// Represents the Start Invert Level. (will be the Backdrain Level)
        /// </summary>
        public double StartIL { get; set; }

        /// <summary>
        /// Represents the End Invert Level. (will be the Frontdrain Level)
        /// <para>Calculated by using startIL - drainLength * (1/Gradient)</para>
        /// </summary>
        public double EndIL
        {
            // Gradient is a 1-in-N slope. Example: StartIL 10, length 50 and gradient 100 give
            // EndIL 9.5. A gradient of 0 gives an infinite slope term.
            get { return this.StartIL - this.DrainLength * (1 / Convert.ToDouble(Gradient)); }
        }

        /// <summary>
        /// Calculate the total depth of startGL - startIL.
        /// </summary>
        public double StartDepth
        {
            get { return this.StartGL - this.StartIL; }
        }

        /// <summary>
        /// calculate the total depth of endGL - endIL.
        /// </summary>
        public double EndDepth
        {
            get { return this.EndGL - this.EndIL; }
        }

        /// <summary>
        /// Gets the Gradient between startIL and endIL (Detailed Done)
        /// </summary>
        public int Gradient { get; set; } = 100;

        /// <summary>
        /// Gets or sets the width of the drain. (Detailed Done)
        /// </summary>
        public double DrainWidth { get; set; }

        /// <summary>
        /// Gets or sets the length of the drain. (Detailed Done)
        /// </summary>
        public double DrainLength { get; set; }

        private int _Count = 3;

        /// <summary>
        /// Gives the number of rows available based on the grid. First, set to 3 as the minimum value. changes when user changes the value in the 'Count Text Box' (Detailed Done)
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }

            set
            {
                // Values below 3 are ignored silently; this table keeps at least 3 rows.
                if (value < 3)
                {
                    return;
                }

                _Count = value;
                buildList();
            }
        }

        /// <summary>
        /// Returns Junction Pond Area (Specific) From the Specified Depth List. (Detailed Done).
        /// </summary>
        public double[] Depths { get; private set; } = new double[3];

        /// <summary>
        /// Returns Junction Pond Area (Interpolate data) From the Specified Depth List. Based, on Depth &amp; Resolution. (Detailed Done).
        /// </summary>
        public double[] Areas { get; private set; } = new double[3];
        #endregion

        #region Constructor
        public DetDrainPond()
        {
        }
        #endregion

        #region Behaviours

        /// <summary>
        /// Sets the depth and area lists when both have the same length, resizing them to the given length if needed.
        /// </summary>
        /// <param name="pondDepth"></param>
        /// <param name="pondArea"></param>
        public void SetValues(double[] pondDepth, double[] pondArea)
        {
            if (pondDepth.Length != pondArea.Length)
            {
                return;
            }

            // Count is changed through the field so the copied rows are not overwritten by
            // buildList.
            if (pondArea.Length != _Count)
            {
                _Count = pondArea.Length;

                Depths = new double[_Count];
                Areas = new double[_Count];

            }

            // Unlike IrregularPond, depth is not worked out again from the rows here, so PondDepth
            // keeps its earlier value.
            Array.Copy(pondDepth, this.Depths, _Count);
            Array.Copy(pondArea, this.Areas, _Count);

            
        }

        #region Get List Functionality
        /// <summary>
        /// Initialize The default values of the Depths and Areas when the application starts up.
        /// </summary>
        public void ensureDefaults()
        {

            if (Depths.Length != _Count)
            {
                Depths = new double[_Count];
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
        /// Called when user clicks the 'Start' Button. Starts to build the Table, By default, Depth and area param are calculated. Based on the 'WIP Remarks Below'
        /// </summary>
        public void buildList()
        {
            // Same stepping as IrregularPond: the middle rows go down in equal steps rounded to 3
            // decimals.
            ensureDefaults();//range: 3 (min) - 103 (max) = 100 (interval)

            var interval = Count - 1;
            var depthInterval = Math.Round((this.depth / interval), 3, MidpointRounding.AwayFromZero);
            var areaInterval = Math.Round(((Areas.First() - Areas.Last()) / interval), 3, MidpointRounding.AwayFromZero);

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
        #endregion
        #endregion

        private double depth;

        #region IPondAreaProvider implementation
        /// <summary>
        /// Gets or sets the <see cref="PondDepth"/>
        /// </summary>
        public double PondDepth
        {
            get { return this.depth; }
            set
            {
                if (value != this.depth)
                {
                    this.depth = value;
                    ensureDefaults();
                    buildList();
                }
            }
        }

        private double invLevel;

        /// <summary>
        /// Gets or sets the <see cref="PondInvertLevel"/>
        /// </summary>
        public double PondInvertLevel
        {
            get { return this.invLevel; }
            set
            {
                if (value != this.invLevel)
                {
                    this.invLevel = value;
                    buildList(); //this is to avoid Length and width are 0 on simulation result page when App is run the first time. (if user doesn't click 'Get List')
                }
            }
        }

        /// <summary>
        /// Indicates the Detpond Type. (DetDrain Pond)
        /// </summary>
        public PondDetailingType PondType => PondDetailingType.DetDrain;

        /// <summary>
        /// Returns Junction Pond Area (Specific) From the Specified Depth. If the Pond Area depth value is the same, return the same value. If this is the First Depth of the Result, Returns 0. 
        /// If the value is base upon the range, check between Depths and Areas. 
        /// 
        /// <para>Take Note! This part is the same in both the IrregularPond and this class.</para>
        /// </summary>
        /// <param name="invLevel"></param>
        /// <returns></returns>
        public double GetArea(double invLevel)
        {
            invLevel += this.PondInvertLevel;
            // Exact match only; values that differ by a rounding amount fall through to
            // interpolation.
            if (this.Depths.Contains(invLevel))
            {
                return this.Areas[Array.IndexOf(this.Depths, invLevel)];
            }

            var depthList = (double[])this.Depths.Clone();
            // Depths and areas are both reversed so the index pairs still line up in ascending
            // depth order.
            Array.Reverse(depthList);

            int lowbound, highbound;
            ValuesInBetween.InBetweenIndex(depthList, invLevel, out lowbound, out highbound);

            var areaList = (double[])this.Areas.Clone();
            Array.Reverse(areaList);

            var lownum = areaList[lowbound];
            var highnum = areaList[highbound];

            return XMath.LinearInterpolate(depthList[lowbound], depthList[highbound], lownum, highnum, invLevel);
        }

        /// <summary>
        /// This method get the length of the free surface of the water. In the case of detpond pond, just return a default value of 0.
        /// </summary>
        /// <param name="invLevel"></param>
        /// <returns></returns>
        public double AreaLength(double invLevel)
        {
            return Length;
        }

        /// <summary>
        /// This method get the width of the free surface of the water. In the case of detpond pond, just return a default value of 0.
        /// </summary>
        /// <param name="invLevel"></param>
        /// <returns></returns>
        public double AreaWidth(double invLevel)
        {
            return Width;
        }
        #endregion

        #region IMESSerialize implementation

        /// <summary>
        /// Field order must match Deserialize. The depth and invert level come before the rows so
        /// the rows loaded later are the ones kept.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            uint version = 1;

            writer.Write(version);
            writer.Write(PondDepth);
            writer.Write(DrainLength);
            writer.Write(DrainWidth);
            writer.Write(StartGL);
            writer.Write(EndGL);
            writer.Write(StartIL);
            writer.Write(Gradient);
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
            // Setting PondDepth and PondInvertLevel rebuilds the default rows. SetValues then
            // overwrites them with the saved rows.
            PondDepth = reader.ReadDouble();
            DrainLength = reader.ReadDouble();
            DrainWidth = reader.ReadDouble();
            StartGL = reader.ReadDouble();
            EndGL = reader.ReadDouble();
            StartIL = reader.ReadDouble();
            Gradient = reader.ReadInt32();
            PondInvertLevel = reader.ReadDouble();
            int count = reader.ReadInt32();
            var depths = new List<double>();
            var areas = new List<double>();

            for (var i = 0; i < count; i++)
            {
                depths.Add(reader.ReadDouble());
                areas.Add(reader.ReadDouble());
            }

            SetValues(depths.ToArray(), areas.ToArray());
        }
        #endregion



    }
}
