/*
 * Looks up fixed road widths in equality-test chains keyed by a design standard ID and, for
 * shoulders and medians, also by a terrain ID. GetLaneWidth takes the standard ID string directly.
 * GetShoulderWidth and GetMedianWidth read DesignStandardID and TerrainType.ID from a DesignType
 * and return two widths through out parameters. The class has no fields, so the methods share no
 * state and can be called in any order. Any combination without a matching branch returns zero
 * instead of throwing.
 */
namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    /// <summary>
    /// 道路宽度取值
    /// </summary>
    public class RoadWidth : IRoadWidthProvider
    {
        #region 车道宽度
        /// <summary>
        /// 获取车道宽度
        /// </summary>
        /// <param name="designStandardID">设计规范ID</param>
        /// <returns>车道宽度</returns>
        public double GetLaneWidth(string designStandardID)
        {
            // designStandardID is a string, so each test compares values and not references. The R
            // and U series with the same digit share a lane width: for example, R3 and U3 both
            // return 3.25.
            if (designStandardID == DesignStandards.R6) return 3.65;
            if (designStandardID == DesignStandards.R5) return 3.50;
            if (designStandardID == DesignStandards.R4) return 3.50;
            if (designStandardID == DesignStandards.R3) return 3.25;
            if (designStandardID == DesignStandards.R2) return 3.00;
            if (designStandardID == DesignStandards.R1) return 2.50;
            if (designStandardID == DesignStandards.U6) return 3.65;
            if (designStandardID == DesignStandards.U5) return 3.50;
            if (designStandardID == DesignStandards.U4) return 3.50;
            if (designStandardID == DesignStandards.U3) return 3.25;
            if (designStandardID == DesignStandards.U2) return 3.00;
            if (designStandardID == DesignStandards.U1) return 2.50;
            // Any ID not listed above, including null, falls through to this line. Null compared
            // with a constant is simply false, so no exception is raised and the result is 0.
            return 0;
        }
        #endregion

        #region 路肩
        /// <summary>
        /// 获取路肩宽度
        /// </summary>
        /// <param name="design">设计</param>
        /// <param name="usableShoulderWidth">可用路肩宽度</param>
        /// <param name="pavedShoulderWidth">硬路肩宽度</param>
        public void GetShoulderWidth(DesignType design, out double usableShoulderWidth, out double pavedShoulderWidth)
        {
            // design and its TerrainType are dereferenced here before any lookup, so a null value
            // for either throws a NullReferenceException.
            var m_DesignID = design.DesignStandardID;
            var roadTerrainID = design.TerrainType.ID;
            // Out parameters must be assigned on every path. Zeroing both first means an unknown
            // standard, or a terrain ID other than 0, 1 or 2, returns 0 for whatever its branch
            // does not set.
            usableShoulderWidth = 0; pavedShoulderWidth = 0;
            if (m_DesignID == DesignStandards.R6)
            {
                // In the R6 to R3 branches, the paved width is set before the terrain tests. It is
                // therefore kept even when the terrain ID matches none of them, and only the
                // usable width depends on terrain. For example, R4 on terrain 2 gives usable 2.00
                // and paved 1.50, while R4 on terrain 5 gives usable 0 and paved 1.50.
                pavedShoulderWidth = 2.50;
                if (0 == roadTerrainID) { usableShoulderWidth = 3.00; return; };
                if (1 == roadTerrainID) { usableShoulderWidth = 3.00; return; };
                if (2 == roadTerrainID) { usableShoulderWidth = 2.50; return; };
            }
            else if (m_DesignID == DesignStandards.R5)
            {
                pavedShoulderWidth = 2.00;
                if (0 == roadTerrainID) { usableShoulderWidth = 3.00; return; };
                if (1 == roadTerrainID) { usableShoulderWidth = 3.00; return; };
                if (2 == roadTerrainID) { usableShoulderWidth = 2.50; return; };
            }
            else if (m_DesignID == DesignStandards.R4)
            {
                pavedShoulderWidth = 1.50;
                if (0 == roadTerrainID) { usableShoulderWidth = 3.00; return; };
                if (1 == roadTerrainID) { usableShoulderWidth = 3.00; return; };
                if (2 == roadTerrainID) { usableShoulderWidth = 2.00; return; };
            }
            else if (m_DesignID == DesignStandards.R3)
            {
                pavedShoulderWidth = 1.50;
                if (0 == roadTerrainID) { usableShoulderWidth = 2.50; return; };
                if (1 == roadTerrainID) { usableShoulderWidth = 2.50; return; };
                if (2 == roadTerrainID) { usableShoulderWidth = 2.00; return; };
            }
            else if (m_DesignID == DesignStandards.R2)
            {
                // R2 and R1 set only the usable width, so the paved width stays at the 0 assigned
                // at the start.
                if (0 == roadTerrainID) { usableShoulderWidth = 2.00; return; };
                if (1 == roadTerrainID) { usableShoulderWidth = 2.00; return; };
                if (2 == roadTerrainID) { usableShoulderWidth = 1.50; return; };
            }
            else if (m_DesignID == DesignStandards.R1)
            {
                if (0 == roadTerrainID) { usableShoulderWidth = 1.50; return; };
                if (1 == roadTerrainID) { usableShoulderWidth = 1.50; return; };
                if (2 == roadTerrainID) { usableShoulderWidth = 1.50; return; };
            }
            else if (m_DesignID == DesignStandards.U6)
            {
                // The U series reverses the R pattern: only the paved width is chosen, per
                // terrain, and the usable width stays 0. For example, U4 on terrain 1 gives paved
                // 2.50 and usable 0.
                if (0 == roadTerrainID) { pavedShoulderWidth = 3.00; return; };
                if (1 == roadTerrainID) { pavedShoulderWidth = 3.00; return; };
                if (2 == roadTerrainID) { pavedShoulderWidth = 2.50; return; };
            }
            else if (m_DesignID == DesignStandards.U5)
            {
                if (0 == roadTerrainID) { pavedShoulderWidth = 3.00; return; };
                if (1 == roadTerrainID) { pavedShoulderWidth = 3.00; return; };
                if (2 == roadTerrainID) { pavedShoulderWidth = 2.50; return; };
            }
            else if (m_DesignID == DesignStandards.U4)
            {
                if (0 == roadTerrainID) { pavedShoulderWidth = 3.00; return; };
                if (1 == roadTerrainID) { pavedShoulderWidth = 2.50; return; };
                if (2 == roadTerrainID) { pavedShoulderWidth = 2.00; return; };
            }
            else if (m_DesignID == DesignStandards.U3)
            {

                if (0 == roadTerrainID) { pavedShoulderWidth = 2.50; return; };
                if (1 == roadTerrainID) { pavedShoulderWidth = 2.00; return; };
                if (2 == roadTerrainID) { pavedShoulderWidth = 1.50; return; };
            }
            else if (m_DesignID == DesignStandards.U2)
            {
                if (0 == roadTerrainID) { pavedShoulderWidth = 2.00; return; };
                if (1 == roadTerrainID) { pavedShoulderWidth = 1.50; return; };
                if (2 == roadTerrainID) { pavedShoulderWidth = 1.50; return; };
            }
            else if (m_DesignID == DesignStandards.U1)
            {
                // U1 has the same 1.50 for all three terrains, so the terrain ID only decides
                // whether the value is set at all. An ID outside 0 to 2 leaves it at 0.
                if (0 == roadTerrainID) { pavedShoulderWidth = 1.50; return; };
                if (1 == roadTerrainID) { pavedShoulderWidth = 1.50; return; };
                if (2 == roadTerrainID) { pavedShoulderWidth = 1.50; return; };
            }

        }
        #endregion

        #region 中央分隔带宽度
        /// <summary>
        /// 获取中央分隔带宽度
        /// </summary>
        /// <param name="design">设计</param>
        /// <param name="minimum">极限</param>
        /// <param name="desirable">一般</param>
        public void GetMedianWidth(DesignType design, out double minimum, out double desirable)
        {
            var m_DesignID = design.DesignStandardID;
            var roadTerrainID = design.TerrainType.ID;
            // R3, R2, R1, U2 and U1 have no branch below, so they return 0 for both the minimum
            // and the desirable width. So does a terrain ID outside 0 to 2 for the listed
            // standards.
            minimum = 0; desirable = 0;
            if (m_DesignID == DesignStandards.R6)
            {
                // R6 returns the same pair on all three terrains. In every pair below, the minimum
                // is smaller than the desirable width.
                if (0 == roadTerrainID) { minimum = 4.0; desirable = 10.0; return; };
                if (1 == roadTerrainID) { minimum = 4.0; desirable = 10.0; return; };
                if (2 == roadTerrainID) { minimum = 4.0; desirable = 10.0; return; };
            }
            else if (m_DesignID == DesignStandards.R5)
            {
                // Widths narrow as the terrain ID rises from 0 to 2: for R5 they go from 4/6 to
                // 3/5 to 2/4.
                if (0 == roadTerrainID) { minimum = 4.0; desirable = 6.0; return; };
                if (1 == roadTerrainID) { minimum = 3.0; desirable = 5.0; return; };
                if (2 == roadTerrainID) { minimum = 2.0; desirable = 4.0; return; };
            }
            else if (m_DesignID == DesignStandards.R4)
            {
                if (0 == roadTerrainID) { minimum = 3.0; desirable = 5.0; return; };
                if (1 == roadTerrainID) { minimum = 2.0; desirable = 4.0; return; };
                if (2 == roadTerrainID) { minimum = 1.5; desirable = 3.0; return; };
            }

            else if (m_DesignID == DesignStandards.U6)
            {
                // U6 follows the same narrowing, going from 4/9 to 3.5/6 to 2/4 as the terrain ID
                // rises.
                if (0 == roadTerrainID) { minimum = 4.0; desirable = 9.0; return; };
                if (1 == roadTerrainID) { minimum = 3.5; desirable = 6.0; return; };
                if (2 == roadTerrainID) { minimum = 2.0; desirable = 4.0; return; };
            }
            else if (m_DesignID == DesignStandards.U5)
            {
                if (0 == roadTerrainID) { minimum = 3.0; desirable = 6.5; return; };
                if (1 == roadTerrainID) { minimum = 2.5; desirable = 4.0; return; };
                if (2 == roadTerrainID) { minimum = 2.0; desirable = 3.0; return; };
            }
            else if (m_DesignID == DesignStandards.U4)
            {
                if (0 == roadTerrainID) { minimum = 2.5; desirable = 5.0; return; };
                if (1 == roadTerrainID) { minimum = 2.0; desirable = 3.0; return; };
                if (2 == roadTerrainID) { minimum = 1.5; desirable = 2.0; return; };
            }
            else if (m_DesignID == DesignStandards.U3)
            {
                // U3 gives the identical pair of 1.5 and 2.0 for terrains 1 and 2, so only terrain
                // 0 differs.
                if (0 == roadTerrainID) { minimum = 2.0; desirable = 4.0; return; };
                if (1 == roadTerrainID) { minimum = 1.5; desirable = 2.0; return; };
                if (2 == roadTerrainID) { minimum = 1.5; desirable = 2.0; return; };
            }
        }
        #endregion
    }
}
