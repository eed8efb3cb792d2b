using System.Collections.Generic;
using DALSARIO.MiTS.Common.VM;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The program's initializers: the common one, then the MiTS project's, whose registrations
    /// come later and so win.
    /// </summary>
    public class MiTSAppInitialization : AppInitializationBase<MiTSMainWindowVM>
    {
        public MiTSAppInitialization(CommonInitialization common) : base(common)
        {
        }

        protected override IEnumerable<IInitialization> Initializers
        {
            get
            {
                foreach (var initialization in base.Initializers)
                    yield return initialization;
                yield return new MiTSInitialization();
            }
        }
    }
}
