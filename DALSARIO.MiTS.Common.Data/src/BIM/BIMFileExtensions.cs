/*
 * Declares IFC as the project file extension, with an IFC Format description.
 */
namespace DALSARIO.MiTS.Common.Data.BIM
{
    public class BIMFileExtensions : FileExtensions
    {
        public override FileExtension ProjectFileExtension
            => new FileExtension("ifc") { Description = "IFC Format" };
    }
}
