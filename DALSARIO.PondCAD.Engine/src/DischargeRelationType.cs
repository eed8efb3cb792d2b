/*
 * Two kinds of discharge relation: orifice or weir.
 */
namespace DALSARIO.PondCAD.Engine
{
    public enum DischargeRelationType
    {
        Orifice,
        Weir
    }
}
