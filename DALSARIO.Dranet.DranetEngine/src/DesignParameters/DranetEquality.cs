/*
 * Treats two drains as equal when both their start and end node marks match, so direction matters;
 * reversed drains share a hash but are unequal.
 */
using System.Collections.Generic;

using DALSARIO.Dranet.DranetEngine.DrainInfo;

namespace DALSARIO.Dranet.DranetEngine.DesignParameters
{
  public class DranetEquality : IEqualityComparer<Drain>
  {
    public bool Equals(Drain x, Drain y)
    {
      if (x.StartNode.Mark != y.StartNode.Mark)
        return false;
      return x.EndNode.Mark == y.EndNode.Mark;
    }

    public int GetHashCode(Drain obj)
    {
      return obj.StartNode.Mark.GetHashCode() ^ obj.EndNode.Mark.GetHashCode();
    }
  }
}
