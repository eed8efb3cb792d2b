using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class ACADLinqExtension
    {
        /// <summary>
        /// Convert ObjectId collection to inmemory of AcadDb entity that we want to read
        /// </summary>
        /// <typeparam name="T">The type of entity that we want to read</typeparam>
        /// <param name="objectIds"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static IEnumerable<T> OfType<T>(this ObjectIdCollection objectIds, Transaction ts, OpenMode openMode = OpenMode.ForRead) where T : DBObject
        {
            foreach (ObjectId objectId in objectIds)
            {
                T dbObject = ts.GetObject<T>(objectId, openMode);
                if (dbObject != null)
                {
                    yield return dbObject;
                }
            }
        }

        /// <summary>
        /// Converts ObjectId collection objects that we want to read and get the first item in collection 
        /// that matches the filter function
        /// <para> Returns default(T) if none matches</para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objectIds"></param>
        /// <param name="ts"></param>
        /// <param name="filterFunc"></param>
        /// <returns></returns>
        public static T FirstOrDefault<T>(this ObjectIdCollection objectIds, Transaction ts, OpenMode openMode, Func<T, bool> filterFunc) where T : DBObject
        {
            // Objects are opened one by one and the loop stops at the first match, so later ids
            // are never opened. filterFunc is never called with null.
            foreach (ObjectId objectId in objectIds)
            {
                T dbObject = ts.GetObject<T>(objectId, openMode);
                if (dbObject != null && filterFunc.Invoke(dbObject))
                {
                    return dbObject;
                }
            }

            return default;
        }
    }
}
