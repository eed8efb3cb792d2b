/*
 * Observable holder that pairs an end-area definition with its computed outputs and serializes
 * both, definition first.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Volume
{
    public class EndAreaContainer : ObservableObject, IMESSerializable
    {
        public IEndAreaDefinition Definition
        {
            get => Get<IEndAreaDefinition>();
            set => Set(value);
        }
        public EndAreaOutputs Results
        {
            get => Get<EndAreaOutputs>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Definition);
            writer.Write(Results);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads back in the order Serialize writes, definition then results; both assignments
            // go through the observable Set like any other change.
            Definition = reader.ReadObject<IEndAreaDefinition>();
            Results = reader.ReadObject<EndAreaOutputs>();
        }
    }
}
