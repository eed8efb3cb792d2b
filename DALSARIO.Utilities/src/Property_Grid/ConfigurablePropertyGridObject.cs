/*
 * Wraps one object for a property grid and lets callers choose which of its properties are shown.
 * The constructor snapshots the object's properties and marks every name visible. The Show and
 * Hide methods rewrite those flags, and both GetProperties overloads return only descriptors whose
 * name is flagged true. Each Show or Hide call first resets every flag, so calls do not combine:
 * the last call alone decides visibility. The methods return this for chaining, and all other
 * descriptor queries go straight to the wrapped object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.Utilities.Property_Grid
{
    public class ConfigurablePropertyGridObject : ICustomTypeDescriptor
    {
        private readonly object owner;

        /// <summary>
        /// Maps each property name to whether it is shown; the keys are fixed at construction and
        /// nothing is added later.
        /// </summary>
        private readonly Dictionary<string, bool> displayedProperties;

        private readonly PropertyDescriptorCollection properties;

        public ConfigurablePropertyGridObject(object owner)
        {
            this.owner = owner;
            this.displayedProperties = new Dictionary<string, bool>();
            // Passing true bypasses the owner's own ICustomTypeDescriptor, so the properties its
            // type declares are used.
            this.properties = TypeDescriptor.GetProperties(owner, true);
            foreach (var p in this.properties)
            {
                this.displayedProperties.Add(((PropertyDescriptor)p).Name, true);
            }
        }

        public ConfigurablePropertyGridObject ShowPropertiesByAttribute<T>(Func<T, bool> attributePredicate) where T : Attribute
        {
            // Everything is hidden first, then properties with a matching attribute are shown; if
            // nothing matches, no property is shown.
            this.ResetProperties(false);
            foreach (var p in this.properties)
            {
                foreach (var attr in ((PropertyDescriptor)p).Attributes)
                {
                    // The exact-type test skips attributes whose type is a subclass of T. The
                    // predicate sees each attribute that passes, for example
                    // ShowPropertiesByAttribute<CategoryAttribute>(a => a.Category == "Layout").
                    if (attr.GetType() == typeof(T) && attributePredicate((T)attr))
                    {
                        this.displayedProperties[((PropertyDescriptor)p).Name] = true;
                    }
                }
            }
            return this;
        }

        public ConfigurablePropertyGridObject HidePropertiesByAttribute<T>(Func<T, bool> attributePredicate) where T : Attribute
        {
            // The reverse of ShowPropertiesByAttribute: everything is shown first, then matching
            // properties are hidden.
            this.ResetProperties(true);
            foreach (var p in this.properties)
            {
                foreach (var attr in ((PropertyDescriptor)p).Attributes)
                {
                    if (attr.GetType() == typeof(T) && attributePredicate((T)attr))
                    {
                        this.displayedProperties[((PropertyDescriptor)p).Name] = false;
                    }
                }
            }
            return this;
        }

        public ConfigurablePropertyGridObject ShowProperties(params string[] propertyNames)
        {
            this.ResetProperties(false);
            // Unknown names are ignored; with properties A, B and C, ShowProperties("A", "X")
            // shows only A.
            foreach (var propName in propertyNames)
            {
                if (this.displayedProperties.ContainsKey(propName))
                {
                    this.displayedProperties[propName] = true;
                }
            }
            return this;
        }

        public ConfigurablePropertyGridObject HideProperties(params string[] propertyNames)
        {
            // Everything is shown first, so HideProperties("B") over A, B and C leaves A and C
            // visible, whatever earlier calls set.
            this.ResetProperties(true);
            foreach (var propName in propertyNames)
            {
                if (this.displayedProperties.ContainsKey(propName))
                {
                    this.displayedProperties[propName] = false;
                }
            }
            return this;
        }

        private void ResetProperties(bool value)
        {
            // Copying the keys first lets values be overwritten without enumerating the dictionary
            // while it changes.
            var keys = this.displayedProperties.Keys.ToList();
            for (var i = 0; i < keys.Count; i++)
            {
                this.displayedProperties[keys[i]] = value;
            }
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this.owner, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this.owner, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this.owner, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this.owner, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this.owner, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this.owner, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this.owner, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this.owner, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this.owner, attributes, true);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Uses the snapshot taken in the constructor, filtered by the current flags.
            return this.FilterDisplayedProperties(this.properties);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Unlike the parameterless overload, this queries the owner again with the attribute
            // filter and then applies the visibility flags.
            var props = TypeDescriptor.GetProperties(this.owner, attributes, true);
            return this.FilterDisplayedProperties(props);
        }

        private PropertyDescriptorCollection FilterDisplayedProperties(PropertyDescriptorCollection propertyDescriptorCollection)
        {
            // Looks up each descriptor's name in the flags and keeps the collection's order.
            return new PropertyDescriptorCollection(
                propertyDescriptorCollection.Cast<PropertyDescriptor>()
                    .Where(p => this.displayedProperties[p.Name]).ToArray());
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every property belongs to the wrapped object, so edits go straight to it.
            return this.owner;
        }
    }
}
