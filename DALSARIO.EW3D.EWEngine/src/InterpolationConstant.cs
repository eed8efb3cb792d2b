using System;

namespace DALSARIO.EW3D.EWEngine
{
    public static class InterpolationConstant
    {
        /// <summary>
        /// need to scale boundary because there will be small printed trace shows up when print boundaries under x percent.
        /// For now I am just going to hardcode it 
        /// </summary>
        public static double BoundaryScale(string interpolationtechnique)
        {       
            // Both branches return 0.99, so the technique name does not change the result; a null
            // name throws.
            return interpolationtechnique.ToLower() == "cubic" ? 0.99 : 0.99;
        }
    }
}
