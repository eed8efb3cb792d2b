/*
 * Chooses among registered child factories by a value read at load time. Load calls the inspector,
 * looks the result up in the map, moves its Change forwarding from the previous child to the new
 * one and returns that child's control. Save goes to the child chosen by the most recent
 * successful load.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public class ConditionalControlFactory<T> : ParametersControlFactory
    {
        Func<T> inspector;
        Dictionary<T, ParametersControlFactory> map;
        ParametersControlFactory latest;

        public ConditionalControlFactory(Func<T> inspector)
        {
            this.inspector = inspector;
            this.map = new Dictionary<T, ParametersControlFactory>();
        }

        public ConditionalControlFactory<T> addOption(T value, ParametersControlFactory result)
        {
            map.Add(value, result);
            return this;
        }

        protected override System.Windows.Forms.Control Load()
        {
            T value = inspector();
            // A value with no registered option yields null, which the dialog treats as no control
            // to show; latest keeps the previously chosen child.
            if (!map.ContainsKey(value)) return null;
            if (latest != null)
            {
                latest.Change -= OnChildChanged;
            }
            latest = map[value];
            if (latest != null)
            {
                latest.Change += OnChildChanged;
            }
            return latest.GetControl();
        }

        void OnChildChanged(object sender, EventArgs e)
        {
            FireChange(sender, e);
        }

        public override void Save()
        {
            latest.Save();
        }

    }
}
