/*
 * Base renderer for movable tables. It holds the table definition, a block prefix and two layers,
 * connection lines and then table lines, which Layers yields in that order. Tables come either as
 * an observable list or from a container's Tables, and the second constructor forwards to the
 * first.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public class MovableTableRendererVM<T> : EntityRendererVM<T> where T : MovableTableVM
    {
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

        public TableDefinition<TableRowDefinition> TableDefinition { get; }

        public string BlockPrefix { get; }

        protected MovableTableRendererVM(TableDefinition<TableRowDefinition> def, IObservableList<T> tables, Layer connection,
            Layer line, EntityRendererVMParams param, string blockPrefix) : base(tables, param)
        {
            TableDefinition = def;
            ConnectionLineLayer = connection;
            LineLayer = line;
            BlockPrefix = blockPrefix;
        }

        /// <summary>
        /// Reads tableSource.Tables once, during construction; the container itself is not kept.
        /// </summary>
        protected MovableTableRendererVM(TableDefinition<TableRowDefinition> def, ITableEntitiesContainer<T> tableSource, Layer connection,
            Layer line, EntityRendererVMParams param, string blockPrefix) : this(def, tableSource.Tables, connection,line, param, blockPrefix)
        {
            
        }
    }
}
