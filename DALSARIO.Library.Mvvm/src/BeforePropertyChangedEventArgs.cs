/*
 * Event data for a property about to be overwritten: its name and the value stored for it before
 * the change.
 */
using System;

namespace DALSARIO.Library.Mvvm
{
    public class BeforePropertyChangedEventArgs : EventArgs
    {
        public string PropertyName { get; }
        public object CacheObject { get; }

        public BeforePropertyChangedEventArgs(string propertyName, object cacheObject)
        {
            PropertyName = propertyName;
            CacheObject = cacheObject;
        }
    }
}
