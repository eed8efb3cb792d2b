/*
 * Cut-section plot settings that add an area-legend switch to the scale held by
 * PlotterContentSettings. The switch is serialized, and both values are turned into the
 * PaperSettingInfo that CutSectionView2 uses.
 */
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Plotter;

namespace DALSARIO.EW3D.Data.Plotter
{
    using CutSectionView2 = DALSARIO.EW3D.EWReport.View.CutSectionView2;
    public class CutSectPlotterSettings : PlotterContentSettings, IMESSerializable
    {
        public CutSectPlotterSettings()
        {
            ShowAreaLegend = true;
        }

        public CutSectPlotterSettings(bool showAreaLegend, PointD scaleSize) : base(scaleSize)
        {
            ShowAreaLegend = showAreaLegend;
        }

        /// <summary>
        /// Copy constructor that copies only ShowAreaLegend and ScaleSize, passing them through the
        /// two-argument constructor.
        /// </summary>
        public CutSectPlotterSettings(CutSectPlotterSettings clone) : this(clone.ShowAreaLegend, clone.ScaleSize)
        { }

        public bool ShowAreaLegend
        {
            get { return Get<bool>(nameof(ShowAreaLegend)); }
            set { Set(value, nameof(ShowAreaLegend)); }
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Writes only ShowAreaLegend; ScaleSize is not part of this class's stream.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(ShowAreaLegend);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            ShowAreaLegend = reader.ReadBoolean();
        }

        public CutSectionView2.PaperSettingInfo ToPaperSettings()
        {
            return new CutSectionView2.PaperSettingInfo()
            {
                Scale = 1.0 / (ScaleSize),
                ShowAreaLegend = ShowAreaLegend
            };
        }
    }
}
