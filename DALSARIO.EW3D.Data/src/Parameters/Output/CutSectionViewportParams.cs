/*
 * Holds plot viewport settings: the viewport count, whether an area legend is shown, and scale
 * settings. The defaults are four viewports with the legend on. ToPlotterSettings passes the
 * legend flag and the scale size on.
 */
using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Plotter;
using System;

namespace DALSARIO.EW3D.Data.Parameters.Output
{
    public class CutSectionViewportParams : ObservableObject, IMESSerializable
    {
        public CutSectionViewportParams()
        {
            NumViewport = 4;
            ShowAreaLegend = true;
            Scale = new PlotterContentSettings();
            // Scale is a getter-only property assigned directly rather than through Set, so its
            // change notification is raised here explicitly.
            RaisePropertyChanged("Scale");
        }

        public int NumViewport
        {
            get { return Get<int>(); }
            set 
            { 
                Set(value); 
            
            }
        }

        public bool ShowAreaLegend
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public CutSectPlotterSettings ToPlotterSettings()
        {
            // NumViewport is not part of the result.
            return new CutSectPlotterSettings(ShowAreaLegend, Scale.ScaleSize);
        }

        public PlotterContentSettings Scale
        {
            get;
        }

        public uint Version
        {
            get { return 1; }
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            NumViewport = reader.ReadInt32();
            ShowAreaLegend = reader.ReadBoolean();
            // Reads into the existing Scale object, which cannot be replaced.
            reader.ReadObject(Scale);
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(NumViewport);
            writer.Write(ShowAreaLegend);
            writer.Write(Scale);
        }
    }
}
