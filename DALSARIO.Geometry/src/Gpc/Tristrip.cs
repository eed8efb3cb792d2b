namespace DALSARIO.Geometry.Gpc
{
  /// <summary>
  /// NofStrips counts the vertex lists held in Strip.
  /// </summary>
  internal class Tristrip
  {
    public int NofStrips; /* Number of vertex list in the tristrip   */
    public VertexList[] Strip; /* Pointer to an array of pointers to each vertex list  */
  }
}
