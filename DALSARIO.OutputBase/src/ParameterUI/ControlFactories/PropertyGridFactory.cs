/*
 * Shows an arbitrary object in a PropertyGrid that is created once in the constructor. Load only
 * refreshes and returns that same grid, and edits raise Change. Save does nothing because the grid
 * writes straight into the selected object's properties.
 */
using System;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public class PropertyGridFactory : ParametersControlFactory
    {
        object presenter;
        protected PropertyGrid control;

        public PropertyGridFactory(object presenter)
        {
            this.presenter = presenter;
            this.control = new PropertyGrid();

            // Finds the grid's description panel by its type name and sets non-public fields by
            // reflection, so this depends on PropertyGrid internals; the loop stops at the first
            // match.
            foreach (System.Windows.Forms.Control item in control.Controls)
            {
                if (item.GetType().Name == "DocComment") //hack
                {
                    item.GetType().BaseType.GetField("userSized", 
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(item, true);
                    item.Height += 4;
                    item.Resize += new EventHandler(OnDescriptionResize);

                    break;
                }
            }

            control.SelectedObject = presenter;
            control.PropertyValueChanged += propertyGrid_PropertyValueChanged;
        }

        protected override System.Windows.Forms.Control Load()
        {
            control.Refresh();
            return control;
        }

        protected virtual void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            control.Refresh();
            FireChange(s, e);
        }

        void OnDescriptionResize(object sender, EventArgs e)
        {
            // Reapplied on every resize of the description panel, again through a non-public field
            // found by reflection.
            control.GetType().GetField("dcSizeRatio", 
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(control, -1);
        }

        public override void Save()
        {

        }

        /// <summary>
        /// Reloading the same grid is not treated as an edit.
        /// </summary>
        protected override bool DirtyOnLoad
        {
            get
            {
                return false;
            }
        }

    }
}
