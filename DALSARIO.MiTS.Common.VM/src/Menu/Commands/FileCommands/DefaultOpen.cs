/*
 * An open command whose loader always returns null, so opening through it never sets a current
 * project.
 */
using System.Diagnostics.CodeAnalysis;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    [ExcludeFromCodeCoverage]
    public class DefaultOpen : Open
    {
        private readonly IFileDialogProvider _dialogService;

        public DefaultOpen(OpenParams param, IFileDialogProvider dialogProvider, IRecentProjectsContainer recent) : base(param, recent)
        {
            _dialogService = dialogProvider;
        }

        /// <summary>
        /// A null result makes MonitoredOpen stop before it assigns CurrentProject, so the open
        /// ends without an error.
        /// </summary>
        protected override IProjectInstance LoadAction(string file, bool saveOnImport)
        { 
            return null;
        }
    }
}
