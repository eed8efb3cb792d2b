/*
 * Names a method that adjusts a property's PropertyAttributes and turns that name into something
 * callable by reflection. The converter calls the two-argument overload for each property and
 * invokes the returned delegate with the target and the attributes object.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DALSARIO.Utilities
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttributesProviderAttribute : Attribute
    {
        public PropertyAttributesProviderAttribute(string propertyAttributesProviderName)
        {
            Name = propertyAttributesProviderName;
        }

        public string Name
        {
            get;
        }

        /// <summary>
        /// Default GetMethod binding finds only public methods, instance or static, unlike the
        /// overload below, which also searches non-public instance methods.
        /// </summary>
        public MethodInfo GetPropertyAttributesProvider(object target)
        {
            return target.GetType().GetMethod(Name);
        }

        /// <summary>
        /// For an ICustomTypeDescriptor target, the method is looked up and invoked on the
        /// property's owner object, and the delegate's first argument is ignored. Otherwise it is
        /// looked up on the target's type and invoked on the object passed in. Returns null when no
        /// instance method of that name exists.
        /// </summary>
        public Action<object, PropertyAttributes> GetPropertyAttributesProvider(object target, PropertyDescriptor property)
        {
            ICustomTypeDescriptor customTypeDescriptor = target as ICustomTypeDescriptor;
            if (customTypeDescriptor != null)
            {
                var propertyOwner = customTypeDescriptor.GetPropertyOwner(property);
                var injectedMethod = propertyOwner.GetType().GetMethod(Name,
                    BindingFlags.NonPublic | BindingFlags.Public |
                    BindingFlags.Instance);

                if (injectedMethod == null)
                {
                    return null;
                }

                return (obj, pa) => injectedMethod.Invoke(propertyOwner, new object[] { pa });
            }

            var methodInfo = target.GetType().GetMethod(Name,
                BindingFlags.NonPublic | BindingFlags.Public |
                BindingFlags.Instance);

            if (methodInfo == null)
            {
                return null;
            }

            return (obj, pa) => methodInfo.Invoke(obj, new object[] { pa });
        }
    }
}
