/*
 * Makes a database the AutoCAD working database for the length of a using block and puts the
 * previous one back on Dispose. Nested switchers must be disposed in reverse order.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace DALSARIO.Civil3DIntegrator
{
    public sealed class WorkingDatabaseSwitcher : System.IDisposable
    {
        private Database _oldDb;

        public WorkingDatabaseSwitcher(Database db)
        {
            _oldDb = HostApplicationServices.WorkingDatabase;
            HostApplicationServices.WorkingDatabase = db;
        }

        public void Dispose()
        {
            HostApplicationServices.WorkingDatabase = _oldDb;
        }
    }
}
