using DALSARIO.MiTS.Common.UI.SF.Converters;

namespace DALSARIO.Networks.Converters
{
    /// <summary>
    /// Show the network enums in the property grid by their descriptions.
    /// </summary>
    public class EdgeDisplayConverter : DefaultEnumConverter
    {
    }

    public class NodeDisplayConverter : DefaultEnumConverter
    {
    }

    public class ConstraintTypeConverter : DefaultEnumConverter
    {
    }
}
