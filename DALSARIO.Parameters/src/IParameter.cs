/*
 * Combines binary serialization and typed copying with a LoadDefaults method.
 */
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters
{
    public interface IParameter<T> : IMESSerialize, IMESCopy<T> where T : IMESSerialize
    {
        void LoadDefaults();
    }
}
