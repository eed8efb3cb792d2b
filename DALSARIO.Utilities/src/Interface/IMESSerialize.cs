using System.IO;

namespace DALSARIO.Utilities.Interface
{
    /// <summary>
    /// An object that writes its own state to a binary stream and reads it back in the same layout.
    /// </summary>
    public interface IMESSerialize
    {
        void Serialize(BinaryWriter writer);

        void Deserialize(BinaryReader reader);
    }
}
