/*
 * Describes report viewports for horizontal and vertical views and stores them as a
 * semicolon-separated string of twelve fields. ToString writes the fields, and Parse in each
 * subclass reads them back in the same order. IsPair matches a horizontal viewport with a vertical
 * one by road mark and by chainage range rounded to the same two decimals used in the string.
 * Markers holds fixed name strings.
 */
using System;
using Geom = DALSARIO.Geometry;

namespace DALSARIO.RenviTra.Report
{
    public static class Markers
    {
        public static string Horz = "Horz";
        public static string HorzMark = "HorzMark";
        public static string Vert = "Vert";
        public static string VertMark = "VertMark";
        public static string RoadMark = "RoadMark";
        public static string JunctionMark = "JunctionMark";
    };

    public abstract class ViewPortInformation : EW3D.EWReport.View.CutSectionView2.IViewportInformation
    {
        private static int Decimal = 2;
        /// <summary>
        /// Yields "F2", so every number written by ToString keeps two decimals.
        /// </summary>
        protected static string FormatDecimal = string.Format("F{0}", Decimal);

        public double Width { get; set; }
        public double TopHeight { get; set; }
        public double BottomHeight { get; set; }
        public Geom.PointD RotateDir { get; set; }
        public Geom.PointD DrawingCenter { get; set; }
        public string RoadMark { get; set; }
        public double StartCH { get; set; }
        public double EndCH { get; set; }
        public Geom.PointD Scale { get; set; }

        /// <summary>
        /// Total height is the part above the reference line plus the part below it.
        /// </summary>
        public double Height => TopHeight + BottomHeight;

        public override string ToString()
        {
            // The field order is RoadMark, StartCH, EndCH, centre X/Y, rotation X/Y, Width,
            // TopHeight, BottomHeight and scale X/Y, at indices 0–11, matching both Parse methods.
            string str = RoadMark + ";" + StartCH.ToString(FormatDecimal) + ";" + EndCH.ToString(FormatDecimal) + ";";
            str += DrawingCenter.X.ToString(FormatDecimal) + ";" + DrawingCenter.Y.ToString(FormatDecimal) + ";";
            str += RotateDir.X.ToString(FormatDecimal) + ";" + RotateDir.Y.ToString(FormatDecimal) + ";";
            str += Width.ToString(FormatDecimal) + ";";
            str += TopHeight.ToString(FormatDecimal) + ";" + BottomHeight.ToString(FormatDecimal) + ";";
            str += Scale.X.ToString(FormatDecimal) + ";" + Scale.Y.ToString(FormatDecimal);
            return str;
        }

        /// <summary>
        /// Rounding to two decimals lets values that went through ToString and Parse still match.
        /// For example, 100.004 and 100.0 both become 100.00.
        /// </summary>
        public static bool IsPair(HorzViewPortInformation vp1, VertViewPortInformation vp2)
        {
            return vp1.RoadMark == vp2.RoadMark
                && Math.Round(vp1.StartCH, Decimal) == Math.Round(vp2.StartCH, Decimal)
                && Math.Round(vp1.EndCH, Decimal) == Math.Round(vp2.EndCH, Decimal);
        }
    }

    public class VertViewPortInformation : ViewPortInformation
    {
        public double TableHeaderWidth { get; set; }

        /// <summary>
        /// For example, a centre X of 500, a Width of 200 and a TableHeaderWidth of 30 give 500 +
        /// 30 − 100 = 430.
        /// </summary>
        public double Left => DrawingCenter.X + TableHeaderWidth - Width / 2;

        /// <summary>
        /// TableHeaderWidth is not in the string, so it is not restored by Parse and stays at its
        /// default of 0.
        /// </summary>
        public static VertViewPortInformation Parse(string infos)
        {
            VertViewPortInformation vpInfo = new VertViewPortInformation();
            // Fewer than twelve fields make the indexing throw, and a non-numeric field makes
            // double.Parse throw.
            string[] args = infos.Split(';');
            vpInfo.RoadMark = args[0];
            vpInfo.StartCH = double.Parse(args[1]);
            vpInfo.EndCH = double.Parse(args[2]);

            vpInfo.DrawingCenter = new Geom.PointD(double.Parse(args[3]), double.Parse(args[4]));
            vpInfo.RotateDir = new Geom.PointD(double.Parse(args[5]), double.Parse(args[6]));

            vpInfo.Width = double.Parse(args[7]);
            vpInfo.TopHeight = double.Parse(args[8]);
            vpInfo.BottomHeight = double.Parse(args[9]);

            vpInfo.Scale = new Geom.PointD(double.Parse(args[10]), double.Parse(args[11]));
            return vpInfo;
        }
    }

    public class HorzViewPortInformation : ViewPortInformation
    {
        public string ViewPortMark { get; set; }

        /// <summary>
        /// ViewPortMark is not part of the string and is not restored here.
        /// </summary>
        public static HorzViewPortInformation Parse(string infos)
        {
            HorzViewPortInformation vpInfo = new HorzViewPortInformation();
            string[] args = infos.Split(';');
            vpInfo.RoadMark = args[0];
            vpInfo.StartCH = double.Parse(args[1]);
            vpInfo.EndCH = double.Parse(args[2]);

            vpInfo.DrawingCenter = new Geom.PointD(double.Parse(args[3]), double.Parse(args[4]));
            vpInfo.RotateDir = new Geom.PointD(double.Parse(args[5]), double.Parse(args[6]));

            vpInfo.Width = double.Parse(args[7]);
            vpInfo.TopHeight = double.Parse(args[8]);
            vpInfo.BottomHeight = double.Parse(args[9]);

            vpInfo.Scale = new Geom.PointD(double.Parse(args[10]), double.Parse(args[11]));
            return vpInfo;
        }
    }
}
