using System;
using System.ComponentModel;
using System.Drawing;
using DALSARIO.MiTS.Common.Data.Parameters;
using Syncfusion.UI.Xaml.Grid;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>A view told when its docked panel opens and closes.</summary>
    public interface IVisibilityDependent
    {
        void Opened();
        void Closed();
    }
}

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    /// <summary>Keeps the paper layouts of an output view in step with it.</summary>
    public interface ILayoutUpdater
    {
        void Register(OutputView view, System.Windows.DependencyPropertyChangedEventArgs e);
        void Scale(double scaleFactor);
    }

    /// <summary>Adjusts each column that a report grid generates.</summary>
    public interface IColumnGenerationHandler
    {
        void OnGeneratingColumn(object sender, AutoGeneratingColumnArgs e);
    }

    /// <summary>Acts on the row that was double-clicked.</summary>
    public interface IDoubleClickHandler
    {
        void Handle(object item);
    }

    /// <summary>
    /// The view model of a drawing with paper layouts: its title block, background and project
    /// folder; it asks for the layouts to be rebuilt.
    /// </summary>
    public interface IModelLayoutVM : INotifyPropertyChanged
    {
        TitleBlockInfo TitleBlock { get; }
        Color BackgroundColor { get; }
        string ProjectDir { get; }
        event EventHandler LayoutUpdateRequested;
    }
}
