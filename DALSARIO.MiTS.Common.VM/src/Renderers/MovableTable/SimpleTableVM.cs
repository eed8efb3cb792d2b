/*
 * Movable table variant that must also supply a header text; SimpleMovableTableRendererVM requires
 * its tables to be of this type.
 */
namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public abstract class SimpleTableVM : MovableTableVM
    {
        protected SimpleTableVM(string id) : base(id)
        {
        }

        public abstract string Header { get; }

        
    }
}
