using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace DALSARIO.Utilities
{
    /// <summary>
    /// Rebuilds the property list so the grid shows names, descriptions and categories from
    /// resources. Properties that are not browsable are dropped, and the rest are sorted by
    /// PropertyOrder and then by display name.
    /// </summary>
    public class PropertiesDeluxeTypeConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// These two fields hold state for a single call only. GetProperties sets them before
        /// GetPropertyAttributes reads them, and clears them before it returns.
        /// </summary>
        ResourceManager gRM;
        string globalResourceBaseName;

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                                                                    object value,
                                                                    Attribute[] attributes)
        {
            PropertyDescriptorCollection realPropertyDescriptorCollection = TypeDescriptor.GetProperties(value, attributes);
            PropertyDescriptorCollection returnedPropertyDescriptorCollection = new PropertyDescriptorCollection(null);

            // The base name of the Resource Strings must either be in the GlobalizedTypeAttribute,
            // or it is assumed to be the namespace qualified name of the type.
            foreach (Attribute attributesToCheck in value.GetType().GetCustomAttributes(true))
            {
                // This is an exact type match, so subclasses are ignored. If several attributes
                // match, the last one wins.
                if (attributesToCheck.GetType().Equals(typeof(GlobalizedTypeAttribute)))
                {
                    globalResourceBaseName = ((GlobalizedTypeAttribute)attributesToCheck).BaseName;
                }
            }
            if (globalResourceBaseName == null)
            {
                // Without the attribute, type Machine in namespace DALSARIO.Model gives the base name
                // "DALSARIO.Model.Machine".
                globalResourceBaseName = value.GetType().Namespace + "." + value.GetType().Name;
            }

            // Attempt to open up a resource manager for the resources associated with the main object.
            // If such a thing doesn't exist, don't bother, as long as each Globalized property has a
            // BaseName to look at.
            Assembly mainAssembly = value.GetType().Assembly;
            // A ResourceManager is created only when the embedded ".resources" file exists. If gRM
            // is null, every lookup falls back to the attribute or descriptor values.
            if (mainAssembly.GetManifestResourceInfo(globalResourceBaseName + ".resources") == null)
            {
                gRM = null;
            }
            else
            {
                gRM = new ResourceManager(globalResourceBaseName, mainAssembly);
            }

            // The real items in the PropertyGrid are PropertyDescriptor objects, there really isn't any direct way
            // to access the list that's provided in real time except to hook CollectionChanged and then recreate
            // all the control items using a TypeDescriptionProvider.  That'd be pretty hard.

            // This list of strings holds the attributes, including name, so they can be sorted.
            ArrayList propertyAttributesList = new ArrayList();

            // Set up a simple list of strings to hold the names.
            ArrayList propertyNameList = new ArrayList();

            foreach (PropertyDescriptor propertyDescriptor in realPropertyDescriptorCollection)
            {
                // GetPropertyAttributes reads gRM and globalResourceBaseName, so both must be set
                // before this loop runs.
                PropertyAttributes propertyAttributes = GetPropertyAttributes(propertyDescriptor, value);

                // This uses the value after the provider method has run, so a provider can hide a
                // property.
                if (propertyAttributes.IsBrowsable)
                {
                    propertyAttributesList.Add(propertyAttributes);
                    returnedPropertyDescriptorCollection.Add(new PropertyDescriptorEx(propertyDescriptor, propertyAttributes));
                }
            }

            // The grid's multi-select entry is matched by its type name string.
            if (context != null && context.GetType().Name == "MultiSelectRootGridEntry")
            {
                // check for consistancy
                object[] contextObjects = context.Instance as object[];  // legacy
                if (contextObjects != null
                    && contextObjects.Length > 0)
                {
                    Type t = contextObjects[0].GetType();
                    for (int i = 1; i < contextObjects.Length; i++)
                    {
                        // If the selected objects differ in type, the collection is returned
                        // without sorting.
                        if (contextObjects[i].GetType() != t)
                        {
                            gRM = null;
                            globalResourceBaseName = null;
                            return returnedPropertyDescriptorCollection; // Give up on this vectorized edit.
                        }
                    }
                }
            }

            // The sort uses PropertyAttributes.CompareTo: Order first, then DisplayName.
            propertyAttributesList.Sort();

            // This re-ordering could probably be made more efficient.
            foreach (PropertyAttributes thePropertyAttributes in propertyAttributesList)
            {
                propertyNameList.Add(thePropertyAttributes.Name);
            }

            // Before leaving, nuke the resource manager.
            gRM = null;
            globalResourceBaseName = null;

            // Sorting is done by the real property Name, while the order of that list came from
            // Order and DisplayName.
            return returnedPropertyDescriptorCollection.Sort((string[])propertyNameList.ToArray(typeof(string)));
        }

        /// <summary>
        /// Works out the display name, description, category, order and flags for one property. The
        /// values come from resources, attributes, the descriptor and an optional provider method.
        /// </summary>
        PropertyAttributes GetPropertyAttributes(
            PropertyDescriptor propertyDescriptor,
            object target)
        {
            PropertyAttributes propertyAttributes = new PropertyAttributes(propertyDescriptor.Name);

            // This bit reads all the attribute values, since they are all involved in the resource reading script.

            // This provides the info about resources, if the global attribute is set
            string resourceBaseName = null;
            string displayName = null;
            string displayNameId = null;
            string descriptionId = null;
            string categoryId = null;
            ResourceManager myResourceManager = null;

            // Iterate through all the assigned attributes
            foreach (Attribute theAttribute in propertyDescriptor.Attributes)
            {
                Type attributeType = theAttribute.GetType();

                // Only DisplayNameAttribute itself matches here, not subclasses.
                if (attributeType.Equals(typeof(DisplayNameAttribute)))
                {
                    displayName = ((DisplayNameAttribute)theAttribute).DisplayName;
                }
                else if (attributeType.Equals(typeof(GlobalizedPropertyAttribute)))
                {
                    displayNameId = ((GlobalizedPropertyAttribute)theAttribute).DisplayNameId;
                    descriptionId = ((GlobalizedPropertyAttribute)theAttribute).DescriptionId;
                    categoryId = ((GlobalizedPropertyAttribute)theAttribute).CategoryId;
                    resourceBaseName = ((GlobalizedPropertyAttribute)theAttribute).BaseName;
                }
                else if (attributeType.Equals(typeof(PropertyOrderAttribute)))
                {
                    propertyAttributes.Order = ((PropertyOrderAttribute)theAttribute).Order;
                }
            }

            // How to figure out the resource base name?
            // 1. If the BaseName was specified in the GlobalizedPropertyAttribute, great, use that.
            // 2. If the global resource base name was specified in the GlobalizedTypeAttribute, or it's
            //    just the namespace qualified property type, great, use that.
            // 3. If all fails, use the namespace qualified name of the class it's attached to.
            if (resourceBaseName == null)
            {
                if (globalResourceBaseName == null)
                {

                    resourceBaseName = propertyDescriptor.ComponentType.Namespace + "." +
                                       propertyDescriptor.ComponentType.Name;
                }
                else
                {
                    resourceBaseName = globalResourceBaseName;
                }
            }

            // Open up the resource manager for that object.
            // Only needed if the property is declared differently than the core object.
            if (resourceBaseName != globalResourceBaseName)
            {
                // A base name that differs from the type's needs its own ResourceManager, built
                // from the assembly that declares the property. An equal base name reuses gRM.
                Assembly componentAssembly = propertyDescriptor.ComponentType.Assembly;
                if (componentAssembly.GetManifestResourceInfo(resourceBaseName + ".resources") == null)
                {
                    myResourceManager = null;
                }
                else
                {
                    myResourceManager = new ResourceManager(resourceBaseName, componentAssembly);
                }
            }
            else
            {
                myResourceManager = gRM;
            }

            // Get the Display, etc. Resource String Names, using a prototype that should always work
            if (displayNameId == null)
            {
                // The default keys come from the descriptor's DisplayName. A property "Speed"
                // looks up "Speed.DisplayName", "Speed.Description" and "Speed.Category".
                displayNameId = propertyDescriptor.DisplayName + ".DisplayName";
            }
            if (descriptionId == null)
            {
                descriptionId = propertyDescriptor.DisplayName + ".Description";
            }
            if (categoryId == null)
            {
                categoryId = propertyDescriptor.DisplayName + ".Category";
            }

            // If we've gotten a resource manager, attempt to grab the Global versions of the Display name,
            // Description, or Category.
            if (myResourceManager != null)
            {
                // ResourceManager.GetString returns null for a missing key, and that null triggers
                // the fallbacks below.
                propertyAttributes.DisplayName = myResourceManager.GetString(displayNameId);
            }
            else
            {
                propertyAttributes.DisplayName = null;
            }
            // Display name fallback order: resource string, then DisplayNameAttribute, then the
            // descriptor's DisplayName.
            if (propertyAttributes.DisplayName == null)
            {
                propertyAttributes.DisplayName = displayName;
            }
            if (propertyAttributes.DisplayName == null)
            {
                propertyAttributes.DisplayName = propertyDescriptor.DisplayName;
            }

            if (myResourceManager != null)
            {
                propertyAttributes.Description = myResourceManager.GetString(descriptionId);
            }
            else
            {
                propertyAttributes.Description = null;
            }
            // Description and Category have no attribute step and fall back straight to the
            // descriptor.
            if (propertyAttributes.Description == null)
            {
                propertyAttributes.Description = propertyDescriptor.Description;
            }

            if (myResourceManager != null)
            {
                propertyAttributes.Category = myResourceManager.GetString(categoryId);
            }
            else
            {
                propertyAttributes.Category = null;
            }
            if (propertyAttributes.Category == null)
            {
                propertyAttributes.Category = propertyDescriptor.Category;
            }

            propertyAttributes.IsReadOnly = propertyDescriptor.IsReadOnly;
            propertyAttributes.IsBrowsable = propertyDescriptor.IsBrowsable;

            // The provider runs last, so it can override any value resolved above, including
            // IsBrowsable and IsReadOnly.
            PropertyAttributesProviderAttribute provider = propertyDescriptor.Attributes[typeof(PropertyAttributesProviderAttribute)] as PropertyAttributesProviderAttribute;
            if (provider != null)
            {
                var method = provider.GetPropertyAttributesProvider(target, propertyDescriptor);
                method?.Invoke(target, propertyAttributes);
            }


            return propertyAttributes;
        }

    }
}
