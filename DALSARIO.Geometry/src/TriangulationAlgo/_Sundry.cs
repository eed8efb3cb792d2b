namespace DALSARIO.Geometry.TriangulationAlgo
{
    #region VertexType

    /// <summary>
    /// 节点类型
    /// </summary>
    internal enum VertexType
    {
        // 出错的点， 用于初始化
        ErrorPoint,

        // 凸点（多边形多个节点中，连接线角度小于180度则为凸点）
        ConvexPoint,

        // 凹点（多边形多个节点中，连接线角度大于180度则为凹点）
        ConcavePoint
    }
    #endregion
    #region PolygonType
    
    /// <summary>
    /// 多边形类型
    /// </summary>
    internal enum PolygonType
    {
        // 无效的类型，用于初始化
        Unknown,

        // 凸多边形（各节点连线的角度都小于180度）
        Convex,

        // 凹多边形（如果存在节点连线角度大于180度则为凹多边形）
        Concave
        
    }
    #endregion
    #region PolygonDirection

    /// <summary>
    /// 多边形的方向（正方向为逆时针，方向为顺时针）
    /// </summary>
    internal enum PolygonDirection
    {
        // 无效的方向， 用于初始化
        Unknown,

        // 顺时针
        Clockwise,
        // 逆时针
        Count_Clockwise
    }
    #endregion
    #region ConstantValue
    
    /// <summary>
    /// 常量
    /// </summary>
    internal struct ConstantValue
    {
        /// <summary>
        /// 一个小的数值
        /// </summary>
        internal const double SmallValue = 0.00001;
        /// <summary>
        /// 一个大的数值
        /// </summary>
        internal const double BigValue = 99999;
    }
    #endregion
}
