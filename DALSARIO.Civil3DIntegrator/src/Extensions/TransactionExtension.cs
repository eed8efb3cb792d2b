/*
 * Adds typed lookups on transactions and databases. Ids become typed objects through an as-cast,
 * and handles or EntityC3DInfo references become ids through TryGetObjectId, with ObjectId.Null
 * meaning not found.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using DALSARIO.Civil3DIntegrator.Data;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class TransactionExtension
    {
        public static T GetObject<T>(this Transaction ts, ObjectId objectId, OpenMode openMode = OpenMode.ForRead) where T:DBObject
        {
            // The as-cast gives null when the object opens but is of another type, instead of
            // throwing.
            return ts.GetObject(objectId, openMode) as T;
        }

        /// <summary>
        /// Objects that are not of type T are skipped rather than causing a failure, so the result
        /// can be shorter than the id collection.
        /// </summary>
        public static List<T> OfType<T>(this Transaction ts, ObjectIdCollection objectIds, OpenMode openMode = OpenMode.ForRead) where T : DBObject
        {
            List<T> results = new List<T>();

            foreach (ObjectId objectId in objectIds)
            {
                T objt = ts.GetObject<T>(objectId, openMode);
                if (objt != null)
                {
                    results.Add(objt);
                }
            }

            return results;
        }

        /// <summary>
        /// An unknown handle gives null without calling the transaction.
        /// </summary>
        public static T GetObject<T>(this Transaction ts, Database db, Handle handle, OpenMode openMode = OpenMode.ForRead) where T : DBObject
        {
            ObjectId objectId = db.GetObjectId(handle);
            if (objectId == ObjectId.Null)
            {
                return null;
            }
            return ts.GetObject<T>(objectId, openMode);
        }

        public static T GetObject<T>(this Transaction ts, Database db, EntityC3DInfo entityC3DInfo, OpenMode openMode = OpenMode.ForRead) where T : DBObject
        {
            // As with the Handle overload, a Null id gives null without opening anything.
            ObjectId objectId = db.GetObjectId(entityC3DInfo);
            if (objectId == ObjectId.Null)
            {
                return null;
            }
            return ts.GetObject<T>(objectId, openMode);
        }

        /// <summary>
        /// Only the handle is used; the name stored in EntityC3DInfo plays no part in the lookup.
        /// </summary>
        public static ObjectId GetObjectId(this Database db, EntityC3DInfo entityInfo)
        {
            return db.GetObjectId(entityInfo.Handle);
        }

        public static ObjectId GetObjectId(this Database db, Handle handle)
        {
            if (db.TryGetObjectId(handle, out ObjectId id))
            {
                return id;
            }
            return ObjectId.Null;
        }
    }
}
