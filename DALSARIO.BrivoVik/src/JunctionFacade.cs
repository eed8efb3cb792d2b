/*
 * Shared grid facade for junctions. It exposes the wrapped IJunction's ID, mark and location, plus
 * one JunctionPropFacade per junction property element; subclasses add typed views for T and cross
 * junctions. The project is held weakly, while the junction itself is held strongly for the life
 * of the facade.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.RenviTra.Engine.Junctions;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// This class wraps a junction and is used as a property-interface between UI and object definition.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public abstract class JunctionFacade : Validation.ValidatingObject
    {
        private WeakReference projRef;

        [Browsable(false)]
        public override Project ProjWeakRef
        {
            get
            {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                else
                    return null;
            }
        }
        [Browsable(false)]
        public IJunction ObjectRef { get; }

        public JunctionFacade(Project proj, IJunction b)
        {
            projRef = new WeakReference(proj);
            ObjectRef = b;
        }
        [DisplayName("ID")]
        [PropertyOrder(1)]
        [Description("Unique ID")]
        public string ID => ObjectRef.ID;

        [DisplayName("Mark")]
        [PropertyOrder(2)]
        public string Mark
        {
            get
            {
                return ObjectRef.Mark;
            }
            set
            {
                // Marks must be unique across the project's junctions, compared ignoring case
                // under the current culture. A value equal to the current mark skips the check. A
                // value that differs only in case matches this junction itself and is refused.
                if (value != ObjectRef.Mark
                    && ProjWeakRef.Junctions.Any(j => string.Equals(j.Mark, value, StringComparison.CurrentCultureIgnoreCase)))
                {
                    MessageBox.Show("Mark cannot be duplicated!");
                    return;
                }
                // Also reached for an unchanged mark, so an undo point is recorded even then.
                ObjectRef.Mark = value;
                ProjWeakRef.SetUndoPoint("Junction mark changed", true);
            }
        }
        [Browsable(false)]
        public PointD OnScreenLocation { get => ObjectRef.Location; }
        /// <summary>
        /// Builds new facades on every read, each given this junction as its owner.
        /// </summary>
        [Browsable(false)]
        public JunctionPropFacade[] Radius => ObjectRef.GetJunctionProperties().Select(p => new JunctionPropFacade(ProjWeakRef, p, ObjectRef)).ToArray();
    }
}
