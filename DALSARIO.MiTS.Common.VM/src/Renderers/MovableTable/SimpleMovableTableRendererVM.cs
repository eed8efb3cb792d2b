/*
 * Adds a header layer and a header-border layer to the movable-table renderer, for tables that
 * have a header. Layers yields the base connection and line layers first, then the header layer,
 * then the header-border layer.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public class SimpleMovableTableRendererVM<T> : MovableTableRendererVM<T> where T : SimpleTableVM
    {
        public Layer HeaderLayer { get; }

        public Layer HeaderBorderLayer { get; }

        public override IEnumerable<ILayer> Layers
        {
            get
            {
                // Keeps the base order, so any change to the base class's Layers also changes what
                // this yields.
                foreach (var layer in base.Layers)
                {
                    yield return layer;
                }
                yield return HeaderLayer;
                yield return HeaderBorderLayer;
            }
        }

        /// <summary>
        /// When no separate header-border layer is given, the line layer is reused for header
        /// borders, so Layers yields it twice.
        /// </summary>
        public SimpleMovableTableRendererVM(TableDefinition<TableRowDefinition> def, IObservableList<T> tables, Layer connection, Layer line, Layer header, 
            EntityRendererVMParams param, string blockPrefix)
            : this(def, tables, connection, line, header, line, param, blockPrefix)
        {
        }

        public SimpleMovableTableRendererVM(TableDefinition<TableRowDefinition> def, IObservableList<T> tables, Layer connection, Layer line, Layer header,
            Layer headerBorder, EntityRendererVMParams param, string blockPrefix)
            : base(def, tables, connection, line, param, blockPrefix)
        {
            HeaderLayer = header;
            HeaderBorderLayer = headerBorder;
        }

        /// <summary>
        /// As in the list-based overload, the line layer doubles as the header-border layer here.
        /// </summary>
        public SimpleMovableTableRendererVM(TableDefinition<TableRowDefinition> def, ITableEntitiesContainer<T> tableSource, Layer connection, Layer line, Layer header,
            EntityRendererVMParams param, string blockPrefix)
            : this(def, tableSource, connection, line, header, line, param, blockPrefix)
        {
        }

        /// <summary>
        /// The container's Tables are read through the base constructor; the header layers are then
        /// set just as in the list-based overload.
        /// </summary>
        public SimpleMovableTableRendererVM(TableDefinition<TableRowDefinition> def, ITableEntitiesContainer<T> tableSource, Layer connection, Layer line, Layer header, 
            Layer headerBorder, EntityRendererVMParams param, string blockPrefix)
            : base(def, tableSource, connection, line, param, blockPrefix)
        {
            HeaderLayer = header;
            HeaderBorderLayer = headerBorder;
        }
    }
}
