/*
 * Whether CCF is included (0) or not included (1).
 */
namespace DALSARIO.Parameters.PondCAD
{
    public enum CCFEnum { Include = 0, NotInclude = 1, }
}
