/*
 * Specifies the settings for a tracing file: its file name, visibility, layering, colour, origin,
 * and a list of layer indexes to show.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using System.Drawing;

namespace DALSARIO.Framework.Interface
{
    public interface ITracingInfo
    {
        string Filename { set; get; }
        bool ShowTracing { set; get; }
        bool ShowOnTop { get; set; }
        bool Monochrome { set; get; }
        Color Color { set; get; }
        PointD OriginPoint { set; get; }
        bool Exist { get; }
        string FilePath { get; }

        /// <summary>
        /// ShowLayers has no setter, so layers are added and removed through AddShowLayer and
        /// RemoveShowLayer.
        /// </summary>
        List<int> ShowLayers { get; }

        void AddShowLayer(int idx);
        void RemoveShowLayer(int idx);
        void LoadDefault();
    }
}
