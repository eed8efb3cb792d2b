/*
 * Holds four adjustable double coefficients as observable properties, sets defaults in the
 * constructor, and saves and loads them through the binary serializer in a fixed order, with n and
 * k stored after Ks and Ku.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Parameters.Culvert
{
    public class DesignCoefficients : ObservableObject, IMESSerializable
    {
        public double Ks
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double Ku
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double n
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double k
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public uint Version => 2;

        public DesignCoefficients()
        {
            Ks = -0.5;
            Ku = 1.811;
            this.n = 0.000001130;
            this.k = 0.0006;
        }

        public void Serialize(IMESSerializer writer)
        {
            // Write order Ks, Ku, n, k must match Deserialize, which reads the values back by
            // position.
            writer.Write(Ks);
            writer.Write(Ku);
            writer.Write(n);
            writer.Write(k);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Ks = reader.ReadDouble();
            Ku = reader.ReadDouble();

            // Version 1 data ends after Ks and Ku, so n and k keep whatever values they already
            // held, which are the constructor defaults on a fresh instance.
            if (version == 1)
                return;

            n = reader.ReadDouble();
            k = reader.ReadDouble();
        }
    }
}
