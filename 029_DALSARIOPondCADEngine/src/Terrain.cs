namespace DALSARIO.PondCAD.Engine
{
    public enum Terrain
    {
        Lowlying,
        Mild,
        Steep
    }
}
