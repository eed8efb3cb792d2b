/*
 * Supplies a fixed table of superelevation rows for the TenPercent standard, along with a maximum
 * rate of 0.1. A static constructor calls BuildTable once and stores the result in one shared
 * dictionary, and every instance returns that dictionary through Data. The outer dictionary has
 * ten int keys, 20 through 110 in steps of 10. Each key maps to a SortedList of
 * SuperevelationTableItem rows keyed by radius. Each row is tagged NC, RC or Value through eType,
 * and only Value rows carry an e.
 */
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Standards.V1
{
    /// <summary>
    /// Holds no per-instance state: every property returns a constant or the static table, so any
    /// number of instances behave the same and share one set of row objects.
    /// </summary>
    public class TenPercentSuperelevation: ISuperelevationStandards
    {
        /// <summary>
        /// Set once by the static constructor and not reassigned anywhere in this class. The outer
        /// key picks one of ten blocks, 20 to 110. The inner key is a row's radius as a double, and
        /// on every row it equals that row's DesignRadius; keep the two equal when adding rows.
        /// </summary>
        private  static Dictionary<int, SortedList<double, SuperevelationTableItem>> _data; /*半径	NC/RC	超高	2	4*/
        /// <summary>
        /// Identifies this table among the standards; it always returns the
        /// TenPercent member.
        /// </summary>
        public SuperETableStandards SuperETableStandards
        {
            get
            {
                return SuperETableStandards.TenPercent;
            }
        }

        /// <summary>
        /// Fixed at 0.1. The largest e written in BuildTable is 0.100f, on the last row of blocks
        /// 40, 50 and 60, and no row goes above it; a row above 0.1 would no longer agree with this
        /// cap.
        /// </summary>
        public double MaxSuperelevation
        {
            get
            {
                return 0.1;
            }
        }

        /// <summary>
        /// Returns the shared static dictionary itself, not a copy. Every instance therefore hands
        /// out the same object, and a change made through one caller is seen by all the others.
        /// Each inner list enumerates in ascending radius because SortedList keeps its keys
        /// ordered, whatever order BuildTable added them in.
        /// </summary>
        public Dictionary<int, SortedList<double, SuperevelationTableItem>> Data
        {
            get
            { return _data; }
        }
        /// <summary>
        /// The runtime runs this once, before the first instance is created or any static member is
        /// used. If BuildTable throws, for example on a duplicate key, the type fails to
        /// initialise, and every later use of it raises TypeInitializationException.
        /// </summary>
        static TenPercentSuperelevation() {
             _data = BuildTable();
        }

        /// <summary>
        /// Builds the ten blocks one after another, each inside its own braces so that every block
        /// can declare its own local named map. Within a block, rows are added from the largest
        /// radius down to the smallest, yet SortedList still stores them ascending. SortedList.Add
        /// and Dictionary.Add both throw ArgumentException on a key that is already present. A
        /// copied row left with its old radius, or a block registered twice, therefore stops the
        /// whole build.
        /// </summary>
        private  static Dictionary<int, SortedList<double, SuperevelationTableItem>> BuildTable()
        {
            
            // Receives one entry per block and is returned as is; nothing here checks which radii
            // a block covers or that the blocks line up with each other.
            Dictionary<int, SortedList<double, SuperevelationTableItem>> data = new  Dictionary<int, SortedList<double, SuperevelationTableItem>>();
            /***************************************  20  ***********************************************************************/
            #region  20  ***********************************************************************/
            {

                // Block 20. Unlike every later block it starts at radius 1000 instead of 7000, and
                // it reaches down to radius 20, the smallest radius anywhere in the table.
                var map = new SortedList<double, SuperevelationTableItem>();
                // NC rows set only DesignRadius and eType, so their e, L2Lanes and L4Lanes keep
                // whatever defaults SuperevelationTableItem gives them.
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.NC });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.NC });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.NC });
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.NC });
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.NC });
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.NC });
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.NC });

                map.Add(300, new SuperevelationTableItem() { DesignRadius = 300, eType = SuperelevationValueType.NC });
                map.Add(250, new SuperevelationTableItem() { DesignRadius = 250, eType = SuperelevationValueType.NC });
                map.Add(200, new SuperevelationTableItem() { DesignRadius = 200, eType = SuperelevationValueType.NC, L2Lanes = 10, L4Lanes = 15 });
                // At 175 and 150 the rows switch to RC: they still have no e, but they carry
                // L2Lanes 10 and L4Lanes 15.
                map.Add(175, new SuperevelationTableItem() { DesignRadius = 175, eType = SuperelevationValueType.RC, L2Lanes = 10, L4Lanes = 15 });
                map.Add(150, new SuperevelationTableItem() { DesignRadius = 150, eType = SuperelevationValueType.RC, L2Lanes = 10, L4Lanes = 15 });
                // First Value row of block 20. From here down, e only grows as the radius shrinks,
                // from 0.021 at radius 140 to 0.094 at radius 20.
                map.Add(140, new SuperevelationTableItem() { DesignRadius = 140, eType = SuperelevationValueType.Value, e = 0.021f, L2Lanes = 10, L4Lanes = 15 });
                map.Add(130, new SuperevelationTableItem() { DesignRadius = 130, eType = SuperelevationValueType.Value, e = 0.023f, L2Lanes = 10, L4Lanes = 15 });
                map.Add(120, new SuperevelationTableItem() { DesignRadius = 120, eType = SuperelevationValueType.Value, e = 0.024f, L2Lanes = 10, L4Lanes = 15 });
                map.Add(110, new SuperevelationTableItem() { DesignRadius = 110, eType = SuperelevationValueType.Value, e = 0.026f, L2Lanes = 10, L4Lanes = 15 });
                map.Add(100, new SuperevelationTableItem() { DesignRadius = 100, eType = SuperelevationValueType.Value, e = 0.029f , L2Lanes = 10, L4Lanes = 15 });
                // L2Lanes and L4Lanes hold at 10 and 15 from radius 175 through 100. They first
                // rise here at radius 90, to 11 and 17.
                map.Add(90, new SuperevelationTableItem() { DesignRadius = 90, eType = SuperelevationValueType.Value, e = 0.032f, L2Lanes = 11, L4Lanes = 17 });
                map.Add(80, new SuperevelationTableItem() { DesignRadius = 80, eType = SuperelevationValueType.Value, e = 0.035f, L2Lanes = 12, L4Lanes = 18 });
                map.Add(70, new SuperevelationTableItem() { DesignRadius = 70, eType = SuperelevationValueType.Value, e = 0.040f, L2Lanes = 13, L4Lanes = 20 });
                map.Add(60, new SuperevelationTableItem() { DesignRadius = 60, eType = SuperelevationValueType.Value, e = 0.045f, L2Lanes = 15, L4Lanes = 23 });
                map.Add(50, new SuperevelationTableItem() { DesignRadius = 50, eType = SuperelevationValueType.Value, e = 0.053f, L2Lanes = 17, L4Lanes = 26 });
                map.Add(40, new SuperevelationTableItem() { DesignRadius = 40, eType = SuperelevationValueType.Value, e = 0.063f, L2Lanes = 21, L4Lanes = 32 });
                map.Add(30, new SuperevelationTableItem() { DesignRadius = 30, eType = SuperelevationValueType.Value, e = 0.076f, L2Lanes = 25, L4Lanes = 38 });
                // Smallest radius of block 20. Its e of 0.094 is the highest in the block and
                // stays under the 0.1 cap.
                map.Add(20, new SuperevelationTableItem() { DesignRadius = 20, eType = SuperelevationValueType.Value, e = 0.094f, L2Lanes = 31, L4Lanes = 47 });

                // Registers block 20 under key 20. Keys match exactly, so a lookup for radius 160
                // in this block finds no row, only the neighbouring rows at 150 and 175.
                data.Add(20, map);

            }
            #endregion

            /******************************************   30   ***********************************************************************/
            #region   30   ***********************************************************************/
           {

                // Block 30 sets the layout the later blocks share: a first row at 7000, then the
                // same descending radius steps (5000, 3000, 2500, 2000, 1500, 1400, 1300, 1200,
                // 1000, 900 and on) down to the block's own smallest radius.
                var map = new SortedList<double, SuperevelationTableItem>();
                // NC runs from 7000 down to 500 here, fifteen rows with no e and no lane values.
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC });
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC });
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.NC });
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.NC });
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.NC });
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.NC });
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.NC });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.NC });

                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.NC });
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.NC });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.NC });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.NC });
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.NC });
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.NC });
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.NC });
                // The only RC row of block 30, at radius 400, carrying L2Lanes 17 and L4Lanes 26.
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.RC, L2Lanes = 17, L4Lanes = 26 });
                // Value rows begin at radius 300 with e 0.022 and end at radius 30 with e 0.099.
                map.Add(300, new SuperevelationTableItem() { DesignRadius = 300, eType = SuperelevationValueType.Value, e = 0.022f, L2Lanes = 17, L4Lanes = 26 });
                map.Add(250, new SuperevelationTableItem() { DesignRadius = 250, eType = SuperelevationValueType.Value, e = 0.026f, L2Lanes = 17, L4Lanes = 26 });
                map.Add(200, new SuperevelationTableItem() { DesignRadius = 200, eType = SuperelevationValueType.Value, e = 0.031f, L2Lanes = 17, L4Lanes = 26 });
                map.Add(175, new SuperevelationTableItem() { DesignRadius = 175, eType = SuperelevationValueType.Value, e = 0.035f, L2Lanes = 17, L4Lanes = 26 });
                // L2Lanes stays at 17 from the RC row through radius 175 and rises here to 19.
                // L4Lanes moves from 26 to 29 on the same row.
                map.Add(150, new SuperevelationTableItem() { DesignRadius = 150, eType = SuperelevationValueType.Value, e = 0.040f, L2Lanes = 19, L4Lanes = 29 });
                map.Add(140, new SuperevelationTableItem() { DesignRadius = 140, eType = SuperelevationValueType.Value, e = 0.043f, L2Lanes = 21, L4Lanes = 31 });
                map.Add(130, new SuperevelationTableItem() { DesignRadius = 130, eType = SuperelevationValueType.Value, e = 0.045f, L2Lanes = 22, L4Lanes = 32 });
                map.Add(120, new SuperevelationTableItem() { DesignRadius = 120, eType = SuperelevationValueType.Value, e = 0.048f, L2Lanes = 23, L4Lanes = 34 });
                map.Add(110, new SuperevelationTableItem() { DesignRadius = 110, eType = SuperelevationValueType.Value, e = 0.051f, L2Lanes = 24, L4Lanes = 37 });
                // Worked lookup: a caller holding block 30 who asks for radius 100.0 through the
                // indexer or TryGetValue gets this row, with eType Value, e 0.055, L2Lanes 26 and
                // L4Lanes 40.
                map.Add(100, new SuperevelationTableItem() { DesignRadius = 100, eType = SuperelevationValueType.Value, e = 0.055f , L2Lanes = 26, L4Lanes = 40 });
                map.Add(90, new SuperevelationTableItem() { DesignRadius = 90, eType = SuperelevationValueType.Value, e = 0.059f, L2Lanes = 28, L4Lanes = 42 });
                map.Add(80, new SuperevelationTableItem() { DesignRadius = 80, eType = SuperelevationValueType.Value, e = 0.064f, L2Lanes = 31, L4Lanes = 46 });
                map.Add(70, new SuperevelationTableItem() { DesignRadius = 70, eType = SuperelevationValueType.Value, e = 0.069f, L2Lanes = 33, L4Lanes = 50 });
                map.Add(60, new SuperevelationTableItem() { DesignRadius = 60, eType = SuperelevationValueType.Value, e = 0.075f, L2Lanes = 36, L4Lanes = 54 });
                map.Add(50, new SuperevelationTableItem() { DesignRadius = 50, eType = SuperelevationValueType.Value, e = 0.082f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(40, new SuperevelationTableItem() { DesignRadius = 40, eType = SuperelevationValueType.Value, e = 0.091f, L2Lanes = 44, L4Lanes = 65 });
                // Last row added to block 30. Once the block is built, SortedList gives
                // map.Keys[0] = 30 and map.Keys[map.Count - 1] = 7000.
                map.Add(30, new SuperevelationTableItem() { DesignRadius = 30, eType = SuperelevationValueType.Value, e = 0.099f, L2Lanes = 47, L4Lanes = 71 });



                // Registers block 30. Each outer key appears once; reusing one would make
                // Dictionary.Add throw during static construction.
                data.Add(30, map);

            }
            #endregion
            /******************************************   40   ***********************************************************************/
            #region   40   ***********************************************************************/
             {

                // Block 40: NC from 7000 down to 800, then RC at 700 and 600, then Value rows down
                // to radius 50.
                var map = new SortedList<double, SuperevelationTableItem>();
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC });
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC });
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.NC });
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.NC });
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.NC });
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.NC });
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.NC });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.NC });
                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.NC });
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.NC });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.NC });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.NC });
                // First RC row. L2Lanes 22 and L4Lanes 33 are shared by both RC rows and by the
                // Value rows down to radius 250.
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.RC, L2Lanes = 22, L4Lanes = 33 });

                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.RC, L2Lanes = 22, L4Lanes = 33 });
                // Value rows start here with e 0.023 at radius 500. Block 30 switched to Value
                // rows at radius 300, so here the switch comes at a larger radius.
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.Value, e = 0.023f, L2Lanes = 22, L4Lanes = 33 });
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.Value, e = 0.028f, L2Lanes = 22, L4Lanes = 33 });
                map.Add(300, new SuperevelationTableItem() { DesignRadius = 300, eType = SuperelevationValueType.Value, e = 0.036f, L2Lanes = 22, L4Lanes = 33 });
                map.Add(250, new SuperevelationTableItem() { DesignRadius = 250, eType = SuperelevationValueType.Value, e = 0.042f, L2Lanes = 22, L4Lanes = 33 });
                // Lane values first rise here at radius 200, to 26 and 39, while e keeps growing
                // with each smaller radius.
                map.Add(200, new SuperevelationTableItem() { DesignRadius = 200, eType = SuperelevationValueType.Value, e = 0.050f, L2Lanes = 26, L4Lanes = 39 });
                map.Add(175, new SuperevelationTableItem() { DesignRadius = 175, eType = SuperelevationValueType.Value, e = 0.056f, L2Lanes = 29, L4Lanes = 43 });
                map.Add(150, new SuperevelationTableItem() { DesignRadius = 150, eType = SuperelevationValueType.Value, e = 0.062f, L2Lanes = 32, L4Lanes = 48 });
                map.Add(140, new SuperevelationTableItem() { DesignRadius = 140, eType = SuperelevationValueType.Value, e = 0.064f, L2Lanes = 33, L4Lanes = 49 });
                map.Add(130, new SuperevelationTableItem() { DesignRadius = 130, eType = SuperelevationValueType.Value, e = 0.067f, L2Lanes = 34, L4Lanes = 52 });
                map.Add(120, new SuperevelationTableItem() { DesignRadius = 120, eType = SuperelevationValueType.Value, e = 0.070f, L2Lanes = 36, L4Lanes = 54 });
                map.Add(110, new SuperevelationTableItem() { DesignRadius = 110, eType = SuperelevationValueType.Value, e = 0.074f, L2Lanes = 38, L4Lanes = 57 });
                map.Add(100, new SuperevelationTableItem() { DesignRadius = 100, eType = SuperelevationValueType.Value, e = 0.077f , L2Lanes = 40, L4Lanes = 59 });
                map.Add(90, new SuperevelationTableItem() { DesignRadius = 90, eType = SuperelevationValueType.Value, e = 0.082f, L2Lanes = 42, L4Lanes = 63 });
                map.Add(80, new SuperevelationTableItem() { DesignRadius = 80, eType = SuperelevationValueType.Value, e = 0.086f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(70, new SuperevelationTableItem() { DesignRadius = 70, eType = SuperelevationValueType.Value, e = 0.091f, L2Lanes = 47, L4Lanes = 70 });
                map.Add(60, new SuperevelationTableItem() { DesignRadius = 60, eType = SuperelevationValueType.Value, e = 0.096f, L2Lanes = 49, L4Lanes = 74 });
                // Smallest radius of block 40. Block 40 is the first block whose last row reaches
                // the 0.1 of MaxSuperelevation.
                map.Add(50, new SuperevelationTableItem() { DesignRadius = 50, eType = SuperelevationValueType.Value, e = 0.100f, L2Lanes = 51, L4Lanes = 77 });

                // Added under key 40. Dictionary makes no promise about order, so callers reach
                // blocks by key, not by position.
                data.Add(40, map);

            }
            #endregion
            /******************************************   50   ***********************************************************************/
            #region   50   ***********************************************************************/
            {

                // Block 50: NC down to 1200, three RC rows, then Value rows from 700 down to 80.
                var map = new SortedList<double, SuperevelationTableItem>();
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC });
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC });
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.NC });
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.NC });
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.NC });
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.NC });
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.NC });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.NC });
                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.NC });
                // The RC rows at 1000, 900 and 800 all carry L2Lanes 28 and L4Lanes 42.
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.RC, L2Lanes = 28, L4Lanes = 42 });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.RC, L2Lanes = 28, L4Lanes = 42 });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.RC, L2Lanes = 28, L4Lanes = 42 });
                // Value rows begin with e 0.023 at radius 700 and reach 0.100 at radius 80.
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.Value, e = 0.023f, L2Lanes = 28, L4Lanes = 42 });
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.Value, e = 0.027f, L2Lanes = 28, L4Lanes = 42 });
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.Value, e = 0.031f, L2Lanes = 28, L4Lanes = 42 });
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.Value, e = 0.038f, L2Lanes = 28, L4Lanes = 42 });
                map.Add(300, new SuperevelationTableItem() { DesignRadius = 300, eType = SuperelevationValueType.Value, e = 0.048f, L2Lanes = 28, L4Lanes = 42 });
                // First rise in lane values for block 50: 30 and 45 at radius 250, after 28 and 42
                // held from radius 1000 down to 300.
                map.Add(250, new SuperevelationTableItem() { DesignRadius = 250, eType = SuperelevationValueType.Value, e = 0.056f, L2Lanes = 30, L4Lanes = 45 });
                map.Add(200, new SuperevelationTableItem() { DesignRadius = 200, eType = SuperelevationValueType.Value, e = 0.066f, L2Lanes = 36, L4Lanes = 53 });
                map.Add(175, new SuperevelationTableItem() { DesignRadius = 175, eType = SuperelevationValueType.Value, e = 0.071f, L2Lanes = 38, L4Lanes = 58 });
                map.Add(150, new SuperevelationTableItem() { DesignRadius = 150, eType = SuperelevationValueType.Value, e = 0.078f, L2Lanes = 42, L4Lanes = 63 });
                map.Add(140, new SuperevelationTableItem() { DesignRadius = 140, eType = SuperelevationValueType.Value, e = 0.081f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(130, new SuperevelationTableItem() { DesignRadius = 130, eType = SuperelevationValueType.Value, e = 0.085f, L2Lanes = 46, L4Lanes = 69 });
                map.Add(120, new SuperevelationTableItem() { DesignRadius = 120, eType = SuperelevationValueType.Value, e = 0.088f, L2Lanes = 48, L4Lanes = 71 });
                map.Add(110, new SuperevelationTableItem() { DesignRadius = 110, eType = SuperelevationValueType.Value, e = 0.091f, L2Lanes = 49, L4Lanes = 74 });
                map.Add(100, new SuperevelationTableItem() { DesignRadius = 100, eType = SuperelevationValueType.Value, e = 0.095f , L2Lanes = 51, L4Lanes = 77 });
                map.Add(90, new SuperevelationTableItem() { DesignRadius = 90, eType = SuperelevationValueType.Value, e = 0.098f, L2Lanes = 53, L4Lanes = 79 });
                // Last row of block 50: e 0.100 at radius 80, again equal to the 0.1 cap, with
                // L2Lanes 54 and L4Lanes 81.
                map.Add(80, new SuperevelationTableItem() { DesignRadius = 80, eType = SuperelevationValueType.Value, e = 0.100f, L2Lanes = 54, L4Lanes = 81 });

                // Added under key 50. This block's smallest radius, 80, is larger than block 40's
                // 50, and the smallest radius grows with every later key, up to 500 in block 110.
                data.Add(50, map);

            }
            #endregion
            /******************************************   60   ***********************************************************************/
            #region   60   ***********************************************************************/
             {

                // Block 60: NC down to 1500, RC at 1400, 1300 and 1200, then Value rows from 1000
                // down to 120.
                var map = new SortedList<double, SuperevelationTableItem>();
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC });
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC });
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.NC });
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.NC});
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.NC});
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.NC});
                // The RC rows carry L2Lanes 33 and L4Lanes 50, the same pair as the Value rows
                // that follow, down to radius 400.
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.RC, L2Lanes = 33, L4Lanes = 50 });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.RC, L2Lanes = 33, L4Lanes = 50 });
                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.RC, L2Lanes = 33, L4Lanes = 50 });
                // Value rows start with e 0.022 at radius 1000.
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.Value, e = 0.022f, L2Lanes = 33, L4Lanes = 50 });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.Value, e = 0.025f, L2Lanes = 33, L4Lanes = 50 });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.Value, e = 0.027f, L2Lanes = 33, L4Lanes = 50 });
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.Value, e = 0.031f, L2Lanes = 33, L4Lanes = 50 });
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.Value, e = 0.036f, L2Lanes = 33, L4Lanes = 50 });
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.Value, e = 0.042f, L2Lanes = 33, L4Lanes = 50 });
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.Value, e = 0.050f, L2Lanes = 33, L4Lanes = 50 });
                // Lane values first rise at radius 300, to 38 and 57, while e jumps from 0.050 to
                // 0.063.
                map.Add(300, new SuperevelationTableItem() { DesignRadius = 300, eType = SuperelevationValueType.Value, e = 0.063f, L2Lanes = 38, L4Lanes = 57 });
                map.Add(250, new SuperevelationTableItem() { DesignRadius = 250, eType = SuperelevationValueType.Value, e = 0.071f, L2Lanes = 43, L4Lanes = 64 });
                map.Add(200, new SuperevelationTableItem() { DesignRadius = 200, eType = SuperelevationValueType.Value, e = 0.082f, L2Lanes = 49, L4Lanes = 74 });
                map.Add(175, new SuperevelationTableItem() { DesignRadius = 175, eType = SuperelevationValueType.Value, e = 0.088f, L2Lanes = 53, L4Lanes = 79 });
                map.Add(150, new SuperevelationTableItem() { DesignRadius = 150, eType = SuperelevationValueType.Value, e = 0.094f, L2Lanes = 57, L4Lanes = 85 });
                map.Add(140, new SuperevelationTableItem() { DesignRadius = 140, eType = SuperelevationValueType.Value, e = 0.096f, L2Lanes = 58, L4Lanes = 87 });
                map.Add(130, new SuperevelationTableItem() { DesignRadius = 130, eType = SuperelevationValueType.Value, e = 0.098f, L2Lanes = 59, L4Lanes = 88 });
                // Last row of block 60: e 0.100 at radius 120. Blocks 40, 50 and 60 are the three
                // blocks whose smallest radius meets the 0.1 cap.
                map.Add(120, new SuperevelationTableItem() { DesignRadius = 120, eType = SuperelevationValueType.Value, e = 0.100f, L2Lanes = 60, L4Lanes = 90 });

                // Registered under key 60; callers must pass 60 exactly to reach this block.
                data.Add(60, map);

            }
            #endregion
            /******************************************   70   ***********************************************************************/
            #region   70   ***********************************************************************/
             {

                // Block 70: NC down to 2000, a single RC row at 1500, then Value rows from 1400
                // down to 175.
                var map = new SortedList<double, SuperevelationTableItem>();
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC});
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC});
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.NC});
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.NC});
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.NC});
                // The only RC row of block 70: L2Lanes 39 and L4Lanes 59, a pair that holds
                // through radius 500.
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.RC , L2Lanes = 39, L4Lanes = 59 });
                // First Value row of block 70, e 0.021 at radius 1400.
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.Value, e = 0.021f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.Value, e = 0.023f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.Value, e = 0.024f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.Value , e = 0.029f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.Value, e = 0.032f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.Value, e = 0.035f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.Value, e = 0.040f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.Value, e = 0.045f, L2Lanes = 39, L4Lanes = 59 });
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.Value, e = 0.053f, L2Lanes = 39, L4Lanes = 59 });
                // Lane values first rise here at radius 400, to 41 and 62.
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.Value, e = 0.063f, L2Lanes = 41, L4Lanes = 62 });
                map.Add(300, new SuperevelationTableItem() { DesignRadius = 300, eType = SuperelevationValueType.Value, e = 0.078f, L2Lanes = 51, L4Lanes = 77 });
                map.Add(250, new SuperevelationTableItem() { DesignRadius = 250, eType = SuperelevationValueType.Value, e = 0.087f, L2Lanes = 57, L4Lanes = 86 });
                map.Add(200, new SuperevelationTableItem() { DesignRadius = 200, eType = SuperelevationValueType.Value, e = 0.096f, L2Lanes = 63, L4Lanes = 94 });
                // Smallest radius of block 70, with e 0.099, just under the 0.1 cap.
                map.Add(175, new SuperevelationTableItem() { DesignRadius = 175, eType = SuperelevationValueType.Value, e = 0.099f, L2Lanes = 65, L4Lanes = 97 });
               

                // Registered under key 70; a lookup below radius 175 in this block finds no row.
                data.Add(70, map);
            }
            #endregion
            /******************************************   80   ***********************************************************************/
            #region   80   ***********************************************************************/
            {

                // Block 80: NC down to 2500, RC at 2000, then Value rows from 1500 down to 250.
                var map = new SortedList<double, SuperevelationTableItem>();
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC});
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC});
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.NC});
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.NC});
                // RC row with L2Lanes 44 and L4Lanes 66; that pair holds through radius 600.
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.RC , L2Lanes = 44, L4Lanes = 66 });
                // Value rows start here with e 0.024 at radius 1500, the highest first e of any
                // block; the other blocks start between 0.021 and 0.023.
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.Value, e = 0.024f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.Value, e = 0.026f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.Value, e = 0.028f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.Value, e = 0.030f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.Value, e = 0.035f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.Value, e = 0.039f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.Value, e = 0.043f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.Value, e = 0.048f, L2Lanes = 44, L4Lanes = 66 });
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.Value, e = 0.055f, L2Lanes = 44, L4Lanes = 66 });
                // Lane values first rise at radius 500, to 46 and 69.
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.Value, e = 0.064f, L2Lanes = 46, L4Lanes = 69 });
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.Value, e = 0.075f, L2Lanes = 54, L4Lanes = 81 });
                map.Add(300, new SuperevelationTableItem() { DesignRadius = 300, eType = SuperelevationValueType.Value, e = 0.090f, L2Lanes = 65, L4Lanes = 97 });
                // Smallest radius of block 80 is 250, with e 0.097, below the 0.1 cap. Its L4Lanes
                // of 105 is the first value above 100 in build order.
                map.Add(250, new SuperevelationTableItem() { DesignRadius = 250, eType = SuperelevationValueType.Value, e = 0.097f, L2Lanes = 70, L4Lanes = 105 });
  

                // Registered under key 80; a lookup below radius 250 in this block finds no row.
                data.Add(80, map);

            }
            #endregion
            /******************************************   90   ***********************************************************************/
            #region   90   ***********************************************************************/
             {

                // Block 90: NC down to 3000, RC at 2500, then Value rows from 2000 down to 300.
                var map = new SortedList<double, SuperevelationTableItem>();
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC});
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC});
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.NC});
                // RC row with L2Lanes 50 and L4Lanes 75, repeated on the Value rows down to radius
                // 600.
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.RC , L2Lanes = 50, L4Lanes = 75 });
                // First Value row of block 90: e 0.022 at radius 2000.
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.Value, e = 0.022f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.Value, e = 0.029f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.Value, e = 0.031f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.Value, e = 0.033f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.Value, e = 0.036f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.Value, e = 0.042f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.Value, e = 0.046f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.Value, e = 0.051f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.Value, e = 0.058f, L2Lanes = 50, L4Lanes = 75 });
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.Value, e = 0.065f, L2Lanes = 50, L4Lanes = 75 });
                // Lane values first rise at radius 500, to 57 and 86.
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.Value, e = 0.076f, L2Lanes = 57, L4Lanes = 86 });
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.Value, e = 0.088f, L2Lanes = 67, L4Lanes = 100 });
                // Smallest radius of block 90, 300, with e 0.099.
                map.Add(300, new SuperevelationTableItem() { DesignRadius = 300, eType = SuperelevationValueType.Value, e = 0.099f, L2Lanes = 75, L4Lanes = 112 });


                // Registered under key 90; a lookup below radius 300 in this block finds no row.
                data.Add(90, map);

            }
            #endregion
            /******************************************   100   ***********************************************************************/
            #region   100   ***********************************************************************/
             {

                // Block 100 has only two NC rows, at 7000 and 5000, then an RC row at 3000 and
                // Value rows from 2500 down to 400.
                var map = new SortedList<double, SuperevelationTableItem>();
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC});
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC});
                // RC row with L2Lanes 56 and L4Lanes 84; those values hold down to radius 700.
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.RC , L2Lanes = 56, L4Lanes = 84 });
                // Value rows start with e 0.022 at radius 2500.
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.Value, e = 0.022f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.Value, e = 0.027f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.Value, e = 0.035f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.Value, e = 0.038f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.Value, e = 0.040f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.Value, e = 0.043f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.Value, e = 0.051f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.Value, e = 0.056f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.Value, e = 0.062f, L2Lanes = 56, L4Lanes = 84 });
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.Value, e = 0.069f, L2Lanes = 56, L4Lanes = 84 });
                // Lane values first rise at radius 600, to 62 and 94.
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.Value, e = 0.078f, L2Lanes = 62, L4Lanes = 94 });
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.Value, e = 0.089f, L2Lanes = 71, L4Lanes = 107 });
                // Smallest radius of block 100, 400, with e 0.098.
                map.Add(400, new SuperevelationTableItem() { DesignRadius = 400, eType = SuperelevationValueType.Value, e = 0.098f, L2Lanes = 78, L4Lanes = 117 });


                // Registered under key 100; a lookup below radius 400 in this block finds no row.
                data.Add(100, map);

            }
            #endregion
            /******************************************   110   ***********************************************************************/
            #region   110   ***********************************************************************/
             {
                // Block 110 is the only block with no RC row. After NC at 7000 and 5000 it goes
                // straight to Value rows, from 3000 down to 500.
                var map = new SortedList<double, SuperevelationTableItem>();
                map.Add(7000, new SuperevelationTableItem() { DesignRadius = 7000, eType = SuperelevationValueType.NC});
                map.Add(5000, new SuperevelationTableItem() { DesignRadius = 5000, eType = SuperelevationValueType.NC});
                // First Value row of block 110: e 0.021 at radius 3000, with L2Lanes 61 and
                // L4Lanes 92 held through radius 800.
                map.Add(3000, new SuperevelationTableItem() { DesignRadius = 3000, eType = SuperelevationValueType.Value, e=0.021f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(2500, new SuperevelationTableItem() { DesignRadius = 2500, eType = SuperelevationValueType.Value, e = 0.025f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(2000, new SuperevelationTableItem() { DesignRadius = 2000, eType = SuperelevationValueType.Value, e = 0.031f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(1500, new SuperevelationTableItem() { DesignRadius = 1500, eType = SuperelevationValueType.Value, e = 0.041f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(1400, new SuperevelationTableItem() { DesignRadius = 1400, eType = SuperelevationValueType.Value, e = 0.043f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(1300, new SuperevelationTableItem() { DesignRadius = 1300, eType = SuperelevationValueType.Value, e = 0.046f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(1200, new SuperevelationTableItem() { DesignRadius = 1200, eType = SuperelevationValueType.Value, e = 0.050f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(1000, new SuperevelationTableItem() { DesignRadius = 1000, eType = SuperelevationValueType.Value, e = 0.059f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(900, new SuperevelationTableItem() { DesignRadius = 900, eType = SuperelevationValueType.Value, e = 0.064f, L2Lanes = 61, L4Lanes = 92 });
                map.Add(800, new SuperevelationTableItem() { DesignRadius = 800, eType = SuperelevationValueType.Value, e = 0.071f, L2Lanes = 61, L4Lanes = 92 });
                // Lane values first rise at radius 700, to 69 and 103.
                map.Add(700, new SuperevelationTableItem() { DesignRadius = 700, eType = SuperelevationValueType.Value, e = 0.080f, L2Lanes = 69, L4Lanes = 103 });
                map.Add(600, new SuperevelationTableItem() { DesignRadius = 600, eType = SuperelevationValueType.Value, e = 0.090f, L2Lanes = 77, L4Lanes = 116 });
                // Smallest radius in block 110 and the largest block minimum in the table: radius
                // 500, with e 0.099.
                map.Add(500, new SuperevelationTableItem() { DesignRadius = 500, eType = SuperelevationValueType.Value, e = 0.099f, L2Lanes = 85, L4Lanes = 127 });



                // Last block registered. The dictionary now holds ten keys, 20 through 110.
                data.Add(110, map);

            }
            #endregion
            // Goes back to the static constructor, which stores it in _data; nothing in the class
            // rebuilds it afterwards.
            return data;
        }
    }
}
