/*
 * Observable wrapper around one solid hatch pattern value, so bindings can display and change it.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.VM.Various
{
    public class HatchPatternVM : ObservableObject
    {
        public SolidEnum.HatchPattern HatchPattern
        {
            get { return Get<SolidEnum.HatchPattern>(); }
            set { Set(value); }
        }
    }
}
