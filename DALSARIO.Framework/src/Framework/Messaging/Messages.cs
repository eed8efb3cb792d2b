/*
 * Holds string keys for messages about the project lifecycle, status changes, view switching and
 * automatic backup. Each value is the constant's own name prefixed with its namespace, so no two
 * keys here are equal.
 */
namespace DALSARIO.Framework.Messaging
{
    public static class Messages
    {
        /// <summary>
        /// Each of the close, open, new and save keys has a matching After-prefixed key for the
        /// same operation.
        /// </summary>
        public const string ProjectClosed = "DALSARIO.Framework.Messaging.ProjectClosed";
        public const string ProjectOpen = "DALSARIO.Framework.Messaging.ProjectOpen";
        public const string ProjectNew = "DALSARIO.Framework.Messaging.ProjectNew";
        public const string ProjectSaved = "DALSARIO.Framework.Messaging.ProjectSaved";
        public const string AfterProjectClosed = "DALSARIO.Framework.Messaging.AfterProjectClosed";
        public const string AfterProjectOpen = "DALSARIO.Framework.Messaging.AfterProjectOpen";
        public const string AfterProjectNew = "DALSARIO.Framework.Messaging.AfterProjectNew";
        public const string AfterProjectSaved = "DALSARIO.Framework.Messaging.AfterProjectSaved";
        public const string Modified = "DALSARIO.Framework.Messaging.Modified";
        public const string ParameterChanged = "DALSARIO.Framework.Messaging.ParameterChanged";
        public const string StatusChanged = "DALSARIO.Framework.Messaging.StatusChanged";
        /// <summary>
        /// The Show keys name the main, result, option and help views.
        /// </summary>
        public const string ShowMain = "DALSARIO.Framework.Messaging.ShowMain";
        public const string ShowResult = "DALSARIO.Framework.Messaging.ShowResult";
        public const string ShowOption = "DALSARIO.Framework.Messaging.ShowOption";
        public const string ShowHelp = "DALSARIO.Framework.Messaging.ShowHelp";
        /// <summary>
        /// Being const, these strings are copied into calling assemblies at build time, so changing
        /// one requires rebuilding its users.
        /// </summary>
        public const string AutoBackupStart = "DALSARIO.Framework.Messaging.AutoBackupStart";
        public const string AutoBackupEnd = "DALSARIO.Framework.Messaging.AutoBackupEnd";
    }
}
