/*
 * Choice of Both or MonoChromeOnly rendering; Both is the default value.
 */
namespace DALSARIO.EW3D.Data.Parameters.Output
{
    public enum CutFillColorRendering
    {
        Both,

        MonoChromeOnly
    }
}
