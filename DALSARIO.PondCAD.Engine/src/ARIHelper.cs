/*
 * Converts between ARIValues enum members and their description strings through EnumUtils, giving
 * the list of all descriptions and mapping in both directions.
 */
using System.Linq;

namespace DALSARIO.PondCAD.Engine
{
    using Utilities.Utils;
    using Engine.IDF;

    public static class ARIHelper
    {
        public static string[] GetARIArray()
        {
            return EnumUtils.GetDescriptions<ARIValues>(true).Select(ari => ari.Value).ToArray();
        }


        public static string FromARIValue(ARIValues v)
        {
            return EnumUtils.Description(v);
        }

        
        public static ARIValues ToARIValue(string v)
        {
            return EnumUtils.GetValueFromDescription<ARIValues>(v);
        }
    }
}
