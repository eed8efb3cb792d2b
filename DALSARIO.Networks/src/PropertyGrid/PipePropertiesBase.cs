/*
 * Provides the shared property grid rows for one or more selected pipes, which are edges between a
 * From and a To node. The rows cover the pipe mark, 2D and 3D length, the iterate flag, reverse
 * labelling, and the mark and invert level at each end. Each getter collects the value from every
 * selected pipe and passes it to NoneIfVaries. Every setter except Mark builds one
 * SetPropertyAction per pipe and sends them together through ExecuteComposite with the monitor.
 * Derived classes must supply the Dimension row and the entities monitor.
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
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.PropertyGrid
{
    public abstract class PipePropertiesBase<E, N> : DALSARIO.MiTS.Common.VM.PropertyGrid.PropertiesBase<E>
        where E : IEdge<N>, IMarkedEntity where N : INode
    {
        /// <summary>
        /// Category names with the index that orders the groups, from Common at 1 to Display at 7.
        /// Start Node sorts before End Node even though the end node rows are declared first.
        /// </summary>
        protected static class CategoryString
        {
            public const string Common = "Common";
            public const int CommonIndex = 1;

            public const string StartNode = "Start Node";
            public const int StartNodeIndex = 2;

            public const string EndNode = "End Node";
            public const int EndNodeIndex = 3;

            public const string PipeProfile = "Type";
            public const int PipeProfileIndex = 4;

            public const string Dimension = "Dimension";
            public const int DimensionIndex = 5;

            public const string Inputs = "Input";
            public const int InputsIndex = 6;

            public const string Display = "Display";
            public const int DisplayIndex = 7;
        }

        /// <summary>
        /// Each derived pipe type provides its own dimension row.
        /// </summary>
        public abstract GenericProperty Dimension { get; set; }

        protected EntitiesMonitor<E> Monitor { get; }

        protected PipePropertiesBase(EntitiesMonitor<E> entitiesMonitor, IEnumerable<E> entities,
            IActionManager actionManager)
            : base(entities, actionManager)
        {
            Monitor = entitiesMonitor;
            // Mark is locked when more than one pipe is selected, because its setter calls
            // Single(), which throws for a multi-selection.
            UpdateReadonlyness("Mark", Entities.CountGreaterThan(1));
        }

        [Display(Name = "Length", Order = 0)]
        [CategoryEx(CategoryString.Dimension, CategoryString.DimensionIndex)]
        [Description("Length (m) of the pipe.")]
        [PropertyDelegator("LengthM")]
        public GenericProperty LengthInM => NoneIfVaries(Entities.Select(n => n.LengthM), nameof(LengthInM));

        [Display(Name = "Length 3D", Order = 1)]
        [CategoryEx(CategoryString.Dimension, CategoryString.DimensionIndex)]
        [Description("Length 3D (m) of the pipe.")]
        [PropertyDelegator("Length3DM")]
        public GenericProperty Length3DInM => NoneIfVaries(Entities.Select(n => n.Length3DM), nameof(Length3DInM));

        [Display(Name = "Iterate", Order = 2)]
        [CategoryEx(CategoryString.Dimension, CategoryString.DimensionIndex)]
        [PropertyDelegator("IterateDimension")]
        [Description(
            "Yes to allow program to iterate and choose the minimum size of the pipe, No not to allow program to iterate and choose the minimum size of the pipe.")]
        [RefreshProperties(RefreshProperties.All)]
        public GenericProperty IterateDimension
        {
            // The boolean is shown as a Yes/No Confirmation. The setter casts the chosen value
            // back to Confirmation and converts it with ToBoolean before storing it on each pipe.
            get => NoneIfVaries(Entities.Select(n => n.IterateDimension.ToYesNo()), nameof(IterateDimension));
            set => ExecuteComposite(Monitor, Entities,
                n => new SetPropertyAction(n, nameof(IterateDimension), ((Confirmation)value.Value).ToBoolean()));
        }

        [Display(Name = "Reverse Labeling", Order = 0)]
        [CategoryEx(CategoryString.Display, CategoryString.DisplayIndex)]
        [PropertyDelegator("ReverseLabeling")]
        public GenericProperty ReverseLabeling
        {
            // Uses the same Yes/No round trip as IterateDimension, applied to each pipe's
            // ReverseLabeling flag.
            get => NoneIfVaries(Entities.Select(n => n.ReverseLabeling.ToYesNo()), nameof(ReverseLabeling));
            set => ExecuteComposite(Monitor, Entities,
                n => new SetPropertyAction(n, nameof(ReverseLabeling), ((Confirmation)value.Value).ToBoolean()));
        }

        /// <summary>
        /// Read through each pipe's To node. There is no setter, so the end node mark can be seen
        /// here but not changed.
        /// </summary>
        [Display(Name = "Mark", Order = 0)]
        [CategoryEx(CategoryString.EndNode, CategoryString.EndNodeIndex)]
        public GenericProperty EndNodeMark => NoneIfVaries(Entities.Select(d => d.To.Mark), nameof(EndNodeMark));

        [Display(Name = "Invert Level", Order = 2)]
        [CategoryEx(CategoryString.EndNode, CategoryString.EndNodeIndex)]
        [Description("Invert level (m) of the Pipe End.")]
        [PropertyDelegator("EndInvertLevel")]
        [PropertyAttributesProvider(nameof(Update))]
        public GenericProperty EndInvertLevel
        {
            // The invert level is stored on the pipe itself, not on the end node, and the edited
            // value is passed through unconverted.
            get => NoneIfVaries(Entities.Select(n => n.EndInvertLevel), nameof(EndInvertLevel));
            set => ExecuteComposite(Monitor, Entities,
                n => new SetPropertyAction(n, nameof(EndInvertLevel), value.Value));
        }

        /// <summary>
        /// Read through each pipe's From node, and likewise read-only here.
        /// </summary>
        [Display(Name = "Mark", Order = 0)]
        [CategoryEx(CategoryString.StartNode, CategoryString.StartNodeIndex)]
        public GenericProperty StartNodeMark => NoneIfVaries(Entities.Select(d => d.From.Mark), nameof(StartNodeMark));

        [Display(Name = "Invert Level", Order = 2)]
        [CategoryEx(CategoryString.StartNode, CategoryString.StartNodeIndex)]
        [Description("Invert level (m) of the Pipe Start.")]
        [PropertyDelegator("StartInvertLevel")]
        [PropertyAttributesProvider(nameof(Update))]
        public GenericProperty StartInvertLevel
        {
            get => NoneIfVaries(Entities.Select(n => n.StartInvertLevel), nameof(StartInvertLevel));
            set => ExecuteComposite(Monitor, Entities,
                n => new SetPropertyAction(n, nameof(StartInvertLevel), value.Value));
        }

        [PropertyDelegator(nameof(Mark))]
        [Display(Name = "Mark", Order = 1)]
        [CategoryEx(CategoryString.Common, CategoryString.CommonIndex)]
        public GenericProperty Mark
        {
            // The explicit cast reads Mark through the IMarkedEntity interface.
            get => NoneIfVaries(Entities.Select(d => ((IMarkedEntity)d).Mark), nameof(Mark));
            // Applied as one ChangeMarkAction rather than a composite, so it only works when
            // exactly one pipe is selected.
            set => ExecuteAction(new ChangeMarkAction(Entities.Single(), (string)value.Value));
        }

        /// <summary>
        /// Hands the attributes to UpdatePropertyItem with the Dimension category and the current
        /// IterateDimension value. When that call returns true the base handling is skipped;
        /// otherwise base.Update runs.
        /// </summary>
        public override void Update(PropertyAttributes prop)
        {
            if (UpdatePropertyItem(prop, CategoryString.Dimension, IterateDimension))
                return;

            base.Update(prop);
        }
    }
}
