using System;
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The splash screen's texts: the program's name, its version and the copyright of its build year.
    /// </summary>
    public class SplashScreenTexts : ISplashScreenTextsFactory
    {
        public IEnumerable<SplashScreenVM.TextEntry> GetTexts(Version version, int buildYear)
        {
            yield return new SplashScreenVM.TextEntry { Text = "MiTS", Top = 120, Font = "Segoe UI", Color = Colors.Black, Size = 48, Bold = true, IsCentered = true };
            yield return new SplashScreenVM.TextEntry { Text = $"Version {version}", Top = 190, Font = "Segoe UI", Color = Colors.Black, Size = 16, IsCentered = true };
            yield return new SplashScreenVM.TextEntry { Text = $"\u00a9 {buildYear} DALSARIO", Left = 20, Top = 270, Font = "Segoe UI", Color = Colors.DimGray, Size = 11 };
        }
    }
}
