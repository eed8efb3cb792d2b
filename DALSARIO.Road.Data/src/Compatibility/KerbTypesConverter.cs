/*
 * Copies kerb settings from an old Parameter into the new Kerbs entity, and converts a kerb entity
 * back into a parameter-library kerb dimension. ConvertKerbs sets the selected kerb and then
 * copies the dimensions of both kerb shapes, so the shape that is not selected keeps its values.
 * Convert checks only for KerbA and treats every other input as KerbB.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.Road.Kerb;
using RoadExt= DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.Road.Data.Compatibility
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public class KerbTypesConverter
    {
        public void ConvertKerbs( RoadExt.Kerbs target, Parameter old) 
        {
            // Only TypeA selects KerbA; every other old kerb type selects KerbB.
            if (old.RoadCrossSectDetailLayers.KerbType == KerbType.TypeA)
            {
                target.SelectedKerb = target.KerbA;
            }
            else
            {
                target.SelectedKerb = target.KerbB;
            }

            // TypeA has no H3 or W3, so KerbA gets five fields while KerbB gets seven.
            target.KerbA.H1= old.RoadKerbTypes.TypeA.H1;
            target.KerbA.H2= old.RoadKerbTypes.TypeA.H2;
            target.KerbA.W1= old.RoadKerbTypes.TypeA.W1;
            target.KerbA.W2= old.RoadKerbTypes.TypeA.W2;
            target.KerbA.X= old.RoadKerbTypes.TypeA.X;

            target.KerbB.H1= old.RoadKerbTypes.TypeB.H1;
            target.KerbB.H2= old.RoadKerbTypes.TypeB.H2;
            target.KerbB.H3= old.RoadKerbTypes.TypeB.H3;
            target.KerbB.W1= old.RoadKerbTypes.TypeB.W1;
            target.KerbB.W2= old.RoadKerbTypes.TypeB.W2;
            target.KerbB.W3= old.RoadKerbTypes.TypeB.W3;
            target.KerbB.X= old.RoadKerbTypes.TypeB.X;
        }

        /// <summary>
        /// Any input that is not KerbA, including null, reaches the KerbB cast and throws there.
        /// </summary>
        public IKerbDimension Convert(
            DALSARIO.Road.Data.Entities.RoadWidth.Parameters.IKerbDimension dim)
        {
            if(dim is DALSARIO.Road.Data.Entities.RoadWidth.Parameters.KerbA)
            {
                var kerbA = (DALSARIO.Road.Data.Entities.RoadWidth.Parameters.KerbA) dim;

                // Both kerb constructors take X first, then the heights, then the widths.
                return new KerbTypeA(kerbA.X, kerbA.H1, kerbA.H2, kerbA.W1, kerbA.W2);
            }
            else // KerbB
            {
                var kerbB = (DALSARIO.Road.Data.Entities.RoadWidth.Parameters.KerbB)dim;

                return new KerbTypeB(kerbB.X, kerbB.H1, kerbB.H2, kerbB.H3, kerbB.W1, kerbB.W2, kerbB.W3);
            }
        }
    }
}
