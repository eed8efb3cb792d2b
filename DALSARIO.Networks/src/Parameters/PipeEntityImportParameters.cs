/*
 * Stores the observable options for importing pipe entities: snapping distance, whether a polyline
 * counts as one entity, whether Z levels are imported, whether edges are reoriented, and the
 * ILIterate flag. It persists them as one double followed by four booleans.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace DALSARIO.Networks.Parameters
{
    public class PipeEntityImportParameters : ObservableObject, IMESSerializable
    {
        public PipeEntityImportParameters()
        {
            // A new instance starts with a snapping distance of 100 and every flag switched on
            // except ILIterate.
            SnappingDistance = 100;
            TreatPolyLineAsSingleEntity = true;
            ImportZLevel = true;
            ReorientEdge = true;
            ILIterate = false;
        }

        public double SnappingDistance
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool TreatPolyLineAsSingleEntity
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ImportZLevel
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ReorientEdge
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ILIterate
        {
            get => Get<bool>();
            set => Set(value);
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(SnappingDistance);
            writer.Write(TreatPolyLineAsSingleEntity);
            writer.Write(ImportZLevel);
            writer.Write(ReorientEdge);
            writer.Write(ILIterate);
        }

        /// <summary>
        /// The version is ignored, and values are read positionally in the order Serialize writes
        /// them. Adding or moving a field in only one of the two methods would misread every later
        /// value.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            SnappingDistance = reader.ReadDouble();
            TreatPolyLineAsSingleEntity = reader.ReadBoolean();
            ImportZLevel = reader.ReadBoolean();
            ReorientEdge = reader.ReadBoolean();
            ILIterate = reader.ReadBoolean();
        }
    }
}
