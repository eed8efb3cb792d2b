/*
 * Holds a fixed lookup table of cross-slope values, keyed first by design speed and then by curve
 * radius, for a table whose steepest stored e is 0.06. The static constructor calls BuildTable
 * once and stores the result in the static field _data, which Data then hands to callers; the
 * other two properties only return constants. There are twelve speed keys, 20 to 130 in steps of
 * 10. Under each speed, rows run from radius 7000 down to a speed-specific minimum, and each row
 * is tagged NC, RC or Value. Only Value rows set e, and only RC and Value rows set L2Lanes and
 * L4Lanes, so NC rows keep whatever defaults SuperevelationTableItem gives those members. Within
 * every speed, e rises or stays level as radius falls.
 */
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    /// <summary>
    /// 6%超高缓和段
    /// </summary>
    public class SixPercentSuperelevation : ISuperelevationStandards
    {
        /// <summary>
        /// This identifies which table standard this class supplies. The value is fixed, so every
        /// instance reports SixPercent.
        /// </summary>
        public SuperETableStandards SuperETableStandards
        {
            // This getter reads no field. Reaching it needs an instance, and the static
            // constructor runs before the first instance is created. So if BuildTable fails, the
            // failure surfaces before this getter can ever be called.
            get
            {
                // The property has the same name and type as the enum it returns. C# therefore
                // resolves SuperETableStandards.SixPercent against the enum type, not against this
                // property, so the getter returns the constant and does not call itself.
                return SuperETableStandards.SixPercent;
            }
        }

        /// <summary>
        /// This is the cap on banking for this table. No e value in Data exceeds it: the largest
        /// stored is 0.06f, and several speeds end exactly on it.
        /// </summary>
        public double MaxSuperelevation
        {
            // Stored as a double, whereas each row's e is a float. For example, 0.06f widened to
            // double is not exactly 0.06. So a test for equality between a row's e and this value
            // can fail even for the rows that sit at the cap.
            get { return 0.06; }
        }
        /// <summary>
        /// 键:设计速度 值:超高速度及对应的超高值
        /// </summary>
        public Dictionary<int, SortedList<double, SuperevelationTableItem>> Data { get => _data; }

        /// <summary>
        /// One table is shared by every instance because the field is static, and it is filled once
        /// by the static constructor. Data hands out this same dictionary and the same sorted
        /// lists, not copies, so any change a caller makes to them is seen by every user of this
        /// standard for the rest of the process.
        /// </summary>
        private static readonly Dictionary<int, SortedList<double, SuperevelationTableItem>> _data;

        /// <summary>
        /// This runs once per AppDomain, before the first use of the type. If BuildTable throws,
        /// for example on a duplicate key, the type cannot be used at all: every later access to it
        /// throws TypeInitializationException, not just the first.
        /// </summary>
        static SixPercentSuperelevation()
        {
            // A static readonly field can be assigned only here or in its initializer, so this is
            // its one assignment. BuildTable fills a local dictionary completely before returning
            // it. The runtime also holds other threads until the static constructor finishes, so
            // no caller sees a half-built table. Readonly fixes only the reference: entries and
            // rows inside the dictionary can still be added, removed or replaced through Data.
            _data = BuildTable();
        }
        /// <summary>
        /// 创建超高表
        /// </summary>
        /// <returns></returns>
        private static Dictionary<int, SortedList<double, SuperevelationTableItem>> BuildTable()
        {
            // Outer key is the design speed as an int. Inner key is the curve radius as a double.
            // Each speed runs from 7000 down to the smallest radius listed for that speed, and
            // that smallest radius rises with speed. It is 20 at speed 20, 60 at speed 40, 300 at
            // speed 80 and 1000 at speed 130. A radius below a speed's last row has no entry here.
            Dictionary<int, SortedList<double, SuperevelationTableItem>> dictionary = new Dictionary<int, SortedList<double, SuperevelationTableItem>>();

            // Rows are written from large radius to small, but SortedList stores its keys in
            // ascending order. Index 0 is therefore always the smallest radius, here 20, and the
            // last index is 7000. Writing the rows in a different order changes nothing. Each
            // row's key must equal its DesignRadius. Repeating a key makes the collection
            // initializer's Add throw ArgumentException, which fails the static constructor.
            dictionary.Add(20, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.NC } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.NC } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.NC } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.NC } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.NC } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.NC } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.NC } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.NC } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.NC } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.NC } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.NC } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.NC } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.NC } },
                { 400d, new SuperevelationTableItem() { DesignRadius = 400, eType= SuperelevationValueType.NC } },
                { 300d, new SuperevelationTableItem() { DesignRadius = 300, eType= SuperelevationValueType.NC } },
                { 250d, new SuperevelationTableItem() { DesignRadius = 250, eType= SuperelevationValueType.NC } },
                { 200d, new SuperevelationTableItem() { DesignRadius = 200, eType= SuperelevationValueType.NC } },
                { 175d, new SuperevelationTableItem() { DesignRadius = 175, eType= SuperelevationValueType.RC, L2Lanes=9, L4Lanes=14 } },
                { 150d, new SuperevelationTableItem() { DesignRadius = 150, eType= SuperelevationValueType.RC, L2Lanes=9, L4Lanes=14 } },
                { 140d, new SuperevelationTableItem() { DesignRadius = 140, eType= SuperelevationValueType.RC, L2Lanes=9, L4Lanes=14 } },
                { 130d, new SuperevelationTableItem() { DesignRadius = 130, eType= SuperelevationValueType.Value, e=0.021f, L2Lanes=9, L4Lanes=14 } },
                { 120d, new SuperevelationTableItem() { DesignRadius = 120, eType= SuperelevationValueType.Value, e=0.022f, L2Lanes=10, L4Lanes=15 } },
                { 110d, new SuperevelationTableItem() { DesignRadius = 110, eType= SuperelevationValueType.Value, e=0.024f, L2Lanes=11, L4Lanes=16 } },
                { 100d, new SuperevelationTableItem() { DesignRadius = 100, eType= SuperelevationValueType.Value, e=0.025f, L2Lanes=11, L4Lanes=17 } },
                { 90d, new SuperevelationTableItem() { DesignRadius = 90, eType= SuperelevationValueType.Value, e=0.027f, L2Lanes=12, L4Lanes=18 } },
                { 80d, new SuperevelationTableItem() { DesignRadius = 80, eType= SuperelevationValueType.Value, e=0.03f, L2Lanes=14, L4Lanes=20 } },
                { 70d, new SuperevelationTableItem() { DesignRadius = 70, eType= SuperelevationValueType.Value, e=0.032f, L2Lanes=14, L4Lanes=22 } },
                { 60d, new SuperevelationTableItem() { DesignRadius = 60, eType= SuperelevationValueType.Value, e=0.035f, L2Lanes=15, L4Lanes=24 } },
                { 50d, new SuperevelationTableItem() { DesignRadius = 50, eType= SuperelevationValueType.Value, e=0.036f, L2Lanes=17, L4Lanes=26 } },
                { 40d, new SuperevelationTableItem() { DesignRadius = 40, eType= SuperelevationValueType.Value, e=0.042f, L2Lanes=19, L4Lanes=28 } },
                { 30d, new SuperevelationTableItem() { DesignRadius = 30, eType= SuperelevationValueType.Value, e=0.047f, L2Lanes=21, L4Lanes=32 } },
                { 20d, new SuperevelationTableItem() { DesignRadius = 20, eType= SuperelevationValueType.Value, e=0.055f, L2Lanes=23, L4Lanes=37 } },
            });


            // At speed 30 the RC band is 400 to 250, with L2Lanes=10 and L4Lanes=14. The last row,
            // radius 30, reaches the cap of 0.06 given by MaxSuperelevation.
            dictionary.Add(30, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.NC } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.NC } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.NC } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.NC } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.NC } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.NC } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.NC } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.NC } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.NC } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.NC } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.NC } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.NC } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.NC } },
                { 400d, new SuperevelationTableItem() { DesignRadius = 400, eType= SuperelevationValueType.RC, L2Lanes=10, L4Lanes=14 } },
                { 300d, new SuperevelationTableItem() { DesignRadius = 300, eType= SuperelevationValueType.RC, L2Lanes=10, L4Lanes=14 } },
                { 250d, new SuperevelationTableItem() { DesignRadius = 250, eType= SuperelevationValueType.RC, L2Lanes=10, L4Lanes=14 } },
                { 200d, new SuperevelationTableItem() { DesignRadius = 200, eType= SuperelevationValueType.Value, e=0.028f, L2Lanes=13, L4Lanes=20 } },
                { 175d, new SuperevelationTableItem() { DesignRadius = 175, eType= SuperelevationValueType.Value, e=0.03f, L2Lanes=14, L4Lanes=22 } },
                { 150d, new SuperevelationTableItem() { DesignRadius = 150, eType= SuperelevationValueType.Value, e=0.033f, L2Lanes=16, L4Lanes=24 } },
                { 140d, new SuperevelationTableItem() { DesignRadius = 140, eType= SuperelevationValueType.Value, e=0.035f, L2Lanes=17, L4Lanes=25 } },
                { 130d, new SuperevelationTableItem() { DesignRadius = 130, eType= SuperelevationValueType.Value, e=0.036f, L2Lanes=17, L4Lanes=25 } },
                { 120d, new SuperevelationTableItem() { DesignRadius = 120, eType= SuperelevationValueType.Value, e=0.038f, L2Lanes=18, L4Lanes=27 } },
                { 110d, new SuperevelationTableItem() { DesignRadius = 110, eType= SuperelevationValueType.Value, e=0.039f, L2Lanes=19, L4Lanes=28 } },
                { 100d, new SuperevelationTableItem() { DesignRadius = 100, eType= SuperelevationValueType.Value, e=0.041f, L2Lanes=20, L4Lanes=30 } },
                { 90d, new SuperevelationTableItem() { DesignRadius = 90, eType= SuperelevationValueType.Value, e=0.042f, L2Lanes=20, L4Lanes=30 } },
                { 80d, new SuperevelationTableItem() { DesignRadius = 80, eType= SuperelevationValueType.Value, e=0.045f, L2Lanes=22, L4Lanes=32 } },
                { 70d, new SuperevelationTableItem() { DesignRadius = 70, eType= SuperelevationValueType.Value, e=0.047f, L2Lanes=23, L4Lanes=34 } },
                { 60d, new SuperevelationTableItem() { DesignRadius = 60, eType= SuperelevationValueType.Value, e=0.05f, L2Lanes=24, L4Lanes=36 } },
                { 50d, new SuperevelationTableItem() { DesignRadius = 50, eType= SuperelevationValueType.Value, e=0.054f, L2Lanes=26, L4Lanes=39 } },
                { 40d, new SuperevelationTableItem() { DesignRadius = 40, eType= SuperelevationValueType.Value, e=0.058f, L2Lanes=28, L4Lanes=42 } },
                { 30d, new SuperevelationTableItem() { DesignRadius = 30, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=29, L4Lanes=43 } },
            });


            // At speed 40 the RC band is 700 to 400, with L2Lanes=13 and L4Lanes=19. The last row,
            // radius 60, has e=0.06.
            dictionary.Add(40, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.NC } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.NC } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.NC } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.NC } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.NC } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.NC } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.NC } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.NC } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.NC } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.NC } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.RC, L2Lanes=13, L4Lanes=19 } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.RC, L2Lanes=13, L4Lanes=19 } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.RC, L2Lanes=13, L4Lanes=19 } },
                { 400d, new SuperevelationTableItem() { DesignRadius = 400, eType= SuperelevationValueType.RC, L2Lanes=13, L4Lanes=19 } },
                { 300d, new SuperevelationTableItem() { DesignRadius = 300, eType= SuperelevationValueType.Value, e=0.031f, L2Lanes=16, L4Lanes=24 } },
                { 250d, new SuperevelationTableItem() { DesignRadius = 250, eType= SuperelevationValueType.Value, e=0.035f, L2Lanes=18, L4Lanes=27 } },
                { 200d, new SuperevelationTableItem() { DesignRadius = 200, eType= SuperelevationValueType.Value, e=0.039f, L2Lanes=20, L4Lanes=30 } },
                { 175d, new SuperevelationTableItem() { DesignRadius = 175, eType= SuperelevationValueType.Value, e=0.041f, L2Lanes=21, L4Lanes=32 } },
                { 150d, new SuperevelationTableItem() { DesignRadius = 150, eType= SuperelevationValueType.Value, e=0.044f, L2Lanes=23, L4Lanes=34 } },
                { 140d, new SuperevelationTableItem() { DesignRadius = 140, eType= SuperelevationValueType.Value, e=0.045f, L2Lanes=23, L4Lanes=35 } },
                { 130d, new SuperevelationTableItem() { DesignRadius = 130, eType= SuperelevationValueType.Value, e=0.046f, L2Lanes=24, L4Lanes=35 } },
                { 120d, new SuperevelationTableItem() { DesignRadius = 120, eType= SuperelevationValueType.Value, e=0.048f, L2Lanes=25, L4Lanes=37 } },
                { 110d, new SuperevelationTableItem() { DesignRadius = 110, eType= SuperelevationValueType.Value, e=0.05f, L2Lanes=26, L4Lanes=39 } },
                { 100d, new SuperevelationTableItem() { DesignRadius = 100, eType= SuperelevationValueType.Value, e=0.052f, L2Lanes=27, L4Lanes=40 } },
                { 90d, new SuperevelationTableItem() { DesignRadius = 90, eType= SuperelevationValueType.Value, e=0.054f, L2Lanes=28, L4Lanes=42 } },
                { 80d, new SuperevelationTableItem() { DesignRadius = 80, eType= SuperelevationValueType.Value, e=0.056f, L2Lanes=29, L4Lanes=43 } },
                { 70d, new SuperevelationTableItem() { DesignRadius = 70, eType= SuperelevationValueType.Value, e=0.058f, L2Lanes=30, L4Lanes=45 } },
                { 60d, new SuperevelationTableItem() { DesignRadius = 60, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=31, L4Lanes=46 } },
            });


            // At speed 50 the RC band is 1000 to 600. Value rows start at radius 500 with e=0.028,
            // and e reaches 0.06 at radius 100, which is held again at radius 90.
            dictionary.Add(50, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.NC } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.NC } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.NC } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.NC } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.NC } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.NC } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.NC } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21 } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21 } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21 } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21 } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21 } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.Value, e=0.028f, L2Lanes=15, L4Lanes=23 } },
                { 400d, new SuperevelationTableItem() { DesignRadius = 400, eType= SuperelevationValueType.Value, e=0.033f, L2Lanes=18, L4Lanes=27 } },
                { 300d, new SuperevelationTableItem() { DesignRadius = 300, eType= SuperelevationValueType.Value, e=0.039f, L2Lanes=22, L4Lanes=32 } },
                { 250d, new SuperevelationTableItem() { DesignRadius = 250, eType= SuperelevationValueType.Value, e=0.042f, L2Lanes=23, L4Lanes=35 } },
                { 200d, new SuperevelationTableItem() { DesignRadius = 200, eType= SuperelevationValueType.Value, e=0.047f, L2Lanes=26, L4Lanes=39 } },
                { 175d, new SuperevelationTableItem() { DesignRadius = 175, eType= SuperelevationValueType.Value, e=0.05f, L2Lanes=28, L4Lanes=42 } },
                { 150d, new SuperevelationTableItem() { DesignRadius = 150, eType= SuperelevationValueType.Value, e=0.053f, L2Lanes=29, L4Lanes=44 } },
                { 140d, new SuperevelationTableItem() { DesignRadius = 140, eType= SuperelevationValueType.Value, e=0.054f, L2Lanes=30, L4Lanes=45 } },
                { 130d, new SuperevelationTableItem() { DesignRadius = 130, eType= SuperelevationValueType.Value, e=0.056f, L2Lanes=31, L4Lanes=47 } },
                { 120d, new SuperevelationTableItem() { DesignRadius = 120, eType= SuperelevationValueType.Value, e=0.057f, L2Lanes=32, L4Lanes=47 } },
                { 110d, new SuperevelationTableItem() { DesignRadius = 110, eType= SuperelevationValueType.Value, e=0.058f, L2Lanes=32, L4Lanes=48 } },
                { 100d, new SuperevelationTableItem() { DesignRadius = 100, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=33, L4Lanes=50 } },
                { 90d, new SuperevelationTableItem() { DesignRadius = 90, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=33, L4Lanes=50 } },
            });


            // At speed 60 the RC band is 1400 to 800. e reaches 0.06 at radius 150, and radius 140
            // repeats the same row values.
            dictionary.Add(60, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.NC } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.NC } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.NC } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.NC } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23 } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23 } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23 } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23 } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23 } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23 } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.Value, e=0.028f, L2Lanes=17, L4Lanes=25 } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.Value, e=0.031f, L2Lanes=19, L4Lanes=28 } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.Value, e=0.035f, L2Lanes=21, L4Lanes=32 } },
                { 400d, new SuperevelationTableItem() { DesignRadius = 400, eType= SuperelevationValueType.Value, e=0.04f, L2Lanes=24, L4Lanes=36 } },
                { 300d, new SuperevelationTableItem() { DesignRadius = 300, eType= SuperelevationValueType.Value, e=0.046f, L2Lanes=28, L4Lanes=41 } },
                { 250d, new SuperevelationTableItem() { DesignRadius = 250, eType= SuperelevationValueType.Value, e=0.05f, L2Lanes=30, L4Lanes=45 } },
                { 200d, new SuperevelationTableItem() { DesignRadius = 200, eType= SuperelevationValueType.Value, e=0.055f, L2Lanes=33, L4Lanes=50 } },
                { 175d, new SuperevelationTableItem() { DesignRadius = 175, eType= SuperelevationValueType.Value, e=0.058f, L2Lanes=35, L4Lanes=52 } },
                { 150d, new SuperevelationTableItem() { DesignRadius = 150, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=36, L4Lanes=54 } },
                { 140d, new SuperevelationTableItem() { DesignRadius = 140, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=36, L4Lanes=54 } },
            });


            // At speed 70 the RC band is 1500 to 1200. Radius 1000 has the same lengths as the RC
            // rows, 17 and 26, but it also carries e=0.026. e reaches 0.06 at radius 200.
            dictionary.Add(70, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.NC } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.NC } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.NC } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.RC, L2Lanes=17, L4Lanes=26 } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.RC, L2Lanes=17, L4Lanes=26 } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.RC, L2Lanes=17, L4Lanes=26 } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.RC, L2Lanes=17, L4Lanes=26 } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.Value, e=0.026f, L2Lanes=17, L4Lanes=26 } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.Value, e=0.028f, L2Lanes=18, L4Lanes=27 } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.Value, e=0.031f, L2Lanes=20, L4Lanes=30 } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.Value, e=0.034f, L2Lanes=22, L4Lanes=33 } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.Value, e=0.038f, L2Lanes=25, L4Lanes=37 } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.Value, e=0.042f, L2Lanes=27, L4Lanes=41 } },
                { 400d, new SuperevelationTableItem() { DesignRadius = 400, eType= SuperelevationValueType.Value, e=0.047f, L2Lanes=31, L4Lanes=46 } },
                { 300d, new SuperevelationTableItem() { DesignRadius = 300, eType= SuperelevationValueType.Value, e=0.054f, L2Lanes=35, L4Lanes=53 } },
                { 250d, new SuperevelationTableItem() { DesignRadius = 250, eType= SuperelevationValueType.Value, e=0.058f, L2Lanes=38, L4Lanes=57 } },
                { 200d, new SuperevelationTableItem() { DesignRadius = 200, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=39, L4Lanes=59 } },
            });


            // At speed 80 the RC band is 2000 to 1400. e reaches 0.06 at the smallest radius, 300.
            dictionary.Add(80, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.NC } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.NC } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.RC, L2Lanes=18, L4Lanes=27 } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.RC, L2Lanes=18, L4Lanes=27 } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.RC, L2Lanes=18, L4Lanes=27 } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.Value, e=0.027f, L2Lanes=19, L4Lanes=29 } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.Value, e=0.031f, L2Lanes=22, L4Lanes=33 } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.Value, e=0.034f, L2Lanes=24, L4Lanes=37 } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.Value, e=0.036f, L2Lanes=26, L4Lanes=39 } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.Value, e=0.04f, L2Lanes=29, L4Lanes=43 } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.Value, e=0.043f, L2Lanes=31, L4Lanes=46 } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.Value, e=0.048f, L2Lanes=35, L4Lanes=52 } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.Value, e=0.053f, L2Lanes=38, L4Lanes=57 } },
                { 400d, new SuperevelationTableItem() { DesignRadius = 400, eType= SuperelevationValueType.Value, e=0.059f, L2Lanes=42, L4Lanes=64 } },
                { 300d, new SuperevelationTableItem() { DesignRadius = 300, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=43, L4Lanes=65 } },
            });


            // At speed 90 the RC band is 2500 to 2000. The smallest radius, 400, stops at e=0.059,
            // so no row at this speed reaches 0.06.
            dictionary.Add(90, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.NC } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.RC, L2Lanes=19, L4Lanes=28 } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.RC, L2Lanes=19, L4Lanes=28 } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.Value, e=0.027f, L2Lanes=21, L4Lanes=31 } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.Value, e=0.028f, L2Lanes=21, L4Lanes=32 } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.Value, e=0.03f, L2Lanes=23, L4Lanes=34 } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.Value, e=0.032f, L2Lanes=25, L4Lanes=37 } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.Value, e=0.036f, L2Lanes=28, L4Lanes=41 } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.Value, e=0.039f, L2Lanes=30, L4Lanes=45 } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.Value, e=0.042f, L2Lanes=32, L4Lanes=48 } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.Value, e=0.046f, L2Lanes=35, L4Lanes=53 } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.Value, e=0.05f, L2Lanes=38, L4Lanes=57 } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.Value, e=0.054f, L2Lanes=41, L4Lanes=62 } },
                { 400d, new SuperevelationTableItem() { DesignRadius = 400, eType= SuperelevationValueType.Value, e=0.059f, L2Lanes=45, L4Lanes=68 } },
            });


            // At speed 100 the RC band is 3000 to 2000. The smallest radius, 500, has e=0.059.
            dictionary.Add(100, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.RC, L2Lanes=20, L4Lanes=31 } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.RC, L2Lanes=20, L4Lanes=31 } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.RC, L2Lanes=20, L4Lanes=31 } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.Value, e=0.031f, L2Lanes=25, L4Lanes=38 } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.Value, e=0.033f, L2Lanes=27, L4Lanes=41 } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.Value, e=0.035f, L2Lanes=29, L4Lanes=43 } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.Value, e=0.037f, L2Lanes=30, L4Lanes=45 } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.Value, e=0.042f, L2Lanes=34, L4Lanes=52 } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.Value, e=0.045f, L2Lanes=37, L4Lanes=55 } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.Value, e=0.049f, L2Lanes=40, L4Lanes=60 } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.Value, e=0.052f, L2Lanes=43, L4Lanes=64 } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.Value, e=0.056f, L2Lanes=46, L4Lanes=69 } },
                { 500d, new SuperevelationTableItem() { DesignRadius = 500, eType= SuperelevationValueType.Value, e=0.059f, L2Lanes=48, L4Lanes=72 } },
            });


            // At speed 110 the RC band is 3000 to 2500. e reaches 0.06 at radius 600.
            dictionary.Add(110, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.RC, L2Lanes=23, L4Lanes=34 } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.RC, L2Lanes=23, L4Lanes=34 } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.Value, e=0.028f, L2Lanes=25, L4Lanes=37 } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.Value, e=0.036f, L2Lanes=32, L4Lanes=47 } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.Value, e=0.038f, L2Lanes=33, L4Lanes=50 } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.Value, e=0.04f, L2Lanes=35, L4Lanes=53 } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.Value, e=0.042f, L2Lanes=37, L4Lanes=55 } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.Value, e=0.048f, L2Lanes=42, L4Lanes=63 } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.Value, e=0.051f, L2Lanes=45, L4Lanes=67 } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.Value, e=0.054f, L2Lanes=47, L4Lanes=71 } },
                { 700d, new SuperevelationTableItem() { DesignRadius = 700, eType= SuperelevationValueType.Value, e=0.058f, L2Lanes=51, L4Lanes=76 } },
                { 600d, new SuperevelationTableItem() { DesignRadius = 600, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=53, L4Lanes=79 } },
            });


            // At speed 120 only radius 3000 is RC. Value rows start at 2500, and e reaches 0.06 at
            // radius 800.
            dictionary.Add(120, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.RC, L2Lanes=24, L4Lanes=37 } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.Value, e=0.027f, L2Lanes=26, L4Lanes=38 } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.Value, e=0.033f, L2Lanes=31, L4Lanes=47 } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.Value, e=0.042f, L2Lanes=40, L4Lanes=60 } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.Value, e=0.044f, L2Lanes=42, L4Lanes=63 } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.Value, e=0.047f, L2Lanes=45, L4Lanes=67 } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.Value, e=0.05f, L2Lanes=47, L4Lanes=71 } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.Value, e=0.056f, L2Lanes=53, L4Lanes=80 } },
                { 900d, new SuperevelationTableItem() { DesignRadius = 900, eType= SuperelevationValueType.Value, e=0.058f, L2Lanes=55, L4Lanes=82 } },
                { 800d, new SuperevelationTableItem() { DesignRadius = 800, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=57, L4Lanes=85 } },
            });


            // Speed 130 has no RC rows: it goes straight from NC at 5000 to a Value row of e=0.025
            // at 3000. It is the highest speed in the table, and its smallest radius, 1000, has
            // e=0.06.
            dictionary.Add(130, new SortedList<double, SuperevelationTableItem>()
            {
                { 7000d, new SuperevelationTableItem() { DesignRadius = 7000, eType= SuperelevationValueType.NC } },
                { 5000d, new SuperevelationTableItem() { DesignRadius = 5000, eType= SuperelevationValueType.NC } },
                { 3000d, new SuperevelationTableItem() { DesignRadius = 3000, eType= SuperelevationValueType.Value, e=0.025f, L2Lanes=26, L4Lanes=39 } },
                { 2500d, new SuperevelationTableItem() { DesignRadius = 2500, eType= SuperelevationValueType.Value, e=0.03f, L2Lanes=31, L4Lanes=46 } },
                { 2000d, new SuperevelationTableItem() { DesignRadius = 2000, eType= SuperelevationValueType.Value, e=0.037f, L2Lanes=38, L4Lanes=57 } },
                { 1500d, new SuperevelationTableItem() { DesignRadius = 1500, eType= SuperelevationValueType.Value, e=0.047f, L2Lanes=46, L4Lanes=73 } },
                { 1400d, new SuperevelationTableItem() { DesignRadius = 1400, eType= SuperelevationValueType.Value, e=0.05f, L2Lanes=51, L4Lanes=77 } },
                { 1300d, new SuperevelationTableItem() { DesignRadius = 1300, eType= SuperelevationValueType.Value, e=0.053f, L2Lanes=55, L4Lanes=82 } },
                { 1200d, new SuperevelationTableItem() { DesignRadius = 1200, eType= SuperelevationValueType.Value, e=0.055f, L2Lanes=58, L4Lanes=86 } },
                { 1000d, new SuperevelationTableItem() { DesignRadius = 1000, eType= SuperelevationValueType.Value, e=0.06f, L2Lanes=62, L4Lanes=93 } },
            });

            // Only the ten speeds 20, 30 and so on up to 130 are keys. Indexing Data with any
            // other speed throws KeyNotFoundException, while TryGetValue returns false.
            return dictionary;
        }
    }
}
