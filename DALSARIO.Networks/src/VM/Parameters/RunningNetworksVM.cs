/*
 * Lists running networks in a data grid, building a RunningNetworkVM for each RunningNetwork
 * through VMCreator. Its default contents are a single RunningNetwork made with its parameterless
 * constructor.
 */
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters;
using System;

namespace DALSARIO.Networks.VM.Parameters
{
using DALSARIO.Library.Mvvm.DataStructures;

    public class RunningNetworksVM : DataGridVM<RunningNetwork, RunningNetworkVM>
    {
        protected override Func<RunningNetwork, RunningNetworkVM> VMCreator
        {
            get { return (network) => new RunningNetworkVM(network); }
        }

        protected override ObservableCollectionEx<RunningNetwork> LoadDefaultValues()
        {
            var res = new ObservableCollectionEx<RunningNetwork>();
            res.Add(new RunningNetwork());
            return res;
        }
    }
}
