/*
 * Holds an FCProvider together with three ARIValues for minor, major and secondary design, as
 * plain settable properties with no logic.
 */
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
    public class EastMalaysiaMSMA1Container
    {
        public FCProvider EastMalaysiaMSMA1 { get; set; }

        public ARIValues EastMalaysiaMinorDesign { get; set; }

        public ARIValues EastMalaysiaMajorDesign { get; set; }

        public ARIValues EastMalaysiaSecondaryDesign { get; set; }
    }
}
