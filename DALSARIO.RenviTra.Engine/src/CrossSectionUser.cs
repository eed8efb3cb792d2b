/*
 * Stores a user-defined cross section as a chainage with left and right lengths. Copying is done
 * member by member through the library copy helper. Saving and loading use a binary layout that
 * starts with a version tag.
 */
namespace DALSARIO.RenviTra.Engine;

using DALSARIO.Library.Mvvm;
using DALSARIO.Utilities.Interface;
using System.IO;

public sealed class CrossSectionUser : ICrossSection, IMESCopy<CrossSectionUser>, IMESSerialize
{
    public double Chainage { get; set; }

    public double LeftLength { get; set; }

    public double RightLength { get; set; }

    /// <summary>
    /// User sections carry no mark, so this is always null.
    /// </summary>
    public string? Mark => null;

    public void CopyFrom(CrossSectionUser source) => Copy.CopyObject(source, this);

    public void CopyTo(CrossSectionUser target) => Copy.CopyObject(this, target);

    public void Deserialize(BinaryReader reader)
    {
        var v = reader.ReadInt32();
        // Fields are read only when the tag is 1. For any other tag, only the tag is consumed and
        // the current values stay as they are.
        if (v == 1)
        {
            Chainage = reader.ReadDouble();
            LeftLength = reader.ReadDouble();
            RightLength = reader.ReadDouble();
        }
    }

    public void Serialize(BinaryWriter writer)
    {
        // The write order must match Deserialize: the version tag, then chainage, left length and
        // right length.
        var version = 1;
        writer.Write(version);
        writer.Write(Chainage);
        writer.Write(LeftLength);
        writer.Write(RightLength);
    }
}
