/*
 * Renders each movable table item as a connection line from its fix location to its table
 * location, plus a block insert holding the table's header, grid mesh and text entries.
 * CreateFigures builds the block in local coordinates, with the header band running from zero down
 * to HeaderHeight and the cells below it, and sizes each column by the widest and tallest text
 * that MaxDimensions finds. The renderer regenerates when the table definition's entries or any
 * distinct TextProperties change. OnEntityChanged moves the existing line and insert for location
 * changes instead of rebuilding them.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Renderers.MovableTable;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using gPoint = VectorDraw.Geometry.gPoint;
using Matrix = VectorDraw.Geometry.Matrix;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering.MovableTable
{
    public abstract class StandardMovableTableRenderer<T, U> : AsyncEntityRenderer<T, Entities,
        StandardMovableTableRendererVM<T, U>> where T : MovableTableVM where U : ITableRowDefinition
    {
        /// <summary>
        /// Remembers which TextProperties objects already have a handler; HashSet.Add returns false
        /// for one seen before, so entries that share a style subscribe only once.
        /// </summary>
        protected readonly HashSet<TextProperties> _mProperties = new HashSet<TextProperties>();

        public StandardMovableTableRenderer(StandardMovableTableRendererVM<T, U> vm) : base(vm)
        {
            foreach (var entry in vm.TableDefinition.Entries)
            {
                if (_mProperties.Add(entry.TextStyle.TextProperties))
                    PropertyChangedEventManager.AddHandler(entry.TextStyle.TextProperties, OnLayerChanged, string.Empty);
            }
        }

        private void OnEntriesChanged(object sender, PropertyChangedEventArgs e)
        {
            // The nameof expression yields only the last name, Entries, so only that property is
            // handled; newly seen text properties get a handler, and none are removed.
            if (e.PropertyName != nameof(StandardMovableTableRendererVM<T, U>.TableDefinition.Entries)) return;
            foreach (var entry in ViewModel.TableDefinition.Entries)
            {
                if (_mProperties.Add(entry.TextStyle.TextProperties))
                    PropertyChangedEventManager.AddHandler(entry.TextStyle.TextProperties, OnLayerChanged, string.Empty);
            }
            RegenWithoutZoom();
        }

        protected void OnLayerChanged(object sender, PropertyChangedEventArgs e)
        {
            RegenWithoutZoom();
        }

        public override vdDocument Document
        {
            get => base.Document;
            set
            {
                // Removing the handler first keeps a reassignment from adding it twice; with a
                // null document the handler stays off.
                ViewModel.TableDefinition.PropertyChanged -= OnEntriesChanged;
                base.Document = value;
                if (value != null) ViewModel.TableDefinition.PropertyChanged += OnEntriesChanged;
            }
        }

        protected override Entities CreateFigures(T item, CancellationToken ct)
        {
            var connectionLine = Create<vdLine>(ViewModel.ConnectionLineLayer);
            connectionLine.StartPoint = CreateGPoint(item.FixLocation);
            connectionLine.EndPoint = CreateGPoint(item.TableLocation);

            var block = new vdBlock(Document, $"{ViewModel.BlockPrefix}_TableBlock_{item.ID}");
            var header = new vdEntities(CreateHeader(item).ToArray());
            var dimensions = new TableDimensions(header, MaxDimensions(ViewModel.TableDefinition, row => row.TextStyle), ViewModel.TableDefinition.Columns);

            var entities = new vdEntities();
            double z = connectionLine.StartPoint.z;
            var transform = new Matrix();
            transform.IdentityMatrix();
            // Moves the header right by a fifth of HeaderHeight, puts its top at -0.1 times
            // HeaderHeight and shifts it by the connection line's z. With HeaderHeight 2.6, the
            // header moves 0.52 to the right and its top lands at -0.26.
            transform.TranslateMatrix(dimensions.HeaderHeight * 0.2, -header.GetBoundingBox().Top - dimensions.HeaderHeight * 0.1, z);
            foreach (var figure in header)
            {
                figure.Transformby(transform);
                entities.Add(figure);
            }

            entities.AddItems(CreateBorders(dimensions, z).ToArray());
            entities.AddItems(CreateEntries(item, dimensions, z).ToArray());

            InvokeIfRequired(() => block.Entities.AddItems(entities.Cast<vdFigure>().ToArray()));

            var insert = Create<VectorDraw.Professional.vdFigures.vdInsert>(ViewModel.LineLayer);
            insert.InsertionPoint = connectionLine.EndPoint;
            insert.Block = block;
            insert.Rotation = item.Rotation;
            insert.Update();

            // The Scale, Width and Height written back here come from the finished block, so they
            // describe the table as drawn.
            lock (insert)
            {
                item.Scale = ViewModel.Scale;
                item.Width = block.BoundingBox().Width;
                item.Height = block.BoundingBox().Height;
            }

            return new Entities(connectionLine, insert);

        }

        protected abstract IEnumerable<vdFigure> CreateHeaderBorder(double width,double  height, double z);

        protected abstract IEnumerable<vdFigure> CreateHeader(T item);

        /// <summary>
        /// Returns the widest text bounding box and the tallest text height over every RowValue of
        /// every entry, each measured as a text in that entry's TextStyle; with no entries or
        /// values it returns (0, 0).
        /// </summary>
        private Tuple<double, double> MaxDimensions(TableDefinition<U> def, Func<U, Layer> layer)
        {
            double maxWidth = 0;
            double maxHeight = 0;

            //Get all texts
            vdText[] texts = [];
            InvokeIfRequired(() => texts = def.Entries.Select(row => Create<vdText>(layer(row))).ToArray());

            var entries = def.Entries.ToList();
            for (int i = 0; i < entries.Count; i++)
            {
                var values = entries[i].RowValues.ToList();
                for (int j = 0; j < values.Count; j++)
                {
                    var text = Create<vdText>(entries[i].TextStyle);
                    text.TextString = values[j];
                    text.Update();
                    lock (text)
                    {
                        maxWidth = Math.Max(maxWidth, text.BoundingBox.Width);
                    }
                    maxHeight = Math.Max(maxHeight, text.Height);
                }
            }

            return new Tuple<double, double>(maxWidth, maxHeight);
        }

        private class TableDimensions
        {

            public double HeaderHeight { get; private set; }
            public double CellHeight { get; private set; }
            public double TableWidth { get; private set; }
            public int Columns { get; private set; }
            public Tuple<double, double> KeySize { get; private set; }

            public double ColumnWidth => KeySize.Item1;

            /// <summary>
            /// Each size adds 30 percent padding. With a 10 by 2 header, key size 4 by 1 and 3
            /// columns, HeaderHeight is 2.6, TableWidth is max(13, 12) = 13, CellHeight is 1.3 and
            /// ColumnWidth is 4.
            /// </summary>
            public TableDimensions(vdEntities header, Tuple<double, double> keySize, int columns)
            {
                var headerDim = header.GetBoundingBox();
                HeaderHeight = headerDim.Height * 1.3;
                KeySize = keySize;
                Columns = columns;
                // Calculate the fixed dimensions
                KeySize = keySize;
                TableWidth = Math.Max(headerDim.Width * 1.3, Columns * keySize.Item1);
                CellHeight = keySize.Item2 * 1.3;
            }
        }

        /// <summary>
        /// An iterator, so nothing runs until CreateFigures enumerates it; all texts are first
        /// created in one InvokeIfRequired call, one text per RowValue of each entry.
        /// </summary>
        private IEnumerable<vdFigure> CreateEntries(T item, TableDimensions dimensions, double z)
        {
            var allValues = new List<vdText[]>();
            InvokeIfRequired(() =>
            {
                for (int i = 0; i < ViewModel.TableDefinition.Entries.Count(); i++)
                {
                    var rowDef = ViewModel.TableDefinition.Entries.ElementAt(i);
                    allValues.Add(rowDef.RowValues.Select(v => Create<vdText>(rowDef.TextStyle)).ToArray());
                }
            });


            // Entries fill the table column by column: with 5 entries and 2 columns, rows is 3, so
            // entry 3 goes to column 1, row 0, and entry 4 goes to column 1, row 1.
            int rows = (int)Math.Ceiling(ViewModel.TableDefinition.Entries.Count() / (double)ViewModel.TableDefinition.Columns);

            var i = 0;
            foreach (var entry in ViewModel.TableDefinition.Entries)
            {
                int col = i / rows;
                int row = i % rows;
                // Cell rows start below the header. With HeaderHeight 2.6 and CellHeight 1.3, row
                // 1 gives y = -2.6 - 1.3 - 0.65 = -4.55, the middle of that cell, and the top of
                // the text sits at that point.
                var y = -dimensions.HeaderHeight - row * dimensions.CellHeight - dimensions.CellHeight / 2;
                var keyX = col * dimensions.ColumnWidth;
                var entryList = entry.RowValues.ToList();


                {
                    var aColumn = allValues[i];
                    for (int j = 0; j < aColumn.Length; j++)
                    {
                        // Each entry has one text per RowValue, so the index stays within the
                        // entry's values.
                        aColumn[j].TextString = entryList[j];
                        aColumn[j].InsertionPoint = new gPoint(keyX, y, z);
                        aColumn[j].VerJustify = VdConstVerJust.VdTextVerTop;
                        yield return aColumn[j];
                    }
                }

                i++;
            }
        }

        private IEnumerable<vdFigure> CreateBorders(TableDimensions dimensions, double z)
        {

            // The header border figures are yielded after the mesh, so they follow the grid in the
            // entity list.
            IEnumerable<vdFigure> header = CreateHeaderBorder(dimensions.TableWidth, dimensions.HeaderHeight, z);
            var builder = new MeshBuilder();

            int rows = (int)Math.Ceiling(ViewModel.TableDefinition.Entries.Count() / (double)ViewModel.TableDefinition.Columns);

            for (int i = 0; i < dimensions.Columns; i++)
            {
                var tl = new Point3D(i * dimensions.ColumnWidth, -dimensions.HeaderHeight, z);
                var tm = new Point3D(i * dimensions.ColumnWidth, -dimensions.HeaderHeight, z);
                // The last column stretches to TableWidth, which covers a header wider than
                // Columns times ColumnWidth; in the example above, the third column runs from 8 to
                // 13 instead of 12.
                double xr = i == dimensions.Columns - 1 ? dimensions.TableWidth : (i + 1) * dimensions.ColumnWidth;
                var tr = new Point3D(xr, -dimensions.HeaderHeight, z);

                for (int j = 1; j <= rows; j++)
                {
                    // Each pass moves down by one CellHeight and adds two four-point elements that
                    // share the tm-bm edge; the bottom edge then becomes the next cell's top.
                    var bl = tl - new Point3D(0, dimensions.CellHeight, 0);
                    var bm = tm - new Point3D(0, dimensions.CellHeight, 0);
                    var br = tr - new Point3D(0, dimensions.CellHeight, 0);

                    builder.AddElement([tl, bl, bm, tm]);
                    builder.AddElement([tm, bm, br, tr]);

                    tl = bl;
                    tm = bm;
                    tr = br;
                }
            }

            // The mesh is built against the document, so without one only the header border is
            // returned.
            if (Document != null)
            {
                var mesh = Create<vdMesh>(ViewModel.LineLayer, builder.Build(Document));
                yield return mesh;
            }

            foreach (var figure in header)
                yield return figure;

        }
        
        protected override void OnEntityChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender must be a T, or the cast throws before BeginInvokeIfRequired is called.
            var entity = (T)sender;
            BeginInvokeIfRequired(() =>
            {
                if (IsEntityPresent(entity))
                {
                    var entities = GetEntities(entity);
                    // A fix location change moves only the line's start, and a table location
                    // change moves the insert and the line's end together; any other property, or
                    // an item that is not present, goes through Update.
                    if (e.PropertyName == nameof(entity.FixLocation))
                    {
                        entities.ConnectionLine.StartPoint = CreateGPoint(entity.FixLocation);
                        entities.ConnectionLine.Update();
                    }
                    else if (e.PropertyName == nameof(entity.TableLocation))
                    {
                        entities.Insert.InsertionPoint = entities.ConnectionLine.EndPoint = CreateGPoint(entity.TableLocation);
                        entities.Insert.Update();
                        entities.ConnectionLine.Update();
                    }
                    else Update(entity);
                }
                else
                {
                    Update(entity);
                }
            });
        }
    }
}
