using System.Globalization;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Renderers;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    /// <summary>
    /// The distance tool: while active, the drawing asks for two points and the distance between
    /// them is shown in the tooltip at the second point.
    /// </summary>
    public class MeasureVM : ObservableObject, IDocumentVMExtension
    {
        private readonly ToolTipVM _toolTip;

        public MeasureVM(ToolTipVM toolTip)
        {
            _toolTip = toolTip;
        }

        public bool IsActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        public void DoMeasure(PointD start, PointD end)
        {
            _toolTip.Show(string.Format(CultureInfo.InvariantCulture, "Distance: {0:0.000}", start.Distance(end)), end);
        }
    }

    /// <summary>
    /// The area tool: while active, the drawing asks for a polygon and its area is shown in the
    /// tooltip at the last point.
    /// </summary>
    public class MeasureAreaVM : ObservableObject, IDocumentVMExtension
    {
        private readonly ToolTipVM _toolTip;

        public MeasureAreaVM(ToolTipVM toolTip)
        {
            _toolTip = toolTip;
        }

        public bool IsActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        public void DoMeasure(PointD[] points)
        {
            if (points.Length == 0)
                return;
            _toolTip.Show(string.Format(CultureInfo.InvariantCulture, "Area: {0:0.000}", new PolygonD(points).Area), points[points.Length - 1]);
        }
    }

    /// <summary>
    /// Asks an input mode container to bring its input mode up to date with the project.
    /// </summary>
    public class UpdateEventArgs<P> : System.EventArgs
    {
        public UpdateEventArgs(P project)
        {
            Project = project;
        }

        public P Project { get; }
    }
}
