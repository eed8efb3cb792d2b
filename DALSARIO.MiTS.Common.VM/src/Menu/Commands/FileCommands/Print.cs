/*
 * A print command that is enabled only while the docking container's active document exposes a
 * printer; executing it calls Print on that printer. The nested Internal observable supplies
 * CanPrint, which the base command watches by its property name.
 */
using System.Runtime.CompilerServices;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public class Print : ObservingConditionalCommand
    {
        public Print(DockingVMContainer container, ProjectState state) : 
            base(new Internal(container), nameof(Internal.CanPrint), () => DoPrint(container, state))
        {}

        private static void DoPrint(DockingVMContainer container, ProjectState state)
        {
            // No null check is made here, because execution depends on CanPrint having found an
            // active document with a printer.
            IPrinter printTest = container.ViewModel.ActiveDocument.Printer;
            printTest.Print();
        }

        public override object ToolTip => "CTRL+P";

        private class Internal : ObservableObject
        {
            protected DockingVMContainer Container { get; }

            /// <summary>
            /// The null-conditional chain yields null when the container, its view model or the
            /// active document is missing, and CanPrint is then false.
            /// </summary>
            [Delegator(nameof(Container), nameof(Container.ViewModel), nameof(Container.ViewModel.ActiveDocument))]
            private IPrintable Printable => Container?.ViewModel?.ActiveDocument;

            [Delegator(nameof(Printable), nameof(Printable.Printer))]
            public bool CanPrint => Printable != null && Printable.Printer != null;

            public Internal(DockingVMContainer container)
            {
                Container = container;
                // Raised once after assignment so that values depending on Container, such as
                // CanPrint, are evaluated with the container set.
                RaisePropertyChanged(nameof(Container));
            }
        }
    }
}
