/*
 * Models a master string: a polyline of defined points along which cut lines are generated at a
 * fixed interval, with left and right offsets. A change to the interval, the offsets, the points,
 * the mark or the monitored settings regenerates CutLines through OnMyPropertyChanged. While
 * _isInitializing is set, regeneration is suppressed, so a burst of assignments in the constructor
 * or in Deserialize ends with one regeneration driven by a single DefinedPoints notification.
 * Every generated CutLine gets its own settings object built from PlotterSettings and copies of
 * the display flags, and is flagged as a master-string line.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Utilities.Extension;
using System;
using System.ComponentModel;

namespace DALSARIO.EW3D.Data.Entities
{
    public class CutSectionMasterString : ObservableObject, IMarkedEntity, IMESSerializable, ICutSectPaperSetting
    {
        /// <summary>
        /// While true, the property-change handler returns before regenerating. The constructor and
        /// Deserialize set it around bulk assignment.
        /// </summary>
        private bool _isInitializing = false;
        public CutSectionMasterString() :
            this(string.Empty, 0, 0, 0, new List<PointD>(), new CutSectPlotterSettings())
        {
        }

        public CutSectionMasterString(string mark, double cutSectionInterval, double leftOffset, double rightOffset, List<PointD> definedPoints, CutSectPlotterSettings plotterSettigs)
        {
            // Each assignment below would otherwise trigger a regeneration from half-set values.
            _isInitializing = true;
            Mark = mark;
            CutSectionInterval = cutSectionInterval;
            LeftOffset = leftOffset;
            RightOffset = rightOffset;
            DefinedPoints = definedPoints;
            PlotterSettings = plotterSettigs;
            RaisePropertyChanged(nameof(PlotterSettings));
            _isInitializing = false;
            // This must come before the DefinedPoints notification below, because that
            // notification regenerates cut lines, and generation reads DisplayProperties.ShowFull
            // and ShowMark.
            DisplayProperties = new CutLineDisplay();
            RaisePropertyChanged(nameof(DefinedPoints));
            RaisePropertyChanged(nameof(DisplayProperties));
        }

        [Delegator(nameof(DisplayProperties), "")]
        [Delegator(nameof(PlotterSettings), "")]
        // ReSharper disable once UnusedMember.Local
        private object SettingMonitors => null;

        public CutLineDisplay DisplayProperties { get; }

        public double CutSectionInterval
        {
            get => Get<double>();
            set => Set(value);
        }

        public double LeftOffset
        {
            get => Get<double>();
            set => Set(value);
        }

        public double RightOffset
        {
            get => Get<double>();
            set => Set(value);
        }

        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// A plain auto property that raises nothing on its own, so each assignment of it here is
        /// followed by an explicit RaisePropertyChanged.
        /// </summary>
        public IList<PointD> DefinedPoints { get; private set; }

        public CutSectPlotterSettings PlotterSettings { get; }

        /// <summary>
        /// SettingMonitors is one of the names that trigger regeneration. It returns null and
        /// carries the Delegator attributes for DisplayProperties and PlotterSettings.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(CutSectionInterval) || args.PropertyName == nameof(LeftOffset) ||
                args.PropertyName == nameof(RightOffset) || args.PropertyName == nameof(DefinedPoints) ||
                args.PropertyName == nameof(SettingMonitors) || args.PropertyName == nameof(Mark))
            {
                if (_isInitializing)
                    return;
                GenerateCutLines();
            }
        }

        private string GenCutLineMark(double cutSectInterval)
        {
            // For example, Mark "A" and 12500 give "A-12.50 m".
            return String.Format("{0}-{1:0.00} m", Mark, cutSectInterval / 1000);
        }
        
        void GenerateCutLines()
        {
            // The list is replaced on every run. Fewer than two defined points leave it empty, and
            // no CutLines notification is raised in that case.
            CutLines = new List<CutLine>();
            if (DefinedPoints.Count <= 1)
                return;
            double l1Len = 0;
            double curCutLength = 0;
            foreach (var l1 in MasterLines)
            {
                // l1Len is the position along the current segment, and curCutLength is the running
                // distance used in the mark. A cut is placed every interval. After a segment ends,
                // the overshoot carries into the next one. For example, segments 30 and 30 with
                // interval 25 give cuts at 0 and 25. The carry is 50-30=20, so the second segment
                // is cut at its 20, which is a total of 50. The carry then becomes 45-30=15.
                while (CutSectionInterval > 0 && l1Len < l1.Length)
                {
                    // The left end is found with a negated LeftOffset and the right end with
                    // RightOffset, each perpendicular to the segment at l1Len.
                    var l1Left = l1.PerpendicularLine(l1Len, -LeftOffset);
                    var l1Right = l1.PerpendicularLine(l1Len, RightOffset);
                    var cutLine = new CutLine(new LineD(l1Left.EndPoint, l1Right.EndPoint), GenCutLineMark(curCutLength), new CutSectPlotterSettings(PlotterSettings), true, LeftOffset)
                    {
                        DisplayProperties = { ShowFull = DisplayProperties.ShowFull, ShowMark = DisplayProperties.ShowMark }
                    };
                    CutLines.Add(cutLine);
                    // A zero or negative interval skips this loop.
                    l1Len += CutSectionInterval;
                    curCutLength += CutSectionInterval;
                }
                l1Len -= l1.Length;
            }

            // A closing cut is always added at the end of the last segment, marked with the total
            // length. In the example above, the marks are 0, 25, 50 and 60.
            curCutLength = MasterLines.Sum(line => line.Length);
            var l1Last = MasterLines.Last();
            var cutSectLeft = l1Last.PerpendicularLine(l1Last.Length, -LeftOffset).EndPoint;
            var cutSectRight = MasterLines.Last().PerpendicularLine(l1Last.Length, RightOffset).EndPoint;
            var lastCutSectLine = new CutLine(new LineD(cutSectLeft, cutSectRight), GenCutLineMark(curCutLength), new CutSectPlotterSettings(PlotterSettings), true, LeftOffset)
            {
                DisplayProperties = { ShowFull = DisplayProperties.ShowFull, ShowMark = DisplayProperties.ShowMark }
            };
            CutLines.Add(lastCutSectLine);
            RaisePropertyChanged(nameof(CutLines));
        }

        public List<CutLine> CutLines { get; private set; }

        public IEnumerable<LineD> MasterLines
        {
            get
            {
                foreach (var (p1, p2) in DefinedPoints.Pairwise())
                {
                    yield return new LineD(p1, p2);
                }
            }
        }

        static IList<PointD> Translate(IList<PointD> original, PointD offset)
        {
            return original.Select(ori => ori + offset).ToList();
        }

        public void Translate(PointD singleOffset)
        {
            // Assigning a new list and raising DefinedPoints regenerates the cut lines at the
            // shifted positions.
            DefinedPoints = Translate(DefinedPoints, singleOffset);
            RaisePropertyChanged(nameof(DefinedPoints));
        }

        public void Reverse()
        {
            // After reversing, distances and marks are measured from the former last point.
            DefinedPoints = DefinedPoints.Reverse().ToList();
            RaisePropertyChanged(nameof(DefinedPoints));
        }

        public uint Version => 3;
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(CutSectionInterval);
            writer.Write(LeftOffset);
            writer.Write(RightOffset);
            writer.WriteLst(DefinedPoints.ToList());
            writer.Write(PlotterSettings);
            writer.Write(DisplayProperties);
        }

        /// <summary>
        /// The fields are read in Serialize's order. Version 2 added PlotterSettings and version 3
        /// added DisplayProperties; older data keeps the current values of those objects.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            _isInitializing = true;
            try
            {
                Mark = reader.ReadString();
                CutSectionInterval = reader.ReadDouble();
                LeftOffset = reader.ReadDouble();
                RightOffset = reader.ReadDouble();
                DefinedPoints = reader.ReadLst<PointD>();
                if (version > 1)
                {
                    // The property has no setter, so the data is read into the existing settings
                    // object.
                    reader.ReadObject(PlotterSettings);
                }

                if (version > 2)
                {
                    reader.ReadObject(DisplayProperties);
                }
            }
            finally
            {
                // The finally block clears the flag even if a read throws, then raises one
                // DefinedPoints notification so the cut lines are regenerated once from the values
                // read.
                _isInitializing = false;
                RaisePropertyChanged(nameof(DefinedPoints));
            }
        }
    }
}
