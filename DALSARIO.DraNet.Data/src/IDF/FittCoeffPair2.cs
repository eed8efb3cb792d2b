/*
 * MSMA2 counterpart of the event, ARI and coefficient record, holding a Coeffs2 set; its reader
 * accepts three stream layouts.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using System;

namespace DALSARIO.DraNet.Data.IDF
{
    public class FittCoeffPair2 : ObservableObject, IMESSerializable
    {
        public FittCoeffPair2() : this(string.Empty, ARIValues.TwoYears, new Coeffs2()) { }

        public FittCoeffPair2(string eventName, ARIValues ari, Coeffs2 fitCoeff)
        {
            EventName = eventName;
            ARI = ari;
            FittingCoefficient = fitCoeff;
        }


        public string EventName { get => Get<string>(); set => Set(value); }
        public ARIValues ARI { get => Get<ARIValues>(); set => Set(value); }
        public Coeffs2 FittingCoefficient { get => Get<Coeffs2>(); set => Set(value); }

        public uint Version => 3;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(EventName);
            writer.Write(ARI);
            writer.Write(FittingCoefficient);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // In layouts 1 and 2 the ARI is a single-precision number, and layout 1 carries no
            // coefficients. Layout 3 holds the ARI as an enum.
            if (version <= 2)
            {
                EventName = reader.ReadString();
                var ari = reader.ReadSingle();
                // The float is truncated to int before the enum cast, so 2.0 maps to the enum
                // member whose value is 2.
                ARI = (ARIValues)((int)ari);
                // Layout 1 stops here, leaving FittingCoefficient as the object already set, which
                // is a new Coeffs2 for a fresh instance.
                if (version == 1) { return; }
                FittingCoefficient = reader.ReadObject<Coeffs2>();
                return;
            }

            EventName = reader.ReadString();
            ARI = reader.ReadEnum<ARIValues>();
            FittingCoefficient = reader.ReadObject<Coeffs2>();
        }
    }
}
