/*
 * Models a cut line as a polyline of points, together with a mark, display flags and plotter
 * settings. Lines, Shape and cut-section info are derived from the point list each time they are
 * read. Points is assigned as a whole through its private setter in some places and mutated in
 * place in others. In-place edits raise the Points notification by hand. IsMasterString and
 * MasterLeftOffset are set only by the master-string constructor and are not serialized. The
 * serialized point format changed across versions 1 to 3, and CutPtsDeserialization converts older
 * forms back to a point list.
 */
using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Entities
{
    public class CutLine : ObservableObject, IMarkedEntity, IMESSerializable, IPolygonShape, IExtensibleLine,
        ICutSectPaperSetting, ICutSectionData
    {
        /// <summary>
        /// Starts from an empty point list, an empty mark and default plotter settings.
        /// </summary>
        CutLine()
            : this(new List<PointD>())
        {
        }

        public CutLine(IEnumerable<PointD> points)
            : this(points, string.Empty, new CutSectPlotterSettings())
        {
        }

        /// <summary>
        /// Constructor for master string generated cut line
        /// </summary>
        public CutLine(LineD line, string mark, CutSectPlotterSettings plotterSettings, bool isMasterString = false, double masterLeftOffset = 0)
            : this(new[] { line.StartPoint, line.EndPoint }, mark, plotterSettings)
        {
            IsMasterString = isMasterString;
            MasterLeftOffset = masterLeftOffset;
        }

        public CutLine(IEnumerable<PointD> points, string mark, CutSectPlotterSettings plotterSettings)
        {
            Mark = mark;
            // ToList takes a separate copy, so later in-place edits of Points do not touch the
            // caller's sequence.
            Points = points.ToList();
            DisplayProperties = new CutLineDisplay();
            PlotterSettings = plotterSettings;
        }

        public CutSectPlotterSettings PlotterSettings
        {
            get => Get<CutSectPlotterSettings>();
            private set => Set(value);
        }

        public List<PointD> Points
        {
            get => Get<List<PointD>>();
            private set => Set(value);
        }

        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        [Delegator("Points")]
        public IEnumerable<LineD> Lines
        {
            get
            {
                // Consecutive point pairs become segments: n points give n-1 lines, and zero or
                // one point gives none.
                foreach (var (p1, p2) in Points.Pairwise())
                {
                    yield return new LineD(p1, p2);
                }
            }
        }

        public virtual CutSectionPresenter.CutSectionInfos GetCutSectionInfo()
        {
            // First throws on an empty sequence, so this needs at least two points.
            return new CutSectionPresenter.CutSectionInfos(this, Mark, Lines.First().StartPoint, PaperSetting);
        }

        /// <summary>
        /// Built anew from PlotterSettings on every read rather than stored.
        /// </summary>
        public PaperSettingInfo PaperSetting => PlotterSettings.ToPaperSettings();

        static List<PointD> Translate(List<PointD> original, PointD offset)
        {
            // Returns a new list, so the caller's assignment goes through the Points setter and
            // raises the change.
            return original.Select(p => p + offset).ToList();
        }

        public void Translate(PointD singleOffset)
        {
            Points = Translate(Points, singleOffset);
        }

        /// <summary>
        /// 切面線角度，為線段的方向（360度制）.
        /// </summary>
        public double GetLineAngle(LineD line)
        {
            // The reference line runs 1000 units along +X from the segment's start, so the angle
            // is measured against the positive X direction.
            var verticalLine = new LineD(line.StartPoint, new PointD(line.StartPoint.X + 1000, line.StartPoint.Y));
            var angle = verticalLine.AngleD(line);
            return angle;
        }

        public CutLineDisplay DisplayProperties
        {
            get => Get<CutLineDisplay>();
            set => Set(value);
        }

        /// <summary>
        /// 切面線標示角度（弧度），介於90度與270度之間的角度會旋轉180度，以讓文字正向呈現.
        /// </summary>
        public double GetMarkAngle(LineD line)
        {
            var angle = GetLineAngle(line);
            // For example, a line angle of 180 becomes 360, which is 2π, while 90 stays π/2.
            // Angles over 90 and up to 270 are turned half a circle so that mark text does not
            // read upside down.
            if (angle > 90 && angle <= 270)
                angle += 180;

            return Math.PI * angle / 180D;
        }

        public void Extend(double dLength)
        {
            // Only the last segment changes. It keeps its start and direction and gets length plus
            // dLength, so a negative dLength shortens it. For example, a length of 10 with dLength
            // 5 moves the end to start + dir*15. There must be at least one segment, or Last
            // throws.
            var l = Lines.Last();
            var dir = l.UnitVector();
            var newLen = l.Length + dLength;

            var newLines = Lines.Take(Lines.Count() - 1).Append(new LineD(l.StartPoint, l.StartPoint + dir * newLen));
            Points = ConvertLinesToPts(newLines);
        }

        public void AddPoints(IEnumerable<PointD> pts, bool atStart)
        {
            if (atStart)
            {
                // The added points are reversed before insertion, so pts[0] ends up next to the
                // old first point. Points are therefore given going outward from the start: [a,b]
                // becomes [b,a,old...].
                Points.InsertRange(0, pts.Reverse());
            }
            else
            {
                Points.AddRange(pts);
            }
            RaisePropertyChanged(nameof(Points));
        }

        public void RemovePoints(IEnumerable<PointD> pts, bool atStart)
        {
            // Only the number of given points is used: that many are removed from the chosen end,
            // whatever their values.
            if (atStart)
                Points.RemoveRange(0, pts.Count());
            else
                Points.RemoveRange(Points.Count - pts.Count(), pts.Count());
            RaisePropertyChanged(nameof(Points));
        }

        public void Reverse()
        {
            // Reversing in place leaves the setter unused, so the change is raised by hand.
            Points.Reverse();
            RaisePropertyChanged(nameof(Points));
        }

        uint IMESSerializable.Version => 4;

        /// <summary>
        /// When there are at least two points, this yields the same points in the same order. Fewer
        /// than two give an empty polygon.
        /// </summary>
        public PolygonD Shape
        {
            get
            {
                if (Lines.Count() == 0) return new PolygonD();
                return new PolygonD(Lines.Select(ln => ln.StartPoint).Concat(Lines.Last().EndPoint.Yield()).ToList());
            }
        }
        
        public bool IsMasterString { get; }
        
        public double MasterLeftOffset { get; }
        
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The order must match IMESSerializable.Deserialize. PlotterSettings comes last
            // because versions 3 and below did not store it.
            writer.Write(Mark);
            writer.Write(DisplayProperties);
            writer.WriteLst(Points.ToList());
            writer.Write(PlotterSettings);
        }

        static List<PointD> ConvertLinesToPts(IEnumerable<LineD> lines)
        {
            return lines.Select(ln => ln.StartPoint).Concat(lines.Last().EndPoint.Yield()).ToList();
        }

        List<PointD> CutPtsDeserialization(IMESDeserializer reader, uint version)
        {
            // Version 1 stored one LineD, which becomes two points. Version 2 stored a count
            // followed by that many lines. Version 3 and later store the points directly.
            if (version == 1)
            {
                return ConvertLinesToPts((new List<LineD> { GeometrySerialization.DeserializeLineD(reader) }));
            }
            if (version == 2)
            {
                int lineNum = reader.ReadInt32();
                var lines = new List<LineD>();
                for (int i = 0; i < lineNum; i++)
                {
                    lines.Add(reader.Read<LineD>());
                }
                return ConvertLinesToPts(lines);
            }

            return reader.ReadLst<PointD>();
        }
        
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            DisplayProperties = reader.ReadObject<CutLineDisplay>();
            Points = CutPtsDeserialization(reader, version);
            // For version 3 and below, the default settings created by the constructor chain are
            // kept.
            if (version > 3)
            {
                PlotterSettings = reader.ReadObject<CutSectPlotterSettings>();
            }
        }

        public void InsertPoint(int index, PointD position)
        {
            // This and the two methods below edit the list in place, so each raises the Points
            // notification explicitly.
            Points.Insert(index, position);
            RaisePropertyChanged(nameof(Points));
        }

        public void RemovePoint(int index)
        {
            Points.RemoveAt(index);
            RaisePropertyChanged(nameof(Points));
        }

        public void MovePoint(int index, PointD destination)
        {
            Points[index] = destination;
            RaisePropertyChanged(nameof(Points));
        }
    }
}
