/*
 * Holds one property's grid data: name, display name, description, category, browsable and
 * read-only flags, and order. PropertiesDeluxeTypeConverter fills it and then sorts the objects.
 */
using System;

namespace DALSARIO.Utilities
{
    /// <summary>
    /// This class holds the attributes that are important for the 
    /// PropertiesDeluxeTypeConverter.
    /// </summary>
    public class PropertyAttributes : IComparable
    {
        public PropertyAttributes(String name)
        {
            Name = name;
        }

        /// <summary>
        /// Set only by the constructor. The converter reorders descriptors by this value, so it
        /// must equal the descriptor's Name.
        /// </summary>
        public String Name
        {
            get;
        }

        public bool IsBrowsable
        {
            get;
            set;
        }

        public bool IsReadOnly
        {
            get;
            set;
        }

        public String DisplayName
        {
            get;
            set;
        }

        public String Description
        {
            get;
            set;
        }

        public String Category
        {
            get;
            set;
        }

        public int Order
        {
            get;
            set;
        }

        /// <summary>
        /// Sorts by Order ascending first, then by culture-sensitive DisplayName. For example,
        /// Order 1 comes before Order 2 whatever the names, and equal orders put "Alpha" before
        /// "Beta". A non-PropertyAttributes argument throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            PropertyAttributes other = (PropertyAttributes)obj;
            // Sort primarily by Order(ing) attributes, then by name
            return Order == other.Order
                ? String.Compare(DisplayName, other.DisplayName)
                : Order > other.Order ? 1 : -1;
        }
    }
}
