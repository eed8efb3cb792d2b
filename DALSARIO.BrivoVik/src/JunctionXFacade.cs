/*
 * Specialises the junction facade for cross junctions. It exposes the four corner elements as
 * Curve Property 1 to 4, in anti-clockwise order starting from the lower left. Each property
 * builds a new JunctionPropFacade around the matching element and the same owning junction on
 * every read.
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
    /// This class wraps a cross junction and is used as a property-interface between UI and object definition.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class JunctionXFacade : JunctionFacade
    {
        /// <summary>
        /// Typed view of ObjectRef through the as operator, so it is null when the junction is of
        /// another type.
        /// </summary>
        [Browsable(false)]
        public JunctionX JunctionXRef => ObjectRef as JunctionX;

        public JunctionXFacade(Project proj, JunctionX b) : base(proj, b) { }

        /// <summary>
        /// R1 to R4 map one to one onto the junction's Radius1 to Radius4 elements.
        /// </summary>
        [DisplayName("Curve Property 1")]
        [PropertyOrder(20)]
        [Description("First junction property (always in anti-clockwise from the lower left).")]
        public JunctionPropFacade R1 => new JunctionPropFacade(ProjWeakRef, JunctionXRef.Radius1, ObjectRef);

        [DisplayName("Curve Property 2")]
        [PropertyOrder(30)]
        [Description("Second junction property (always in anti-clockwise from the lower left).")]
        public JunctionPropFacade R2 => new JunctionPropFacade(ProjWeakRef, JunctionXRef.Radius2, ObjectRef);

        [DisplayName("Curve Property 3")]
        [PropertyOrder(40)]
        [Description("Third junction property (always in anti-clockwise from the lower left).")]
        public JunctionPropFacade R3 => new JunctionPropFacade(ProjWeakRef, JunctionXRef.Radius3, ObjectRef);

        [DisplayName("Curve Property 4")]
        [PropertyOrder(50)]
        [Description("Fourth junction property (always in anti-clockwise from the lower left).")]
        public JunctionPropFacade R4 => new JunctionPropFacade(ProjWeakRef, JunctionXRef.Radius4, ObjectRef);

    }
}
