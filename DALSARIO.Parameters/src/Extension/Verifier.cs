/*
 * Declares an internal class whose only member is an empty public constructor.
 */
using DALSARIO.Parameters.Converter;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.Utilities;
namespace DALSARIO.Parameters.Extension
{
    class Verifier
    {
        public Verifier()
        {
        }
    }
}
