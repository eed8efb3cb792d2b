/*
 * Holds the nine layers of a road vertical profile drawing with their default colours, text
 * heights and line settings, and saves and restores them by version. The properties are plain
 * auto-properties, so the constructor raises a change notification by name after each assignment.
 * Serialize and Deserialize share one order that differs from Layers. Version 1 data is copied
 * onto the default layers, and version 2 data is read into them. A load therefore keeps the layer
 * objects the constructor made, then checks them against a new default instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using Legacy = DALSARIO.MiTS.Common.Data.Legacy;

namespace DALSARIO.Road.Data.Parameters.Layers
{
    public class VerticalLayers : ObservableObject, IMESSerializable, ILayers
    {
        /// <summary>
        /// This is the enumeration order. Serialization uses its own order, with GroundLevel and
        /// GroundLevelText before Line and Point.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Chainage;
                yield return Curve;
                yield return Line;
                yield return Point;
                yield return GroundLevel;
                yield return GroundLevelText;
                yield return Scale;
                yield return Junction;
                yield return Grid;
            }
        }

        /// <summary>
        /// The auto-properties raise no change notification on assignment, which is why the
        /// constructor raises each one itself.
        /// </summary>
        public Layer Chainage { get; private set; }

        public Layer Curve { get; private set; }

        public Layer Line { get; private set; }

        public Layer Point { get; private set; }

        public Layer GroundLevel { get; private set; }

        public Layer GroundLevelText { get; private set; }

        public Layer Scale { get; private set; }

        public Layer Junction { get; private set; }

        public Layer Grid { get; private set; }

        public VerticalLayers()
        {
            Chainage = new Layer("Vertical Chainage", Colors.Cyan, true) { TextProperties = new TextProperties { Height = 2500 } };
            // Each name string must stay equal to its property name, because the compiler does not
            // check it.
            RaisePropertyChanged("Chainage");

            Curve = new Layer("Vertical Curve", Colors.Cyan, true) { TextProperties = new TextProperties { Height = 2500 } };
            RaisePropertyChanged("Curve");

            Line = new Layer("Vertical Line", Colors.Green, true) { LineProperties = new LineProperties() };
            RaisePropertyChanged("Line");

            Point = new Layer("Vertical Point", Colors.Red, true) { TextProperties = new TextProperties { Height = 1000 } };
            RaisePropertyChanged("Point");

            GroundLevel = new Layer("Ground Level", Colors.Blue, true) { LineProperties = new LineProperties() };
            RaisePropertyChanged("GroundLevel");

            GroundLevelText = new Layer("Ground Level Marks", Colors.LightGreen, true) { TextProperties = new TextProperties { Height = 1000 } };
            RaisePropertyChanged("GroundLevelText");

            Scale = new Layer("Scale", Colors.LightGreen, true) { TextProperties = new TextProperties { Height = 1200 } };
            RaisePropertyChanged("Scale");

            // Junction is the only layer here with both text and line settings.
            Junction = new Layer("Junction", Colors.Yellow, true)
            {
                TextProperties = new TextProperties { Height = 1000 },
                LineProperties = new LineProperties()
            };
            RaisePropertyChanged("Junction");

            Grid = new Layer("Grid", Colors.Gray, true)
            {
                LineProperties = new LineProperties()
            };
            RaisePropertyChanged("Grid");
        }

        /// <summary>
        /// Versions 1 and 2 store the same nine items in the same order and differ only in the
        /// stored layer type.
        /// </summary>
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Chainage);
            writer.Write(Curve);
            writer.Write(GroundLevel);
            writer.Write(GroundLevelText);
            writer.Write(Line);
            writer.Write(Point);
            writer.Write(Scale);
            writer.Write(Junction);
            writer.Write(Grid);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Chainage, GroundLevelText, Point, Scale and Junction are read as the legacy text
            // type, and the others as the plain legacy type.
            if (version == 1)
            {
                reader.ReadObject<Legacy.TextLayer>().Update(Chainage);
                reader.ReadObject<Legacy.Layer>().Update(Curve);
                reader.ReadObject<Legacy.Layer>().Update(GroundLevel);
                reader.ReadObject<Legacy.TextLayer>().Update(GroundLevelText);
                reader.ReadObject<Legacy.Layer>().Update(Line);
                reader.ReadObject<Legacy.TextLayer>().Update(Point);
                reader.ReadObject<Legacy.TextLayer>().Update(Scale);
                reader.ReadObject<Legacy.TextLayer>().Update(Junction);
                reader.ReadObject<Legacy.Layer>().Update(Grid);
            }
            else
            {
                // Each item is read into the existing layer object, so none of these properties is
                // reassigned during a load.
                reader.ReadObject(Chainage);
                reader.ReadObject(Curve);
                reader.ReadObject(GroundLevel);
                reader.ReadObject(GroundLevelText);
                reader.ReadObject(Line);
                reader.ReadObject(Point);
                reader.ReadObject(Scale);
                reader.ReadObject(Junction);
                reader.ReadObject(Grid);
            }
            // This call is not in a finally block, so an exception during the reads skips it.
            SerializationHelper.EnsureProperties(Layers, new VerticalLayers().Layers);
        }
    }
}
