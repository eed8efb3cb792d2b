/*
 * Serializable set of Manning coefficients, each pairing a string label with a double value.
 */
namespace DALSARIO.DraNet.Data.Materials
{
    using System;
    using System.Collections.Generic;
    using DALSARIO.Library.Mvvm.DataStructures;
    using DALSARIO.Library.Serialization;

    public interface IManningCoeff : IMESSerializable
    {
        IEnumerable<Tuple<string, double>> Coefficients { get; }
    }
}
