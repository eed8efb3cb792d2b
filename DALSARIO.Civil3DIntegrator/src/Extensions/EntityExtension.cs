/*
 * Stores and reads data on AutoCAD objects in their extension dictionaries, with one Xrecord per
 * string key. AddXData creates the dictionary when needed and writes or replaces the Xrecord under
 * a key. GetXData and XDataExists look that key up again. The object passed in must be open in the
 * caller's transaction, and written data persists only when that transaction is committed.
 */
using Autodesk.AutoCAD.DatabaseServices;

using DALSARIO.Networks.Data;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    /// <summary>
    /// EntityExtension
    /// </summary>
    public static partial class EntityExtension
    {        
        /// <summary>
        /// When the object has no dictionary yet, UpgradeOpen switches it to write mode before one
        /// is created. The dictionary is always returned read-only; SetXrecordData upgrades it only
        /// when it has to add a key.
        /// </summary>
        public static DBDictionary CreateOrGetExtensionDictionary(this DBObject entity, Transaction ts)
        {
            var exdictId = entity.ExtensionDictionary;
            if (exdictId == ObjectId.Null)
            {
                entity.UpgradeOpen();
                entity.CreateExtensionDictionary();
                exdictId = entity.ExtensionDictionary;

            }
            return ts.GetObject<DBDictionary>(exdictId, OpenMode.ForRead);            
        }

        /// <summary>
        /// Returns false without creating anything when the object has no extension dictionary.
        /// </summary>
        public static bool ContainsKeyInExDictionary(this DBObject entity, string key, Transaction ts)
        {
           
            var exdictId = entity.ExtensionDictionary;
            if (exdictId == ObjectId.Null )
            {
                return false;
            }
            var exdict = ts.GetObject<DBDictionary>(exdictId, OpenMode.ForRead);   
            
            return exdict.Contains(key);
        }

        public static void SetXrecordData(this DBDictionary dict, Transaction ts, string key, params TypedValue[] values)
        {
            SetXrecordData(dict,  ts,  key, new ResultBuffer(values));          
        }

        /// <summary>
        /// For an existing key, the Xrecord is reopened for write and its Data is replaced. For a
        /// new key, SetAt adds the Xrecord to the dictionary before AddNewlyCreatedDBObject
        /// registers it with the transaction, so the object is already in the database when the
        /// transaction takes it over.
        /// </summary>
        public static void SetXrecordData(this DBDictionary dictionary, Transaction ts, string key, ResultBuffer data)
        {
            Xrecord xRecord;

            if (dictionary.Contains(key))
            {
                xRecord = ts.GetObject<Xrecord>(dictionary[key], OpenMode.ForWrite);
            }
            else
            {
                dictionary.UpgradeOpen();
                xRecord = new Xrecord();
                dictionary.SetAt(key, xRecord);
                ts.AddNewlyCreatedDBObject(xRecord, true);
            }
            xRecord.Data = data;
        }

        /// <summary>
        /// Unlike CreateOrGetExtensionDictionary, this never changes the object and returns null
        /// when there is no dictionary.
        /// </summary>
        public static DBDictionary TryGetExtensionDictionary(this DBObject source, Transaction ts)
        {
            var dictId = source.ExtensionDictionary;
            if (dictId != ObjectId.Null)
            {
                return ts.GetObject<DBDictionary>(dictId, OpenMode.ForRead);
            }
            return null;
        }

        /// <summary>
        /// Returns null when the key is absent; otherwise returns the Data of the Xrecord stored
        /// under that key.
        /// </summary>
        public static ResultBuffer GetXData(this DBObject source, Transaction ts, string key)
        {
            
            if (source.XDataExists(ts, key, out var dict) is false)
            {
                return null;
            }
            var xrec = ts.GetObject<Xrecord>(dict[key], OpenMode.ForRead);

            return xrec.Data;       
        }

        public static bool XDataExists(this DBObject source, Transaction ts, string key)
        {
            return source.XDataExists(ts, key, out _);
        }

        public static void AddXData(this DBObject entity, Transaction ts, string searchKey, params TypedValue[] typedValues)
        {
            var dict = entity.CreateOrGetExtensionDictionary(ts);
            dict.SetXrecordData(ts, searchKey, typedValues);
        }

        /// <summary>
        /// Stores one typed value that carries only the BlockName code, so the key exists as a
        /// marker that XDataExists can detect.
        /// </summary>
        public static void AddXData(this DBObject entity, Transaction tsDest, string searchKey)
        {
            entity.AddXData(tsDest, searchKey, new TypedValue((int)DxfCode.BlockName));
        }
    }
}
