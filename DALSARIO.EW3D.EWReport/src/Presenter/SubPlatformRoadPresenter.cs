/*
 * Draws a sub-platform's outline and places slope diamond symbols along a road sub-platform.
 * Sample positions are spaced along the chord of the base polyline, starting at DiamondDimension
 * and stepping by DimondStickLength. Each position is projected onto the real base lines. From
 * there a stick is cast along the platform edge's normal to the top lines, and sticks long enough
 * get a symbol. A base-line index passed by ref carries over between samples, so each later hit is
 * searched from the segment of the previous hit onward. DrawBoundary separately adds the outline
 * as a closed blue polyline to the active layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.VDrawCompositeObject;
using DALSARIO.Geometry;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using vdControls;
using static System.Single;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    public class SubPlatformRoadPresenter:ISubPlatformPresenter
    {
        public vdFramedControl VdFrameControl { get; private set; }
        public double DiamondDimension { get; set; }
        /// <summary>
        /// stick of the diamond
        /// </summary>
        public double DimondStickLength { get; set; }
        public SubPlatformRoadPresenter(vdFramedControl vdFramedControl)
        {
            this.VdFrameControl = vdFramedControl;
            this.DiamondDimension = 1000;
            DimondStickLength = 5000;
        }

        /// <summary>
        /// Return the perpendicular line, The perpendicular line must interset with linestring
        /// </summary>
        /// <param name="perpUV">perpendicular unit vector</param>
        /// <param name="ptOnBaseLine">perpendicular foot on base line</param>
        /// <param name="topLine">polygon of the shape</param>
        /// <returns></returns>
        private LineD PerpLineToBaseLine(PointD perpUV,PointD ptOnBaseLine,List<LineD> topLine)
        {
            PointD a = perpUV;
            // The probe spans both sides of the foot far enough to reach the top outline; intersection
            // treats it as a segment first, then as an infinite line in the fallback.
            PointD b = GetIntersectedPoint(LongProbe(ptOnBaseLine, a, topLine), topLine);
            return new LineD(ptOnBaseLine, b);
        }

        private static LineD LongProbe(PointD pt, PointD unitVector, List<LineD> lines)
        {
            // Reach is the farthest distance from pt to any line endpoint, so every segment lies
            // within reach of pt. Max throws InvalidOperationException if lines is empty.
            double reach = lines.SelectMany(l => new[] { l.StartPoint, l.EndPoint }).Max(p => new LineD(pt, p).Length);
            var forward = new LineD(pt, pt + unitVector).Interpolate_Abs(2 * reach);
            // This end starts at pt + unitVector, so the extra 1 makes both ends 2 × reach from
            // pt. For example, with reach 10 the probe runs from pt − 20u to pt + 20u.
            var backward = new LineD(pt + unitVector, pt).Interpolate_Abs(2 * reach + 1);
            return new LineD(backward, forward);
        }

        private static PointD GetIntersectedPoint(LineD perpLine, List<LineD> topLines)
        {
            var result = PointD.Empty;
            foreach (var line in topLines)
            {
                // The first segment in list order that the probe actually crosses wins.
                if (perpLine.Intersection(IntersectionType.OnBoth, line, out result))
                {
                    return result;
                }
            }
            // If no segment is crossed, the probe and the chord from the first start to the last
            // end are intersected as infinite lines. First() and Last() throw on an empty list.
            perpLine.Intersection(IntersectionType.Anywhere,new LineD(topLines.First().StartPoint, topLines.Last().EndPoint), out result);
            return result;
        }

        private static PointD HitWhichLine(LineD perpLine, List<LineD> baseLines, ref int startCount)
        {
            // The search starts at the caller's index rather than zero, so successive samples only
            // move forward along the base polyline.
            for (int i = startCount; i < baseLines.Count; i++)
            {
                PointD ptIntersected = PointD.Empty;
                if (perpLine.Intersection(IntersectionType.OnBoth, baseLines[i], out ptIntersected))
                {
                    startCount = i;
                    return ptIntersected;
                }
            }
            // A value of −1 signals a miss to the caller's loop, which then stops.
            startCount = -1;
            return PointD.Empty;
        }

        private List<LineD> PerpLineToBaseLine(PointD perpUV ,List<LineD> baseLines, List<LineD> topLine)
        {
            List<LineD> redLines = new List<LineD>();
            double interval = this.DiamondDimension;
            LineD baseLineRough = new LineD(baseLines.First().StartPoint, baseLines.Last().EndPoint);
            int currCount = 0;
            // With the defaults (1000, 5000) and a chord of 12000, sticks are tried at 1000, 6000
            // and 11000, which gives three sticks.
            while (interval < baseLineRough.Length && currCount != -1)
            {
                // On a miss this returns PointD.Empty and the index becomes -1, and the loop stops
                // without adding a stick.
                var ptDisectionOnBaseLine = GetCurrBaseLineAndPt(baseLines, interval, baseLineRough,ref currCount);
                if (currCount == -1)
                    break;
                var redLine = PerpLineToBaseLine(perpUV,ptDisectionOnBaseLine,topLine);
                redLines.Add(redLine);
                interval += DimondStickLength;
            }
            return redLines;
        }

        private static PointD GetCurrBaseLineAndPt(List<LineD> baseLines, double currPos, LineD baseLineRough,ref int currCount)
        {
            // Sampling uses the straight chord, and the probe is perpendicular to the chord. The
            // stick itself is later drawn along perpUV instead.
            var ptOnBaseLineRough = baseLineRough.Interpolate_Abs(currPos);
            var perpUnitVector = baseLineRough.PerpendicularUnitVector();
            var perpLine = LongProbe(ptOnBaseLineRough, perpUnitVector, baseLines);
            var ptOnBaseLine = HitWhichLine(perpLine, baseLines, ref currCount);
            return ptOnBaseLine;
        }

        private vdPrimary CreatePolyLine(List<VectorDraw.Geometry.gPoint> gPoints)
        {
            vdPolyline plyLine = new vdPolyline();
            // The polyline is tied to the active document without being registered in it. Adding
            // it to the entities is left to the caller.
            plyLine.SetUnRegisterDocument(this.VdFrameControl.BaseControl.ActiveDocument);
            plyLine.setDocumentDefaults();

            for (int i = 0; i < gPoints.Count(); i++)
            {
                plyLine.VertexList.Add(gPoints[i]);
            }
            plyLine.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
            plyLine.PenColor.SystemColor = System.Drawing.Color.Blue;

            return plyLine;
        }

        void DrawBoundary(ISubPlatform subPlatform)
        {
            // Only X and Y of each point are passed on.
            var pts = subPlatform.PtList.Select(pt => new VectorDraw.Geometry.gPoint(pt.X, pt.Y)).ToList();
            this.VdFrameControl.BaseControl.ActiveDocument.ActiveLayOut.Entities.AddItem((vdFigure)CreatePolyLine(pts));
        }

        private void DrawSubPlatform(SubPlatform subPlaform,RoadAutoslopeSymbol autoslopeSymbolAdder)
        {
            // A sub-platform with zero radius gets no symbols.
            if (subPlaform.Radius == 0)
                return;

            var baseLines = subPlaform.GetBaseLines().Select(l1 => (LineD) l1).ToList();
            var topLines = subPlaform.GetTopLines().Select(l1 => (LineD) l1).ToList();
            LineD platformEdge = (LineD) subPlaform.PlatformEdge;
            var ptGroups = PerpLineToBaseLine(platformEdge.PerpendicularUnitVector(),baseLines, topLines);
            foreach(var pt in ptGroups)
            {
                // A symbol is added only when the stick exceeds 3 × DiamondDimension. With a
                // DiamondDimension of 1000, a stick of 3500 gives 2500, which is greater than
                // 2000, so the symbol is drawn with length 2500 from the stick's foot along its
                // direction.
                double length = pt.Length - DiamondDimension;
                if(length > 2*DiamondDimension)
                    autoslopeSymbolAdder.AddAutoRoadSymbol(DiamondDimension, length, pt.StartPoint, pt.UnitVector());
            }
           

        }

    }
}
