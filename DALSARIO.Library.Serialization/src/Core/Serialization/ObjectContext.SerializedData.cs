/*
 * Hands out the pending header chunk at most once: the first call clears the field, and every
 * later call returns null.
 */
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;

namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public partial class ObjectContext<TD, TW>
    {
        private RawData<TD, TW> _def;

        public RawData<TD, TW> GetSerializedData()
        {
            if (_def == null)
            {
                return null;
            }

            var data = _def;
            _def = null;
            return data;
        }
    }
}
