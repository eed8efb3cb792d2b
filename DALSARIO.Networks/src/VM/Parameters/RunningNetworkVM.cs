/*
 * Wraps one RunningNetwork as an editable grid row, copying its name and both mark prefixes into
 * observable properties when built from data. Edits stay in the view model until CommitChanges
 * writes all three values back to the wrapped data object. The name also serves as the entity
 * mark, which is hidden from property browsing.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Attributes;
using DALSARIO.Networks.Data;
using DALSARIO.Utilities;

namespace DALSARIO.Networks.VM.Parameters
{
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.VM.Parameters;

    public class RunningNetworkVM : ViewModel<RunningNetwork>, IMarkedEntity
    {
        /// <summary>
        /// This constructor copies no values from any data object.
        /// </summary>
        public RunningNetworkVM()
        { }

        public RunningNetworkVM(RunningNetwork data) : base(data)
        {
            Name = data.Name;
            NodePrefix = data.NodePrefix;
            EdgePrefix = data.EdgePrefix;
        }
    
        [Description("Running Network Name")]
        [PropertyOrder(0), ToolTip("The Running Network System Name")]
        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        [Description("Node Mark Prefix"), PropertyOrder(0), ToolTip("The prefix of the node mark")]
        public string NodePrefix
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        [Description("Edge Prefix"), PropertyOrder(0), ToolTip("The prefix of the edge")]
        public string EdgePrefix
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Until this runs, edits to the three properties do not reach the wrapped RunningNetwork.
        /// </summary>
        public override void CommitChanges()
        {
            Data.Name = Name;
            Data.NodePrefix = NodePrefix;
            Data.EdgePrefix = EdgePrefix;
        }

        /// <summary>
        /// Returns Name directly, so the mark follows an edited name at once, before CommitChanges
        /// runs.
        /// </summary>
        [Browsable(false)]
        public string Mark
        {
            get { return Name; }
        }
    }
}
