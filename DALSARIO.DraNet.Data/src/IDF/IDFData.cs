/*
 * Common base of the two IDF data formats. It stores the location index into the engine's
 * urban-centre tables and declares what each format must supply: map position, defined ARIs, the
 * change monitor, coefficient refresh and adding events.
 */
using GMap.NET;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using System;
using System.Collections.Generic;

namespace DALSARIO.DraNet.Data.IDF
{
    public abstract class IDFData : ObservableObject, IMESSerializable
    {
        protected IDFData()
        {
            LocationIndex = 0;
        }

        public int LocationIndex { get => Get<int>(); set => Set(value); }

        public abstract GMap.NET.PointLatLng GpsLocation { get; }

        public abstract IEnumerable<ARIValues> DefinedARI { get; }

        public abstract object DataMonitor { get; }

        public uint Version => 2;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(LocationIndex);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            LocationIndex = reader.ReadInt32();
            // Layout 1 has an extra boolean after the index, which is read and discarded.
            if (version == 1) { reader.ReadBoolean(); return; }
        }

        public abstract void ComputeFittingCoefficient();
        public abstract void AddARIEvents(string eventName, ARIValues ari);
    }
}
