/*
 * Observable holder of the open project and its InputVM. Assigning CurrentProject builds a fresh
 * InputVM from InputVMFactory bound to that project, or clears InputVM when the project or the
 * factory is null.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM
{
    public class ProjectState : ObservableObject
    {
        public Func<InputVM> InputVMFactory { get; set; }
        public IAdvancedFeatures AdvancedFeatures { get; set; }

        public IProjectInstance CurrentProject
        {
            get => this.Get<IProjectInstance>();
            set
            {
                // InputVM is assigned before Set, so that listeners reacting to the CurrentProject
                // change, such as MainWindowVM, already see the matching InputVM.
                if (value is null || this.InputVMFactory is null)
                    this.InputVM = null;
                else
                {
                    this.InputVM = this.InputVMFactory();
                    this.InputVM.Project = value;
                }

                this.Set(value);
            }
        }

        [Delegator(nameof(CurrentProject))]
        public InputVM InputVM { get; private set; }

        [Delegator(nameof(CurrentProject))]
        public Boolean IsProjectOpen => this.CurrentProject != null;
    }
}
