/*
 * Looks up design speed and road standard values by chainage on a horizontal alignment, and
 * reports changes to line lengths and to line or curve design speeds through DataChanged. Those
 * changes arrive as a change of the Monitor property named by its Delegator attributes. While the
 * alignment is updating, the event is held back by a flag and raised once when IsUpdating turns
 * false, however many changes came in.
 */
using System;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Data.RoadStandards;
using DALSARIO.Road.Engine.EntityEngines.Vertical;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;

namespace DALSARIO.Road.Engine.EntityEngines.Horizontal
{
    public class DesignProvider : ObservableObject, IDesignProvider, IUpdating
    {
        private bool _shouldRaise;
        private HorizontalAlignmentEngine Alignment { get; set; }

        public DesignProvider(HorizontalAlignmentEngine alignment)
        {
            Alignment = alignment;
            RaisePropertyChanged(nameof(Alignment));
        }

        [Delegator(nameof(Alignment), nameof(IsUpdating))]
        public bool IsUpdating => Alignment.IsUpdating;

        [Delegator(nameof(Alignment), nameof(HorizontalAlignmentEngine.Lines), "**items**", nameof(HorzLineEngine.Length))]
        [Delegator(nameof(Alignment), nameof(HorizontalAlignmentEngine.Lines), "**items**", nameof(HorzLineEngine.Data), nameof(HorizontalLine.DesignSpeed))]
        [Delegator(nameof(Alignment), nameof(HorizontalAlignmentEngine.Curves), "**items**", nameof(HorzCurveEngine.Data), nameof(HorizontalCurve.DesignSpeed))]
        private object Monitor { get; }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Monitor has no value of its own; its name is only the key under which the delegated
            // line and curve changes arrive here.
            if (args.PropertyName == nameof(Monitor))
            {
                // During an update only the flag is set, so a batch of edits yields at most one
                // DataChanged.
                if (IsUpdating) _shouldRaise = true;
                else DataChanged?.Invoke(this, EventArgs.Empty);
            }
            else if (args.PropertyName == nameof(IsUpdating) && !IsUpdating)
            {
                // Fires once for all deferred changes and then clears the flag, so the next update
                // starts clean.
                if (_shouldRaise) DataChanged?.Invoke(this, EventArgs.Empty);
                _shouldRaise = false;
            }
        }

        public int GetDesignSpeedAt(double chainage)
        {
            // The member lookup is resolved at run time, so any geometry whose Data has a
            // DesignSpeed works; one without it throws here rather than at compile time.
            return ((dynamic)Alignment.GeometryAt(chainage)).Data.DesignSpeed;
        }

        public RoadStandardValues GetDesignAt(double chainage)
        {
            var geometry = Alignment.GeometryAt(chainage);
            // Lines give their RoadStandardValues; any other geometry is cast to a curve and gives
            // its CurveStandardValues.
            if (geometry is HorzLineEngine) return ((HorzLineEngine)geometry).Data.RoadStandardValues;
            return ((HorzCurveEngine)geometry).Data.CurveStandardValues;
        }

        public bool ContainsChainage(double chainage)
        {
            return Alignment.ContainsChainage(chainage);
        }

        public event EventHandler DataChanged;
    }
}
