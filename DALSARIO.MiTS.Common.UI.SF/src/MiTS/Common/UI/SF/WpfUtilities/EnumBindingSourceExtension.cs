/*
 * XAML markup extension that supplies the values of an enum type as a binding source, such as an
 * ItemsSource. It accepts an enum or a nullable enum. For a nullable enum it adds a leading null
 * entry, so a "no value" choice comes first.
 */
using System;
using System.Windows.Markup;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    public class EnumBindingSourceExtension : MarkupExtension
    {
        private Type _enumType;
        public Type EnumType
        {
            get { return this._enumType; }
            set
            {
                // Accepts an enum or Nullable of an enum, and any other type throws
                // ArgumentException. Null is stored without a check, and ProvideValue then rejects
                // it.
                if (value != this._enumType)
                {
                    if (null != value)
                    {
                        Type enumType = Nullable.GetUnderlyingType(value) ?? value;
                        if (!enumType.IsEnum)
                            throw new ArgumentException("Type must be for an Enum.");
                    }

                    this._enumType = value;
                }
            }
        }
        public bool SortAscending { get; set; } = true;

        public EnumBindingSourceExtension() { }

        public EnumBindingSourceExtension(System.Type enumType)
        {
            this.EnumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (null == this._enumType)
                throw new InvalidOperationException("The EnumType must be specified.");

            Type actualEnumType = Nullable.GetUnderlyingType(this._enumType) ?? this._enumType;
            // Enum.GetValues orders values by their underlying numeric value, not by declaration
            // order.
            Array enumValues = Enum.GetValues(actualEnumType);

            if (!SortAscending)
            {
                // Reversal gives descending order.
                Array.Reverse(enumValues);
            }

            // A non-nullable enum returns the enum-typed array as is.
            if (actualEnumType == this._enumType) return enumValues;

            // Index 0 is left at its default of null. Example: nullable {A=0,B=1} gives [null, A,
            // B], or [null, B, A] when SortAscending is false.
            Array tempArray = Array.CreateInstance(this._enumType, enumValues.Length + 1);
            for (int i = 0; i < enumValues.Length; i++)
                tempArray.SetValue(enumValues.GetValue(i), i + 1);
            return tempArray;
        }
    }
}
