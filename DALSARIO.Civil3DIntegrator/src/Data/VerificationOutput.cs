/*
 * Describes one verification finding: its severity, the civil entity kind and check type, the
 * drawing object to highlight, a mark, a message and a suggestion.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DALSARIO.Civil3DIntegrator.Data
{
    public class VerificationOutput
    {
        public enum Level
        {
            Error,
            Warning,
            Info
        }

        public Level Type { get; set; }

        public CivilEntityType CivilType { get; set; }

        public VerificationTypeEnum VerificationTypeEnum { get; set; }

        public ObjectId HighlightedEntity { get; set; }

        public string Mark { get; set; }

        public string Message { get; set; }

        public string Suggestion { get; set; }
    }
}
