using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Extensions;

namespace DALSARIO.Civil3DIntegrator
{
    /// <summary>
    /// Base for classes that read and write one drawing. Every read or write goes through one
    /// transaction that is committed or discarded as a whole.
    /// </summary>
    public abstract class ACADTransaction
    {
        /// <summary>
        /// Civil 3D Document
        /// </summary>
        protected CivilDocument CivilDoc { get; }

        /// <summary>
        /// AutoCAD Document
        /// </summary>
        protected Document ACADDocument { get; }

        /// <summary>
        /// AutoCAD Database
        /// </summary>
        protected Database ACADDatabase { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="database"></param>
        /// <param name="civilDoc"></param>
        protected ACADTransaction(Database database, CivilDocument civilDoc)
        {
            CivilDoc = civilDoc;
            ACADDatabase = database;
            // This takes the active document when the object is built, not the document that owns
            // the database. Write locks this document, so the two should match.
            ACADDocument = Application.DocumentManager.MdiActiveDocument;
        }

        /// <summary>
        /// Put the entity on the given layer, creating the layer when it is missing
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="entity"></param>
        /// <param name="layerName"></param>
        public void SetLayer(Autodesk.AutoCAD.DatabaseServices.Transaction ts, Entity entity, string layerName)
        {
            // The layer table is opened for read and only upgraded when a layer has to be added,
            // so the usual case takes no write lock on the table.
            LayerTable LyrTbl = ts.GetObject<LayerTable>(ACADDatabase.LayerTableId, OpenMode.ForRead);
            if (!LyrTbl.Has(layerName))
            {
                LayerTableRecord lyrTblRec = new LayerTableRecord();
                lyrTblRec.Name = layerName;

                // UpgradeOpen needs the transaction to be open for write, so SetLayer only works
                // inside Write, not Read.
                LyrTbl.UpgradeOpen();
                LyrTbl.Add(lyrTblRec);
                // A new record has to be registered with the transaction after Add, or it is not
                // committed with the rest.
                ts.AddNewlyCreatedDBObject(lyrTblRec, true);
            }

            entity.Layer = layerName;
        }

        /// <summary>
        /// Check if handle even valid
        /// </summary>
        /// <param name="handle"></param>
        public bool IsHandleEvenValid<T>(Handle handle) where T : DBObject
        {
            return IsHandleEvenValid<T>(handle, _ => true);
        }

        /// <summary>
        /// Check if handle even valid
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="extraChecks"></param>
        protected bool IsHandleEvenValid<T>(Handle handle, System.Func<T, bool> extraChecks) where T : DBObject
        {
            // Any failure to resolve the handle, including an exception from extraChecks, counts
            // as invalid rather than being raised.
            return Read(ts =>
            {
                try
                {
                    T objectToBeCheck = ts.GetObject<T>(ACADDatabase, handle);

                    if (objectToBeCheck == null)
                        return false;

                    return extraChecks(objectToBeCheck);
                }
                catch
                {
                }
                return false;
            });
        }

        /// <summary>
        /// Remove Entities from  the transaction
        /// Most useful in deleting objects on refresh
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="removedIds"></param>
        protected static void RemoveEntities(Transaction ts, List<ObjectId> removedIds)
        {
            // Every id must still be erasable. An id that is already erased or that cannot be
            // opened for write throws and stops the loop, and the ids after it are left alone.
            foreach (ObjectId id in removedIds)
            {
                DBObject obj = ts.GetObject(id, OpenMode.ForWrite);
                obj.Erase();
            }
        }

        /// <summary>
        /// Write action with Autodesk database transaction
        /// </summary>
        /// <param name="action"></param>
        protected void Write(System.Action<Autodesk.AutoCAD.DatabaseServices.Transaction> action)
        {
            // The document is locked before the transaction starts and is released after it is
            // disposed, which is the order modeless callers need to write.
            using (ACADDocument.LockDocument())
            using (var ts = ACADDatabase.TransactionManager.StartTransaction())
            {
                action(ts);
                // Commit is only reached when the action returns. An exception disposes the
                // transaction without commit, which rolls back every change.
                ts.Commit();
            }
        }

        /// <summary>
        /// Write action and returns with Autodesk database transaction
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        protected T Write<T>(System.Func<Autodesk.AutoCAD.DatabaseServices.Transaction, T> func)
        {
            using (ACADDocument.LockDocument())
            using (var ts = ACADDatabase.TransactionManager.StartTransaction())
            {
                T t = func(ts);
                ts.Commit();

                return t;
            }
        }

        /// <summary>
        /// Read action with Autodesk database transaction
        /// </summary>
        /// <param name="action"></param>
        protected void Read(System.Action<Autodesk.AutoCAD.DatabaseServices.Transaction> action)
        {
            // No lock and no commit here. When the transaction is disposed uncommitted, any change
            // the action makes is thrown away.
            using (var ts = ACADDatabase.TransactionManager.StartTransaction())
            {
                action(ts);
            }
        }

        /// <summary>
        /// Read action and returns with Autodesk database transaction
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        protected T Read<T>(System.Func<Autodesk.AutoCAD.DatabaseServices.Transaction, T> func)
        {
            // Same as Read: the value is returned and the transaction is then disposed without
            // commit.
            using (var _ = ACADDatabase.TransactionManager.StartTransaction())
            {
                return func(_);
            }
        }
    }
}
