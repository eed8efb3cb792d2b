/*
 * Specialises the junction facade for T junctions by adding the left and right corner elements as
 * seen from the minor road. Each read wraps the element in a fresh JunctionPropFacade, so nothing
 * is cached and the grid shows the element's current values.
 */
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
    /// This class wraps a T junction and is used as a property-interface between UI and object definition.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class JunctionTFacade : JunctionFacade
    {
        /// <summary>
        /// Typed view of ObjectRef through the as operator, so it is null when the junction is not
        /// a JunctionT.
        /// </summary>
        [Browsable(false)]
        public JunctionT JunctionTRef => ObjectRef as JunctionT;

        public JunctionTFacade(Project proj, JunctionT b) : base(proj, b) { }

        /// <summary>
        /// Passes ObjectRef as the owner so the element facade can rebuild this junction's geometry
        /// when a radius is edited.
        /// </summary>
        [DisplayName("Left Side")]
        [PropertyOrder(20)]
        [Description("Left hand side properties, from the minor road.")]
        public JunctionPropFacade LHS => new JunctionPropFacade(ProjWeakRef, JunctionTRef.LeftRadius, ObjectRef);

        [DisplayName("Right Side")]
        [PropertyOrder(30)]
        [Description("Right hand side properties, from the minor road.")]
        public JunctionPropFacade RHS => new JunctionPropFacade(ProjWeakRef, JunctionTRef.RightRadius, ObjectRef);
    }
}
