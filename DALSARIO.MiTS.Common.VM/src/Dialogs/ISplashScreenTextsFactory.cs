using System;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    /// <summary>
    ///     This interface defines the contract for generating splash screen texts based on the application's version and build
    ///     year.
    /// </summary>
    public interface ISplashScreenTextsFactory
    {
        /// <summary>
        ///     Retrieves a collection of text entries to be displayed on the splash screen.
        /// </summary>
        /// <param name="version">The version of the application.</param>
        /// <param name="buildYear">The year when the application was built.</param>
        /// <returns>A collection of text entries to be displayed on the splash screen.</returns>
        IEnumerable<SplashScreenVM.TextEntry> GetTexts(Version version, int buildYear);
    }
}
