namespace DALSARIO.Geometry.Gpc
{
  public struct Vertex
  {
    /* General polygon clipping routines */
    public double X; /* Vertex x component  */

    public double Y; /* vertex y component  */

    public Vertex(double x, double y)
    {
      this.X = x;
      this.Y = y;
    }
    /// <summary>
    /// Numbers use the current culture's format, giving text such as (x,y).
    /// </summary>
    public override string ToString()
    {
      return "(" + this.X.ToString() + "," + this.Y.ToString() + ")";
    }
  }
}
