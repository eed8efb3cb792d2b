using System;
using DALSARIO.MiTS.Common.UI.SF;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The desktop program. AppBase shows the splash, builds the container on a worker thread,
    /// checks the hardlock and then shows the main window.
    /// </summary>
    public class App : AppBase
    {
        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override IAppInitialization GetInitialization(CommonInitialization common)
        {
            return new MiTSAppInitialization(common);
        }

        protected override ISplashScreenTextsFactory GetSplashScreenDefinition()
        {
            return new SplashScreenTexts();
        }
    }
}
