/*
 * Builds one fixed lookup table of rows keyed first by design speed and then by design radius, and
 * serves it through the ISuperelevationStandards members alongside a SixPercent tag and a 0.06
 * cap. The static constructor calls buildTable exactly once per type load and stores the result in
 * the static _data field, which every instance then shares through Data. Each row has one of three
 * kinds: NC rows carry only a radius, RC rows add L2Lanes and L4Lanes, and Value rows also set e.
 * Within every speed, e rises as the radius falls. The largest e in the table equals the 0.06 cap.
 */
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Standards.V1
{
    /// <summary>
    /// Instances hold no state of their own. Every member returns either a constant or the single
    /// static table, so any two instances behave identically and constructing one is cheap.
    /// </summary>
    public class SixPercentSuperelevation : ISuperelevationStandards
    {
        /// <summary>
        /// Shared by every instance and assigned only by the static constructor. Data returns this
        /// same reference rather than a copy, so if a caller adds, removes or edits rows, the
        /// change is seen by every other instance and by every later lookup. Nothing here locks or
        /// freezes the collections.
        /// </summary>
        private static Dictionary<int, SortedList<double, SuperevelationTableItem>> _data;

        /// <summary>
        /// The property has the same name as its type. In the body, SuperETableStandards.SixPercent
        /// binds to the enum member under the C# rule for a member named like its type, so the
        /// property returns a constant and never reads itself recursively.
        /// </summary>
        public Parameters.Road.SuperETableStandards SuperETableStandards => SuperETableStandards.SixPercent;

        /// <summary>
        /// A double cap that matches the largest e in the table. The rows store e as float, and
        /// 0.060f widened to double is slightly below 0.06d, so a test such as e ==
        /// MaxSuperelevation is false for those rows. Compare with a tolerance instead. Speeds 30
        /// through 80 reach 0.060 at their smallest radius, while speeds 90 and 100 stop at 0.059
        /// and speed 20 at 0.057.
        /// </summary>
        public double MaxSuperelevation => 0.06d;

        /// <summary>
        /// 標準的超高表数据
        /// </summary>
        public Dictionary<int, SortedList<double, SuperevelationTableItem>> Data => _data;

        /// <summary>
        /// 初始化
        /// </summary>
        static SixPercentSuperelevation()
        {
            // The CLR runs a static constructor once, before the first instance is created or any
            // static member is touched, and that first run is thread-safe. If buildTable throws,
            // for example on a duplicate key, every later use of the type throws
            // TypeInitializationException instead.
            _data = buildTable();
        }

        /// <summary>
        /// The rows are written from the largest radius to the smallest, but SortedList keeps its
        /// keys in ascending order whatever order they are added in. Index 0 of each list is
        /// therefore the smallest radius, which holds the largest e, and the last index is the
        /// largest NC radius. Each row repeats its key as DesignRadius, and nothing here checks
        /// that the two agree. Keep them equal when editing a row. The blank lines inside the
        /// initializers only group rows visually and have no effect on the order.
        /// </summary>
        private static Dictionary<int, SortedList<double, SuperevelationTableItem>> buildTable()
        {
            // The outer map is keyed by integer speed, and only 20 through 100 in steps of 10 are
            // added. Any other speed, such as 45, has no entry, so the Dictionary indexer throws
            // KeyNotFoundException for it. This class offers no fallback to the nearest speed.
            var data = new Dictionary<int, SortedList<double, SuperevelationTableItem>>();

            //设计行车速度Vtheory
            int vtheory = 20;
            // Speed 20 is the only list whose largest key is 1000 rather than 7000. It is also the
            // only one whose lowest NC row, radius 200, already carries L2Lanes 10 and L4Lanes 15.
            // RC covers 175 down to 140, and Value rows run from 130 (e 0.021) to 20 (e 0.057).
            // The initializer calls SortedList.Add for each pair, so a repeated radius throws
            // ArgumentException during type initialization.
            var list_20 = new SortedList<double, SuperevelationTableItem>
            {
                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.NC } },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.NC } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.NC } },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.NC } },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.NC } },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.NC } },
                { 400d ,new SuperevelationTableItem() { DesignRadius = 400 ,eType=SuperelevationValueType.NC } },
                { 300d ,new SuperevelationTableItem() { DesignRadius = 300 ,eType=SuperelevationValueType.NC } },
                { 250d ,new SuperevelationTableItem() { DesignRadius = 250 ,eType=SuperelevationValueType.NC } },
                { 200d ,new SuperevelationTableItem() { DesignRadius = 200 ,eType=SuperelevationValueType.NC,L2Lanes=10f,L4Lanes=15f } },

                { 175d ,new SuperevelationTableItem() { DesignRadius = 175 ,eType=SuperelevationValueType.RC,L2Lanes=10f,L4Lanes=15f} },
                { 150d ,new SuperevelationTableItem() { DesignRadius = 150 ,eType=SuperelevationValueType.RC,L2Lanes=10f,L4Lanes=15f} },
                { 140d ,new SuperevelationTableItem() { DesignRadius = 140 ,eType=SuperelevationValueType.RC,L2Lanes=10f,L4Lanes=15f } },

                { 130d ,new SuperevelationTableItem() { DesignRadius = 130 ,eType=SuperelevationValueType.Value,e=0.021f,L2Lanes=10f,L4Lanes=15f} },
                { 120d ,new SuperevelationTableItem() { DesignRadius = 120 ,eType=SuperelevationValueType.Value,e=0.022f,L2Lanes=10f,L4Lanes=15f} },
                { 110d ,new SuperevelationTableItem() { DesignRadius = 110 ,eType=SuperelevationValueType.Value,e=0.024f,L2Lanes=10f,L4Lanes=15f} },
                { 100d ,new SuperevelationTableItem() { DesignRadius = 100 ,eType=SuperelevationValueType.Value,e=0.026f,L2Lanes=10f,L4Lanes=15f} },
                { 90d ,new SuperevelationTableItem() { DesignRadius = 90 ,eType=SuperelevationValueType.Value,e=0.028f,L2Lanes=10f,L4Lanes=15f } },
                { 80d ,new SuperevelationTableItem() { DesignRadius = 80 ,eType=SuperelevationValueType.Value,e=0.030f,L2Lanes=10f,L4Lanes=15f} },
                { 70d ,new SuperevelationTableItem() { DesignRadius = 70 ,eType=SuperelevationValueType.Value,e=0.033f ,L2Lanes=11f,L4Lanes=17f} },
                { 60d ,new SuperevelationTableItem() { DesignRadius = 60 ,eType=SuperelevationValueType.Value,e=0.036f ,L2Lanes=12f,L4Lanes=18f} },
                { 50d ,new SuperevelationTableItem() { DesignRadius = 50 ,eType=SuperelevationValueType.Value,e=0.039f ,L2Lanes=13f,L4Lanes=20f} },
                { 40d ,new SuperevelationTableItem() { DesignRadius = 40 ,eType=SuperelevationValueType.Value,e=0.044f ,L2Lanes=15f,L4Lanes=23f} },
                { 30d ,new SuperevelationTableItem() { DesignRadius = 30 ,eType=SuperelevationValueType.Value,e=0.049f ,L2Lanes=16f,L4Lanes=24f} },
                { 20d ,new SuperevelationTableItem() { DesignRadius = 20 ,eType=SuperelevationValueType.Value,e=0.057f ,L2Lanes=19f,L4Lanes=29f} },

            };
            // Dictionary.Add throws ArgumentException if a speed is already present, so each speed
            // may be added only once. The list is stored by reference, so list_20 and the
            // dictionary entry are the same object.
            data.Add(vtheory, list_20);

            //设计行车速度Vtheory
            vtheory = 30;
            // Speed 30 has NC rows from 7000 down to 500 and RC rows at 400 and 300, both carrying
            // 17 and 26. Value rows run from 250 (e 0.023) down to 30 (e 0.060). L2Lanes stays at
            // 17 through radius 130 and then climbs to 29. Worked example: the key 100 gives e
            // 0.041, L2Lanes 20 and L4Lanes 29.
            var list_30 = new SortedList<double, SuperevelationTableItem>
            {
                { 7000d ,new SuperevelationTableItem() { DesignRadius = 7000 ,eType=SuperelevationValueType.NC } },
                { 5000d ,new SuperevelationTableItem() { DesignRadius = 5000 ,eType=SuperelevationValueType.NC } },
                { 3000d ,new SuperevelationTableItem() { DesignRadius = 3000 ,eType=SuperelevationValueType.NC } },
                { 2500d ,new SuperevelationTableItem() { DesignRadius = 2500 ,eType=SuperelevationValueType.NC } },
                { 2000d ,new SuperevelationTableItem() { DesignRadius = 2000 ,eType=SuperelevationValueType.NC } },
                { 1500d ,new SuperevelationTableItem() { DesignRadius = 1500 ,eType=SuperelevationValueType.NC } },
                { 1400d ,new SuperevelationTableItem() { DesignRadius = 1400 ,eType=SuperelevationValueType.NC } },
                { 1300d ,new SuperevelationTableItem() { DesignRadius = 1300 ,eType=SuperelevationValueType.NC } },
                { 1200d ,new SuperevelationTableItem() { DesignRadius = 1200 ,eType=SuperelevationValueType.NC } },

                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.NC } },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.NC } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.NC } },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.NC } },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.NC } },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.NC } },
                { 400d ,new SuperevelationTableItem() { DesignRadius = 400 ,eType=SuperelevationValueType.RC,L2Lanes=17f,L4Lanes=26f } },
                { 300d ,new SuperevelationTableItem() { DesignRadius = 300 ,eType=SuperelevationValueType.RC,L2Lanes=17f,L4Lanes=26f } },
                { 250d ,new SuperevelationTableItem() { DesignRadius = 250 ,eType=SuperelevationValueType.Value ,e=0.023f,L2Lanes=17f,L4Lanes=26f} },
                { 200d ,new SuperevelationTableItem() { DesignRadius = 200 ,eType=SuperelevationValueType.Value ,e=0.028f,L2Lanes=17f,L4Lanes=26f} },
                { 175d ,new SuperevelationTableItem() { DesignRadius = 175 ,eType=SuperelevationValueType.Value ,e=0.030f,L2Lanes=17f,L4Lanes=26f} },
                { 150d ,new SuperevelationTableItem() { DesignRadius = 150 ,eType=SuperelevationValueType.Value ,e=0.033f,L2Lanes=17f,L4Lanes=26f} },
                { 140d ,new SuperevelationTableItem() { DesignRadius = 140 ,eType=SuperelevationValueType.Value ,e=0.035f,L2Lanes=17f,L4Lanes=26f } },
                { 130d ,new SuperevelationTableItem() { DesignRadius = 130 ,eType=SuperelevationValueType.Value ,e=0.036f,L2Lanes=17f,L4Lanes=26f} },
                { 120d ,new SuperevelationTableItem() { DesignRadius = 120 ,eType=SuperelevationValueType.Value ,e=0.038f,L2Lanes=18f,L4Lanes=27f } },
                { 110d ,new SuperevelationTableItem() { DesignRadius = 110 ,eType=SuperelevationValueType.Value ,e=0.039f,L2Lanes=19f,L4Lanes=28f } },
                { 100d ,new SuperevelationTableItem() { DesignRadius = 100 ,eType=SuperelevationValueType.Value ,e=0.041f ,L2Lanes=20f,L4Lanes=29f} },
                { 90d ,new SuperevelationTableItem() { DesignRadius = 90 ,eType=SuperelevationValueType.Value ,e=0.042f,L2Lanes=20f,L4Lanes=30f} },
                { 80d ,new SuperevelationTableItem() { DesignRadius = 80 ,eType=SuperelevationValueType.Value ,e=0.045f,L2Lanes=22f,L4Lanes=32f} },
                { 70d ,new SuperevelationTableItem() { DesignRadius = 70 ,eType=SuperelevationValueType.Value ,e=0.047f,L2Lanes=23f,L4Lanes=34f } },
                { 60d ,new SuperevelationTableItem() { DesignRadius = 60 ,eType=SuperelevationValueType.Value ,e=0.050f,L2Lanes=24f,L4Lanes=36f} },
                { 50d ,new SuperevelationTableItem() { DesignRadius = 50 ,eType=SuperelevationValueType.Value ,e=0.054f,L2Lanes=26f,L4Lanes=39f } },
                { 40d ,new SuperevelationTableItem() { DesignRadius = 40 ,eType=SuperelevationValueType.Value ,e=0.058f,L2Lanes=28f,L4Lanes=42f } },
                { 30d ,new SuperevelationTableItem() { DesignRadius = 30 ,eType=SuperelevationValueType.Value ,e=0.060f,L2Lanes=29f,L4Lanes=43f } },

            };
            // Across the whole table, L4Lanes stays within one unit of 1.5 times L2Lanes. For
            // example, 17 gives 26 (25.5) here, and 33 gives 50 at speed 60. Keep that ratio in
            // mind when adding or correcting a row.
            data.Add(vtheory, list_30);

            //设计行车速度Vtheory
            vtheory = 40;
            // Speed 40 has RC rows at 700 and 600 with 22 and 33. Value rows run from 500 (e
            // 0.021) to 60 (e 0.060). Keys[0] is 60, so any radius below 60 falls outside this
            // list, and a caller must handle that case itself.
            var list_40 = new SortedList<double, SuperevelationTableItem>
            {
                { 7000d ,new SuperevelationTableItem() { DesignRadius = 7000 ,eType=SuperelevationValueType.NC } },
                { 5000d ,new SuperevelationTableItem() { DesignRadius = 5000 ,eType=SuperelevationValueType.NC } },
                { 3000d ,new SuperevelationTableItem() { DesignRadius = 3000 ,eType=SuperelevationValueType.NC } },
                { 2500d ,new SuperevelationTableItem() { DesignRadius = 2500 ,eType=SuperelevationValueType.NC } },
                { 2000d ,new SuperevelationTableItem() { DesignRadius = 2000 ,eType=SuperelevationValueType.NC } },
                { 1500d ,new SuperevelationTableItem() { DesignRadius = 1500 ,eType=SuperelevationValueType.NC } },
                { 1400d ,new SuperevelationTableItem() { DesignRadius = 1400 ,eType=SuperelevationValueType.NC } },
                { 1300d ,new SuperevelationTableItem() { DesignRadius = 1300 ,eType=SuperelevationValueType.NC } },
                { 1200d ,new SuperevelationTableItem() { DesignRadius = 1200 ,eType=SuperelevationValueType.NC } },

                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.NC } },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.NC } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.NC } },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.RC,L2Lanes=22f,L4Lanes=33f } },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.RC,L2Lanes=22f,L4Lanes=33f } },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.Value,e=0.021f,L2Lanes=22f,L4Lanes=33f } },
                { 400d ,new SuperevelationTableItem() { DesignRadius = 400 ,eType=SuperelevationValueType.Value,e=0.025f,L2Lanes=22f,L4Lanes=33f } },
                { 300d ,new SuperevelationTableItem() { DesignRadius = 300 ,eType=SuperelevationValueType.Value,e=0.031f,L2Lanes=22f,L4Lanes=33f } },
                { 250d ,new SuperevelationTableItem() { DesignRadius = 250 ,eType=SuperelevationValueType.Value,e=0.035f,L2Lanes=22f,L4Lanes=33f } },
                { 200d ,new SuperevelationTableItem() { DesignRadius = 200 ,eType=SuperelevationValueType.Value,e=0.039f,L2Lanes=22f,L4Lanes=33f} },
                { 175d ,new SuperevelationTableItem() { DesignRadius = 175 ,eType=SuperelevationValueType.Value,e=0.041f,L2Lanes=22f,L4Lanes=33f} },
                { 150d ,new SuperevelationTableItem() { DesignRadius = 150 ,eType=SuperelevationValueType.Value,e=0.044f ,L2Lanes=23f,L4Lanes=34f} },
                { 140d ,new SuperevelationTableItem() { DesignRadius = 140 ,eType=SuperelevationValueType.Value,e=0.045f,L2Lanes=23f,L4Lanes=35f} },
                { 130d ,new SuperevelationTableItem() { DesignRadius = 130 ,eType=SuperelevationValueType.Value,e=0.046f ,L2Lanes=24f,L4Lanes=36f} },
                { 120d ,new SuperevelationTableItem() { DesignRadius = 120 ,eType=SuperelevationValueType.Value,e=0.048f ,L2Lanes=25f,L4Lanes=37f } },
                { 110d ,new SuperevelationTableItem() { DesignRadius = 110 ,eType=SuperelevationValueType.Value,e=0.050f ,L2Lanes=26f,L4Lanes=39f} },
                { 100d ,new SuperevelationTableItem() { DesignRadius = 100 ,eType=SuperelevationValueType.Value,e=0.052f ,L2Lanes=27f,L4Lanes=40f} },
                { 90d ,new SuperevelationTableItem() { DesignRadius = 90 ,eType=SuperelevationValueType.Value,e=0.054f ,L2Lanes=28f,L4Lanes=42f} },
                { 80d ,new SuperevelationTableItem() { DesignRadius = 80 ,eType=SuperelevationValueType.Value,e=0.056f ,L2Lanes=29f,L4Lanes=43f} },
                { 70d ,new SuperevelationTableItem() { DesignRadius = 70 ,eType=SuperelevationValueType.Value,e=0.058f ,L2Lanes=30f,L4Lanes=45f } },
                { 60d ,new SuperevelationTableItem() { DesignRadius = 60 ,eType=SuperelevationValueType.Value,e=0.060f,L2Lanes=31f,L4Lanes=46f} },
            };
            // Only the listed radii exist as keys. A radius between two rows, such as 450, misses
            // with the SortedList indexer, which throws KeyNotFoundException. Choosing a
            // neighbouring row through Keys or IndexOfKey is left to the caller.
            data.Add(vtheory, list_40);

            //设计行车速度Vtheory
            vtheory = 50;
            // Speed 50 has three RC rows (1000, 900, 800) and Value rows from 700 (e 0.021) to 90
            // (e 0.060). L2Lanes holds at 28 down to radius 175 and then climbs to 32. L4Lanes
            // climbs from 42 to 49.
            var list_50 = new SortedList<double, SuperevelationTableItem>
            {
                { 7000d ,new SuperevelationTableItem() { DesignRadius = 7000 ,eType=SuperelevationValueType.NC } },
                { 5000d ,new SuperevelationTableItem() { DesignRadius = 5000 ,eType=SuperelevationValueType.NC } },
                { 3000d ,new SuperevelationTableItem() { DesignRadius = 3000 ,eType=SuperelevationValueType.NC } },
                { 2500d ,new SuperevelationTableItem() { DesignRadius = 2500 ,eType=SuperelevationValueType.NC } },
                { 2000d ,new SuperevelationTableItem() { DesignRadius = 2000 ,eType=SuperelevationValueType.NC } },
                { 1500d ,new SuperevelationTableItem() { DesignRadius = 1500 ,eType=SuperelevationValueType.NC } },
                { 1400d ,new SuperevelationTableItem() { DesignRadius = 1400 ,eType=SuperelevationValueType.NC } },
                { 1300d ,new SuperevelationTableItem() { DesignRadius = 1300 ,eType=SuperelevationValueType.NC } },
                { 1200d ,new SuperevelationTableItem() { DesignRadius = 1200 ,eType=SuperelevationValueType.NC } },

                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.RC,L2Lanes=28f,L4Lanes=42f} },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.RC,L2Lanes=28f,L4Lanes=42f } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.RC,L2Lanes=28f,L4Lanes=42f } },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.Value,e=0.021f ,L2Lanes=28f,L4Lanes=42f} },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.Value,e=0.024f ,L2Lanes=28f,L4Lanes=42f} },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.Value,e=0.028f,L2Lanes=28f,L4Lanes=42f } },
                { 400d ,new SuperevelationTableItem() { DesignRadius = 400 ,eType=SuperelevationValueType.Value,e=0.033f ,L2Lanes=28f,L4Lanes=42f} },
                { 300d ,new SuperevelationTableItem() { DesignRadius = 300 ,eType=SuperelevationValueType.Value,e=0.039f ,L2Lanes=28f,L4Lanes=42f} },
                { 250d ,new SuperevelationTableItem() { DesignRadius = 250 ,eType=SuperelevationValueType.Value,e=0.042f ,L2Lanes=28f,L4Lanes=42f} },
                { 200d ,new SuperevelationTableItem() { DesignRadius = 200 ,eType=SuperelevationValueType.Value,e=0.047f ,L2Lanes=28f,L4Lanes=42f} },
                { 175d ,new SuperevelationTableItem() { DesignRadius = 175 ,eType=SuperelevationValueType.Value,e=0.050f ,L2Lanes=28f,L4Lanes=42f} },
                { 150d ,new SuperevelationTableItem() { DesignRadius = 150 ,eType=SuperelevationValueType.Value,e=0.053f,L2Lanes=29f,L4Lanes=43f} },
                { 140d ,new SuperevelationTableItem() { DesignRadius = 140 ,eType=SuperelevationValueType.Value,e=0.054f,L2Lanes=29f,L4Lanes=44f} },
                { 130d ,new SuperevelationTableItem() { DesignRadius = 130 ,eType=SuperelevationValueType.Value,e=0.056f ,L2Lanes=30f,L4Lanes=45f} },
                { 120d ,new SuperevelationTableItem() { DesignRadius = 120 ,eType=SuperelevationValueType.Value,e=0.057f,L2Lanes=31f,L4Lanes=46f } },
                { 110d ,new SuperevelationTableItem() { DesignRadius = 110 ,eType=SuperelevationValueType.Value,e=0.058f ,L2Lanes=31f,L4Lanes=47f} },
                { 100d ,new SuperevelationTableItem() { DesignRadius = 100 ,eType=SuperelevationValueType.Value,e=0.059f ,L2Lanes=32f,L4Lanes=48f} },
                { 90d ,new SuperevelationTableItem() { DesignRadius = 90 ,eType=SuperelevationValueType.Value,e=0.060f ,L2Lanes=32f,L4Lanes=49f} },

            };
            // At any radius that several speeds share, e is larger for the higher speed. At radius
            // 200, for example, e goes from 0.028 at speed 30 to 0.039, 0.047 and 0.055, reaching
            // 0.060 at speed 70. Check a new row against its neighbours in the other speeds.
            data.Add(vtheory, list_50);

            //设计行车速度Vtheory
            vtheory = 60;
            // Speed 60 becomes RC at 1300 and 1200 and starts Value rows at 1000 with e 0.021. It
            // ends at 140 with e 0.060. L2Lanes and L4Lanes stay at 33 and 50 down to radius 200,
            // then rise to 36 and 54.
            var list_60 = new SortedList<double, SuperevelationTableItem>
            {
                { 7000d ,new SuperevelationTableItem() { DesignRadius = 7000 ,eType=SuperelevationValueType.NC } },
                { 5000d ,new SuperevelationTableItem() { DesignRadius = 5000 ,eType=SuperelevationValueType.NC } },
                { 3000d ,new SuperevelationTableItem() { DesignRadius = 3000 ,eType=SuperelevationValueType.NC } },
                { 2500d ,new SuperevelationTableItem() { DesignRadius = 2500 ,eType=SuperelevationValueType.NC } },
                { 2000d ,new SuperevelationTableItem() { DesignRadius = 2000 ,eType=SuperelevationValueType.NC } },
                { 1500d ,new SuperevelationTableItem() { DesignRadius = 1500 ,eType=SuperelevationValueType.NC } },
                { 1400d ,new SuperevelationTableItem() { DesignRadius = 1400 ,eType=SuperelevationValueType.NC } },
                { 1300d ,new SuperevelationTableItem() { DesignRadius = 1300 ,eType=SuperelevationValueType.RC,L2Lanes=33f,L4Lanes=50f} },
                { 1200d ,new SuperevelationTableItem() { DesignRadius = 1200 ,eType=SuperelevationValueType.RC,L2Lanes=33f,L4Lanes=50f} },

                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.Value ,e=0.021f,L2Lanes=33f,L4Lanes=50f} },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.Value ,e=0.023f,L2Lanes=33f,L4Lanes=50f } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.Value ,e=0.025f,L2Lanes=33f,L4Lanes=50f } },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.Value ,e=0.028f,L2Lanes=33f,L4Lanes=50f } },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.Value ,e=0.031f,L2Lanes=33f,L4Lanes=50f} },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.Value ,e=0.035f,L2Lanes=33f,L4Lanes=50f} },
                { 400d ,new SuperevelationTableItem() { DesignRadius = 400 ,eType=SuperelevationValueType.Value ,e=0.040f,L2Lanes=33f,L4Lanes=50f} },
                { 300d ,new SuperevelationTableItem() { DesignRadius = 300 ,eType=SuperelevationValueType.Value ,e=0.046f,L2Lanes=33f,L4Lanes=50f} },
                { 250d ,new SuperevelationTableItem() { DesignRadius = 250 ,eType=SuperelevationValueType.Value ,e=0.050f,L2Lanes=33f,L4Lanes=50f} },
                { 200d ,new SuperevelationTableItem() { DesignRadius = 200 ,eType=SuperelevationValueType.Value ,e=0.055f,L2Lanes=33f,L4Lanes=50f} },
                { 175d ,new SuperevelationTableItem() { DesignRadius = 175 ,eType=SuperelevationValueType.Value ,e=0.058f,L2Lanes=35f,L4Lanes=52f} },
                { 150d ,new SuperevelationTableItem() { DesignRadius = 150 ,eType=SuperelevationValueType.Value ,e=0.059f,L2Lanes=35f,L4Lanes=53f} },
                { 140d ,new SuperevelationTableItem() { DesignRadius = 140 ,eType=SuperelevationValueType.Value ,e=0.060f ,L2Lanes=36f,L4Lanes=54f} },
            };
            // Smallest keys so far: speed 20 ends at 20, speed 30 at 30, speed 40 at 60, speed 50
            // at 90 and speed 60 at 140. The minimum radius grows with speed, and so does the
            // boundary where NC rows stop.
            data.Add(vtheory, list_60);

            //设计行车速度Vtheory
            vtheory = 70;
            // Speed 70 has RC rows at 1500 and 1400 and Value rows from 1300 (e 0.021) to 200 (e
            // 0.060). Every RC and Value row here carries the same 39 and 59, so L2Lanes and
            // L4Lanes do not vary with radius at this speed.
            var list_70 = new SortedList<double, SuperevelationTableItem>
            {
                { 7000d ,new SuperevelationTableItem() { DesignRadius = 7000 ,eType=SuperelevationValueType.NC } },
                { 5000d ,new SuperevelationTableItem() { DesignRadius = 5000 ,eType=SuperelevationValueType.NC } },
                { 3000d ,new SuperevelationTableItem() { DesignRadius = 3000 ,eType=SuperelevationValueType.NC } },
                { 2500d ,new SuperevelationTableItem() { DesignRadius = 2500 ,eType=SuperelevationValueType.NC } },
                { 2000d ,new SuperevelationTableItem() { DesignRadius = 2000 ,eType=SuperelevationValueType.NC } },
                { 1500d ,new SuperevelationTableItem() { DesignRadius = 1500 ,eType=SuperelevationValueType.RC,L2Lanes=39f,L4Lanes=59f} },
                { 1400d ,new SuperevelationTableItem() { DesignRadius = 1400 ,eType=SuperelevationValueType.RC,L2Lanes=39f,L4Lanes=59f} },

                { 1300d ,new SuperevelationTableItem() { DesignRadius = 1300 ,eType=SuperelevationValueType.Value ,e=0.021f,L2Lanes=39f,L4Lanes=59f} },
                { 1200d ,new SuperevelationTableItem() { DesignRadius = 1200 ,eType=SuperelevationValueType.Value ,e=0.022f,L2Lanes=39f,L4Lanes=59f} },
                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.Value ,e=0.026f,L2Lanes=39f,L4Lanes=59f} },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.Value ,e=0.028f,L2Lanes=39f,L4Lanes=59f } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.Value ,e=0.031f,L2Lanes=39f,L4Lanes=59f } },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.Value ,e=0.034f,L2Lanes=39f,L4Lanes=59f } },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.Value ,e=0.038f,L2Lanes=39f,L4Lanes=59f} },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.Value ,e=0.042f,L2Lanes=39f,L4Lanes=59f} },
                { 400d ,new SuperevelationTableItem() { DesignRadius = 400 ,eType=SuperelevationValueType.Value ,e=0.047f,L2Lanes=39f,L4Lanes=59f} },
                { 300d ,new SuperevelationTableItem() { DesignRadius = 300 ,eType=SuperelevationValueType.Value ,e=0.054f,L2Lanes=39f,L4Lanes=59f} },
                { 250d ,new SuperevelationTableItem() { DesignRadius = 250 ,eType=SuperelevationValueType.Value ,e=0.057f,L2Lanes=39f,L4Lanes=59f} },
                { 200d ,new SuperevelationTableItem() { DesignRadius = 200 ,eType=SuperelevationValueType.Value ,e=0.060f,L2Lanes=39f,L4Lanes=59f} },
            };
            // Speed 70 is the first speed whose radius 1300 is a Value row rather than NC or RC.
            // Speed 60 keeps 1300 as RC.
            data.Add(vtheory, list_70);

            //设计行车速度Vtheory
            vtheory = 80;
            // Speed 80 has a single RC row, at 2000. Value rows start at 1500 with e 0.022 and end
            // at 250 with e 0.060. Every row that carries lane values uses 44 and 66.
            var list_80 = new SortedList<double, SuperevelationTableItem>
            {
                { 7000d ,new SuperevelationTableItem() { DesignRadius = 7000 ,eType=SuperelevationValueType.NC } },
                { 5000d ,new SuperevelationTableItem() { DesignRadius = 5000 ,eType=SuperelevationValueType.NC } },
                { 3000d ,new SuperevelationTableItem() { DesignRadius = 3000 ,eType=SuperelevationValueType.NC } },
                { 2500d ,new SuperevelationTableItem() { DesignRadius = 2500 ,eType=SuperelevationValueType.NC } },
                { 2000d ,new SuperevelationTableItem() { DesignRadius = 2000 ,eType=SuperelevationValueType.RC,L2Lanes=44f,L4Lanes=66f} },

                { 1500d ,new SuperevelationTableItem() { DesignRadius = 1500 ,eType=SuperelevationValueType.Value ,e=0.022f,L2Lanes=44f,L4Lanes=66f} },
                { 1400d ,new SuperevelationTableItem() { DesignRadius = 1400 ,eType=SuperelevationValueType.Value ,e=0.024f,L2Lanes=44f,L4Lanes=66f} },
                { 1300d ,new SuperevelationTableItem() { DesignRadius = 1300 ,eType=SuperelevationValueType.Value ,e=0.025f,L2Lanes=44f,L4Lanes=66f} },
                { 1200d ,new SuperevelationTableItem() { DesignRadius = 1200 ,eType=SuperelevationValueType.Value ,e=0.027f,L2Lanes=44f,L4Lanes=66f} },
                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.Value ,e=0.031f,L2Lanes=44f,L4Lanes=66f} },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.Value ,e=0.034f,L2Lanes=44f,L4Lanes=66f } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.Value ,e=0.036f,L2Lanes=44f,L4Lanes=66f } },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.Value ,e=0.040f,L2Lanes=44f,L4Lanes=66f} },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.Value ,e=0.043f,L2Lanes=44f,L4Lanes=66f} },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.Value ,e=0.048f,L2Lanes=44f,L4Lanes=66f} },
                { 400d ,new SuperevelationTableItem() { DesignRadius = 400 ,eType=SuperelevationValueType.Value ,e=0.053f,L2Lanes=44f,L4Lanes=66f} },
                { 300d ,new SuperevelationTableItem() { DesignRadius = 300 ,eType=SuperelevationValueType.Value ,e=0.059f,L2Lanes=44f,L4Lanes=66f} },
                { 250d ,new SuperevelationTableItem() { DesignRadius = 250 ,eType=SuperelevationValueType.Value ,e=0.060f,L2Lanes=44f,L4Lanes=66f} },
            };
            // For speed 80, a radius of 2500 or more maps only to NC rows. The key 2000 is the
            // sole RC boundary.
            data.Add(vtheory, list_80);

            //设计行车速度Vtheory
            vtheory = 90;
            // Speed 90 has only 7000, 5000 and 3000 as NC, and a single RC row at 2500 with 50 and
            // 75. Value rows run from 2000 (e 0.021) to 400 (e 0.059). No row at this speed
            // reaches the 0.06 cap.
            var list_90 = new SortedList<double, SuperevelationTableItem>
            {
                { 7000d ,new SuperevelationTableItem() { DesignRadius = 7000 ,eType=SuperelevationValueType.NC } },
                { 5000d ,new SuperevelationTableItem() { DesignRadius = 5000 ,eType=SuperelevationValueType.NC } },
                { 3000d ,new SuperevelationTableItem() { DesignRadius = 3000 ,eType=SuperelevationValueType.NC } },
                { 2500d ,new SuperevelationTableItem() { DesignRadius = 2500 ,eType=SuperelevationValueType.RC,L2Lanes=50f,L4Lanes=75f} },

                { 2000d ,new SuperevelationTableItem() { DesignRadius = 2000 ,eType=SuperelevationValueType.Value ,e=0.021f,L2Lanes=50f,L4Lanes=75f} },
                { 1500d ,new SuperevelationTableItem() { DesignRadius = 1500 ,eType=SuperelevationValueType.Value ,e=0.027f,L2Lanes=50f,L4Lanes=75f} },
                { 1400d ,new SuperevelationTableItem() { DesignRadius = 1400 ,eType=SuperelevationValueType.Value ,e=0.028f,L2Lanes=50f,L4Lanes=75f} },
                { 1300d ,new SuperevelationTableItem() { DesignRadius = 1300 ,eType=SuperelevationValueType.Value ,e=0.030f,L2Lanes=50f,L4Lanes=75f} },
                { 1200d ,new SuperevelationTableItem() { DesignRadius = 1200 ,eType=SuperelevationValueType.Value ,e=0.032f,L2Lanes=50f,L4Lanes=75f} },
                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.Value ,e=0.036f,L2Lanes=50f,L4Lanes=75f} },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.Value ,e=0.039f,L2Lanes=50f,L4Lanes=75f } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.Value ,e=0.042f,L2Lanes=50f,L4Lanes=75f} },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.Value ,e=0.046f,L2Lanes=50f,L4Lanes=75f} },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.Value ,e=0.050f,L2Lanes=50f,L4Lanes=75f} },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.Value ,e=0.054f,L2Lanes=50f,L4Lanes=75f} },
                { 400d ,new SuperevelationTableItem() { DesignRadius = 400 ,eType=SuperelevationValueType.Value ,e=0.059f,L2Lanes=50f,L4Lanes=75f} },
            };
            // The last index of list_90 is 7000 and Keys[0] is 400, so the list spans 400 to 7000
            // after sorting.
            data.Add(vtheory, list_90);

            //设计行车速度Vtheory
            vtheory = 100;
            // Speed 100 keeps only two NC rows, 7000 and 5000, and has RC rows at 3000 and 2500
            // with 56 and 84. Its first Value row, 2000, starts at e 0.025, whereas every other
            // speed starts between 0.021 and 0.023. The rows end at 500 with e 0.059.
            var list_100 = new SortedList<double, SuperevelationTableItem>
            {
                { 7000d ,new SuperevelationTableItem() { DesignRadius = 7000 ,eType=SuperelevationValueType.NC } },
                { 5000d ,new SuperevelationTableItem() { DesignRadius = 5000 ,eType=SuperelevationValueType.NC } },
                { 3000d ,new SuperevelationTableItem() { DesignRadius = 3000 ,eType=SuperelevationValueType.RC,L2Lanes=56f,L4Lanes=84f} },

                { 2500d ,new SuperevelationTableItem() { DesignRadius = 2500 ,eType=SuperelevationValueType.RC,L2Lanes=56f,L4Lanes=84f} },
                { 2000d ,new SuperevelationTableItem() { DesignRadius = 2000 ,eType=SuperelevationValueType.Value ,e=0.025f,L2Lanes=56f,L4Lanes=84f} },
                { 1500d ,new SuperevelationTableItem() { DesignRadius = 1500 ,eType=SuperelevationValueType.Value ,e=0.031f,L2Lanes=56f,L4Lanes=84f} },
                { 1400d ,new SuperevelationTableItem() { DesignRadius = 1400 ,eType=SuperelevationValueType.Value ,e=0.033f,L2Lanes=56f,L4Lanes=84f} },
                { 1300d ,new SuperevelationTableItem() { DesignRadius = 1300 ,eType=SuperelevationValueType.Value ,e=0.035f,L2Lanes=56f,L4Lanes=84f} },
                { 1200d ,new SuperevelationTableItem() { DesignRadius = 1200 ,eType=SuperelevationValueType.Value ,e=0.037f,L2Lanes=56f,L4Lanes=84f} },
                { 1000d ,new SuperevelationTableItem() { DesignRadius = 1000 ,eType=SuperelevationValueType.Value ,e=0.042f,L2Lanes=56f,L4Lanes=84f} },
                { 900d ,new SuperevelationTableItem() { DesignRadius = 900 ,eType=SuperelevationValueType.Value ,e=0.045f,L2Lanes=56f,L4Lanes=84f } },
                { 800d ,new SuperevelationTableItem() { DesignRadius = 800 ,eType=SuperelevationValueType.Value ,e=0.049f,L2Lanes=56f,L4Lanes=84f} },
                { 700d ,new SuperevelationTableItem() { DesignRadius = 700 ,eType=SuperelevationValueType.Value ,e=0.052f,L2Lanes=56f,L4Lanes=84f} },
                { 600d ,new SuperevelationTableItem() { DesignRadius = 600 ,eType=SuperelevationValueType.Value ,e=0.056f,L2Lanes=56f,L4Lanes=84f} },
                { 500d ,new SuperevelationTableItem() { DesignRadius = 500 ,eType=SuperelevationValueType.Value ,e=0.059f,L2Lanes=56f,L4Lanes=84f} },
            };
            // After this Add, the dictionary holds nine speeds, from 20 to 100 in steps of 10,
            // each mapping to its own sorted radius list.
            data.Add(vtheory, list_100);

            // Returns the newly built table. The static constructor is the only caller, so this
            // runs once, and the same object lives in _data for as long as the type is loaded.
            return data;
        }
    }
}
