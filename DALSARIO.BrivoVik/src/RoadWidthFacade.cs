/*
 * Presents one RoadWidth segment in the property grid: its start and end offsets, the width and
 * lane count on each side, and the resulting total widths. Both the project and the segment are
 * held weakly and are re-read on every access. Each accepted width or lane edit follows the same
 * order. It writes the new value, clears the project's analysis results, resets the current road
 * string's intermediate data and then records an undo point, so data computed from the old values
 * is discarded before the change is recorded.
 */
using System;
using System.ComponentModel;
using DALSARIO.Utilities;
using DALSARIO.RenviTra.Engine;
using DALSARIO.BrivoVik.Validation;
using DALSARIO.BrivoVik.UIEditor;
using System.Drawing.Design;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// This class wraps the RoadWidth and is used as a property-interface between UI and object definition.
    /// </summary>
    /// <remarks>This class enables the PropertyGrid to display property of RoadWidth with nice descriptions.</remarks>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class RoadWidthFacade : ValidatingObject
    {
        private WeakReference projRef;
        /// <summary>
        /// Weak link to the wrapped segment; ClWeakRef returns null once it has been collected.
        /// </summary>
        private WeakReference clRef;

        [Browsable(false)]
        public RoadWidth ClWeakRef
        {
            get
            {
                if (clRef != null && clRef.IsAlive)
                {
                    return clRef.Target as RoadWidth;
                }
                else
                    return null;
            }
        }
        [Browsable(false)]
        public override Project ProjWeakRef
        {
            get
            {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="pt">Reference to the actual object</param>
        public RoadWidthFacade(Project proj, RoadWidth pt)
        {
            projRef = new WeakReference(proj);
            clRef = new WeakReference(pt);
        }
        /// <summary>
        /// The offsets shown are read from the segment on each access.
        /// </summary>
        [Category("\tLocation")]
        [DisplayName("Start Offset")]
        [PropertyOrder(1)]
        [Description("")]
        public double StartOffset
        {
            get
            {
                return ClWeakRef.StartOffset;
            }
            set
            {
            }
        }
        [Category("\tLocation")]
        [DisplayName("End Offset")]
        [PropertyOrder(2)]
        [Description("")]
        public double EndOffset
        {
            get
            {
                return ClWeakRef.EndOffset;
            }
            set
            {
            }
        }

        [Category("Left Side")]
        [DisplayName("Road Width")]
        [PropertyOrder(0)]
        [Description("")]
        public double LeftWidth
        {
            get
            {
                return ClWeakRef.LeftWidth;
            }
            set
            {
                // Only a changed width runs the reset chain; re-entering the same value leaves
                // analysis results and undo history as they were.
                if (ClWeakRef.LeftWidth != value)
                {
                    ClWeakRef.LeftWidth = value;
                    // Analysis results and road string intermediate data both depend on the
                    // widths, so both are reset whenever a width changes.
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(false, false);
                    ProjWeakRef.SetUndoPoint("Left width changed", true);
                }
            }
        }
        [Category("Right Side")]
        [DisplayName("Road Width")]
        [PropertyOrder(0)]
        [Description("")]
        public double RightWidth
        {
            get
            {
                return ClWeakRef.RightWidth;
            }
            set
            {
                // Same change check and reset order as LeftWidth.
                if (ClWeakRef.RightWidth != value)
                {
                    ClWeakRef.RightWidth = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(false, false);
                    ProjWeakRef.SetUndoPoint("Right width changed", true);
                }
            }
        }

        [Category("Left Side")]
        [DisplayName("Num. of Lanes")]
        [PropertyOrder(1)]
        [Description("")]
        [Editor(typeof(LanesUIEditor), typeof(UITypeEditor))]
        public int LeftLane
        {
            get
            {
                return ClWeakRef.LeftLane;
            }
            set
            {
                // Lane counts run the same chain as widths, so a lane change invalidates analysis
                // and intermediate data in the same way.
                if (ClWeakRef.LeftLane != value)
                {
                    ClWeakRef.LeftLane = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(false, false);
                    ProjWeakRef.SetUndoPoint("Left lane changed", true);
                }
            }
        }
        [Category("Right Side")]
        [DisplayName("Num. of Lanes")]
        [PropertyOrder(1)]
        [Description("")]
        [Editor(typeof(LanesUIEditor), typeof(UITypeEditor))]
        public int RightLane
        {
            get
            {
                return ClWeakRef.RightLane;
            }
            set
            {
                // Same change check and reset order as LeftLane.
                if (ClWeakRef.RightLane != value)
                {
                    ClWeakRef.RightLane = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(false, false);
                    ProjWeakRef.SetUndoPoint("Right lane changed", true);
                }
            }
        }

        /// <summary>
        /// Read-only here; the value comes from the segment.
        /// </summary>
        [Category("Left Side")]
        [DisplayName("Total Width")]
        [PropertyOrder(2)]
        [Description("")]
        public double LeftTotalWidth
        {
            get
            {
                return ClWeakRef.LeftTotalWidth;
            }
        }
        /// <summary>
        /// Read-only here; the value comes from the segment.
        /// </summary>
        [Category("Right Side")]
        [DisplayName("Total Width")]
        [PropertyOrder(2)]
        [Description("")]
        public double RightTotalWidth
        {
            get
            {
                return ClWeakRef.RightTotalWidth;
            }
        }
    }
}
