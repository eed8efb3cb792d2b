using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.DataStructures;
using DALSARIO.MiTS.Common.VM.InputModes;

namespace DALSARIO.MiTS.Common.VM.Various
{
    /// <summary>
    /// A yes/no choice as a property grid shows it.
    /// </summary>
    public enum Confirmation
    {
        No,
        Yes
    }

    /// <summary>
    /// The mouse cursors that the input tools ask for.
    /// </summary>
    public enum CursorEnum
    {
        DEFAULT,
        CROSS,
        UP,
        HAND,
        SIZE_NS,
        SIZE_WE,
        Pen,
        Default = DEFAULT,
        Crosshair = CROSS
    }

    /// <summary>
    /// The open, save and folder dialogs; each returns null when cancelled.
    /// </summary>
    public interface IFileDialogProvider
    {
        string ShowOpenFileDialog(FileDialogOptions options);

        string ShowSaveFileDialog(FileDialogOptions options);

        string ShowDirectoryDialog(string folder);
    }

    /// <summary>
    /// The selected items; null when nothing is selected.
    /// </summary>
    public interface ISelection : INotifyPropertyChanged
    {
        System.Collections.IEnumerable Items { get; }

        void Clear();
    }

    public interface ISelectionView<out T> : INotifyPropertyChanged
    {
        IEnumerable<T> Items { get; }
    }

    public interface ISelection<T> : ISelection, ISelectionView<T>
    {
        new IEnumerable<T> Items { get; set; }
    }

    /// <summary>
    /// Asks the user for points on a drawing.
    /// </summary>
    public interface IUserInputProvider
    {
        double PixelSize { get; }

        PointD? GetPoint();

        PointD? GetRefPoint(PointD origin, bool showLine = true);

        void CancelCurrentAction();

        void SetCursor(CursorEnum cursor);

        OnSnapMode ShowSnapDialog();
    }

    /// <summary>
    /// Zooming, panning and measuring of a drawing.
    /// </summary>
    public interface INavigationProvider : INotifyPropertyChanged
    {
        bool IsPanning { get; }

        void Pan();

        void ZoomIn();

        void ZoomOut();

        void ZoomWindow();

        void ZoomExtents();

        void ZoomAll();

        void Distance();

        void Transformation(double scale, double rotationDegree);
    }

    public interface INavigatable
    {
        INavigationProvider NavigationProvider { get; }
    }

    public interface IMeasurable
    {
        MeasureVM MeasureVM { get; }

        MeasureAreaVM MeasureAreaVM { get; }
    }

    /// <summary>
    /// Where the mouse is on a drawing; null when it is off the drawing.
    /// </summary>
    public interface IMouseLocationProvider : INotifyPropertyChanged
    {
        PointD? Position { get; }
    }

    public interface IMousePositionContainer
    {
        IMouseLocationProvider MouseLocationProvider { get; set; }
    }

    public interface IMousePositionProvider : INotifyPropertyChanged
    {
        MousePosition MousePosition { get; }
    }
}
