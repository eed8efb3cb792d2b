using System;

namespace DALSARIO.MiTS.Common.VM.WpfUtilities.Attributes
{
    /// <summary>
    /// The tool tip that a grid or property editor shows for a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ToolTipAttribute : Attribute
    {
        public ToolTipAttribute(string toolTip)
        {
            ToolTip = toolTip;
        }

        public string ToolTip { get; }
    }
}
