
/*
 * Declares IProject, a whole project with one getter-only accessor per module contract,
 * descriptive text fields, and Load and Save methods that take a path. ModuleProjectDescription
 * holds the module display names as constants, grouped into MSMA1 and MSMA2.
 */
namespace DALSARIO.PondCAD.Project
{
    public interface IProject
    {
        /// <summary>
        /// These accessors have no setters, so module projects are reached here but not replaced.
        /// IProject itself does not derive from IPMProject, so its Name is separate from each
        /// module's Name.
        /// </summary>
        IIDFProject IDFProject { get; }
        IIDFProject_MSMA2 IDFProject_MSMA2 { get; }
        IOSDProject OSDProject { get; }
        IOSDProject_MSMA2 OSDProject_MSMA2 { get; }
        IOSDProject_MSMA2_SimplifiedMethod OSDProject_MSMA2_SimplifiedMethod { get; }
        IDetPondProject DetPondProject { get; }
        IDetPondProject_MSMA2_TimeArea DetPondProject_MSMA2_TimeArea { get; }
        IDetPondProject_MSMA2_Rational DetPondProject_MSMA2_Rational { get; }
        ISedBasinProject SedBasinProject { get; }
        ISedBasinProject_MSMA2 SedBasinProject_MSMA2 { get; }
        IRWHProject RWHProject { get; }
        IRWHProject_MSMA2 RWHProject_MSMA2 { get; }
        IRWHProject_MSMA2_WaterBalance RWHProject_MSMA2_WaterBalance { get; }

        string Name { get; set; }
        string Description { get; set; }
        string DesignBy { get; set; }
        string Comment { get; set; }
        string CurrentSelectedItem { get; set; }

        void Load(string path);
        void Save(string path);
    }

    /// <summary>
    /// Because these strings are const, they are copied into each compiled caller, so changing one
    /// requires rebuilding the code that references it.
    /// </summary>
    static public class ModuleProjectDescription
    {
        public const string CulvertDesign = "Culvert Design";
        public const string ESCP = "ESCP";
        public const string Pump = "Pump";
        public const string OSDPump = "OSD with pump"; // not in drainage calc., OSD for discharge to pump
        
        public static class MSMA1
        {
            public const string IDF = "IDF MSMA 1";
            public const string RWH = "RWH MSMA 1";
            public const string OSD = "OSD MSMA 1";
            public const string SedBasin = "Sed Basin MSMA 1";
            public const string DetPond = "Det. Pond MSMA 1";
        }

        public static class MSMA2
        {
            public const string IDF = "IDF MSMA 2";
            public const string RWH = "RWH MSMA 2";
            public const string OSD = "OSD MSMA 2";
            public const string OSDSimplified = "OSD Simplified MSMA 2";
            public const string SedBasin = "Sed Basin MSMA 2";
            public const string DetPondRational = "Det. Pond Rational MSMA 2";
            public const string DetPondTimeArea = "Det. Pond Time Area MSMA 2";

            public const string RWHWaterBalance = "RWH Water Balance MSMA 2";
        }
    }
}
