/*
 * Watches a layer and its text, line and hatch property objects through WPF weak property-change
 * events and re-raises each change on a separate event for each source. Subscriptions are made
 * once in the constructor, to the property objects present at that moment. Besides forwarding
 * events, it keeps HatchProperties.IsScaleAvailable in step with the hatch pattern. The two
 * concrete subclasses only fix the layer type.
 */
using DALSARIO.Parameters;
using System.ComponentModel;
using System.Windows;
using LineEnum = DALSARIO.Parameters.LineEnum;
using SolidEnum = DALSARIO.Parameters.SolidEnum;
using TextEnum = DALSARIO.Parameters.TextEnum;


namespace DALSARIO.MiTS.Common.Data.Layers;

public abstract class LayerBaseChangedMonitor<T> : IWeakEventListener
        where T : ILayerXProp
{
        public T Layer { get; }

        public LayerBaseChangedMonitor(T layer)
        {
                Layer = layer;

                // Passing string.Empty subscribes to changes of every property. The weak event
                // manager does not keep this monitor alive through the source's event.
                PropertyChangedEventManager.AddListener(layer, this, string.Empty);
                if (layer.TextProperties is not null)
                        PropertyChangedEventManager.AddListener(layer.TextProperties, this, string.Empty);
                if (layer.LineProperties is not null)
                        PropertyChangedEventManager.AddListener(layer.LineProperties, this, string.Empty);
                if (layer.HatchProperties is not null)
                        PropertyChangedEventManager.AddListener(layer.HatchProperties, this, string.Empty);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
                PropertyChangedEventHandler changed;

                // Senders are matched by reference. Any sender that is not the layer, its text
                // properties or its line properties is treated as the hatch properties.
                if (sender == (object)Layer)
                {
                        changed = LayerChanged;
                }
                else if (sender == Layer.TextProperties)
                {
                        changed = TextChanged;
                }
                else if (sender == Layer.LineProperties)
                {
                        changed = LineChanged;
                }
                else
                {
                        // Runs before HatchChanged is raised. Setting IsScaleAvailable fires a
                        // nested event for that property, which re-enters here and is forwarded
                        // first. Its property name is not Pattern, so it does not recurse further.
                        OnHatchChanged(Layer.HatchProperties, (PropertyChangedEventArgs)e);
                        changed = HatchChanged;
                }

                changed?.Invoke(this, (PropertyChangedEventArgs)e);

                // Returning true tells the weak event manager that the event was handled.
                return true;
        }

        private bool IsHatchScaleApplicable(SolidEnum.HatchPattern pattern)
        {
                switch (pattern)
                {
                        // Every pattern whose enum value lies between SOLID and VERTICAL inclusive
                        // has no scale; all other patterns do.
                        case >= SolidEnum.HatchPattern.SOLID and <= SolidEnum.HatchPattern.VERTICAL:
                                return false;

                        default:
                                return true;
                }
        }

        private void OnHatchChanged(HatchProperties hatchProp, PropertyChangedEventArgs e)
        {
                if (hatchProp is null)
                        return;

                if (e.PropertyName == nameof(hatchProp.Pattern))
                {
                        hatchProp.IsScaleAvailable = IsHatchScaleApplicable(hatchProp.Pattern);
                }
        }

        public event PropertyChangedEventHandler LayerChanged;

        public event PropertyChangedEventHandler TextChanged;

        public event PropertyChangedEventHandler LineChanged;

        public event PropertyChangedEventHandler HatchChanged;
}

public class LayerChangedMonitor : LayerBaseChangedMonitor<ILayer>
{
        public LayerChangedMonitor(ILayer layer) : base(layer)
        {
        }
}

public class MultiColorLayerChangedMonitor : LayerBaseChangedMonitor<MultiColorLayer>
{
        public MultiColorLayerChangedMonitor(MultiColorLayer layer) : base(layer)
        {
        }
}
