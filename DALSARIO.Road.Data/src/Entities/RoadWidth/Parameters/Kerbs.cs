/*
 * Owns one KerbA and one KerbB instance and records which kerb dimension is selected, starting
 * with KerbA. Both kerbs are serialized first, then the selection.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class Kerbs : ObservableObject, IMESSerializable

    {
        public KerbA KerbA { get; }

        public KerbB KerbB { get; }


        public IKerbDimension SelectedKerb
        {
            get => Get<IKerbDimension>("SelectedKerb");
            set => Set(value, "SelectedKerb");
        }

        public Kerbs()
        {
            KerbA = new KerbA();
            RaisePropertyChanged("KerbA");
            KerbB = new KerbB();
            RaisePropertyChanged("KerbB");
            SelectedKerb = KerbA;
        }

        

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(KerbA);
            writer.Write(KerbB);
            writer.Write(SelectedKerb);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(KerbA);
            reader.ReadObject(KerbB);
            // The two kerbs are filled in place, but SelectedKerb is set to whatever object the
            // reader returns; this method does not map it onto KerbA or KerbB.
            SelectedKerb = reader.ReadObject<IKerbDimension>();
        }
    }
}
