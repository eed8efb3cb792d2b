/*
 * Road text layer kinds, numbered implicitly from Title (1) to VIPLabel (11).
 */
namespace DALSARIO.Parameters.Road
{
    public enum  TextLayerEnum
    {
        Title = 1,
        Label,
        NumericalScale,
        TableText,
        Chainage,
        TableLabel,
        ScaleTxt,
        GridTxt,
        Width,
        Junction,
        VIPLabel
    }
}
