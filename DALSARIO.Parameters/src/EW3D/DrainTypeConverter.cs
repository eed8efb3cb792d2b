/*
 * Shows DrainType values in a property grid by their display name and turns the edited text back
 * into a DrainType.
 */
using System.ComponentModel;
using System;
using System.Globalization;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Parameters.EW3D
{
    public class DrainTypeConverter : EnumConverter
    {
        public DrainTypeConverter(Type type)
            : base(type)
        {
        }

        #region ConvertTo & ConvertFrom
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            // Any DrainType becomes its EnumUtils name, whatever destination type was asked for.
            if (value is DrainType)
            {
                return EnumUtils.Name((DrainType)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Only the exact, case-sensitive text "No berm drain" maps to Flat; every other
                // string, the empty string included, gives VShape.
                if ((string)value == "No berm drain")
                {
                    return DrainType.Flat;
                }
                return DrainType.VShape;
            }
            return base.ConvertFrom(context, culture, value);
        }
        #endregion
    }
}
