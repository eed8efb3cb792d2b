/*
 * Groups seven road width line layers, each built with a name, colour and default line settings,
 * and saves and restores them by version. Serialize uses an order that differs from Layers, and
 * Deserialize reads in that written order. When the stored version lacks the later layers,
 * Deserialize fills them from other layers. It then checks the result against a new default
 * instance.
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
    public class RoadWidthLayers : ObservableObject, IMESSerializable, ILayers
    {
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Median;
                yield return Carriageway;
                yield return Shoulder;
                yield return Misc;
                yield return Kerb;
                yield return DrainReserve;
                yield return FillVerge;
            }
        }

        public RoadWidthLayers()
        {
            Carriageway = new Layer("RW Carriageway", Colors.Yellow, true) { LineProperties = new LineProperties() };
            Median = new Layer("RW Median", Colors.Magenta, true) { LineProperties = new LineProperties() };
            Shoulder = new Layer("RW Shoulder", Colors.Cyan, true) { LineProperties = new LineProperties() };
            Misc = new Layer("RW Misc", Colors.Green, true) { LineProperties = new LineProperties() };
            DrainReserve = new Layer("RW Drain Reserve", Colors.Gray, true) { LineProperties = new LineProperties() };
            Kerb = new Layer("RW Kerb", Colors.Gray, true) { LineProperties = new LineProperties() };
            FillVerge = new Layer("RW FillVerge", Colors.Yellow, true) { LineProperties = new LineProperties() };
        }

        public Layer Carriageway { get => Get<Layer>(); private set => Set(value); }

        public Layer Shoulder { get => Get<Layer>(); private set => Set(value); }

        public Layer Median { get => Get<Layer>(); private set => Set(value); }

        public Layer Misc { get => Get<Layer>(); private set => Set(value); }

        public Layer DrainReserve { get => Get<Layer>(); private set => Set(value); }

        public Layer Kerb { get => Get<Layer>(); private set => Set(value); }

        public Layer FillVerge { get => Get<Layer>(); private set => Set(value); }

        /// <summary>
        /// Kerb is first stored at version 3 and FillVerge at version 4, each written after the
        /// first five layers.
        /// </summary>
        uint IMESSerializable.Version => 4;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Carriageway);
            writer.Write(Median);
            writer.Write(Shoulder);
            writer.Write(Misc);
            writer.Write(DrainReserve);
            writer.Write(Kerb);
            writer.Write(FillVerge);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 data is copied onto the layers built by the constructor. From version 2
            // on, whole Layer objects replace them.
            if (version == 1)
            {
                reader.ReadObject<Legacy.Layer>().Update(Carriageway);
                reader.ReadObject<Legacy.Layer>().Update(Median);
                reader.ReadObject<Legacy.Layer>().Update(Shoulder);
                reader.ReadObject<Legacy.Layer>().Update(Misc);
                reader.ReadObject<Legacy.Layer>().Update(DrainReserve);
            }
            else
            {
                Carriageway = reader.ReadObject<Layer>();
                Median = reader.ReadObject<Layer>();
                Shoulder = reader.ReadObject<Layer>();
                Misc = reader.ReadObject<Layer>();
                DrainReserve = reader.ReadObject<Layer>();
            }

            // Before version 3 no Kerb is stored. Kerb therefore becomes a copy of the
            // DrainReserve just loaded, so a version 2 file gives Kerb the saved drain reserve
            // settings.
            if (version < 3)
                Kerb = DrainReserve.CreateClone();
            else
                Kerb = reader.ReadObject<Layer>();

            // Before version 4 no FillVerge is stored, so FillVerge becomes a copy of its own
            // constructor default, yellow with default line settings.
            if (version < 4)
                FillVerge = FillVerge.CreateClone();
            else
                FillVerge = reader.ReadObject<Layer>();

            // Both sequences come from the same getter, so they line up in order and count with
            // the fresh defaults.
            SerializationHelper.EnsureProperties(Layers, new RoadWidthLayers().Layers);
        }
    }
}
