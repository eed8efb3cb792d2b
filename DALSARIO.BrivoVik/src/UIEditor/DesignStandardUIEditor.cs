/*
 * Edits a road object's design standard through a modal dialog rather than a drop-down. EditValue
 * reads the location, standard ID, category and terrain from the edited object, or from the first
 * of several selected ones. It lets the user change them in a V1 or V2 dialog and, on OK, applies
 * the result to every edited object with ChangeStandards. The value it returns is a text form of
 * the final choice, not the object itself.
 */
namespace DALSARIO.BrivoVik.UIEditor
{
	using System;
	using System.Linq;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using DALSARIO.RenviTra.Engine.Standards;
    using DALSARIO.RenviTra.Dialogs;
    using DALSARIO.RenviTra.Engine;

    public class DesignStandardUIEditor : UITypeEditor
    {
        private bool showDialog(Project std, ref TypeOfLocation loc, ref string dsID, ref RoadCategory cat, ref AreaTerrainType type)
        {
            // Any standard type other than V1 opens the V2 dialog; both dialogs are handed the
            // project's RoadProject.
            IdlgDesignStandard dlg = (std.Parameter.RoadDesign.DesignStandards != Parameters.Road.ParaRoad.StandardType.V1) ? new dlgDesignStandardV2(std.RoadProject)
                                                                                                                                     : new dlgDesignStandard(std.RoadProject);
            // Disposed through IDisposable, whichever dialog class was created.
            using (dlg as IDisposable)
            { 
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.SetSelection(loc, dsID, cat, type);
                // The ref arguments are written back only on OK, so Cancel leaves the caller's
                // values as they were and the method returns false.
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    loc = dlg.LocationType;
                    dsID = dlg.DesignStandardID;
                    cat = dlg.RoadCategory;
                    type = dlg.TerrainType;
                    return true;
                }
            }
            return false;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string dsID = string.Empty;
            // These defaults are used when the instance is neither an array nor an
            // IEditableRoadSpecs; in that case no dialog is shown and std stays null.
            TypeOfLocation loc = TypeOfLocation.Rural;
            RoadCategory cat = RoadCategory.Highway;
            AreaTerrainType type = null;
            Project std = null;
            if (context.Instance is Array)
            {
                var editors = (context.Instance as Array).Cast<IEditableRoadSpecs>().ToArray();
                var editor = editors[0];
                std = editor.ProjWeakRef;
                cat = editor.Category;
                dsID = editor.DesignStandardID;
                loc = editor.LocationType;
                type = editor.TerrainType;
                if (showDialog(std, ref loc, ref dsID, ref cat, ref type))
                {
                    foreach (var e in editors)
                    {
                        // Every selected object receives the same four values, even if the objects
                        // started with different standards.
                        e.ChangeStandards(loc, dsID, cat, type);
                    }
                }
            }
            else if (context.Instance is IEditableRoadSpecs)
            {
                var editor = context.Instance as IEditableRoadSpecs;
                cat = editor.Category;
                dsID = editor.DesignStandardID;
                loc = editor.LocationType;
                std = editor.ProjWeakRef;
                type = editor.TerrainType;
                if (showDialog(std, ref loc, ref dsID, ref cat, ref type))
                {
                    editor.ChangeStandards(loc, dsID, cat, type);
                }
            }
            // Returns a display string of the current choice, not the object, formatted for the
            // active standard type (without the category when there is no project).
            var dType = new DesignType { Category = cat, DesignStandardID = dsID, LocationType = loc, TerrainType = type };
            // The flag is true only for a V1 project; a null std makes the comparison false.
            return dType.ToString(std?.Parameter.RoadDesign.DesignStandards == Parameters.Road.ParaRoad.StandardType.V1);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }
    }
}
