/*
 * Pairs a rainfall event name and its ARI with the first-format Coeffs set, as an observable
 * record. It serializes as the name, then the ARI, then the nested Coeffs object.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using System;

namespace DALSARIO.DraNet.Data.IDF
{
    public class FitCoeffPair : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// The default TwoYears and the zero coefficients are placeholders that deserialization
        /// overwrites.
        /// </summary>
        public FitCoeffPair() : this (string.Empty, ARIValues.TwoYears, new Coeffs()) { }

        public FitCoeffPair(string eventName, ARIValues ari, Coeffs fitCoeffi)
        {
            EventName = eventName;
            ARI = ari;
            FittingCoefficient = fitCoeffi;
        }

        public string EventName { get => Get<string>(); set => Set(value); }
        public ARIValues ARI { get => Get<ARIValues>(); set => Set(value); }
        public Coeffs FittingCoefficient { get => Get<Coeffs>(); set => Set(value); }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(EventName);
            writer.Write(ARI);
            writer.Write(FittingCoefficient);
        }

        /// <summary>
        /// The version is not checked. FittingCoefficient is replaced by the object read from the
        /// stream rather than filled in place, so anything still holding the old Coeffs no longer
        /// sees this pair's values.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            EventName = reader.ReadString();
            ARI = reader.ReadEnum<ARIValues>();
            FittingCoefficient = reader.ReadObject<Coeffs>();
        }
    }
}
