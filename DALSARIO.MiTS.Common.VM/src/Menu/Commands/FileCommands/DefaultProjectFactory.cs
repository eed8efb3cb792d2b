/*
 * A project factory whose Create always returns null.
 */
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    [ExcludeFromCodeCoverage]
    public class DefaultProjectFactory : IProjectFactory
    {
        public IProjectInstance Create()
        {
            return null;
        }
    }
}
