/*
 * Opens the model space BlockTableRecord of a database inside the caller's transaction. The block
 * table is opened without an explicit mode, and only the model space record gets the requested
 * openMode.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class DatabaseExtension
    {
        public static BlockTableRecord GetEntitiesModelSpace(this Database db, Transaction dbTransaction, OpenMode openMode = OpenMode.ForRead)
        {
            BlockTable blockTable = dbTransaction.GetObject<BlockTable>(db.BlockTableId);
            BlockTableRecord blockTableRecord = dbTransaction.GetObject<BlockTableRecord>(blockTable[BlockTableRecord.ModelSpace], openMode);

            return blockTableRecord;
        }
    }
}
