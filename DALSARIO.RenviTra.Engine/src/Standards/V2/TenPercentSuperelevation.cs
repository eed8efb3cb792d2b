/*
 * Supplies a fixed superelevation lookup table whose rates never exceed 0.1, exposed through the
 * ISuperelevationStandards members. A static constructor fills the table once by calling
 * BuildTable, which groups rows under integer keys from 20 to 120 in steps of 10. Each group is a
 * SortedList keyed by design radius, built by Rows from items made by three factories. NormalCrown
 * rows carry only a radius, RemoveCrown rows add two lane values, and Rate rows also add a rate e.
 * Every instance reads the same static table.
 */
using System.Collections.Generic;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;
namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    /// <summary>
    /// Holds no per-instance state, so any number of instances can be created and all of them
    /// report the same table and limits.
    /// </summary>
    public class TenPercentSuperelevation : ISuperelevationStandards
    {
        /// <summary>
        /// Identifies which table this standard supplies, so callers can tell it apart from other
        /// ISuperelevationStandards implementations.
        /// </summary>
        public SuperETableStandards SuperETableStandards => SuperETableStandards.TenPercent;

        /// <summary>
        /// Ceiling for every e in the table: the largest rate in each group is at most 0.1, and the
        /// groups keyed 40, 50, 60 and 120 reach it exactly.
        /// </summary>
        public double MaxSuperelevation => 0.1;

        /// <summary>
        /// Shared by all instances and assigned only in the static constructor, so the table is
        /// built once per application domain.
        /// </summary>
        private static readonly Dictionary<int, SortedList<double, SuperevelationTableItem>> _data;

        /// <summary>
        /// Returns the shared dictionary itself rather than a copy, so a change a caller makes to
        /// it is seen by every other user of this class.
        /// </summary>
        public Dictionary<int, SortedList<double, SuperevelationTableItem>> Data => _data;

        /// <summary>
        /// Runs before the first use of the type. If BuildTable throws, for example on a duplicate
        /// radius, the type becomes unusable and later accesses fail with
        /// TypeInitializationException.
        /// </summary>
        static TenPercentSuperelevation()
        {
            _data = BuildTable();
        }
        /// <summary>
        /// Each group lists its rows from largest to smallest radius. As the radius falls, the rows
        /// go from normal crown to remove crown to explicit rates, and e and both lane values grow.
        /// The smallest radius listed rises with the key, from 20 under key 20 to 700 under key
        /// 120, so small radii have no row under high keys.
        /// </summary>
        private static Dictionary<int, SortedList<double, SuperevelationTableItem>> BuildTable()
        {
            // Dictionary.Add throws on a repeated key, so each group key may appear only once
            // below.
            var sortedData = new Dictionary<int, SortedList<double, SuperevelationTableItem>>();

            // Largest radius in this group is 1000, while every other group starts at 7000. The
            // row at 200 is built inline as a normal crown row that explicitly sets both lane
            // values to zero.
            sortedData.Add(20, Rows(
                NormalCrown(1000), NormalCrown(900), NormalCrown(800), NormalCrown(700), NormalCrown(600),
                NormalCrown(500), NormalCrown(400), NormalCrown(300), NormalCrown(250),
                new SuperevelationTableItem { DesignRadius = 200, eType = SuperelevationValueType.NC, L2Lanes = 0f, L4Lanes = 0f },
                RemoveCrown(175, 9f, 14f), RemoveCrown(150, 9f, 14f),
                Rate(140, 0.021f, 9f, 14f), Rate(130, 0.022f, 10f, 15f), Rate(120, 0.024f, 11f, 16f),
                Rate(110, 0.026f, 12f, 16f), Rate(100, 0.028f, 13f, 19f), Rate(90, 0.031f, 14f, 21f),
                Rate(80, 0.034f, 15f, 23f), Rate(70, 0.038f, 17f, 26f), Rate(60, 0.044f, 20f, 30f),
                Rate(50, 0.05f, 23f, 34f), Rate(40, 0.059f, 27f, 40f), Rate(30, 0.07f, 31f, 47f),
                Rate(20, 0.085f, 36f, 57f)));

            // For example, radius 150 in this group maps to e 0.04 with lane values 19 and 29.
            sortedData.Add(30, Rows(
                NormalCrown(7000), NormalCrown(5000), NormalCrown(3000), NormalCrown(2500), NormalCrown(2000),
                NormalCrown(1500), NormalCrown(1400), NormalCrown(1300), NormalCrown(1200), NormalCrown(1000),
                NormalCrown(900), NormalCrown(800), NormalCrown(700), NormalCrown(600), NormalCrown(500),
                RemoveCrown(400, 12f, 19f), RemoveCrown(300, 12f, 19f),
                Rate(250, 0.026f, 12f, 19f), Rate(200, 0.031f, 15f, 22f), Rate(175, 0.035f, 17f, 25f),
                Rate(150, 0.04f, 19f, 29f), Rate(140, 0.043f, 21f, 31f), Rate(130, 0.045f, 22f, 32f),
                Rate(120, 0.048f, 23f, 35f), Rate(110, 0.051f, 24f, 37f), Rate(100, 0.055f, 26f, 40f),
                Rate(90, 0.059f, 28f, 42f), Rate(80, 0.064f, 31f, 46f), Rate(70, 0.069f, 33f, 50f),
                Rate(60, 0.075f, 36f, 54f), Rate(50, 0.082f, 39f, 59f), Rate(40, 0.091f, 44f, 65f),
                Rate(30, 0.099f, 48f, 71f)));

            // Remove-crown rows here repeat the lane values 14 and 22 of the first rate row at
            // 400.
            sortedData.Add(40, Rows(
                NormalCrown(7000), NormalCrown(5000), NormalCrown(3000), NormalCrown(2500), NormalCrown(2000),
                NormalCrown(1500), NormalCrown(1400), NormalCrown(1300), NormalCrown(1200), NormalCrown(1000),
                NormalCrown(900), NormalCrown(800),
                RemoveCrown(700, 14f, 22f), RemoveCrown(600, 14f, 22f), RemoveCrown(500, 14f, 22f),
                Rate(400, 0.028f, 14f, 22f), Rate(300, 0.036f, 19f, 28f), Rate(250, 0.042f, 22f, 32f),
                Rate(200, 0.05f, 26f, 39f), Rate(175, 0.056f, 29f, 43f), Rate(150, 0.062f, 32f, 48f),
                Rate(140, 0.064f, 33f, 49f), Rate(130, 0.067f, 34f, 52f), Rate(120, 0.07f, 36f, 54f),
                Rate(110, 0.074f, 38f, 57f), Rate(100, 0.077f, 40f, 59f), Rate(90, 0.082f, 42f, 63f),
                Rate(80, 0.086f, 44f, 66f), Rate(70, 0.091f, 47f, 70f), Rate(60, 0.096f, 49f, 74f),
                Rate(50, 0.1f, 51f, 77f)));

            // Rates climb to 0.1 at radius 80, the smallest radius in this group.
            sortedData.Add(50, Rows(
                NormalCrown(7000), NormalCrown(5000), NormalCrown(3000), NormalCrown(2500), NormalCrown(2000),
                NormalCrown(1500), NormalCrown(1400), NormalCrown(1300), NormalCrown(1200),
                RemoveCrown(1000, 15f, 22f), RemoveCrown(900, 15f, 22f), RemoveCrown(800, 15f, 22f),
                RemoveCrown(700, 15f, 22f),
                Rate(600, 0.027f, 15f, 22f), Rate(500, 0.031f, 17f, 26f), Rate(400, 0.038f, 21f, 32f),
                Rate(300, 0.048f, 27f, 40f), Rate(250, 0.056f, 31f, 47f), Rate(200, 0.066f, 37f, 55f),
                Rate(175, 0.071f, 39f, 59f), Rate(150, 0.078f, 43f, 65f), Rate(140, 0.081f, 45f, 67f),
                Rate(130, 0.085f, 47f, 71f), Rate(120, 0.088f, 49f, 73f), Rate(110, 0.091f, 50f, 76f),
                Rate(100, 0.095f, 53f, 79f), Rate(90, 0.098f, 54f, 81f), Rate(80, 0.1f, 55f, 83f)));

            sortedData.Add(60, Rows(
                NormalCrown(7000), NormalCrown(5000), NormalCrown(3000), NormalCrown(2500), NormalCrown(2000),
                RemoveCrown(1500, 15f, 23f), RemoveCrown(1400, 15f, 23f), RemoveCrown(1300, 15f, 23f),
                RemoveCrown(1200, 15f, 23f), RemoveCrown(1000, 15f, 23f),
                Rate(900, 0.026f, 15f, 23f), Rate(800, 0.027f, 16f, 24f), Rate(700, 0.031f, 19f, 28f),
                Rate(600, 0.036f, 22f, 32f), Rate(500, 0.042f, 25f, 36f), Rate(400, 0.05f, 30f, 45f),
                Rate(300, 0.063f, 38f, 57f), Rate(250, 0.071f, 43f, 64f), Rate(200, 0.082f, 49f, 74f),
                Rate(175, 0.088f, 53f, 79f), Rate(150, 0.094f, 56f, 85f), Rate(140, 0.097f, 58f, 87f),
                Rate(130, 0.098f, 59f, 88f), Rate(120, 0.1f, 60f, 90f)));

            sortedData.Add(70, Rows(
                NormalCrown(7000), NormalCrown(5000), NormalCrown(3000), NormalCrown(2500), NormalCrown(2000),
                RemoveCrown(1500, 17f, 26f), RemoveCrown(1400, 17f, 26f), RemoveCrown(1300, 17f, 26f),
                RemoveCrown(1200, 17f, 26f),
                Rate(1000, 0.029f, 19f, 28f), Rate(900, 0.032f, 21f, 31f), Rate(800, 0.035f, 23f, 34f),
                Rate(700, 0.04f, 26f, 39f), Rate(600, 0.045f, 29f, 44f), Rate(500, 0.053f, 35f, 52f),
                Rate(400, 0.063f, 41f, 62f), Rate(300, 0.078f, 51f, 77f), Rate(250, 0.087f, 57f, 86f),
                Rate(200, 0.096f, 63f, 94f), Rate(175, 0.099f, 65f, 97f)));

            sortedData.Add(80, Rows(
                NormalCrown(7000), NormalCrown(5000), NormalCrown(3000), NormalCrown(2500),
                RemoveCrown(2000, 17f, 26f), RemoveCrown(1500, 17f, 26f),
                Rate(1400, 0.026f, 19f, 28f), Rate(1300, 0.028f, 20f, 30f), Rate(1200, 0.03f, 22f, 32f),
                Rate(1000, 0.035f, 25f, 38f), Rate(900, 0.039f, 28f, 42f), Rate(800, 0.043f, 31f, 46f),
                Rate(700, 0.048f, 35f, 52f), Rate(600, 0.055f, 40f, 59f), Rate(500, 0.064f, 46f, 69f),
                Rate(400, 0.075f, 54f, 81f), Rate(300, 0.09f, 65f, 97f), Rate(250, 0.097f, 70f, 105f)));

            sortedData.Add(90, Rows(
                NormalCrown(7000), NormalCrown(5000), NormalCrown(3000),
                RemoveCrown(2500, 19f, 28f), RemoveCrown(2000, 19f, 28f),
                Rate(1500, 0.029f, 22f, 33f), Rate(1400, 0.031f, 24f, 36f), Rate(1300, 0.033f, 25f, 38f),
                Rate(1200, 0.036f, 28f, 41f), Rate(1000, 0.042f, 32f, 48f), Rate(900, 0.046f, 35f, 53f),
                Rate(800, 0.051f, 39f, 59f), Rate(700, 0.058f, 44f, 67f), Rate(600, 0.065f, 50f, 75f),
                Rate(500, 0.076f, 58f, 87f), Rate(400, 0.088f, 67f, 101f), Rate(300, 0.099f, 76f, 114f)));

            // From key 100 on, only two normal crown radii remain before the single remove-crown
            // row at 3000.
            sortedData.Add(100, Rows(
                NormalCrown(7000), NormalCrown(5000),
                RemoveCrown(3000, 20f, 30f),
                Rate(2500, 0.027f, 22f, 33f), Rate(2000, 0.035f, 29f, 43f), Rate(1500, 0.038f, 31f, 47f),
                Rate(1400, 0.04f, 33f, 49f), Rate(1300, 0.043f, 35f, 53f), Rate(1200, 0.051f, 42f, 63f),
                Rate(1000, 0.056f, 46f, 69f), Rate(900, 0.062f, 51f, 76f), Rate(800, 0.069f, 56f, 85f),
                Rate(700, 0.078f, 61f, 95f), Rate(600, 0.089f, 73f, 109f), Rate(500, 0.098f, 80f, 120f)));

            sortedData.Add(110, Rows(
                NormalCrown(7000), NormalCrown(5000),
                RemoveCrown(3000, 22f, 33f),
                Rate(2500, 0.031f, 27f, 41f), Rate(2000, 0.041f, 36f, 54f), Rate(1500, 0.043f, 38f, 57f),
                Rate(1400, 0.046f, 40f, 61f), Rate(1300, 0.05f, 44f, 66f), Rate(1200, 0.059f, 52f, 78f),
                Rate(1000, 0.064f, 55f, 84f), Rate(900, 0.071f, 62f, 94f), Rate(800, 0.08f, 70f, 105f),
                Rate(700, 0.09f, 79f, 119f), Rate(600, 0.099f, 87f, 130f)));

            sortedData.Add(120, Rows(
                NormalCrown(7000), NormalCrown(5000),
                RemoveCrown(3000, 24f, 36f),
                Rate(2500, 0.036f, 34f, 51f), Rate(2000, 0.048f, 46f, 68f), Rate(1500, 0.051f, 48f, 72f),
                Rate(1400, 0.055f, 52f, 78f), Rate(1300, 0.059f, 56f, 84f), Rate(1200, 0.07f, 66f, 99f),
                Rate(1000, 0.077f, 73f, 109f), Rate(900, 0.085f, 81f, 121f), Rate(800, 0.095f, 90f, 135f),
                Rate(700, 0.1f, 95f, 142f)));

            // Holds eleven groups in total.
            return sortedData;
        }

        /// <summary>
        /// The SortedList orders rows by ascending radius whatever order the arguments arrive in.
        /// For example, Rows(Rate(30, …), Rate(20, …)) puts radius 20 first. Calling it with no
        /// items yields an empty list.
        /// </summary>
        private static SortedList<double, SuperevelationTableItem> Rows(params SuperevelationTableItem[] items)
        {
            var superelevationDict = new SortedList<double, SuperevelationTableItem>();
            foreach (var radiusItem in items)
            {
                // Keys by the radius widened to double, and Add throws ArgumentException if two
                // items in one call share a radius.
                superelevationDict.Add(radiusItem.DesignRadius, radiusItem);
            }
            return superelevationDict;
        }

        /// <summary>
        /// Builds a normal crown row: only the radius and type are set, so e and both lane values
        /// keep their default values.
        /// </summary>
        private static SuperevelationTableItem NormalCrown(int designRadius)
        {
            return new SuperevelationTableItem()
            {
                DesignRadius = designRadius,
                eType = SuperelevationValueType.NC
            };
        }

        /// <summary>
        /// Builds a remove-crown row. It sets the lane values but not e, so that row's rate is left
        /// at its default.
        /// </summary>
        private static SuperevelationTableItem RemoveCrown(int designRadius, float l2Lanes, float l4Lanes)
        {
            return new SuperevelationTableItem()
            {
                DesignRadius = designRadius,
                eType = SuperelevationValueType.RC,
                L2Lanes = l2Lanes,
                L4Lanes = l4Lanes
            };
        }

        /// <summary>
        /// Builds a row with an explicit rate. Here e is a fraction, so 0.05 means five percent and
        /// is bounded by MaxSuperelevation. The lane values accompany it, and in every row the
        /// second lane value is larger than the first.
        /// </summary>
        private static SuperevelationTableItem Rate(int designRadius, float e, float l2Lanes, float l4Lanes)
        {
            return new SuperevelationTableItem()
            {
                DesignRadius = designRadius,
                eType = SuperelevationValueType.Value,
                e = e,
                L2Lanes = l2Lanes,
                L4Lanes = l4Lanes
            };
        }
    }
}
