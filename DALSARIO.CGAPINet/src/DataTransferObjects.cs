/*
 * Declares small value types that sit between the managed geometry types and the CGAPIInterop
 * calls. It also holds CutPolygon, which checks a polygon with holes and a cut line and then hands
 * both to the native cutting routine. CutPolygon's constructor runs its checks in a fixed order
 * (structure, then NaN coordinates, then self-intersection) before any state is stored, so a built
 * instance holds only input that passed them. CountCarrierManager ties a native counter's lifetime
 * to Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.CGAPINet
{
    /// <summary>
    /// Sequential layout with Pack = 1 and one-byte bools fixes the field offsets with no padding,
    /// so the struct's memory matches a packed native structure byte for byte. Reordering or
    /// retyping fields changes that layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SnapRoundingOption
    {
        public double PixelSize;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsISR;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsOutputInteger;
        public int KdTrees;

        public SnapRoundingOption(double pixelSize, bool isISR, bool isOutputInt, int division = 1)
        {
            PixelSize = pixelSize;
            IsISR = isISR;
            IsOutputInteger = isOutputInt;
            KdTrees = division;
        }

        /// <summary>
        /// Defaults to both flags off and a KdTrees value of 1.
        /// </summary>
        public SnapRoundingOption(double pixelSize)
            : this(pixelSize, false, false, 1)
        {
        }
    }

    internal struct PointCg
    {
        public double x;
        public double y;

        public PointCg(double xx, double yy)
        {
            x = xx;
            y = yy;
        }
    }

    public struct EdgeIndex
    {
        public int e1;
        public int e2;

        public EdgeIndex(int ee1, int ee2)
        {
            e1 = ee1;
            e2 = ee2;
        }
    }

    /// <summary>
    /// It is non-generic, so inside this namespace an unqualified KeyValuePair means this int pair,
    /// while KeyValuePair&lt;TKey,TValue&gt; still resolves to the framework type.
    /// </summary>
    internal struct KeyValuePair
    {
        public int key;
        public int value;

        public KeyValuePair(int v1, int v2)
        {
            key = v1;
            value = v2;
        }
    }

    public struct ElementCg
    {
        public int v1, v2, v3;

        public ElementCg(int index1, int index2, int index3)
        {
            v1 = index1;
            v2 = index2;
            v3 = index3;
        }
    }

    public struct PointCg3D
    {
        public double x, y, z;

        public PointCg3D(double xx, double yy, double zz)
        {
            x = xx;
            y = yy;
            z = zz;
        }
    }

    public struct LinearProgrammingOutput
    {
        public State Status { get; private set; }
        public double FuncValue { get; private set; }
        public double[] VarValues { get; private set; }

        public LinearProgrammingOutput(State state, double value, double[] values)
            : this()
        {
            Status = state;
            FuncValue = value;
            VarValues = values;
        }

        public enum State
        {
            Infeasible,
            Optimal
        }
    }

    public class FaceInfo
    {
        public PolygonD face;
        public int index1, index2;
    }

    public class FaceInfo2
    {
        public PolygonD Poly;
        public int InputIndex;
        public SortedDictionary<int, int> FaceIndexInfo;
    }

    /// <summary>
    /// Creates the native counter in its constructor and releases it in Dispose, so instances
    /// should be scoped with using. The struct is passed by ref on each call, so any change made on
    /// the native side lands back in the field.
    /// </summary>
    class CountCarrierManager : IDisposable
    {
        public CountCarrier CountCarrier;

        public CountCarrierManager()
        {
            CountCarrier = CGAPIInterop.InitCount();
        }

        public int IncreaseAndObtainCount()
        {
            CGAPIInterop.IncreaseCount(ref CountCarrier);
            return 0;
        }

        public void Dispose()
        {
            CGAPIInterop.DisposeCount(ref CountCarrier);
        }
    }

    /// <summary>
    /// This is to cut a polygon with a cut line.  The output is a list of polygon.
    /// EXAMPLE:
    ///         1
    ///         1
    ///         1                    
    ///         1
    /// 0  0  (0+1) 1  1         
    ///   -1     1      1
    ///        -1    1    2
    ///             1       2
    ///                   2
    ///        1    2   (1+2)    2
    ///
    /// </summary>
    public class CutPolygon
    {
        LineD l1;

        public PolyHoles Polygon
        {
            get;
        } // input polygon

        /// <summary>
        /// Keeps only the segment's start point and unit direction, so the segment's length has no
        /// effect on the cut line.
        /// </summary>
        public CutPolygon(PolyHoles py, LineD l1) : this(py, l1.StartPoint, l1.UnitVector())
        {
        }

        /// <summary>
        /// Validation runs before Polygon and l1 are assigned, so a failure leaves no partly built
        /// instance. NaN coordinates raise ArithmeticException without logging. A self-intersecting
        /// ring raises PolygonInvalidException, which is logged to a file through OutputToFile and
        /// then rethrown unchanged.
        /// </summary>
        public CutPolygon(PolyHoles py, PointD pssthroughPt, PointD cutUV)
        {
            try
            {
                py.Verification();
                if (CheckForNaN(pssthroughPt) || CheckForNaN(cutUV) || CheckForNaN(py))
                {
                    throw new ArithmeticException("the polygon or cut line is undefined!");
                }

                if (!CheckPolygonConsistency(py))
                {
                    throw new PolygonInvalidException(py.ToString());
                }


                Polygon = py;
                // The stored line runs from the through point one direction step onward. For
                // example, point (2,3) with direction (0,1) gives a line from (2,3) to (2,4).
                l1 = new LineD(pssthroughPt, pssthroughPt + cutUV);
            }
            catch (PolygonInvalidException)
            {
                ComputationErrorLog.OutputToLog("poly error.polyerr", OutputToFile, true);
                throw;
            }
        }

        public CutPolygon(PolygonD poly, LineD l1) : this(new PolyHoles(poly), l1)
        {
        }

        /// <summary>
        /// This function will cut the polygon using the cut line 
        /// </summary>
        /// <returns>Returns a list of polygons with holes. It will return the intersected polygon for 1, and not intersected (minus operation) polygons for 2.</returns>
        public List<PolyHoles> GetPolygons(bool leftBool)
        {
            // Each call goes to native code anew and nothing is cached, so GetAllPolygons performs
            // two full cuts.
            return CGAPIInteropWrapper.CutPolygon(Polygon, l1, leftBool);
        }

        /// <summary>
        /// This function will cut the polygon using the cut line
        /// </summary>
        /// <returns>0 is for intersect operation, and 1 for difference operation</returns>
        public List<PolyHoles>[] GetAllPolygons()
        {
            return new[] {GetPolygons(true), GetPolygons(false)};
        }

        /// <summary>
        /// Tests the exterior first, then each hole, and returns false at the first
        /// self-intersecting ring. Rings are checked only on their own, not against one another.
        /// </summary>
        private static bool CheckPolygonConsistency(PolyHoles poly)
        {
            if (!CheckPolygonConsistency(poly.Exterior))
            {
                return false;
            }

            foreach (var subPoly in poly.Interiors)
            {
                if (!CheckPolygonConsistency(subPoly))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool CheckPolygonConsistency(PolygonD poly)
        {
            if (poly.IsSelfIntersect()) return false;
            return true;
        }


        static bool CheckForNaN(PolyHoles ph)
        {
            if (CheckForNaN(ph.Exterior))
            {
                return true;
            }

            for (var i = 0; i < ph.Interiors.Count; i++)
            {
                if (CheckForNaN(ph.Interiors[i]))
                {
                    return true;
                }
            }

            return false;
        }

        static bool CheckForNaN(PolygonD pd)
        {
            for (var i = 0; i < pd.PCount; i++)
            {
                if (CheckForNaN(pd[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only NaN is detected; infinite coordinates pass this check.
        /// </summary>
        static bool CheckForNaN(PointD pt)
        {
            if (Double.IsNaN(pt.X))
            {
                return true;
            }

            if (Double.IsNaN(pt.Y))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passed as a callback to the error log. It writes the tolerance, the cut line's end
        /// points, and every exterior and hole vertex.
        /// </summary>
        private void OutputToFile(StreamWriter sw)
        {
            sw.WriteLine("The tolerance value is " + Epsilon.Value);
            sw.WriteLine();
            sw.WriteLine("Cut Line Information");
            sw.WriteLine("Start Point = " + l1.StartPoint);
            sw.WriteLine("End Point = " + l1.EndPoint);
            sw.WriteLine();
            if (Polygon != null)
            {
                sw.WriteLine("Polygon outer vertex information");
                sw.WriteLine("Total Number of poly points = " + Polygon.Exterior.PCount);
                for (var index = 0; index < Polygon.Exterior.PCount; index++)
                {
                    sw.WriteLine("Point " + index + " = " + Polygon.Exterior[index]);
                }

                sw.WriteLine();
                sw.WriteLine("Holes inside polygon information");
                sw.WriteLine("Total number of holes = " + Polygon.Interiors.Count);
                for (var index = 0; index < Polygon.Interiors.Count; index++)
                {
                    sw.WriteLine("Hole " + index);
                    for (int index1 = 0; index1 < Polygon.Interiors[index].PCount; index1++)
                    {
                        sw.WriteLine("Total number of hole points = " + Polygon.Interiors[index][index1]);
                    }

                    sw.WriteLine();
                }
            }
        }
    }
}
