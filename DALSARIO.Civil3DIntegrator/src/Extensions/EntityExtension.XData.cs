using Autodesk.AutoCAD.DatabaseServices;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static partial class EntityExtension
    {
        /// <summary>
        /// True when the object's extension dictionary holds the key; the dictionary is handed
        /// back (null when the object has none).
        /// </summary>
        public static bool XDataExists(this DBObject source, Transaction ts, string key, out DBDictionary dictionary)
        {
            dictionary = source.TryGetExtensionDictionary(ts);
            return dictionary != null && dictionary.Contains(key);
        }
    }
}
