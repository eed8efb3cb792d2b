namespace DALSARIO.Parameters.Converter
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Converter that maps enum values to and from their description strings.
    /// </summary>
    class OSD_MSMA2_MethodConverter : EnumConverter
    {
        #region constructor

        private Type _enumType;

        /// <summary>
        /// Initializes a new instance of the <see cref="OSD_MSMA2_MethodConverter"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public OSD_MSMA2_MethodConverter(Type type)
            : base(type)
        {
            this._enumType = type;
        }

        #endregion constructor

        #region convert from is implementation section

        /// <summary>
        /// Gets a value indicating whether this converter can convert an object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">A <see cref="T:System.ComponentModel.TypeConverter" />
        /// object that provides a format context.</param>
        /// <param name="destType">A <see cref="T:System.Type" /> that represents the type you want to convert to.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        /// <summary>
        /// Converts a value to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">A <see cref="T:System.ComponentModel.TypeConverter" /> object that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo" /> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
        /// <param name="destType">The <see cref="T:System.Type" /> to convert the value parameter to.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // Get the DescriptionAttribute to be showed.
            var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(this._enumType.GetField(Enum.GetName(this._enumType, value)), typeof(DescriptionAttribute));

            if (attribute != null)
            {
                return attribute.Description;
            }

            return value.ToString();
        }

        #endregion convert from is implementation section

        #region convert to this Enum from string of description

        /// <summary>
        /// Gets a value indicating whether this converter can convert an object in the given source type to the native type of the converter using the context.
        /// </summary>
        /// <param name="context">A <see cref="T:System.ComponentModel.TypeConverter" />
        /// object that provides a format context.</param>
        /// <param name="srcType">A <see cref="T:System.Type" />
        /// that represents the type you wish to convert from.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            bool isConvert = srcType == typeof(string);

            return isConvert;
        }

        /// <summary>
        /// Converts the given object to the converter's native type.
        /// </summary>
        /// <param name="context">A <see cref="T:System.ComponentModel.TypeConverter" />
        /// object that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo" />
        /// to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
        /// <returns>
        /// An <see cref="T:System.Object" /> that represents the converted value.
        /// </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            foreach (var field in this._enumType.GetFields())
            {
                var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));

                if (attribute != null && (string)value == attribute.Description)
                {
                    return Enum.Parse(this._enumType, field.Name);
                }
            }
            return Enum.Parse(this._enumType, (string)value);
        }
        #endregion convert to this Enum from string of description
    }
}
