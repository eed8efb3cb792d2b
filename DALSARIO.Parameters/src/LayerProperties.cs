/*
 * Declares layer property values, marked with the Flags attribute.
 */
using System;

namespace DALSARIO.Parameters
{
    [FlagsAttribute]
    public enum LayerProperties
    {
        HasText,
    }
}
