/*
 * Movable-table renderer that is generic over the row definition type. It holds a
 * TableDefinition<U>, a block prefix, and connection and line layers, which are yielded in that
 * order. Unlike MovableTableRendererVM, it accepts any ITableRowDefinition, and when built from a
 * container it keeps the container as well as its Tables.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public class StandardMovableTableRendererVM<T, U> : EntityRendererVM<T> where T : MovableTableVM where U : ITableRowDefinition
    {
        /// <summary>
        /// Set only by the container constructor; it stays null when a list is passed directly.
        /// </summary>
        private readonly ITableEntitiesContainer<T> _tableSource;

        public Layer ConnectionLineLayer { get; }
        
        public Layer LineLayer { get; }

        public override IEnumerable<ILayer> Layers
        {
            get
            {
                yield return ConnectionLineLayer;
                yield return LineLayer;
            }
        }

        public TableDefinition<U> TableDefinition { get; }

        public string BlockPrefix { get; }

        public StandardMovableTableRendererVM(TableDefinition<U> def, IObservableList<T> tables, Layer connection, Layer line,
            EntityRendererVMParams param, string blockPrefix)
            : base(tables, param)
        {
            TableDefinition = def;
            ConnectionLineLayer = connection;
            LineLayer = line;
            BlockPrefix = blockPrefix;
        }

        public StandardMovableTableRendererVM(TableDefinition<U> def, ITableEntitiesContainer<T> tableSource, Layer connection, 
            Layer line, EntityRendererVMParams param, string blockPrefix) 
            : this(def, tableSource.Tables, connection, line, param, blockPrefix)
        {
            _tableSource = tableSource;
        }
    }
}
