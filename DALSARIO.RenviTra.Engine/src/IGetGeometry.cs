namespace DALSARIO.RenviTra.Engine
{
    using DALSARIO.Geometry;

    // Defines method needed to get geometry of a specification 
    public interface IGetGeometry
    {
        // Length at offset  
        PointD GetPoint(double distance, double offset);
    }
}
