namespace DALSARIO.Parameters.EW3D
{
    /// <summary>
    /// Stored numbers are fixed; DataReader and DataWriter depend on them.
    /// </summary>
    public enum LineLayerEnum
    {
        //Cannot change enum number! Edit DataReader and DataWriter respective physicalIndex if need to.
        Platform = 1,
        Terrain = 2,
        Dot = 3,
        Table = 4,
        Boundary = 5,
        TickMark = 6,
        Drainage = 7,
        Kerb = 8,
        Ogl = 9,
        Earthworks = 10,
        Dimension = 11,
        Drains = 12,
        Sewers = 13,
        Pipes = 14,
        CutSectionFillAreaBound,
        EarthworksOutline,
        HaulPath,
        HeightIndicatorGrid,
        LegendBox,
        LiPath,
        TextBorderLine,
        计算地面线,

    }
}
