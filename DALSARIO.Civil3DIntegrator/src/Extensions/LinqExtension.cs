/*
 * Finds the first CADLayer in the list whose LayerName equals the given name, using case-sensitive
 * string equality, and returns null when none matches.
 */
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using System.Collections.Generic;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class LinqExtension
    {
        public static CADLayer GetLayer(this List<CADLayer> layers, string name)
        {
            foreach (CADLayer item in layers)
            {
                if (item.LayerName == name)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
