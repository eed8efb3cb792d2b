using System;
using System.ComponentModel;

namespace DALSARIO.Utilities
{
    /// <summary>
    /// A property as PropertiesDeluxeTypeConverter shows it: the wrapped property's name and value,
    /// with the display name, description, category and flags worked out in PropertyAttributes.
    /// </summary>
    public class PropertyDescriptorEx : PropertyDescriptor
    {
        private readonly PropertyDescriptor basePropertyDescriptor;

        private readonly PropertyAttributes propertyAttributes;

        /// <summary>
        /// The base constructor takes the name and attributes of the wrapped descriptor. Only the
        /// members overridden below differ from it.
        /// </summary>
        public PropertyDescriptorEx(PropertyDescriptor basePropertyDescriptor, PropertyAttributes propertyAttributes)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
            this.propertyAttributes = propertyAttributes;
        }

        /// <summary>
        /// These five come from PropertyAttributes and overrule the wrapped property's own
        /// attributes.
        /// </summary>
        public override string DisplayName => propertyAttributes.DisplayName;

        public override string Description => propertyAttributes.Description;

        public override string Category => propertyAttributes.Category;

        public override bool IsReadOnly => propertyAttributes.IsReadOnly;

        public override bool IsBrowsable => propertyAttributes.IsBrowsable;

        public override Type ComponentType => basePropertyDescriptor.ComponentType;

        public override Type PropertyType => basePropertyDescriptor.PropertyType;

        public override bool CanResetValue(object component) => basePropertyDescriptor.CanResetValue(component);

        public override object GetValue(object component) => basePropertyDescriptor.GetValue(component);

        public override void ResetValue(object component) => basePropertyDescriptor.ResetValue(component);

        /// <summary>
        /// SetValue does not check this descriptor's IsReadOnly. It forwards to the wrapped
        /// descriptor unconditionally.
        /// </summary>
        public override void SetValue(object component, object value) => basePropertyDescriptor.SetValue(component, value);

        public override bool ShouldSerializeValue(object component) => basePropertyDescriptor.ShouldSerializeValue(component);
    }
}
