/*
 * Groups the unit, polygon and pipe import settings for a network import. It persists them in a
 * versioned layout, where each newer version appends one more section after the older ones.
 */
using System.ComponentModel.DataAnnotations;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities;

namespace DALSARIO.Networks.Parameters
{
    public abstract class NetworkImportParameters : ObservableObject, IImportSettings, IMESSerializable,
        IPipeEntityImport
    {
        protected NetworkImportParameters()
        {
            Units = new ImportUnitSettings();
            PolyImports = new Polygon2DImport();
            PipeImportSettings = new PipeEntityImportParameters();
            RaisePropertyChanged(nameof(PipeImportSettings));
            RaisePropertyChanged(nameof(Units));
            RaisePropertyChanged(nameof(PolyImports));
        }

        public PipeEntityImportParameters PipeImportSettings { get; }

        public Polygon2DImport PolyImports { get; }

        public ImportUnitSettings Units { get; }

        public uint Version => 3;

        /// <summary>
        /// Reading stops where an older layout ended. Version 1 holds only Units, version 2 adds
        /// PolyImports, and version 3 also reads PipeImportSettings. Sections missing from old data
        /// keep the defaults set in the constructor.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Units);
            if (version == 1) return;
            reader.ReadObject(PolyImports);
            if (version == 2) return;
            reader.ReadObject(PipeImportSettings);
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Units);
            writer.Write(PolyImports);
            writer.Write(PipeImportSettings);
        }
    }
}
