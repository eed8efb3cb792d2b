/*
 * Dialog model for naming a new Civil 3D pipe network and picking its parts list from the supplied
 * choices. OK reports success only when NetworkName is not already in the given name set. A name
 * clash and Cancel both close with false, so the caller cannot tell them apart from the event
 * alone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.VM;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class CreateC3DNewNetworkVM : IDialogWindowVM
    {
        public string NetworkName { get; set; }
        public event System.EventHandler<CloseEventArgs> CloseEventHandler;
        public ICommand OK => new SimpleCommand(OKCommand);

        private void OKCommand()
        {
            // The lookup uses the set's own comparer, so with a default HashSet a name that
            // differs only in letter case counts as new.
            if (_existingNames.Contains(NetworkName))
            {
                CloseEventHandler?.Invoke(this, new CloseEventArgs(false));
                return;
            }

            CloseEventHandler?.Invoke(this, new CloseEventArgs(true));
        }

        public ICommand Cancel => new SimpleCommand(() =>
        {
            CloseEventHandler?.Invoke(this, new CloseEventArgs(false));
        });

        public CreateC3DNewNetworkVM(List<EntityC3DInfo> partInfos, HashSet<string> existingNames)
        {
            _existingNames = existingNames;
            PartListSet = partInfos;
        }

        public EntityC3DInfo                            SelectedPartList { get; set; }
        public List<EntityC3DInfo>                      PartListSet      { get; }
        private readonly HashSet<string> _existingNames;
    }
}
