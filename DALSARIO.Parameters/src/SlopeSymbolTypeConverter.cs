/*
 * Converts SlopeSymbolType values to and from display strings for property grids. Converting to
 * string goes through EnumUtils.Name, and reading back matches three fixed texts.
 */
using System;
using System.ComponentModel;

using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Utils;
using EnumUtils = DALSARIO.Utilities.Utils.EnumUtils;

namespace DALSARIO.Parameters
{
    public class SlopeSymbolTypeConverter:EnumConverter
    {
        public SlopeSymbolTypeConverter():base(typeof(SlopeSymbolType))
        {

        }
        /// <summary>
        /// Only string targets are handled here; every other target type goes to the base
        /// EnumConverter.
        /// </summary>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return EnumUtils.Name((SlopeSymbolType) value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Reports that only string sources can be converted from, whatever the context.
        /// </summary>
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
                // Matching is exact and case-sensitive; any text that is not one of the three
                // names, such as "arc" or an empty string, becomes Arc instead of raising an
                // error.
                switch ((value as string))
                {
                    case "Arc":
                        return SlopeSymbolType.Arc;
                    
                    case "Standard Line":
                        return SlopeSymbolType.StandardLine ;
                    
                    case "Tadpole":
                        return SlopeSymbolType.Tadpole;

                    default:
                        return SlopeSymbolType.Arc;
                }
               
			}
			return base.ConvertFrom(context, culture, value);
		}
    }
}
