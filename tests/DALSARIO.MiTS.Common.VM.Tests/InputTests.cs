using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.InputModes;
using DALSARIO.MiTS.Common.VM.ContextMenu;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using Xunit;

namespace DALSARIO.MiTS.Common.VM.Tests
{
    public class InputTests
    {
        /// <summary>
        /// This is set in the static constructor so that it holds before any binding in this class
        /// is made.
        /// </summary>
        static InputTests() => DALSARIO.Library.Mvvm.Bindings.Binding.WeakEventsAllowed = false;

        private class Mode : ObservableObject, IInputMode
        {
            /// <summary>
            /// The value goes through Set so that a change is announced, and the input VM reacts
            /// only to that announcement.
            /// </summary>
            public bool IsAvailable { get => Get<bool>(); set => Set(value); }
            public ISelection Selection => null;
            public object SpreadVM => null;
            public MouseSelectOption SelectOption { get; set; }
        }

        [Fact]
        public void AnInputModeThatBecomesUnavailableIsDropped()
        {
            var input = new InputVM(new IContextMenuItem[0], new ObjectSelection(), null, null, new LoggerHelpers());
            var mode = new Mode { IsAvailable = true };
            input.InputMode = mode;

            // Nothing touches input between these lines, so only the change notification can have
            // dropped the mode.
            mode.IsAvailable = false;

            Assert.Null(input.InputMode);
        }
    }
}
