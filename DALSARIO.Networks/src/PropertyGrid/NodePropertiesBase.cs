/*
 * Provides the shared property grid rows for one or more selected nodes: mark, X and Y
 * coordinates, ground level, rotation and a display settings editor. Each getter collects the
 * value from every selected node and passes it to NoneIfVaries along with the property name.
 * Setters go through the action manager, and all rows except Mark send one SetPropertyAction per
 * node together with the entities monitor. Derived classes supply the monitor, the node set and a
 * factory for the mark display editor.
 */
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.PropertyGrid
{
    public abstract class NodePropertiesBase<T> : PropertiesBase<T> where T : INode
    {
        /// <summary>
        /// Category names, each paired with the index that orders the groups in the grid, from
        /// Common at 1 to Display at 4.
        /// </summary>
        protected static class CategoryString
        {
            public const string Common = "Common";
            public const int CommonOrderIndex = 1;

            public const string Coordinates = "Coordinate";
            public const int CoordinatesIndex = 2;

            public const string Input = "Input";
            public const int InputIndex = 3;

            public const string Display = "Display";
            public const int DisplayIndex = 4;
        }

        private readonly Networks.SpreadInput.NodeMarkDisplayEditVM _markEdit;

        protected EntitiesMonitor<T> Monitor { get; }

        protected NodePropertiesBase(EntitiesMonitor<T> monitor, IEnumerable<T> nodes,
            Func<IEnumerable<T>, Networks.SpreadInput.NodeMarkDisplayEditVM> markEditVM, IActionManager manager,
            bool readOnly = false)
            : base(nodes, manager)
        {
            // The mark display editor is built once from the same node set. Every read of
            // NorkMarkDisplay reuses it.
            _markEdit = markEditVM(nodes);
            // Mark is locked when more than one node is selected, because its setter calls
            // Single(), which throws for a multi-selection. X and Y are locked only by the
            // readOnly flag.
            UpdateReadonlyness("Mark", readOnly || Entities.CountGreaterThan(1));
            UpdateReadonlyness("X", readOnly);
            UpdateReadonlyness("Y", readOnly);
            Monitor = monitor;
        }

        public override string ToString() => Mark.Value?.ToString() ?? string.Empty;

        [PropertyDelegator("Mark")]
        [Display(Name = "Mark", Order = 1)]
        [CategoryEx(CategoryString.Common, CategoryString.CommonOrderIndex)]
        public GenericProperty Mark
        {
            get => NoneIfVaries(Entities.Select(n => n.Mark), nameof(Mark));
            // A mark change is a single ChangeMarkAction on the one selected node. The cast
            // expects the edited value to be a string.
            set => ExecuteAction(new ChangeMarkAction(Entities.Single(), (string)value.Value));
        }

        [PropertyDelegator("X")]
        [Display(Name = "X (m)", Order = 1)]
        [CategoryEx(CategoryString.Coordinates, CategoryString.CoordinatesIndex)]
        public GenericProperty X
        {
            // For display, coordinates are wrapped in MillimeterValue. The setter instead reads
            // the edited value as a double through Get<double> and sets it on each node's X.
            get => NoneIfVaries(Entities.Select(n => new MillimeterValue(n.X)), nameof(X));
            // ExecuteComposite receives one SetPropertyAction per selected node, so editing X with
            // three nodes selected produces three actions handed over together with Monitor.
            set => ExecuteComposite(Monitor, Entities, n => new SetPropertyAction(n, nameof(X), Get<double>(value)));
        }

        [PropertyDelegator("Y")]
        [Display(Name = "Y (m)", Order = 2)]
        [CategoryEx(CategoryString.Coordinates, CategoryString.CoordinatesIndex)]
        public GenericProperty Y
        {
            get => NoneIfVaries(Entities.Select(n => new MillimeterValue(n.Y)), nameof(Y));
            set => ExecuteComposite(Monitor, Entities, n => new SetPropertyAction(n, nameof(Y), Get<double>(value)));
        }

        [PropertyDelegator(nameof(GroundLevel))]
        [Display(Name = "Ground Level (m)", Order = 4)]
        [CategoryEx(CategoryString.Coordinates, CategoryString.CoordinatesIndex)]
        [PropertyAttributesProvider(nameof(Update))]
        public GenericProperty GroundLevel
        {
            // Unlike X and Y, ground level is neither wrapped for display nor converted when set.
            // The edited value is passed through as it is.
            get => NoneIfVaries(Entities.Select(n => n.GroundLevel), nameof(GroundLevel));
            set =>
                ExecuteComposite(Monitor, Entities, n => new SetPropertyAction(n, nameof(GroundLevel), value.Value));
        }

        [PropertyDelegator(nameof(Rotation))]
        [Display(Name = "Rotation", Order = 1)]
        [CategoryEx(CategoryString.Display, CategoryString.DisplayIndex)]
        [Description("in degree")]
        public GenericProperty Rotation
        {
            // Rotation is read and written without conversion. Its description gives the unit as
            // degrees.
            get => NoneIfVaries(Entities.Select(n => n.Rotation), nameof(Rotation));
            set => ExecuteComposite(Monitor, Entities, n => new SetPropertyAction(n, nameof(Rotation), value.Value));
        }

        [PropertyDelegator("NodeMarkDisplay")]
        [Display(Name = "Display Settings", Order = 2)]
        [CategoryEx(CategoryString.Display, CategoryString.DisplayIndex)]
        public GenericProperty NorkMarkDisplay =>
            GenericProperty.Create<Networks.SpreadInput.NodeMarkDisplayEditVM>(_markEdit, false, true);
    }
}
