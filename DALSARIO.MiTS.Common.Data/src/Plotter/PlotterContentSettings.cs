/*
 * Holds a two-dimensional scale size for plotted content, 200 by 200 by default, saved as its X
 * and Y values.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.Plotter;

public class PlotterContentSettings : ObservableObject, IMESSerializable
{
        public uint Version => 1;

        public PlotterContentSettings()
                : this(new PointD(200, 200))
        {
        }

        public PlotterContentSettings(PointD scale)
        {
                ScaleSize = scale;
        }

        public PointD ScaleSize
        {
                get => Get<PointD>();
                set => Set(value);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
                // C# evaluates arguments left to right, so the first double read becomes X,
                // matching the order in Serialize.
                ScaleSize = new PointD(reader.ReadDouble(), reader.ReadDouble());
        }

        public void Serialize(IMESSerializer writer)
        {
                writer.Write(ScaleSize.X);
                writer.Write(ScaleSize.Y);
        }
}
