/*
 * SuperE table standards of 6%, 8% or 10%, with values 0 to 2. The enum is tagged with
 * EnumDescriptionTypeConverter.
 */
using System;
using System.ComponentModel;

namespace DALSARIO.Parameters.Road
{
    [TypeConverter(typeof(Utilities.Converter.EnumDescriptionTypeConverter))]
    public enum SuperETableStandards
    {
        [Description("6%")]SixPercent = 0, 
        [Description("8%")]EightPercent, 
        [Description("10%")]TenPercent,
    }

}
