/*
 * Names of extended properties that VDrawViewBase reads and then strips while scaling drawing
 * entities.
 */
namespace DALSARIO.OutputBase.Detailing
{
    public class DrawingMetaXProperty
    {
        public const string Legend = "legend";
        public const string BringToFront = "bringToFront";
    }
}
