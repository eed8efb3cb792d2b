/*
 * Draws each movable-table item as a connection line from its fix point to its table point, plus a
 * block insert that holds a header, a grid of key/value cells and their text. CreateFigures
 * measures the visible rows and packs the sizes into TableDimensions. It then lets CreateBorders
 * lay out the grid and pass the per-row heights to CreateEntries, so text and borders share the
 * same rows. Visible rows fill the grid column by column, top to bottom. Subclasses supply the
 * header and its border. Handlers on the table definition and on each row's text properties
 * trigger a regen, and they are only attached while a Document is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Renderers.MovableTable;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using vdBlock = VectorDraw.Professional.vdPrimaries.vdBlock;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering.MovableTable;

public abstract class MovableTableRenderer<T> : AsyncEntityRenderer<T, Entities, MovableTableRendererVM<T>>
    where T : MovableTableVM
{
    /// <summary>
    /// Text-property objects that already have a weak PropertyChanged handler. When Add returns
    /// false, a style shared by several rows, or seen before, is not subscribed twice. The set is
    /// cleared on detach.
    /// </summary>
    protected readonly HashSet<TextProperties> MProperties;

    protected MovableTableRenderer(MovableTableRendererVM<T> vm)
        : base(vm)
    {
        MProperties = new HashSet<TextProperties>();
    }

    public override vdDocument Document
    {
        get => base.Document;
        // Handlers are removed before the document is swapped and attached again only when the new
        // one is non-null, so a renderer without a document listens to nothing.
        set
        {
            if (Document != null) DetachedHandlers();
            base.Document = value;
            if (Document != null) AttachHandlers();
        }
    }

    /// <summary>
    /// Sizes derived from the header and the widest key and value. With header box 30x5, keySize
    /// (10,2), valueSize (20,2) and 2 columns: HeaderHeight 6.5, KeyWidth 13, ValueWidth 28,
    /// ColumnWidth 41, TableWidth max(39, 82) = 82, CellHeight 2.6.
    /// </summary>
    private class TableDimensions
    {
        private static double KeyWidthMultiplier = 1.5;
        private static readonly double _valueWidthMultipler = 4.0;

        public TableDimensions(vdEntities header, Tuple<double, double> keySize, Tuple<double, double> valueSize, int columns)
        {
            Box box = header.GetBoundingBox();
            HeaderHeight = box.Height * 1.3;
            KeyWidth = keySize.Item1 + KeyWidthMultiplier * keySize.Item2;
            KeyHeight = keySize.Item2;
            ValueWidth = valueSize.Item1 + _valueWidthMultipler * valueSize.Item2;
            ValueHeight = valueSize.Item2;
            Columns = columns;
            TableWidth = Math.Max(box.Width * 1.3, Columns * (KeyWidth + ValueWidth));
            CellHeight = Math.Max(valueSize.Item2, keySize.Item2) * 1.3;
        }

        public double HeaderHeight { get; }
        public double CellHeight { get; }
        public double KeyWidth { get; }
        public double KeyHeight { get; }
        private double ValueWidth { get; }
        public double ValueHeight { get; }
        public double TableWidth { get; }
        public int Columns { get; }
        public double ColumnWidth => KeyWidth + ValueWidth;
    }

    /// <summary>
    /// Receives TableWidth and HeaderHeight; its figures go into the block after the cell mesh.
    /// </summary>
    protected abstract IEnumerable<vdFigure> CreateHeaderBorder(double width, double height, double z);

    /// <summary>
    /// Header figures are built freely; CreateFigures measures their bounding box and shifts them
    /// to sit just below y = 0.
    /// </summary>
    protected abstract IEnumerable<vdFigure> CreateHeader(T item);

    /// <summary>
    /// Unsubscribes everything AttachHandlers or OnEntriesChanged registered and empties
    /// MProperties, so a later attach starts from scratch.
    /// </summary>
    private void DetachedHandlers()
    {
        ViewModel.TableDefinition.PropertyChanged -= OnEntriesChanged;
        foreach (TextProperties properties in MProperties)
        {
            PropertyChangedEventManager.RemoveHandler(properties, OnLayerChanged, string.Empty);
        }
        MProperties.Clear();
    }

    protected virtual void AttachHandlers()
    {
        ViewModel.TableDefinition.PropertyChanged += OnEntriesChanged;
        foreach (TableRowDefinition row in ViewModel.TableDefinition.Entries)
        {
            if (MProperties.Add(row.KeyStyle.TextProperties))
                PropertyChangedEventManager.AddHandler(row.KeyStyle.TextProperties, OnLayerChanged, string.Empty);
            if (MProperties.Add(row.ValueStyle.TextProperties))
                PropertyChangedEventManager.AddHandler(row.ValueStyle.TextProperties, OnLayerChanged, string.Empty);
        }
    }

    /// <summary>
    /// When the Entries list changes, new rows may bring text styles not yet watched, so they are
    /// subscribed before the regen.
    /// </summary>
    private void OnEntriesChanged(object sender, PropertyChangedEventArgs e)
    {
        // Changes to any other property of the table definition are ignored here.
        if (e.PropertyName != nameof(TableDefinition<TableRowDefinition>.Entries)) return;
        foreach (TableRowDefinition row in ViewModel.TableDefinition.Entries)
        {
            if (MProperties.Add(row.KeyStyle.TextProperties))
                PropertyChangedEventManager.AddHandler(row.KeyStyle.TextProperties, OnLayerChanged, string.Empty);
            if (MProperties.Add(row.ValueStyle.TextProperties))
                PropertyChangedEventManager.AddHandler(row.ValueStyle.TextProperties, OnLayerChanged, string.Empty);
        }

        RegenWithoutZoom();
    }

    protected void OnLayerChanged(object sender, PropertyChangedEventArgs e)
    {
        RegenWithoutZoom();
    }

    /// <summary>
    /// The order matters: dimensions need the header and text sizes, and CreateEntries needs the
    /// row heights that CreateBorders computes. The returned pair is the line and the insert, which
    /// OnEntityChanged later edits in place.
    /// </summary>
    protected override Entities CreateFigures(T item, CancellationToken ct)
    {
        vdLine line = Create<vdLine>(ViewModel.ConnectionLineLayer);
        line.StartPoint = CreateGPoint(item.FixLocation);
        line.EndPoint = CreateGPoint(item.TableLocation);
        line.XProperties.Add(item.Tag.Key, item.Tag.Value);

        // The block name combines the prefix with the item ID, giving each item its own block.
        vdBlock block = new vdBlock(Document, $"{ViewModel.BlockPrefix}_TableBlock_{item.ID}");
        vdEntities header = new vdEntities(CreateHeader(item).ToArray());
        TableDimensions dimensions = new TableDimensions(header, MaxKeyWidth(), MaxValueWidth(item), ViewModel.TableDefinition.Columns);
        vdEntities entities = new vdEntities();
        // The whole table is drawn at the z of the fix point.
        double z = line.StartPoint.z;

        Matrix matrix = new Matrix();
        matrix.IdentityMatrix();
        // Shifts the header right by 20% of HeaderHeight and moves its top to 10% of HeaderHeight
        // below y = 0, inside the header band that ends at -HeaderHeight.
        matrix.TranslateMatrix(dimensions.HeaderHeight * 0.2, -header.GetBoundingBox().Top - dimensions.HeaderHeight * 0.1, z);
        
        foreach (vdFigure figure in header)
        {
            figure.Transformby(matrix);
            entities.Add(figure);
        }
        
        
        Tuple<List<vdFigure>, Dictionary<int, double>> borders = CreateBorders(item, dimensions, z);
        entities.AddItems(borders.Item1.ToArray());
        
        entities.AddItems(CreateEntries(item, dimensions, z, borders.Item2).ToArray());

        // The figures are built off the UI thread, but adding them to the block's entity
        // collection is marshalled to it.
        InvokeIfRequired(() =>
        {
            block.Entities.AddItems(entities.Cast<vdFigure>().ToArray()); 
        });

        vdInsert insert = Create<vdInsert>(ViewModel.LineLayer);
        insert.InsertionPoint = line.EndPoint;
        insert.Block = block;
        insert.Rotation = item.Rotation;
        insert.XProperties.Add(item.Tag.Key, item.Tag.Value);
        insert.Update();
        // The item's Width and Height are taken from the finished block in block units, before
        // rotation.
        lock (insert) {
            item.Scale = ViewModel.Scale;
            item.Width = block.BoundingBox().Width;
            item.Height = block.BoundingBox().Height;
        }
        return new Entities(line, insert);
    }

    private Tuple<double, double> MaxKeyWidth()
    {
        return MaxDimensions(ViewModel.TableDefinition, row => row.KeyStyle, row => row.Key);
    }

    private Tuple<double, double> MaxValueWidth(MovableTableVM item)
    {
        return MaxDimensions(ViewModel.TableDefinition, row => row.ValueStyle, row => item.GetValue(row.Value));
    }

    /// <summary>
    /// Returns (width, height) of a text drawn with the text style named after the layer. The base
    /// text box is scaled from the font's ascent to the layer height and by the width factor. For
    /// example, a box width of 4 with ascent 1, height 2.5 and width factor 0.8 gives width 8.
    /// </summary>
    private Tuple<double, double> GetTextWidth(string textString, Layer layer)
    {
        vdTextstyle textStyle = Document.TextStyles.FindName(layer.Name);
        double height = layer.TextProperties.Height;
        double widthFactor = layer.TextProperties.WidthFactor;
        if (textString.Contains("\r\n"))
        {
            string[] lines = textString.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Only the line with the most characters is measured, as an estimate of the widest
            // line.
            textString = lines.OrderByDescending(line => line.Length).FirstOrDefault();
        }

        Box box = textStyle.GrTextStyle.GetBaseTextBox(textString);
        return new Tuple<double, double>(box.Width * (height / textStyle.GrTextStyle.Ascent) * widthFactor, height);
    }

    /// <summary>
    /// Returns the largest width and the largest height over the visible rows, or (0, 0) when none
    /// are visible. Measuring runs on the UI thread because it reads the document's text styles.
    /// </summary>
    private Tuple<double, double> MaxDimensions(TableDefinition<TableRowDefinition> def, Func<TableRowDefinition, Layer> layer, Func<TableRowDefinition, string> content)
    {
        double maxWidth = 0;
        double maxHeight = 0;
        // Sizes are measured for visible rows only, so that keys[j] follows the order of the
        // visible rows; j only advances on visible rows.
        Tuple<double, double>[] keys = Array.Empty<Tuple<double, double>>();
        InvokeIfRequired(() =>
        {
            keys = def.Entries.Where(row => row.IsVisible).Select(row => GetTextWidth(content(row), layer(row))).ToArray();
        });
        int j = 0;
        foreach (TableRowDefinition row in def.Entries)
        {
            if (!row.IsVisible) continue;
            Tuple<double, double> width = keys[j++];
            maxWidth = Math.Max(maxWidth, width.Item1);
            maxHeight = Math.Max(maxHeight, width.Item2);
        }

        return new Tuple<double, double>(maxWidth, maxHeight);
    }
    
    /// <summary>
    /// Creates one bottom-justified text per non-empty line, starting at startY and stepping down
    /// by incrementY for each line.
    /// </summary>
    private List<vdText> CreateSubRows(string theText, ILayer txtLayer, double startX, double startY, double incrementY, double startZ)
    {
        // Unlike GetTextWidth, this splits on Environment.NewLine.
        string[] lines = theText.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        List<vdText> vdTexts = new List<vdText>();
        int nline = 0;
        double PointY = startY;
        foreach (string line in lines)
        {
            vdText txt = Create<vdText>(txtLayer);
            txt.TextString = line;
            txt.InsertionPoint = new gPoint(startX, PointY, startZ);
            txt.VerJustify = VdConstVerJust.VdTextVerBottom;
            vdTexts.Add(txt);
            PointY -= incrementY;
            nline++;
        }

        return vdTexts;
    }

    /// <summary>
    /// Counts only non-empty lines, so an empty string or a string of bare newlines gives 0.
    /// </summary>
    private int GetTotLine(string theText)
    {
        string[] lines = theText.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        return lines.Length;
    }

    /// <summary>
    /// Sums the heights of rows before upTo and stops at the first key ≥ upTo. This relies on the
    /// dictionary yielding keys in ascending order, as ComputeCellHeight inserts them. With heights
    /// {0: 7.8, 1: 2.6}, upTo 2 gives 10.4.
    /// </summary>
    private static double GetPreviousSum(Dictionary<int, double> dict, int upTo)
    {
        double sum = 0;
        foreach (var kvp in dict)
        {
            if (kvp.Key >= upTo)
                return sum;

            sum += kvp.Value;
        }
        
        return sum;
    }

    /// <summary>
    /// Visible entries fill column 0 from top to bottom, then column 1, and so on. With 5 entries
    /// and 2 columns, nRow is 3: column 0 takes entries 0–2 and column 1 takes entries 3–4. keys
    /// and values are indexed by the same running entry number.
    /// </summary>
    private IEnumerable<vdFigure> CreateEntries(T item, TableDimensions dimensions, double z, Dictionary<int, double> cellHeight)
    {
        vdText[] keys = Array.Empty<vdText>();
        List<Tuple<vdText, ILayer>> values = new();
        InvokeIfRequired(() =>
        {
            keys = ViewModel.TableDefinition.Entries.Where(entry => entry.IsVisible).Select(row => Create<vdText>(row.KeyStyle)).ToArray();
            values = ViewModel.TableDefinition.Entries.Where(entry => entry.IsVisible).Select(row => new Tuple<vdText,ILayer>(Create<vdText>(row.ValueStyle), row.ValueStyle)).ToList();
        });
        int nRow = (int)Math.Ceiling(ViewModel.TableDefinition.Entries.Count(entry => entry.IsVisible) / (double) ViewModel.TableDefinition.Columns);
        // Text is bottom-justified half a base cell below the top of its row.
        double startY = -dimensions.HeaderHeight - dimensions.CellHeight / 2.0;
        int nEntry = 0;
        List<TableRowDefinition> entries = ViewModel.TableDefinition.Entries.Where(entry => entry.IsVisible).ToList();
        for (int j = 0; j < dimensions.Columns; j++)
        {
            // Key and value text start a quarter of their text height inside the cell's left
            // border.
            double keyX = j * dimensions.ColumnWidth + 0.25 * dimensions.KeyHeight;
            double valueX = j * dimensions.ColumnWidth + dimensions.KeyWidth + 0.25 * dimensions.ValueHeight;
            
            for (int i = 0; i < nRow; i++)
            {
                if (nEntry >= entries.Count)
                {
                    break;
                }

                // Row tops come from the heights in CreateBorders, so a tall multi-line row pushes
                // all later rows down in every column.
                double y = startY - GetPreviousSum(cellHeight, i);
                TableRowDefinition entry = entries[nEntry];
                string getValue = item.GetValue(entry.Value);
                // An entry with an empty value is dropped entirely, key included, but still
                // consumes its grid slot and its prepared text objects.
                if (GetTotLine(getValue) == 0)
                {
                    nEntry++;
                    continue;
                }
                vdText key = keys[nEntry];
                key.TextString = entry.Key;
                key.InsertionPoint = new gPoint(keyX, y, z);
                key.VerJustify = VdConstVerJust.VdTextVerBottom;
                yield return key;

                // Each value line becomes its own text, one CellHeight below the previous one.
                List<vdText> subRows = CreateSubRows(getValue, values[nEntry].Item2, valueX, y, dimensions.CellHeight, z);
                foreach (vdText subRow in subRows)
                {
                    yield return subRow;
                }

                nEntry++;
            }
        }
    }

    /// <summary>
    /// Height per row index is the largest line count among that row's entries across columns,
    /// times CellHeight; an empty value counts as one line. For example, with CellHeight 2.6, 3
    /// lines in column 0 and 1 line in column 1 give 7.8.
    /// </summary>
    private Dictionary<int, double> ComputeCellHeight(T item, TableDimensions dimensions)
    {
        int nRow = (int)Math.Ceiling(ViewModel.TableDefinition.Entries.Count(entry => entry.IsVisible) / (double) ViewModel.TableDefinition.Columns);
        Dictionary<int, double> cellHeight = new Dictionary<int, double>();
        int nEntry = 0;
        List<TableRowDefinition> entries = ViewModel.TableDefinition.Entries.Where(entry => entry.IsVisible).ToList();
        for (int j = 0; j < dimensions.Columns; j++)
        {
            for (int i = 0; i < nRow; i++)
            {
                if (nEntry != entries.Count)
                {
                    TableRowDefinition entry = entries[nEntry++];
                    int totLine = GetTotLine(item.GetValue(entry.Value));
                    if (totLine == 0)
                    {
                        // An empty value sets the row to one cell height unless an earlier column
                        // already set it.
                        if (!cellHeight.ContainsKey(i))
                            cellHeight[i] = dimensions.CellHeight;
                    }
                    else
                    {
                        if (cellHeight.ContainsKey(i))
                        {
                            cellHeight[i] = Math.Max(cellHeight[i], totLine * dimensions.CellHeight);
                        }
                        else
                        {
                            cellHeight[i] = totLine * dimensions.CellHeight;
                        }
                    }
                }
            }
        }

        return cellHeight;
    }

    /// <summary>
    /// Builds one mesh with two quads per grid cell (key part and value part), then appends the
    /// subclass's header border. The row heights are returned so CreateEntries places text on the
    /// same rows.
    /// </summary>
    private Tuple<List<vdFigure>, Dictionary<int, double>> CreateBorders(T item, TableDimensions dimensions, double z)
    {
        List<vdFigure> entities = new List<vdFigure>();
        
        Dictionary<int, double> cellHeight = ComputeCellHeight(item, dimensions);
        MeshBuilder meshBuilder = new MeshBuilder();
        int nRow = (int)Math.Ceiling(ViewModel.TableDefinition.Entries.Count(entry => entry.IsVisible) / (double) ViewModel.TableDefinition.Columns);
        for (int j = 0; j < dimensions.Columns; j++)
        {
            Point3D topLeft = new Point3D(j * dimensions.ColumnWidth, -dimensions.HeaderHeight, z);
            Point3D topMiddle = new Point3D(j * dimensions.ColumnWidth + dimensions.KeyWidth, -dimensions.HeaderHeight, z);
            // The last column is stretched to TableWidth, so the grid spans the full width when
            // the header is wider than all columns.
            double lastPoint = j == dimensions.Columns - 1 
                ? dimensions.TableWidth 
                : (j + 1) * dimensions.ColumnWidth;
            
            Point3D topRight = new Point3D(lastPoint, -dimensions.HeaderHeight, z);

            for (int i = 0; i < nRow; i++)
            {
                // A row with zero height adds no quads, and the next row starts at the same edge.
                if (cellHeight[i] == 0) continue;
                Point3D bottomLeft = topLeft - new Point3D(0, cellHeight[i], 0);
                Point3D bottomMiddle = topMiddle - new Point3D(0, cellHeight[i], 0);
                Point3D bottomRight = topRight - new Point3D(0, cellHeight[i], 0);
                meshBuilder.AddElement(new List<Point3D> { topLeft, bottomLeft, bottomMiddle, topMiddle });
                meshBuilder.AddElement(new List<Point3D> { topMiddle, bottomMiddle, bottomRight, topRight });
                
                topLeft = bottomLeft;
                topMiddle = bottomMiddle;
                topRight = bottomRight;
            }
        }

        // Without a document the mesh cannot be built, and only the header border is returned.
        vdDocument? doc = Document;
        if(doc != null)
        {
            vdMesh bodyMesh = Create<vdMesh>(ViewModel.LineLayer, meshBuilder.Build(doc));
            entities.Add(bodyMesh);
        }

        IEnumerable<vdFigure> figures = CreateHeaderBorder(dimensions.TableWidth, dimensions.HeaderHeight, z);
        foreach (var figure in figures)
            entities.Add(figure);

        Tuple<List<vdFigure>, Dictionary<int, double>> dimensionsTuple =
                    new Tuple<List<vdFigure>, Dictionary<int, double>>(
                        entities, cellHeight);
        return dimensionsTuple;
    }

    /// <summary>
    /// Runs on the UI thread. Moving either endpoint only edits the existing line and insert; any
    /// other property change, or an item with no entities yet, rebuilds through Update.
    /// </summary>
    protected override void OnEntityChanged(object sender, PropertyChangedEventArgs e)
    {
        T item = (T)sender;
        
        BeginInvokeIfRequired(() =>
        {
            if (IsEntityPresent(item))
            {
                Entities entities = GetEntities(item);

                if (e.PropertyName == nameof(item.FixLocation))
                {
                    entities.ConnectionLine.StartPoint = CreateGPoint(item.FixLocation);
                    entities.ConnectionLine.Update();
                }
                else if (e.PropertyName == nameof(item.TableLocation))
                {
                    // The insert and the line's end point share one new point, so the table and
                    // its connector move together.
                    entities.Insert.InsertionPoint = entities.ConnectionLine.EndPoint = CreateGPoint(item.TableLocation);
                    entities.Insert.Update();
                    entities.ConnectionLine.Update();
                }
                else
                {
                    Update(item);
                }
            }
            else
            {
                Update(item);
            }
        });
    }
}
