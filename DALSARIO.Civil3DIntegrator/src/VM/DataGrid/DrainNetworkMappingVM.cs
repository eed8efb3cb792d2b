/*
 * Supplies a grid row for one drainage network group whose Edit button casts the grid it runs
 * against to the drainage mapping grid and hands the row's group data to that grid's parent
 * drainage settings, which makes it the selected item for detailed editing.
 */
using System.ComponentModel;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.Utilities;

namespace DALSARIO.Civil3DIntegrator.VM.DataGrid
{
    public class DrainNetworkMappingVM : UtilNetworkMappingVM<NetworkGroupInfo<DrainPipeMapping>>
    {
        public DrainNetworkMappingVM() : base()
        {
        }

        public DrainNetworkMappingVM(NetworkGroupInfo<DrainPipeMapping> data) : base(data)
        {
        }

        [Description("Edit")]
        [PropertyOrder(2)]
        public override ButtonCommand Edit => new DrainEditCommand(Data);

        private class DrainEditCommand : ButtonCommand
        {
            private readonly NetworkGroupInfo<DrainPipeMapping> _data;

            public DrainEditCommand(NetworkGroupInfo<DrainPipeMapping> data)
            {
                _data = data;
            }

            protected override void Execute(DataGridVM dataGridVM)
            {
                var drainNetworkMappingDataGridVM = (DrainNetworkMappingDataGridVM) dataGridVM;
                ((DrainParameterVM) drainNetworkMappingDataGridVM.Parent).SetSelectedItem(_data);
            }
        }
    }
}
