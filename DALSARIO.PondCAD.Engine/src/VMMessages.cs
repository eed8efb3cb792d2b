/*
 * Constant message identifiers. Most are prefixed with DALSARIO.PondCAD.UI.ViewModel, while
 * Analyzed is the bare word. Any code that matches on these strings needs the identical text, so
 * changing a constant's value breaks comparisons against the old text.
 */
namespace DALSARIO.PondCAD.Engine
{
    public static class VMMessages
    {
        /// <summary>
        /// Unlike the other constants, this value carries no namespace prefix.
        /// </summary>
        public const string Analyzed = "Analyzed";
        public const string ProjectClosed = "DALSARIO.PondCAD.UI.ViewModel.ProjectClosed";
        public const string ProjectOpen = "DALSARIO.PondCAD.UI.ViewModel.ProjectOpen";
        public const string ProjectNew = "DALSARIO.PondCAD.UI.ViewModel.ProjectNew";
        public const string ProjectSaved = "DALSARIO.PondCAD.UI.ViewModel.ProjectSaved";
        public const string Modified = "DALSARIO.PondCAD.UI.ViewModel.Modified";
        public const string ParameterChanged = "DALSARIO.PondCAD.UI.ViewModel.ParameterChanged";
        public const string StatusChanged = "DALSARIO.PondCAD.UI.ViewModel.StatusChanged";
        public const string ShowResult = "DALSARIO.PondCAD.UI.ViewModel.ShowResult";
        public const string ShowMain = "DALSARIO.PondCAD.UI.ViewModel.ShowMain";
        public const string ShowOption = "DALSARIO.PondCAD.UI.ViewModel.ShowOption";
        public const string ShowHelp = "DALSARIO.PondCAD.UI.ViewModel.ShowHelp";
    }
}
