/*
 * Extends the property-editor enum converters with one converter each for EdgeDisplay, NodeDisplay
 * and ConstraintType, registered in the constructor.
 */
using PropertyEditors = DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.Converters
{
    public class EnumConverters : PropertyEditors.EnumConverters
    {
        public EnumConverters()
        {
            Register<EdgeDisplay>(new EdgeDisplayConverter());
            Register<NodeDisplay>(new NodeDisplayConverter());
            Register<ConstraintType>(new ConstraintTypeConverter());
        }
    }
}
