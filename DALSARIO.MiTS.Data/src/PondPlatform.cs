/*
 * Wraps an earthworks Platform for pond use, exposing its pond name and mark as bindable
 * properties that write through to the wrapped Platform and raise change notifications. Shape
 * reads straight from the Platform and has no setter, so code that changes the platform's outline
 * calls RaiseShapeChangedEvent to notify bound views.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.MiTS.Data
{
    public class PondPlatform : ObservableObject, IPolygonEntity
    {
        public Platform Platform { get; }

        public string PondName
        {
            get { return Platform.PondPrjName; }
            set
            {
                Platform.PondPrjName = value;
                RaisePropertyChanged("PondName");
            }
        }

        public string PlatformMark
        {
            get { return Platform.Mark; }
            set
            {
                Platform.Mark = value;
                RaisePropertyChanged("PlatformMark");
            }
        }


        public void RaiseShapeChangedEvent()
        {
            RaisePropertyChanged("Shape");
        }

        public PolygonD Shape => Platform.Shape;


        public PondPlatform(Platform plat)
        {
            Platform = plat;
        }
    }
}
