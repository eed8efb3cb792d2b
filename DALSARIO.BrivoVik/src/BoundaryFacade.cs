/*
 * Exposes one Boundary to a property grid, where its mark and point list are edited through this
 * class. Each accepted edit is written straight into the wrapped Boundary and then recorded as an
 * undo point on the owning Project. The project is held only weakly. Once it has been collected,
 * edits still change the boundary but record no undo point, and Update hides the Mark row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using DALSARIO.BrivoVik.UIEditor;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Utilities;
using DALSARIO.Geometry;
using DALSARIO.EW3D.Data;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// This is a facade for a Boundary.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class BoundaryFacade : Validation.ValidatingObject
    {
        /// <summary>
        /// Weak link to the owning project, read only through ProjWeakRef, so this facade does not
        /// by itself keep the project alive.
        /// </summary>
        private WeakReference projRef;

        [Browsable(false)]
        public Boundary Bd { get; }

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

        public BoundaryFacade(Project proj, Boundary b)
        {
            projRef = new WeakReference(proj);
            Bd = b;
        }

        [Category("Boundary")]
        [DisplayName("Mark")]
        [PropertyOrder(0)]
        [Description("Name of a boundary.")]
        [PropertyAttributesProvider("Update")]
        public string Mark
        {
            get
            {
                return Bd.Mark;
            }
            set
            {
                // Unchanged or blank marks are ignored: a mark of only spaces such as "  " trims
                // to empty and leaves the old mark in place.
                if (Bd.Mark != value && value.Trim() != string.Empty)
                {
                    Bd.Mark = value;
                    ProjWeakRef?.SetUndoPoint("Update boundary mark", true);
                }
            }
        }

        [Browsable(false)]
        public PolygonD Poly => Bd.Poly;

        [Category("Boundary")]
        [DisplayName("Points")]
        [PropertyOrder(6)]
        [Description("Definition of the boundary.")]
        [Editor(typeof(PointListUIEditor), typeof(UITypeEditor))]
        public List<PointD> Points
        {
            get
            {
                return Bd.Points;
            }
            set
            {
                // This is a reference comparison. Assigning the boundary's own list does nothing,
                // while any other list, even one with equal points, replaces the contents.
                if (Bd.Points != value)
                {
                    // The points are copied into the existing list instead of swapping the list,
                    // so anything holding Bd.Points sees the new points.
                    Bd.Points.Clear();
                    Bd.Points.AddRange(value);

                    ProjWeakRef?.SetUndoPoint("Update topsoil depth", true);
                }
            }
        }

        /// <summary>
        /// Called through the PropertyAttributesProvider on Mark. The row stays browsable only
        /// while the project is still reachable.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            if (prop.DisplayName == "Mark")
            {
                prop.IsBrowsable = ProjWeakRef != null;
            }
        }
    }
}
