/*
 * Describes a plotting window over a range of chainage and height, with separate horizontal and
 * vertical scale settings, and RoadString keeps a list of these. ScaleMonitor turns a ScaleSize
 * change in either scale into a single notification. Mark, the chainage range, the heights and
 * both scales are written and read in one fixed order.
 */
using System;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities;
using DALSARIO.MiTS.Common.Data.Plotter;

namespace DALSARIO.Road.Data.Entities
{
    public class ViewportBox : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// The default box has no mark, zero ranges and PointD.Empty for both scales.
        /// </summary>
        public ViewportBox() : 
                this(null, 0, 0, 0, 0, PointD.Empty, PointD.Empty)
        {}

        public ViewportBox(string mark, double startCH, double endCH, double topHeight, double bottomHeight, PointD horzScale, PointD vertScale)
        {
            Mark = mark;
            StartChainage = startCH;
            EndChainage = endCH;
            TopHeight = topHeight;
            BottomHeight = bottomHeight;

            // Each scale point is wrapped in its own settings object, which is later filled in
            // place by Deserialize rather than replaced.
            HorizontalScale = new PlotterContentSettings(horzScale);
            VerticalScale = new PlotterContentSettings(vertScale);

            RaisePropertyChanged("HorizontalScale");
            RaisePropertyChanged("VerticalScale");
        }

        /// <summary>
        /// Always null; its notification fires when either scale's ScaleSize changes, so listeners
        /// can watch this one property.
        /// </summary>
        [Delegator("HorizontalScale", "ScaleSize")]
        [Delegator("VerticalScale", "ScaleSize")]
        public object ScaleMonitor => null;

        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        public double StartChainage
        {
            get => Get<double>();
            set => Set(value);
        }

        public double TopHeight
        {
            get => Get<double>();
            set => Set(value);
        }

        public double BottomHeight
        {
            get => Get<double>();
            set => Set(value);
        }

        public double EndChainage
        {
            get => Get<double>();
            set => Set(value);
        }

        public PlotterContentSettings HorizontalScale
        {
            get;
        }

        public PlotterContentSettings VerticalScale
        {
            get;
        }

        #region IMESSerializable implementation

        /// <summary>
        /// The serialization members are public here rather than explicit interface members, so
        /// callers of ViewportBox can invoke them directly.
        /// </summary>
        public uint Version => 1;

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();

            StartChainage = reader.ReadDouble();
            EndChainage = reader.ReadDouble();

            TopHeight = reader.ReadDouble();
            BottomHeight = reader.ReadDouble();

            // Reads into the existing scale objects, so references taken after construction stay
            // valid after loading.
            reader.ReadObject(HorizontalScale);
            reader.ReadObject(VerticalScale);
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);

            writer.Write(StartChainage);
            writer.Write(EndChainage);

            writer.Write(TopHeight);
            writer.Write(BottomHeight);

            writer.Write(HorizontalScale);
            writer.Write(VerticalScale);
        }

        #endregion
    }
}
