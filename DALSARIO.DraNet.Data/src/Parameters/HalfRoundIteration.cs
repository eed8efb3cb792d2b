/*
 * Stores two ratios, H1Ratio and W1Ratio, both defaulting to 2, as observable properties written
 * and read as two doubles in that order under version 1.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.DraNet.Data.Parameters;

public class HalfRoundIteration : ObservableObject, IMESSerializable
{
    public HalfRoundIteration()
    {
        H1Ratio = 2;
        W1Ratio = 2;
    }

    public double H1Ratio { get { return Get<double>(); } set { Set(value); } }

    public double W1Ratio { get { return Get<double>(); } set { Set(value); } }

    #region IMESSerializable Members

    uint IMESSerializable.Version
    {
        get { return 1; }
    }

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(H1Ratio);
        writer.Write(W1Ratio);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        // Reads in the order Serialize writes; swapping these two lines would exchange the ratios
        // on load.
        H1Ratio = reader.ReadDouble();
        W1Ratio = reader.ReadDouble();
    }

    #endregion IMESSerializable Members
}
