/*
 * View models for a spreadsheet row that edits one node. Each property reads from the node and
 * sends writes through the base DoUpdate. CreateUpdateAction turns each write into a
 * SetPropertyAction, and CreateBatchAction groups several writes under the entities monitor. X and
 * Y are shown divided by 1000, matching the metre headers, and the factor is restored when the
 * action is built. NodeMarkDisplayEditVM opens a dialog on a node's mark display setting and
 * applies a clone of the edited setting to each node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Controls;
using DALSARIO.MiTS.Common.VM.SpreadInput;
using DALSARIO.Networks.Dialogs;
using DALSARIO.Networks.Data;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.SpreadInput
{
    public abstract class NodeInputVM<T> : SpreadInputItemVMBase, IViewModel<T> where T : INode
    {
        /// <summary>
        /// Builds the edit button view model for the given nodes. It is called anew on every read
        /// of MarkSettings.
        /// </summary>
        private readonly Func<IEnumerable<T>, NodeMarkDisplayEditVM> _constraintEditFactory;
        private readonly EntitiesMonitor<T> _entitiesMonitor;
        public const string MarkHeader = "Mark";
        public const string XHeader = "X (m)";
        public const string YHeader = "Y (m)";

        public const string GLHeader = "Ground Level (m)";
        public const string RotationHeader = "Rotation(degree)";
        public const string DisplaySettingHeader = "Display \nSetting";

        public T Model { get; }

        protected NodeInputVM(
            EntitiesMonitor<T> entitiesMonitor, T node,
            IActionManager actionManager, Func<IEnumerable<T>, NodeMarkDisplayEditVM> constraintEditFactory) :
            base(actionManager)
        {
            _entitiesMonitor = entitiesMonitor;
            _constraintEditFactory = constraintEditFactory;
            Model = node;
            RaisePropertyChanged("Model");
        }

        [Delegator("Model", "Mark")]
        public string Mark
        {
            get => Model.Mark;
            // MarkHeader is the text "Mark", so CreateUpdateAction receives the model's property
            // name.
            set => DoUpdate(value, MarkHeader);
		}

		[Delegator("Model", "X")]
        public double X
        {
            // The stored value is 1000 times the shown one. For example, a stored 12500 displays
            // as 12.5.
            get => Model.X / 1000d;
            set => DoUpdate(value, nameof(X));
		}

		[Delegator("Model", "Y")]
		public double Y
        {
            get => Model.Y / 1000d;
            set => DoUpdate(value, nameof(Y));
		}

        [Delegator("Model", "GroundLevel")]
        public double GroundLevel
        {
            get => Model.GroundLevel;
            set => DoUpdate(value, nameof(GroundLevel));
        }

        [Delegator("Model", "Rotation")]
        public double Rotation
        {
            get => Model.Rotation;
            set => DoUpdate(value, nameof(Rotation));
		}


		[Delegator("Model", "NodeMarkDisplay")]
        public NodeMarkDisplayEditVM MarkSettings => _constraintEditFactory(Model.Yield());

        public override IAction CreateBatchAction(IEnumerable<IAction> actions, string property)
        {
            // The property argument is ignored: every column's batch is wrapped the same way.
            return new BatchUpdateMonitorAction<T>(_entitiesMonitor, actions.ToList());
        }

        protected override IAction CreateUpdateAction(object newValue, string property)
        {
            // Grid values come back in the displayed unit, so they are multiplied by 1000 before
            // being stored (12.5 becomes 12500). The cast requires the boxed value to be a double.
            if (property == "Y" || property == "X")
            {
                return new SetPropertyAction(Model, property, (double)newValue * 1000d);
            }
            // Mark settings are edited through their dialog, so a grid write produces null instead
            // of an action.
            if (property == "MarkSettings")
            {
                return null;
            }

            // GroundLevel, Rotation and Mark are set unchanged by name, so the property string
            // must match the model member.
            return new SetPropertyAction(Model, property, newValue);
            
        }
    }

    public abstract class NodeMarkDisplayEditVM : EditPropertiesDiagButtonVM<INode>
    {
        public override bool CanEdit => true;

        protected NodeMarkDisplayEditVM(IEnumerable<INode> node, IDialogService dialogSvc, IActionManager actionManager)
            : base(node, dialogSvc, actionManager)
        {
        }

        /// <summary>
        /// The dialog starts from the first node's setting. With several nodes it shows the first
        /// one's values, and First throws if the set is empty.
        /// </summary>
        protected override Func<IDialogVM> DiagVMFunc =>
            () => new NodeMarkDisplayDialogVM(Entities.First().NodeMarkDisplay);

        protected override IAction EditAction(INode entity, IDialogVM vm)
        {
            // Each node receives its own clone, so the nodes do not share the dialog's setting
            // object.
            return new SetPropertyAction(entity, "NodeMarkDisplay",
                ((NodeMarkDisplayDialogVM)vm).Setting.CreateClone());
        }
    }
}
