/*
 * Action that holds an observable list of points and a scale view model; the list starts empty and
 * its creation is announced once. Execute does nothing here, so DoAction disposes the action as
 * soon as it starts.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class PolygonalSelectAction : BaseInputAction
    {
        public ObservableCollectionEx<PointD> Points { get; }

        public IScaleVM ViewModel { get; }

        public PolygonalSelectAction(IScaleVM vm, IUserInputProvider inputProvider)
            : base(inputProvider)
        {
            ViewModel = vm;
            Points = new ObservableCollectionEx<PointD>();
            RaisePropertyChanged(nameof(Points));
        }

        public override void Execute()
        {
        }
        
    }
}
