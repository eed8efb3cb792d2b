/*
 * An attribute holding one settable flag that says whether a property-grid entry starts expanded.
 */
using System;

namespace DALSARIO.Utilities
{
    public class PropertyGridInitialExpandedAttribute : Attribute
    {
        public bool InitialExpanded { get; set; }

        public PropertyGridInitialExpandedAttribute(bool initialExpanded)
        {
            InitialExpanded = initialExpanded;
        }
    }
}
