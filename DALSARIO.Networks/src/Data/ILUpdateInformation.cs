/*
 * Value pair of an IL update type and a numeric adjustment. Being a struct, it is copied on
 * assignment.
 */
namespace DALSARIO.Networks.Data
{
    public struct ILUpdateInformation
    {
        public ILUpdateType ILUpdateType { get; set; }

        public double Adjustment { get; set; }

        public ILUpdateInformation(ILUpdateType ilUpdateType, double adjustment)
        {
            ILUpdateType = ilUpdateType;
            Adjustment = adjustment;
        }
    }
}
