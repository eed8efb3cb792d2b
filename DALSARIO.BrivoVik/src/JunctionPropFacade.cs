/*
 * Edits one corner element of a junction in the property grid. Changing the main radius writes it
 * to the element, casts the owning junction to JunctionT and regenerates its left and right
 * geometries. It then clears the project's analysis results and records an undo point. The
 * MultiRadius, near and far radius and crossfall values are written straight through without any
 * of these steps. Update shows the near and far radii only while the element's MultiRadius flag is
 * set.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using DALSARIO.Framework;
using DALSARIO.Geometry;
using DALSARIO.BrivoVik.Validation;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using DALSARIO.Utilities;

namespace DALSARIO.BrivoVik
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    [PropertyGridInitialExpanded(true)]
    public sealed class JunctionPropFacade : Validation.ValidatingObject
    {
        private WeakReference projRef;
        /// <summary>
        /// _ref is the element being edited; _junc is the junction that owns it, used to rebuild
        /// geometry after a radius change.
        /// </summary>
        private JunctionElement _ref;
        private IJunction _junc;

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

        public JunctionPropFacade(Project proj, JunctionElement e, IJunction junc)
        {
            projRef = new WeakReference(proj);
            _ref = e;
            _junc = junc;
        }

        [DisplayName("Main Radius")]
        [PropertyOrder(2)]
        public double Radius
        {
            get
            {
                return _ref.MainRadius;
            }
            set
            {
                // Assigned unconditionally, so even an unchanged radius regenerates geometry and
                // adds an undo point.
                _ref.MainRadius = value;
                ((JunctionT)_junc).GetLeftGeometries();
                ((JunctionT)_junc).GetRightGeometries();
                ProjWeakRef.ResetAnalysisResult();
                ProjWeakRef.SetUndoPoint("Junction radius changed", true);
            }
        }

        [Browsable(false)]
        [DisplayName("Multiple Radius")]
        [PropertyOrder(10)]
        public bool MultiRadius
        {
            get
            {
                return _ref.MultiRadius;
            }
            set
            {
                // Toggling this changes which rows Update shows, but triggers no geometry rebuild
                // and no undo point.
                _ref.MultiRadius = value;
            }
        }

        [Browsable(false)]
        [DisplayName("Radius (Near)")]
        [PropertyOrder(11)]
        [PropertyAttributesProvider("Update")]
        public double Radius1
        {
            get
            {
                return _ref.Radius1;
            }
            set
            {
                _ref.Radius1 = value;
            }
        }

        [Browsable(false)]
        [DisplayName("Radius (Far)")]
        [PropertyOrder(12)]
        [PropertyAttributesProvider("Update")]
        public double Radius2
        {
            get
            {
                return _ref.Radius2;
            }
            set
            {
                _ref.Radius2= value;
            }
        }

        [Browsable(false)]
        [DisplayName("Crossfall Rate")]
        [PropertyOrder(20)]
        public double CrossfallRate
        {
            get
            {
                return _ref.CrossfallRate;
            }
            set
            {
                _ref.CrossfallRate = value;
            }
        }

        public override string ToString()
        {
            // Used where the element appears as a single value: 12.5 gives "12.5", 10 gives "10",
            // and 7.12345 gives "7.123".
            return Radius.ToString("0.###");
        }

        public void Update(PropertyAttributes prop)
        {
            // Switches on the property name, not the display name; any other property keeps its
            // attributes.
            switch (prop.Name)
            {
                case "Radius1":
                    prop.IsBrowsable = _ref.MultiRadius; break;
                case "Radius2":
                    prop.IsBrowsable = _ref.MultiRadius; break;
            }
        }
    }
}
