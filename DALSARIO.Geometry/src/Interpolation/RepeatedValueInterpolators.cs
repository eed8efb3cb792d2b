using System;
using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.Geometry.Interpolation
{
  /// <summary>
  /// Interpolates a data set that has repeated X values.  The 
  /// number of interpolators per repeated X value is calculated 
  /// internally at run time.
  /// 
  ///  |X and Y array pairs|
  /// 
  /// repeatedX    repeatedY
  ///    0.0           2.0
  ///    0.0           4.0
  ///    1.0           2.0	<- This is the interpolatees at repeated x value 0.0
  ///    1.0           4.0	
  ///    1.0           8.0
  ///    2.0           3.0	
  ///    3.0          -1.0	<- All of these form the interpolators at repeated x values.
  ///    3.0           2.0
  ///   
  /// </summary>
  public class RepeatedValueInterpolators<T>: Interpolator where T:LagrangeInterpolator
  {
    /// <summary>
    /// One interpolator per run, in input order.
    /// </summary>
    private LagrangeInterpolator[] interpolators;

    /// <summary>
    /// The split removes entries from ptList, so the caller's list ends up holding only the last
    /// run.
    /// </summary>
    public RepeatedValueInterpolators(List<PointD> ptList): base(ptList)
    {
      var arr = new System.Collections.ArrayList();
      var ptlist = BreakIntoNonRepeatedXList(ptList, arr);
      interpolators = new LagrangeInterpolator[ptlist.Length];
      for(int i=0; i<ptlist.Length; i++)
        interpolators[i] = (LagrangeInterpolator)Activator.CreateInstance(typeof(T), ptlist[i]);
    }

    public override PointD[] EvenSpaceInterpolation(int nExPt)
    {
      var ptList = new List<PointD>();

      for (int i = 0; i < interpolators.Length; i++)
      {
        PointD[] exPts = interpolators[i].EvenSpaceInterpolation(nExPt);
        ptList.AddRange(exPts);
      }
      
      return ptList.ToArray();
    }

    public override double Value(double xNumber)
    {
      for(int i=0; i<interpolators.Length; i++)
      {
        // The first run whose X range holds the value wins, so a repeated X is served by the
        // earlier run.
        if (xNumber >= interpolators[i].DefinedPoints[0].X && xNumber <= interpolators[i].DefinedPoints[interpolators[i].DefinedPoints.Count - 1].X)
          return interpolators[i].Value(xNumber);
      }
      throw new ArgumentOutOfRangeException("The given number is not in the defined range!");
    }
    
    public override double[] GetValues(double[] xs)
    {
      double[] vals = new double[xs.Length];
      for(int i=0; i<xs.Length; i++)
      {
        vals[i] = Value(xs[i]);
      }
      return vals;
	}

    /// <summary>
    /// A pair of equal X values ends one run and starts the next. X values 0,0,1,1,1,2,3,3 give
    /// runs [0], [0,1], [1], [1,2,3], [3]; single-point runs can occur.
    /// </summary>
    static private List<PointD>[] BreakIntoNonRepeatedXList(List<PointD> ptlist, System.Collections.ArrayList arr)
    {
      List<PointD> dranks = new List<PointD>();

      //Extract Non-repeated x-Pair array
      for (int i = 0; i < ptlist.Count - 1; i++)
      {
        dranks.Add(ptlist[i]);
        if (ptlist[i].X == ptlist[i + 1].X)
        {
          arr.Add(dranks);
          ptlist.RemoveRange(0, i + 1);
          return BreakIntoNonRepeatedXList(ptlist, arr);
        }
      }
      arr.Add(ptlist);

      return (List<PointD>[])arr.ToArray(typeof(List<PointD>));
    }
  }

  /// <summary>
  /// Orders points by ascending X.
  /// </summary>
  class ISortPoint : IComparer<PointD>
  {

    public int Compare(PointD x1, PointD x2)
    {
      return Math.Sign(x1.X - x2.X);
    }
  }
}
