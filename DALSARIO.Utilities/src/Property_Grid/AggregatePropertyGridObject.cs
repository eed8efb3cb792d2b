/*
 * Presents two objects to a property grid as one component by implementing ICustomTypeDescriptor.
 * Attributes, events and properties are the unions of both objects' sets. Class name, component
 * name, converter, default event, default property and editor come from the main object only.
 * GetProperties records which object each descriptor came from, and GetPropertyOwner uses those
 * records so the grid reads and writes each property on its real owner. Call a GetProperties
 * overload before relying on GetPropertyOwner; until then every property resolves to the main
 * object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.Utilities.Property_Grid
{
    public class AggregatePropertyGridObject : ICustomTypeDescriptor
    {
        private readonly object mainObject;

        private readonly object secondaryObject;

        /// <summary>
        /// Set by GetProperties() so that GetPropertyOwner can tell which object a descriptor came
        /// from; each call replaces it.
        /// </summary>
        private PropertyDescriptorCollection mainObjectProperties;

        /// <summary>
        /// Set by GetProperties(Attribute[]) for the same purpose, kept separate from the
        /// unfiltered cache.
        /// </summary>
        private PropertyDescriptorCollection mainObjectAttributedProperties;

        private PropertyDescriptorCollection secondaryObjectProperties;

        private PropertyDescriptorCollection secondaryObjectAttributedProperties;
        
        public AggregatePropertyGridObject(object mainObject, object secondaryObject)
        {
            this.mainObject = mainObject;
            this.secondaryObject = secondaryObject;
        }

        public AttributeCollection GetAttributes()
        {
            // The HashSet keeps an attribute reported equally by both objects only once.
            var attributes = new HashSet<Attribute>();
            // Passing true bypasses the object's own ICustomTypeDescriptor and reads the
            // attributes its type declares.
            foreach (Attribute attribute in TypeDescriptor.GetAttributes(this.mainObject, true))
            {
                attributes.Add(attribute);
            }
            foreach (Attribute attribute in TypeDescriptor.GetAttributes(this.secondaryObject, true))
            {
                attributes.Add(attribute);
            }
            return new AttributeCollection(attributes.ToArray());
        }

        public string GetClassName()
        {
            // Naming, conversion, editing and defaults all follow the main object alone.
            return TypeDescriptor.GetClassName(this.mainObject, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this.mainObject, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this.mainObject, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this.mainObject, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this.mainObject, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this.mainObject, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            // Collects the events of both objects, keeping equal descriptors only once.
            var events = new HashSet<EventDescriptor>();

            foreach (var e in TypeDescriptor.GetEvents(this.mainObject, true))
            {
                events.Add((EventDescriptor)e);
            }

            foreach (var e in TypeDescriptor.GetEvents(this.secondaryObject, true))
            {
                events.Add((EventDescriptor)e);
            }

            return new EventDescriptorCollection(events.ToArray());
        }

        /// <summary>
        /// Same as the parameterless overload, but each object's events are first filtered by the
        /// given attributes.
        /// </summary>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            var events = new HashSet<EventDescriptor>();

            foreach (var e in TypeDescriptor.GetEvents(this.mainObject, attributes, true))
            {
                events.Add((EventDescriptor)e);
            }

            foreach (var e in TypeDescriptor.GetEvents(this.secondaryObject, attributes, true))
            {
                events.Add((EventDescriptor)e);
            }

            return new EventDescriptorCollection(events.ToArray());
        }

        /// <summary>
        /// A wrapped ICustomTypeDescriptor is asked for its own list, so a nested wrapper's
        /// filtering or merging is kept. Other objects are read through TypeDescriptor, bypassing
        /// any custom descriptor.
        /// </summary>
        private PropertyDescriptorCollection GetOwnerProperties(object owner)
        {
            if (owner is ICustomTypeDescriptor c)
            {
                return c.GetProperties();
            }
            return TypeDescriptor.GetProperties(owner, true);
        }

        private PropertyDescriptorCollection GetOwnerProperties(object owner, Attribute[] attributes)
        {
            if (owner is ICustomTypeDescriptor c)
            {
                return c.GetProperties(attributes);
            }
            return TypeDescriptor.GetProperties(owner, attributes, true);

        }

        /// <summary>
        /// Lets a nested descriptor name the real owner; for example, an inner
        /// AggregatePropertyGridObject returns its own main or secondary object.
        /// </summary>
        private static object ResolveOwner(object owner, PropertyDescriptor pd)
        {
            if (owner is ICustomTypeDescriptor c)
            {
                return c.GetPropertyOwner(pd);
            }
            return owner;
        }


        public PropertyDescriptorCollection GetProperties()
        {
            // A descriptor equal to one already added from the main object is dropped, so the main
            // object's copy is listed.
            var properties = new HashSet<PropertyDescriptor>();

            this.mainObjectProperties = this.GetOwnerProperties(this.mainObject);
            foreach (var p in this.mainObjectProperties)
            {
                properties.Add((PropertyDescriptor)p);
            }

            this.secondaryObjectProperties = this.GetOwnerProperties(this.secondaryObject);
            foreach (var p in this.secondaryObjectProperties)
            {
                properties.Add((PropertyDescriptor)p);
            }

            return new PropertyDescriptorCollection(properties.ToArray());
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var properties = new HashSet<PropertyDescriptor>();

            // The filtered collections are cached separately, so calls to the two overloads do not
            // overwrite each other's records.
            this.mainObjectAttributedProperties = this.GetOwnerProperties(this.mainObject, attributes);
            foreach (var p in this.mainObjectAttributedProperties)
            {
                properties.Add((PropertyDescriptor)p);
            }

            this.secondaryObjectAttributedProperties = this.GetOwnerProperties(this.secondaryObject, attributes);
            foreach (var p in this.secondaryObjectAttributedProperties)
            {
                properties.Add((PropertyDescriptor)p);
            }

            return new PropertyDescriptorCollection(properties.ToArray());
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The main object's caches are checked first, so a descriptor found there resolves to
            // the main object before the secondary one is tried.
            if (pd == null) return null;

            if (this.mainObjectProperties != null && this.mainObjectProperties.Contains(pd)) return ResolveOwner(this.mainObject, pd);
            if (this.mainObjectAttributedProperties != null && this.mainObjectAttributedProperties.Contains(pd)) return ResolveOwner(this.mainObject, pd);

            if (this.secondaryObjectProperties != null && this.secondaryObjectProperties.Contains(pd)) return ResolveOwner(this.secondaryObject, pd);
            if (this.secondaryObjectAttributedProperties != null && this.secondaryObjectAttributedProperties.Contains(pd)) return ResolveOwner(this.secondaryObject, pd);

            // A descriptor found in neither cache, including on any call made before
            // GetProperties, falls back to the main object.
            return this.mainObject;
        }
    }
}
