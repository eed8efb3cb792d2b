/*
 * State of polygon drawing input: the current segment type (line, curve or arc), whether input is
 * active, the curve segment count, an offset text box and a close request event.
 */
using DALSARIO.MiTS.Common.VM.Renderers;
using System;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
    public enum InputType
    {
        Line,
        Curve,
        Arc
    }

    public interface IPolygonInputVM : INotifyPropertyChanged
    {
        InputType CurrentInputType { get; set; }

        bool IsInInput { get; set; }

        int CurveSegmentCount { get; }

        OffsetTextBoxVM TextBox { get; }

        event EventHandler CloseCommandRequest;
    }
}
