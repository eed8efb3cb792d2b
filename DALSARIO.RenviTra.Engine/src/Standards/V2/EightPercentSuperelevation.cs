/*
 * Supplies one fixed superelevation table through the ISuperelevationStandards interface: design
 * speed maps to a radius-sorted list of rows, and each row carries an eType, a banking rate e and
 * transition lengths for two-lane (L2Lanes) and four-lane (L4Lanes) roads. The static constructor
 * fills the static table through BuildTable before any member runs, and the instance properties
 * only read constants or that static field, so callers need no setup call. Within each speed, the
 * rows read from the largest radius to the smallest move from NC (no e or lengths set) to RC
 * (lengths only) to Value (e and lengths), and e rises as the radius shrinks. Fields a row does
 * not set keep the defaults of SuperevelationTableItem.
 */
using System.Collections.Generic;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    /// <summary>
    /// Lookup table for a superelevation standard whose banking rate never exceeds 8%. It has no
    /// instance state: every instance exposes the same static table built once in the static
    /// constructor. Design speeds are the dictionary keys (20 to 130 in steps of 10). Each speed
    /// maps to a list of design radii, and each radius holds the crown treatment and the transition
    /// lengths for that combination.
    /// </summary>
    public class EightPercentSuperelevation : ISuperelevationStandards
    {
        /// <summary>
        /// Shared by all instances and built exactly once. The outer key is the design speed. The
        /// inner SortedList is keyed by design radius and orders its keys ascending, even though
        /// BuildTable lists them largest first. So Keys[0] is the smallest radius tabulated for
        /// that speed, and the last key is always 7000.
        /// </summary>
        private static readonly Dictionary<int, SortedList<double, SuperevelationTableItem>> _data;

        /// <summary>
        /// Tells callers which standard this table represents, so they can tell it apart from other
        /// ISuperelevationStandards implementations.
        /// </summary>
        public SuperETableStandards SuperETableStandards
        {
            // Fixed value: every instance reports EightPercent, matching the V2 namespace this table lives
            // in.
            get { return SuperETableStandards.EightPercent; }
        }


        /// <summary>
        /// Upper bound on the banking rate, written as a fraction (0.08 is 8%). No Value row in the
        /// table has an e above this. Every speed from 20 to 130 has at least one row that reaches
        /// at least 0.071.
        /// </summary>
        public double MaxSuperelevation
        {
            // This is a double, but the table stores e as float literals. 0.08f widened to double
            // is not exactly 0.08. So a row with e=0.080f compared with == against this property
            // reads as unequal, and a tolerance or a cast to float is needed to detect rows at the
            // cap.
            get { return 0.08; }
        }

        /// <summary>
        /// Returns the shared table itself, not a copy. Anything added, removed or edited through
        /// this reference changes the data for every instance and every later caller for the life
        /// of the process. Read from it; don't write to it.
        /// </summary>
        public Dictionary<int, SortedList<double, SuperevelationTableItem>> Data
        {
            // Always non-null once the type is initialised, because the static constructor assigns
            // it before any member can be reached.
            get { return _data; }
        }

        /// <summary>
        /// Runs once per AppDomain, before the first access to any member. If BuildTable throws,
        /// for example on a duplicate key, the type becomes unusable: every later access throws
        /// TypeInitializationException, not the original error.
        /// </summary>
        static EightPercentSuperelevation()
        {
            // Keep this as the only assignment. The field is readonly and is not rebuilt, so
            // whatever BuildTable returns here is what every caller sees.
            _data = BuildTable();
        }

        /// <summary>
        /// Fills one SortedList per speed, and the tabulated range shrinks as speed rises. The
        /// smallest radius is 20 at speed 20, 80 at 50, 175 at 70, 400 at 90 and 100, and 900 at
        /// 130. A radius outside a speed's list is not a key. For example, Data[60][300] gives a
        /// Value row with e=0.047f, L2Lanes=28 and L4Lanes=42, while Data[60][100] throws, because
        /// 100 is below that speed's Keys[0] of 120. Every row's DesignRadius is written to match
        /// its key, so edits must change both.
        /// </summary>
        private static Dictionary<int, SortedList<double, SuperevelationTableItem>> BuildTable()
        {
            // Speed keys are added with Dictionary.Add, so adding the same speed twice throws an
            // ArgumentException. Radius keys go through the SortedList collection initializer,
            // which also calls Add, so a repeated radius within one speed throws as well. Either
            // failure surfaces through the static constructor. A speed not added here, such as 65
            // or 140, is not a key in the result, and an indexer lookup for it throws
            // KeyNotFoundException.
            var data = new Dictionary<int, SortedList<double, SuperevelationTableItem>>();
            //20
            data.Add(20, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.NC}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.NC}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.NC}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.NC}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.NC}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.NC}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.NC}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.NC}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.NC}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.NC}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.NC}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.NC}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.NC}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.NC}},
                {300,  new SuperevelationTableItem{DesignRadius=300,  eType = Superelevation.SuperelevationValueType.NC}},
                {250,  new SuperevelationTableItem{DesignRadius=250,  eType = Superelevation.SuperelevationValueType.NC}},
                {200,  new SuperevelationTableItem{DesignRadius=200,  eType = Superelevation.SuperelevationValueType.NC}},
                {175,  new SuperevelationTableItem{DesignRadius=175,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=9, L4Lanes=14}},
                {150,  new SuperevelationTableItem{DesignRadius=150,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=9, L4Lanes=14}},
                {140,  new SuperevelationTableItem{DesignRadius=140,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=9, L4Lanes=14}},
                {130,  new SuperevelationTableItem{DesignRadius=130,  eType = Superelevation.SuperelevationValueType.Value, e=0.022f, L2Lanes=10, L4Lanes=16}},
                {120,  new SuperevelationTableItem{DesignRadius=120,  eType = Superelevation.SuperelevationValueType.Value, e=0.023f, L2Lanes=10, L4Lanes=16}},
                {110,  new SuperevelationTableItem{DesignRadius=110,  eType = Superelevation.SuperelevationValueType.Value, e=0.025f, L2Lanes=11, L4Lanes=17}},
                {100,  new SuperevelationTableItem{DesignRadius=100,  eType = Superelevation.SuperelevationValueType.Value, e=0.027f, L2Lanes=12, L4Lanes=18}},
                {90,   new SuperevelationTableItem{DesignRadius=90,   eType = Superelevation.SuperelevationValueType.Value, e=0.030f, L2Lanes=14, L4Lanes=20}},
                {80,   new SuperevelationTableItem{DesignRadius=80,   eType = Superelevation.SuperelevationValueType.Value, e=0.033f, L2Lanes=15, L4Lanes=22}},
                {70,   new SuperevelationTableItem{DesignRadius=70,   eType = Superelevation.SuperelevationValueType.Value, e=0.036f, L2Lanes=16, L4Lanes=24}},
                {60,   new SuperevelationTableItem{DesignRadius=60,   eType = Superelevation.SuperelevationValueType.Value, e=0.041f, L2Lanes=18, L4Lanes=28}},
                {50,   new SuperevelationTableItem{DesignRadius=50,   eType = Superelevation.SuperelevationValueType.Value, e=0.046f, L2Lanes=21, L4Lanes=31}},
                {40,   new SuperevelationTableItem{DesignRadius=40,   eType = Superelevation.SuperelevationValueType.Value, e=0.052f, L2Lanes=23, L4Lanes=35}},
                {30,   new SuperevelationTableItem{DesignRadius=30,   eType = Superelevation.SuperelevationValueType.Value, e=0.059f, L2Lanes=27, L4Lanes=40}},
                {20,   new SuperevelationTableItem{DesignRadius=20,   eType = Superelevation.SuperelevationValueType.Value, e=0.071f, L2Lanes=32, L4Lanes=48}},
            });

            //30
            data.Add(30, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.NC}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.NC}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.NC}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.NC}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.NC}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.NC}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.NC}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.NC}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.NC}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.NC}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.NC}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.NC}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.NC}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=12, L4Lanes=18}},
                {300,  new SuperevelationTableItem{DesignRadius=300,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=12, L4Lanes=18}},
                {250,  new SuperevelationTableItem{DesignRadius=250,  eType = Superelevation.SuperelevationValueType.Value, e=0.025f, L2Lanes=12, L4Lanes=18}},
                {200,  new SuperevelationTableItem{DesignRadius=200,  eType = Superelevation.SuperelevationValueType.Value, e=0.030f, L2Lanes=14, L4Lanes=22}},
                {175,  new SuperevelationTableItem{DesignRadius=175,  eType = Superelevation.SuperelevationValueType.Value, e=0.034f, L2Lanes=16, L4Lanes=24}},
                {150,  new SuperevelationTableItem{DesignRadius=150,  eType = Superelevation.SuperelevationValueType.Value, e=0.038f, L2Lanes=18, L4Lanes=27}},
                {140,  new SuperevelationTableItem{DesignRadius=140,  eType = Superelevation.SuperelevationValueType.Value, e=0.040f, L2Lanes=19, L4Lanes=29}},
                {130,  new SuperevelationTableItem{DesignRadius=130,  eType = Superelevation.SuperelevationValueType.Value, e=0.042f, L2Lanes=20, L4Lanes=30}},
                {120,  new SuperevelationTableItem{DesignRadius=120,  eType = Superelevation.SuperelevationValueType.Value, e=0.044f, L2Lanes=21, L4Lanes=32}},
                {110,  new SuperevelationTableItem{DesignRadius=110,  eType = Superelevation.SuperelevationValueType.Value, e=0.047f, L2Lanes=23, L4Lanes=34}},
                {100,  new SuperevelationTableItem{DesignRadius=100,  eType = Superelevation.SuperelevationValueType.Value, e=0.050f, L2Lanes=24, L4Lanes=36}},
                {90,   new SuperevelationTableItem{DesignRadius=90,   eType = Superelevation.SuperelevationValueType.Value, e=0.052f, L2Lanes=25, L4Lanes=37}},
                {80,   new SuperevelationTableItem{DesignRadius=80,   eType = Superelevation.SuperelevationValueType.Value, e=0.055f, L2Lanes=26, L4Lanes=40}},
                {70,   new SuperevelationTableItem{DesignRadius=70,   eType = Superelevation.SuperelevationValueType.Value, e=0.059f, L2Lanes=28, L4Lanes=42}},
                {60,   new SuperevelationTableItem{DesignRadius=60,   eType = Superelevation.SuperelevationValueType.Value, e=0.064f, L2Lanes=31, L4Lanes=46}},
                {50,   new SuperevelationTableItem{DesignRadius=50,   eType = Superelevation.SuperelevationValueType.Value, e=0.069f, L2Lanes=33, L4Lanes=50}},
                {40,   new SuperevelationTableItem{DesignRadius=40,   eType = Superelevation.SuperelevationValueType.Value, e=0.075f, L2Lanes=36, L4Lanes=54}},
                {30,   new SuperevelationTableItem{DesignRadius=30,   eType = Superelevation.SuperelevationValueType.Value, e=0.080f, L2Lanes=38, L4Lanes=58}},
            });

            //40
            data.Add(40, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.NC}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.NC}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.NC}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.NC}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.NC}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.NC}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.NC}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.NC}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.NC}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.NC}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=13, L4Lanes=20}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=13, L4Lanes=20}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=13, L4Lanes=20}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.Value, e=0.027f, L2Lanes=14, L4Lanes=21}},
                {300,  new SuperevelationTableItem{DesignRadius=300,  eType = Superelevation.SuperelevationValueType.Value, e=0.034f, L2Lanes=17, L4Lanes=26}},
                {250,  new SuperevelationTableItem{DesignRadius=250,  eType = Superelevation.SuperelevationValueType.Value, e=0.040f, L2Lanes=21, L4Lanes=31}},
                {200,  new SuperevelationTableItem{DesignRadius=200,  eType = Superelevation.SuperelevationValueType.Value, e=0.046f, L2Lanes=24, L4Lanes=35}},
                {175,  new SuperevelationTableItem{DesignRadius=175,  eType = Superelevation.SuperelevationValueType.Value, e=0.050f, L2Lanes=26, L4Lanes=39}},
                {150,  new SuperevelationTableItem{DesignRadius=150,  eType = Superelevation.SuperelevationValueType.Value, e=0.054f, L2Lanes=28, L4Lanes=42}},
                {140,  new SuperevelationTableItem{DesignRadius=140,  eType = Superelevation.SuperelevationValueType.Value, e=0.056f, L2Lanes=29, L4Lanes=43}},
                {130,  new SuperevelationTableItem{DesignRadius=130,  eType = Superelevation.SuperelevationValueType.Value, e=0.058f, L2Lanes=30, L4Lanes=45}},
                {120,  new SuperevelationTableItem{DesignRadius=120,  eType = Superelevation.SuperelevationValueType.Value, e=0.060f, L2Lanes=31, L4Lanes=46}},
                {110,  new SuperevelationTableItem{DesignRadius=110,  eType = Superelevation.SuperelevationValueType.Value, e=0.063f, L2Lanes=32, L4Lanes=49}},
                {100,  new SuperevelationTableItem{DesignRadius=100,  eType = Superelevation.SuperelevationValueType.Value, e=0.066f, L2Lanes=34, L4Lanes=51}},
                {90,   new SuperevelationTableItem{DesignRadius=90,   eType = Superelevation.SuperelevationValueType.Value, e=0.069f, L2Lanes=35, L4Lanes=53}},
                {80,   new SuperevelationTableItem{DesignRadius=80,   eType = Superelevation.SuperelevationValueType.Value, e=0.072f, L2Lanes=37, L4Lanes=56}},
                {70,   new SuperevelationTableItem{DesignRadius=70,   eType = Superelevation.SuperelevationValueType.Value, e=0.075f, L2Lanes=39, L4Lanes=58}},
                {60,   new SuperevelationTableItem{DesignRadius=60,   eType = Superelevation.SuperelevationValueType.Value, e=0.078f, L2Lanes=40, L4Lanes=60}},
                {50,   new SuperevelationTableItem{DesignRadius=50,   eType = Superelevation.SuperelevationValueType.Value, e=0.080f, L2Lanes=41, L4Lanes=62}},
            });
            //50
            data.Add(50, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.NC}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.NC}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.NC}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.NC}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.NC}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.NC}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.NC}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=14, L4Lanes=21}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.Value, e=0.026f, L2Lanes=14, L4Lanes=21}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.Value, e=0.030f, L2Lanes=17, L4Lanes=25}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.Value, e=0.036f, L2Lanes=20, L4Lanes=30}},
                {300,  new SuperevelationTableItem{DesignRadius=300,  eType = Superelevation.SuperelevationValueType.Value, e=0.045f, L2Lanes=25, L4Lanes=37}},
                {250,  new SuperevelationTableItem{DesignRadius=250,  eType = Superelevation.SuperelevationValueType.Value, e=0.051f, L2Lanes=28, L4Lanes=42}},
                {200,  new SuperevelationTableItem{DesignRadius=200,  eType = Superelevation.SuperelevationValueType.Value, e=0.058f, L2Lanes=32, L4Lanes=48}},
                {175,  new SuperevelationTableItem{DesignRadius=175,  eType = Superelevation.SuperelevationValueType.Value, e=0.062f, L2Lanes=34, L4Lanes=52}},
                {150,  new SuperevelationTableItem{DesignRadius=150,  eType = Superelevation.SuperelevationValueType.Value, e=0.067f, L2Lanes=37, L4Lanes=56}},
                {140,  new SuperevelationTableItem{DesignRadius=140,  eType = Superelevation.SuperelevationValueType.Value, e=0.069f, L2Lanes=38, L4Lanes=57}},
                {130,  new SuperevelationTableItem{DesignRadius=130,  eType = Superelevation.SuperelevationValueType.Value, e=0.071f, L2Lanes=39, L4Lanes=59}},
                {120,  new SuperevelationTableItem{DesignRadius=120,  eType = Superelevation.SuperelevationValueType.Value, e=0.074f, L2Lanes=41, L4Lanes=61}},
                {110,  new SuperevelationTableItem{DesignRadius=110,  eType = Superelevation.SuperelevationValueType.Value, e=0.076f, L2Lanes=42, L4Lanes=63}},
                {100,  new SuperevelationTableItem{DesignRadius=100,  eType = Superelevation.SuperelevationValueType.Value, e=0.078f, L2Lanes=43, L4Lanes=65}},
                {90,   new SuperevelationTableItem{DesignRadius=90,   eType = Superelevation.SuperelevationValueType.Value, e=0.079f, L2Lanes=44, L4Lanes=66}},
                {80,   new SuperevelationTableItem{DesignRadius=80,   eType = Superelevation.SuperelevationValueType.Value, e=0.080f, L2Lanes=44, L4Lanes=66}},
            });

            //60
            data.Add(60, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.NC}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.NC}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.NC}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.RC, L2Lanes=15, L4Lanes=23}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.Value, e=0.027f, L2Lanes=15, L4Lanes=23}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.Value, e=0.030f, L2Lanes=18, L4Lanes=27}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.Value, e=0.034f, L2Lanes=20, L4Lanes=31}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.Value, e=0.039f, L2Lanes=23, L4Lanes=35}},
                {300,  new SuperevelationTableItem{DesignRadius=300,  eType = Superelevation.SuperelevationValueType.Value, e=0.047f, L2Lanes=28, L4Lanes=42}},
                {250,  new SuperevelationTableItem{DesignRadius=250,  eType = Superelevation.SuperelevationValueType.Value, e=0.056f, L2Lanes=34, L4Lanes=50}},
                {200,  new SuperevelationTableItem{DesignRadius=200,  eType = Superelevation.SuperelevationValueType.Value, e=0.062f, L2Lanes=37, L4Lanes=56}},
                {175,  new SuperevelationTableItem{DesignRadius=175,  eType = Superelevation.SuperelevationValueType.Value, e=0.070f, L2Lanes=42, L4Lanes=63}},
                {150,  new SuperevelationTableItem{DesignRadius=150,  eType = Superelevation.SuperelevationValueType.Value, e=0.074f, L2Lanes=44, L4Lanes=67}},
                {140,  new SuperevelationTableItem{DesignRadius=140,  eType = Superelevation.SuperelevationValueType.Value, e=0.078f, L2Lanes=47, L4Lanes=70}},
                {130,  new SuperevelationTableItem{DesignRadius=130,  eType = Superelevation.SuperelevationValueType.Value, e=0.079f, L2Lanes=47, L4Lanes=71}},
                {120,  new SuperevelationTableItem{DesignRadius=120,  eType = Superelevation.SuperelevationValueType.Value, e=0.080f, L2Lanes=48, L4Lanes=72}},
            });
            //70
            data.Add(70, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.NC}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.NC}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.NC}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=17, L4Lanes=25}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=17, L4Lanes=25}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=17, L4Lanes=25}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=17, L4Lanes=25}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.Value, e=0.028f, L2Lanes=18, L4Lanes=27}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.Value, e=0.031f, L2Lanes=20, L4Lanes=30}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.Value, e=0.034f, L2Lanes=22, L4Lanes=33}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.Value, e=0.038f, L2Lanes=25, L4Lanes=37}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.Value, e=0.043f, L2Lanes=28, L4Lanes=42}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.Value, e=0.049f, L2Lanes=32, L4Lanes=48}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.Value, e=0.057f, L2Lanes=37, L4Lanes=56}},
                {300,  new SuperevelationTableItem{DesignRadius=300,  eType = Superelevation.SuperelevationValueType.Value, e=0.067f, L2Lanes=44, L4Lanes=66}},
                {250,  new SuperevelationTableItem{DesignRadius=250,  eType = Superelevation.SuperelevationValueType.Value, e=0.074f, L2Lanes=48, L4Lanes=73}},
                {200,  new SuperevelationTableItem{DesignRadius=200,  eType = Superelevation.SuperelevationValueType.Value, e=0.079f, L2Lanes=52, L4Lanes=78}},
                {175,  new SuperevelationTableItem{DesignRadius=175,  eType = Superelevation.SuperelevationValueType.Value, e=0.080f, L2Lanes=52, L4Lanes=79}},
            });

            //80
            data.Add(80, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.NC}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.NC}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=18, L4Lanes=27}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=18, L4Lanes=27}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=18, L4Lanes=27}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.Value, e=0.027f, L2Lanes=19, L4Lanes=29}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.Value, e=0.029f, L2Lanes=21, L4Lanes=31}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.Value, e=0.034f, L2Lanes=24, L4Lanes=37}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.Value, e=0.037f, L2Lanes=27, L4Lanes=40}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.Value, e=0.041f, L2Lanes=30, L4Lanes=44}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.Value, e=0.045f, L2Lanes=32, L4Lanes=49}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.Value, e=0.051f, L2Lanes=37, L4Lanes=55}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.Value, e=0.058f, L2Lanes=42, L4Lanes=63}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.Value, e=0.066f, L2Lanes=48, L4Lanes=71}},
                {300,  new SuperevelationTableItem{DesignRadius=300,  eType = Superelevation.SuperelevationValueType.Value, e=0.076f, L2Lanes=55, L4Lanes=82}},
                {250,  new SuperevelationTableItem{DesignRadius=250,  eType = Superelevation.SuperelevationValueType.Value, e=0.079f, L2Lanes=57, L4Lanes=85}},
            });

            //90
            data.Add(90, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.NC}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=19, L4Lanes=29}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=19, L4Lanes=29}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.Value, e=0.028f, L2Lanes=21, L4Lanes=32}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.Value, e=0.030f, L2Lanes=23, L4Lanes=33}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.Value, e=0.032f, L2Lanes=25, L4Lanes=37}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.Value, e=0.034f, L2Lanes=26, L4Lanes=39}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.Value, e=0.040f, L2Lanes=31, L4Lanes=46}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.Value, e=0.044f, L2Lanes=34, L4Lanes=51}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.Value, e=0.048f, L2Lanes=37, L4Lanes=55}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.Value, e=0.053f, L2Lanes=41, L4Lanes=61}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.Value, e=0.060f, L2Lanes=46, L4Lanes=69}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.Value, e=0.067f, L2Lanes=51, L4Lanes=77}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.Value, e=0.075f, L2Lanes=57, L4Lanes=88}},
            });
            //100
            data.Add(100, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=21, L4Lanes=32}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=21, L4Lanes=32}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.Value, e=0.026f, L2Lanes=21, L4Lanes=32}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.Value, e=0.034f, L2Lanes=28, L4Lanes=42}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.Value, e=0.036f, L2Lanes=29, L4Lanes=44}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.Value, e=0.038f, L2Lanes=31, L4Lanes=47}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.Value, e=0.041f, L2Lanes=34, L4Lanes=50}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.Value, e=0.048f, L2Lanes=39, L4Lanes=59}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.Value, e=0.052f, L2Lanes=43, L4Lanes=64}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.Value, e=0.057f, L2Lanes=47, L4Lanes=70}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.Value, e=0.063f, L2Lanes=52, L4Lanes=77}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.Value, e=0.069f, L2Lanes=57, L4Lanes=85}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.Value, e=0.076f, L2Lanes=62, L4Lanes=93}},
                {400,  new SuperevelationTableItem{DesignRadius=400,  eType = Superelevation.SuperelevationValueType.Value, e=0.080f, L2Lanes=65, L4Lanes=98}},
            });
            //110
            data.Add(110, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=22, L4Lanes=33}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=22, L4Lanes=33}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.Value, e=0.030f, L2Lanes=26, L4Lanes=40}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.Value, e=0.039f, L2Lanes=34, L4Lanes=51}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.Value, e=0.041f, L2Lanes=36, L4Lanes=54}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.Value, e=0.044f, L2Lanes=39, L4Lanes=58}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.Value, e=0.047f, L2Lanes=41, L4Lanes=62}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.Value, e=0.055f, L2Lanes=48, L4Lanes=72}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.Value, e=0.060f, L2Lanes=53, L4Lanes=79}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.Value, e=0.066f, L2Lanes=58, L4Lanes=87}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.Value, e=0.072f, L2Lanes=63, L4Lanes=95}},
                {600,  new SuperevelationTableItem{DesignRadius=600,  eType = Superelevation.SuperelevationValueType.Value, e=0.077f, L2Lanes=68, L4Lanes=101}},
                {500,  new SuperevelationTableItem{DesignRadius=500,  eType = Superelevation.SuperelevationValueType.Value, e=0.080f, L2Lanes=70, L4Lanes=105}},
            });
            //120
            data.Add(120, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.NC}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=24, L4Lanes=36}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.Value, e=0.029f, L2Lanes=27, L4Lanes=41}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.Value, e=0.035f, L2Lanes=33, L4Lanes=50}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.Value, e=0.046f, L2Lanes=44, L4Lanes=65}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.Value, e=0.049f, L2Lanes=46, L4Lanes=70}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.Value, e=0.052f, L2Lanes=49, L4Lanes=74}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.Value, e=0.056f, L2Lanes=53, L4Lanes=80}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.Value, e=0.065f, L2Lanes=62, L4Lanes=92}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.Value, e=0.071f, L2Lanes=67, L4Lanes=101}},
                {800,  new SuperevelationTableItem{DesignRadius=800,  eType = Superelevation.SuperelevationValueType.Value, e=0.076f, L2Lanes=72, L4Lanes=108}},
                {700,  new SuperevelationTableItem{DesignRadius=700,  eType = Superelevation.SuperelevationValueType.Value, e=0.080f, L2Lanes=76, L4Lanes=114}},
            });
            //130
            data.Add(130, new SortedList<double, SuperevelationTableItem>()
            {
                {7000, new SuperevelationTableItem{DesignRadius=7000, eType = Superelevation.SuperelevationValueType.NC}},
                {5000, new SuperevelationTableItem{DesignRadius=5000, eType = Superelevation.SuperelevationValueType.RC, L2Lanes=21, L4Lanes=31}},
                {3000, new SuperevelationTableItem{DesignRadius=3000, eType = Superelevation.SuperelevationValueType.Value, e=0.026f, L2Lanes=27, L4Lanes=40}},
                {2500, new SuperevelationTableItem{DesignRadius=2500, eType = Superelevation.SuperelevationValueType.Value, e=0.031f, L2Lanes=32, L4Lanes=48}},
                {2000, new SuperevelationTableItem{DesignRadius=2000, eType = Superelevation.SuperelevationValueType.Value, e=0.039f, L2Lanes=40, L4Lanes=60}},
                {1500, new SuperevelationTableItem{DesignRadius=1500, eType = Superelevation.SuperelevationValueType.Value, e=0.051f, L2Lanes=52, L4Lanes=79}},
                {1400, new SuperevelationTableItem{DesignRadius=1400, eType = Superelevation.SuperelevationValueType.Value, e=0.054f, L2Lanes=55, L4Lanes=83}},
                {1300, new SuperevelationTableItem{DesignRadius=1300, eType = Superelevation.SuperelevationValueType.Value, e=0.058f, L2Lanes=60, L4Lanes=89}},
                {1200, new SuperevelationTableItem{DesignRadius=1200, eType = Superelevation.SuperelevationValueType.Value, e=0.063f, L2Lanes=65, L4Lanes=97}},
                {1000, new SuperevelationTableItem{DesignRadius=1000, eType = Superelevation.SuperelevationValueType.Value, e=0.074f, L2Lanes=76, L4Lanes=114}},
                {900,  new SuperevelationTableItem{DesignRadius=900,  eType = Superelevation.SuperelevationValueType.Value, e=0.079f, L2Lanes=81, L4Lanes=122}},
            });

            // The returned dictionary holds eleven speeds, each with a non-empty radius list. It
            // becomes the single shared instance behind Data.
            return data;
        }
    }
}
