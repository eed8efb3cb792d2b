/*
 * Hosts a tracing underlay: a drawing file is copied into the host's VectorDraw document as a
 * block, and this panel controls its visibility, draw-on-top flag, monochrome colour and per-layer
 * visibility and colour. The host implements ITracingControlParent to supply the document, the
 * persisted TracingInfo settings and regen, redraw and zoom callbacks, so ContentControl must be
 * set before any handler runs. Loading runs InsertTraceBlock, then EnableTracingControls to fill
 * the layer grid. Grid rows, colorDict and TracingInfo.ShowLayers are linked by row index, and a
 * row finds its layer by the name LayerPrefix + "_" + row name.
 */
using DALSARIO.Framework.Interface;
using DALSARIO.Utilities.FileOp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using vdControls;
using VectorDraw.Professional.Dialogs;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using DALSARIO.Framework.Project;

namespace DALSARIO.Framework.Controls
{
    public class TracingControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Syncfusion.WinForms.DataGrid.SfDataGrid sfLayers;
        private GroupBox groupBox1;
        private CheckBox cbShowTracing;
        private Button btnOrigin;
        private Button btnSnap;
        private Button btnLoad;
        private CheckBox cbShowAll;
        private Button btnUnload;
        private CheckBox cbShowOnTop;
        private CheckBox cbMonochrome;
        private Panel pnlMonochromeColor;

        public bool TracingLoaded { get; private set; }
        public ITracingControlParent ContentControl { get; set; }
        /// <summary>
        /// Every access goes through ContentControl, so reading it before ContentControl is set
        /// throws.
        /// </summary>
        VectorDraw.Professional.vdObjects.vdDocument document { get { return ContentControl.Document; } }

        public List<Color> CustomColors { get; set; }
        /// <summary>
        /// Swatch colour per grid record index, filled by EnableTracingControls and the
        /// double-click picker and read by SfLayers_QueryCellStyle.
        /// </summary>
        Dictionary<int, Color> colorDict = new Dictionary<int, Color>();

        /// <summary>
        /// Column mapping names shared by the DataTable and the grid. Other methods read rows by
        /// the literals "CheckBoxCol" and "LayerName", so those literals must stay equal to Cb and
        /// Layer.
        /// </summary>
        protected static class Hdr
        {
            public const string Cb = "CheckBoxCol";
            public const string Layer = "LayerName";
            public const string Color = "Color";
        }

        DataTable layerDataTable = new DataTable();

        /// <summary>
        /// Original pen and hatch fill colours of tracing figures, saved the first time monochrome
        /// recolours them. ClearTracingData replaces it with an empty map, so a reload forgets
        /// earlier originals.
        /// </summary>
        Dictionary<vdBaseObject, vdColor> _realColors;

        public TracingControl()
        {
            ContentControl = ContentControl;
            InitializeComponent();
        }

        /// <summary>
        /// Only Load and Unload are affected; the other buttons keep the state set by
        /// EnableTracingControls.
        /// </summary>
        public void FreezeButtons(bool freeze)
        {
            btnLoad.Enabled = btnUnload.Enabled = !freeze;
        }

        /// <summary>
        /// Contract the host fulfils. SkipLayers returns names of layers that must not be treated
        /// as tracing layers, both when prefixing and when listing the grid.
        /// </summary>
        public interface ITracingControlParent
        {
            vdDocument Document { get; }
            ITracingInfo TracingInfo { get; }

            List<string> SkipLayers(string prefix);
            void ProcessSnapChange();
            void ProcessOriginClick();
            void ShowTracingDialog(Action onOk);
            void Regen();
            void Redraw();
            void ZoomExtents();
        }

        /// <summary>
        /// With no tracing loaded and a saved tracing file present, a Yes reloads that file
        /// directly. Any other case, including No, opens the host's dialog, which calls LoadTracing
        /// on OK.
        /// </summary>
        public void btnLoad_Click(object sender, EventArgs e)
        {
            if (!TracingLoaded && File.Exists(ContentControl.TracingInfo.FilePath)
                && MessageBox.Show(
                    "Do you want to reload the existing tracing file?",
                    "Tracing File",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question
                    ) == DialogResult.Yes)
            {
                LoadTracing();
                return;
            }

            ContentControl.ShowTracingDialog(LoadTracing);
        }

        public event EventHandler OnLoadTracing;

        /// <summary>
        /// The order matters: the block must exist before the monochrome pass recolours it, and the
        /// grid is filled only after that. The show-all handler is called directly as well, because
        /// assigning Checked raises no event when the box is already checked. So each load ends
        /// with every listed tracing layer on.
        /// </summary>
        public void LoadTracing()
        {
            // if already have tracing, unload it
            if (TracingLoaded)
            {
                ClearTracingData();
            }

            InsertTraceBlock();

            TracingLoaded = true;

            ContentControl.Regen();

            UpdateMonochromeColor();

            ContentControl.ZoomExtents();

            EnableTracingControls(true);

            cbShowAll.Checked = true;
            cbShowAll_CheckedChanged(null, null);
            UpdateShowAllCheckState();

            OnLoadTracing?.Invoke(this, null);

            ContentControl.Redraw();
        }

        private void InsertTraceBlock()
        {
            // Cleared before the prefix is added, as the prefix would hide the old tracing's
            // layers from the removal by LayerPrefix.
            ClearTracingData();

            // The host's own layers, except "0", carry this temporary prefix while the tracing is
            // inserted, and the prefix is handed to SkipLayers. The final loop strips it again and
            // restores their names.
            string prefix = "AllThisAreInputLayers_";
            for (int i = 0; i < document.Layers.Count; i++)
            {
                if (document.Layers[i].Name != "0")
                    document.Layers[i].Name = prefix + document.Layers[i].Name;
            }

            List<string> skipLayers = ContentControl.SkipLayers(prefix);

            // insert new trace block
            vdBlock tracingBlock = CreateTracingBlock(document, ContentControl.TracingInfo.FilePath);

            //Replace 0 layer with new layer for color control
            vdLayer replaceLayer = document.Layers.Add("0_Replace");
            // Figures on layer "0" inside the block are moved to "0_Replace", a layer of their own
            // that can be listed and recoloured like any other tracing layer.
            Replace0Layer(tracingBlock, replaceLayer);

            // insert tracing prefix
            InsertTracingPrefix(skipLayers);

            //Undo prefix
            for (int i = document.Layers.Count - 1; i >= 0; --i)
            {
                // Every prefixed tracing layer is switched on here. The grid later sets each one
                // from the saved ShowLayers.
                if (document.Layers[i].Name.StartsWith(TracingInfo.LayerPrefix, StringComparison.CurrentCultureIgnoreCase))
                    document.Layers[i].On = true;
                if (document.Layers[i].Name.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase)
                    && document.Layers[i].Name != "0")
                    document.Layers[i].Name = document.Layers[i].Name.Replace(prefix, "");
            }
        }

        /// <summary>
        /// Each layer not skipped is renamed LayerPrefix + "_" + name. The shared handled set stops
        /// a layer from being prefixed twice when conflict handling has already reached it.
        /// </summary>
        private void InsertTracingPrefix(List<string> skipLayers)
        {
            var handled = new HashSet<vdLayer>();
            for (var i = 0; i < document.Layers.Count; i++)
            {
                document.Layers[i].On = true;
                InsertTracingPrefix(document.Layers[i], handled, skipLayers);
            }
        }

        /// <summary>
        /// A clash is settled by renaming the layer that holds the target name first. For "A" with
        /// prefix "P": if "P_A" exists and can still be prefixed, it becomes "P_P_A" and "A" takes
        /// "P_A". If "P_A" is skipped or already handled, its name stays, so "_" is appended
        /// ("P_A_") and the search repeats.
        /// </summary>
        private void InsertTracingPrefix(vdLayer layer, ISet<vdLayer> handled, List<string> skipLayers)
        {
            if (skipLayers.Contains(layer.Name) || handled.Contains(layer))
                return;

            string replacedName = TracingInfo.LayerPrefix + "_" + layer.Name;
            for (; ; )
            {
                var existing = document.Layers.Cast<vdLayer>()
                    .FirstOrDefault(l => l.Name == replacedName);
                if (existing == null)
                    break;
                // Handle conflict
                InsertTracingPrefix(existing, handled, skipLayers);
                if (existing.Name == replacedName)
                {
                    replacedName += "_";
                }
                else
                {
                    break;
                }
            }
            layer.Name = replacedName;
            handled.Add(layer);
        }

        /// <summary>
        /// The file is opened in a temporary document hosted by a hidden framed control. That
        /// document's base point is set to the origin, and its contents are copied into the target
        /// as a block with the given name. The temporary control is disposed on return. The
        /// target's SupportPath is pointed at the file's folder.
        /// </summary>
        public static vdBlock CreateTracingBlock(vdDocument target, string filePath, string blockName)
        {
            vdBlock tracingBlock = null;

            using (vdFramedControl fc = new vdFramedControl())
            {
                fc.CreateControl();

                vdDocument doc = fc.BaseControl.ActiveDocument;
                doc.Open(filePath);
                doc.BasePoint = new VectorDraw.Geometry.gPoint(0, 0, 0);
                target.SupportPath = Path.GetDirectoryName(filePath);
                tracingBlock = target.Blocks.AddFromDocument(blockName, doc, true);
            }

            return tracingBlock;
        }

        public static vdBlock CreateTracingBlock(vdDocument target, string filePath)
        {
            return CreateTracingBlock(target, filePath, TracingInfo.BlockName);
        }

        /// <summary>
        /// Recurses into nested inserts, so figures on "0" at every depth are moved. A block
        /// inserted more than once is walked once per insert.
        /// </summary>
        private void Replace0Layer(vdBlock block, vdLayer replacement)
        {
            foreach (vdFigure figure in block.Entities)
            {
                if (figure.Layer.Name == "0")
                {
                    figure.Layer = replacement;
                }

                if (figure is vdInsert insert)
                {
                    Replace0Layer(insert.Block, replacement);
                }
            }
        }
        /// <summary>
        /// Layers are removed only when the tracing block was found. _realColors is reset in every
        /// case.
        /// </summary>
        private void ClearTracingData()
        {
            //remove tracing block and all block in it
            var block = document.Blocks.FindName(TracingInfo.BlockName);
            if (block != null)
            {
                // Removing the block first lets the layer loop run without block figures still
                // referring to the tracing layers.
                RemoveBlockRecursive(block);

                //remove tracing layer
                for (int i = document.Layers.Count - 1; i >= 0; --i)
                {
                    if (document.Layers[i].Name.StartsWith(TracingInfo.LayerPrefix, StringComparison.CurrentCultureIgnoreCase))
                        document.Layers.RemoveAt(i);
                }
            }

            _realColors = new Dictionary<vdBaseObject, vdColor>();
        }

        /// <summary>
        /// Nested blocks are removed first, depth-first. Then every insert of this block in the
        /// active layout is removed, then the block itself. The layout loop runs backwards so
        /// RemoveAt does not skip the entry after each removal.
        /// </summary>
        private void RemoveBlockRecursive(vdBlock block)
        {
            foreach (var entity in block.Entities)
            {
                if (entity is vdInsert insert)
                {
                    RemoveBlockRecursive(insert.Block);
                }
            }

            for (var i = document.ActiveLayOut.Entities.Count - 1; i >= 0; --i)
            {
                var entity = document.ActiveLayOut.Entities[i];
                if (entity is vdInsert insert && insert.Block == block)
                {
                    document.ActiveLayOut.Entities.RemoveAt(i);
                }
            }

            document.Blocks.RemoveItem(block);
        }

        /// <summary>
        /// Does nothing if no tracing exists. Otherwise it removes the block and layers, deletes
        /// the saved file and resets the settings to defaults before disabling the panel.
        /// </summary>
        private void btnUnload_Click(object sender, EventArgs e)
        {
            if (!ContentControl.TracingInfo.Exist)
                return;
            ClearTracingData();

            TracingLoaded = false;
            DirFileUtil.TryDeleteFile(ContentControl.TracingInfo.FilePath);
            ContentControl.TracingInfo.LoadDefault();
            ContentControl.Regen();
            ContentControl.ZoomExtents();
            EnableTracingControls(TracingLoaded);
        }

        /// <summary>
        /// When enabling, the three check box handlers are detached while their values are copied
        /// from TracingInfo, so restoring state does not write back or regenerate. When disabling,
        /// cbShowAll stays attached, so clearing it runs its handler over an already empty table.
        /// </summary>
        public void EnableTracingControls(bool enable)
        {
            List<string> skipLayers = ContentControl.SkipLayers(string.Empty);
            cbShowOnTop.Enabled = enable;
            cbShowTracing.Enabled = enable;
            cbMonochrome.Enabled = enable;
            cbShowAll.Enabled = enable;
            btnOrigin.Enabled = enable;
            if (enable)
            {
                //For SfDataGrid
                GridSetting();

                //Disable event
                cbShowTracing.CheckedChanged -= cbShowTracing_CheckedChanged;
                cbShowOnTop.CheckedChanged -= cbShowOnTop_CheckedChanged;
                cbMonochrome.CheckedChanged -= cbMonochrome_CheckedChanged;

                cbShowTracing.Checked = ContentControl.TracingInfo.ShowTracing;
                cbShowOnTop.Checked = ContentControl.TracingInfo.ShowOnTop;
                cbMonochrome.Checked = ContentControl.TracingInfo.Monochrome;
                pnlMonochromeColor.BackColor = ContentControl.TracingInfo.Color;
                pnlMonochromeColor.BorderStyle = BorderStyle.FixedSingle;

                //Layers in order
                List<vdLayer> layers = new List<vdLayer>();
                // Insertion sort by name with string.CompareTo. For layers B, A, C, scanning from
                // the end inserts C, then A before C, then B before C, giving A, B, C. The row
                // index of each layer in this order is what ShowLayers and colorDict store.
                for (int i = document.Layers.Count - 1; i >= 0; --i)
                {
                    var layer = document.Layers[i];

                    if (skipLayers.Contains(layer.Name))
                        continue;

                    // insert sorted by name
                    for (int index = 0; index <= layers.Count; index++)
                    {
                        if (index == layers.Count || layers[index].Name.CompareTo(layer.Name) > 0)
                        {
                            layers.Insert(index, layer);
                            break;
                        }
                    }
                }

                //Layers
                layerDataTable.Rows.Clear();
                for (int i = 0; i < layers.Count; i++)
                {
                    // A layer is shown only if its sorted row index is saved in ShowLayers. The
                    // row keeps the name without the prefix.
                    layers[i].On = ContentControl.TracingInfo.ShowLayers.Contains(i);
                    layerDataTable.Rows.Add(
                        new object[] {
                            layers[i].On,
                            layers[i].Name.Replace(DALSARIO.Framework.Project.TracingInfo.LayerPrefix + "_", "")
                        }
                    );
                    colorDict[i] = layers[i].PenColor.SystemColor;
                }

                //Enable event
                cbShowOnTop.CheckedChanged += cbShowOnTop_CheckedChanged;
                cbMonochrome.CheckedChanged += cbMonochrome_CheckedChanged;
                cbShowTracing.CheckedChanged += cbShowTracing_CheckedChanged;

                UpdateShowAllCheckState();
            }
            else
            {
                //Disable event
                cbShowTracing.CheckedChanged -= cbShowTracing_CheckedChanged;
                cbShowOnTop.CheckedChanged -= cbShowOnTop_CheckedChanged;
                cbMonochrome.CheckedChanged -= cbMonochrome_CheckedChanged;

                pnlMonochromeColor.BackColor = SystemColors.Control;
                pnlMonochromeColor.BorderStyle = BorderStyle.None;

                //Layers
                layerDataTable.Rows.Clear();

                cbShowTracing.Checked = cbShowOnTop.Checked = cbMonochrome.Checked = cbShowAll.Checked = false;
            }
        }

        /// <summary>
        /// The grid row index is resolved to a record index, which is then used as the DataTable
        /// row index. The layer's visibility is flipped, and the show-all box is recomputed from
        /// the table's check column.
        /// </summary>
        private void SfLayers_CellCheckBoxClick(object sender, Syncfusion.WinForms.DataGrid.Events.CellCheckBoxClickEventArgs e)
        {
            int index = Syncfusion.WinForms.DataGrid.DataGridIndexResolver.ResolveToRecordIndex(sfLayers.TableControl, e.RowIndex);
            string name = TracingInfo.LayerPrefix + "_" + layerDataTable.Rows[index]["LayerName"]?.ToString();
            vdLayer tmp = document.Layers.FindName(name);
            tmp.On = !tmp.On;
            ContentControl.Redraw();
            UpdateShowAllCheckState();
        }

        private void SfLayers_CellDoubleClick(object sender, Syncfusion.WinForms.DataGrid.Events.CellClickEventArgs e)
        {
            if (layerDataTable.Rows.Count < 1)
                return;

            // Double-click on a layer row, in any column except the checkbox, opens the colour
            // picker for that layer.
            if (e.DataColumn.GridColumn.MappingName != Hdr.Cb && e.DataRow.RowType == Syncfusion.WinForms.DataGrid.Enums.RowType.DefaultRow)
            {
                int index = Syncfusion.WinForms.DataGrid.DataGridIndexResolver.ResolveToRecordIndex(sfLayers.TableControl, e.DataRow.Index);

                vdLayer p = document.Layers.FindName($"{TracingInfo.LayerPrefix}_{layerDataTable.Rows[index]["LayerName"]}");
                using (ColorDialog cd = new ColorDialog())
                {
                    cd.Color = p.PenColor.SystemColor;
                    cd.AllowFullOpen = true;
                    if (DialogResult.OK == cd.ShowDialog(this))
                    {
                        // Updating colorDict and invalidating the grid repaints the swatch,
                        // because the Color column holds no value and gets its colour only through
                        // SfLayers_QueryCellStyle.
                        colorDict[index] = cd.Color;
                        sfLayers.TableControl.Invalidate();
                        p.PenColor = new vdColor(cd.Color);
                        p.Update();
                        ContentControl.Redraw();
                    }
                }
            }
        }

        /// <summary>
        /// Only cells in the Color column are styled, and only for indexes with an entry in
        /// colorDict. Other cells keep the default style.
        /// </summary>
        private void SfLayers_QueryCellStyle(object sender, Syncfusion.WinForms.DataGrid.Events.QueryCellStyleEventArgs e)
        {
            int index = Syncfusion.WinForms.DataGrid.DataGridIndexResolver.ResolveToRecordIndex(sfLayers.TableControl, e.RowIndex);

            if (e.Column.MappingName == Hdr.Color && colorDict.ContainsKey(index))
            {
                e.Style.BackColor = colorDict[index];
            }
        }

        /// <summary>
        /// Columns are rebuilt on every enable. The Color column is left to the default string type
        /// and stays empty.
        /// </summary>
        private void GridSetting()
        {
            layerDataTable.Columns.Clear();
            layerDataTable.Columns.Add(Hdr.Cb, typeof(bool));
            layerDataTable.Columns.Add(Hdr.Layer, typeof(string));
            layerDataTable.Columns.Add(Hdr.Color);

            sfLayers.DataSource = layerDataTable;

            sfLayers.StackedHeaderRows.Clear();
            // The loop body runs once, adding one stacked header row that spans all three columns
            // under "Layer".
            for (int i = 1; i < 2; i++)
            {
                Syncfusion.WinForms.DataGrid.StackedHeaderRow stackedHeaderRow = new Syncfusion.WinForms.DataGrid.StackedHeaderRow();
                stackedHeaderRow.StackedColumns.Add(new Syncfusion.WinForms.DataGrid.StackedColumn() { ChildColumns = $"{Hdr.Cb},{Hdr.Layer},{Hdr.Color}", HeaderText = "Layer" });
                sfLayers.StackedHeaderRows.Add(stackedHeaderRow);
            }
            // With the stacked header at row 0, this collapses row 1, the ordinary column header,
            // so only the "Layer" band shows.
            sfLayers.TableControl.RowHeights[1] = 0;

            sfLayers.Columns[Hdr.Cb].Width = 34;
            sfLayers.Columns[Hdr.Cb].HeaderText = string.Empty;
            sfLayers.Columns[Hdr.Layer].AllowEditing = false;
            sfLayers.Columns[Hdr.Color].AllowEditing = false;
        }

        /// <summary>
        /// Recolours the block, then switches every listed layer off and redraws. It then switches
        /// back on only the rows whose check box is ticked and redraws again. The check column must
        /// hold booleans, which EnableTracingControls always writes.
        /// </summary>
        private void UpdateMonochromeColor()
        {
            vdBlock block = document.Blocks.FindName(TracingInfo.BlockName);

            UpdateMonochromeBlock(block);

            List<string> layerCbChecked = new List<string>();
            for (int i = 0; i < (layerDataTable.Rows.Count); i++)
            {
                string name = TracingInfo.LayerPrefix + "_" + layerDataTable.Rows[i]["LayerName"]?.ToString();
                if ((bool)layerDataTable.Rows[i]["CheckBoxCol"])
                {
                    layerCbChecked.Add(name);
                }

                if (document.Layers.FindName(name) != null)
                    document.Layers.FindName(name).On = false;
            }
            ContentControl.Redraw();

            for (int i = 0; i < layerCbChecked.Count; i++)
            {
                if (document.Layers.FindName(layerCbChecked[i]) != null)
                    document.Layers.FindName(layerCbChecked[i]).On = true;
            }
            ContentControl.Redraw();
        }

        /// <summary>
        /// Entities are walked in reverse, recursing into nested blocks, so inserts themselves are
        /// recoloured too. Originals are saved only when missing. Example: a red line goes blue
        /// under monochrome, then green when the colour changes, with red still saved, and returns
        /// to red when monochrome is turned off.
        /// </summary>
        private void UpdateMonochromeBlock(vdBlock block)
        {
            if (block == null)
                return;

            vdColor newColor = new vdColor(ContentControl.TracingInfo.Color);

            for (int k = block.Entities.Count - 1; k >= 0; --k)
            {
                var current = block.Entities[k];
                if (current is vdInsert insert)
                {
                    UpdateMonochromeBlock(insert.Block);
                }

                if (ContentControl.TracingInfo.Monochrome)
                {
                    if (!_realColors.ContainsKey(current))
                        _realColors[current] = current.PenColor.Clone() as vdColor;
                    // Every recoloured figure shares this one vdColor instance. Restores assign
                    // clones, so a stored original never becomes the same instance a figure holds.
                    current.PenColor = newColor;
                    var hatch = GetHatchProperties(current);
                    if (hatch != null)
                    {
                        if (!_realColors.ContainsKey(hatch))
                            _realColors[hatch] = hatch.FillColor.Clone() as vdColor;
                        hatch.FillColor = newColor;
                    }
                }
                else
                {
                    // Restore color
                    if (_realColors.ContainsKey(current))
                    {
                        current.PenColor = _realColors[current].Clone() as vdColor;
                    }
                    var hatch = GetHatchProperties(current);
                    if (hatch != null && _realColors.ContainsKey(hatch))
                    {
                        hatch.FillColor = _realColors[hatch].Clone() as vdColor;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for figures that have no hatch.
        /// </summary>
        private vdHatchProperties GetHatchProperties(vdFigure figure)
        {
            return (figure as IvdHatchFigure)?.HatchProperties;
        }

        /// <summary>
        /// The setting is saved first. Only the first insert of the tracing block in the active
        /// layout has its visibility changed before the loop stops.
        /// </summary>
        private void cbShowTracing_CheckedChanged(object sender, EventArgs e)
        {
            ContentControl.TracingInfo.ShowTracing = cbShowTracing.Checked;

            for (var i = 0; i < document.ActiveLayOut.Entities.Count; ++i)
            {
                var current = document.ActiveLayOut.Entities[i];
                if (current is vdInsert insert)
                {
                    if (insert.Block == document.Blocks.FindName(TracingInfo.BlockName))
                    {
                        insert.visibility = (ContentControl.TracingInfo.ShowTracing ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible);
                        ContentControl.Redraw();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The control only stores the flag and asks the host to regenerate and redraw, which is
        /// where the draw order is applied.
        /// </summary>
        private void cbShowOnTop_CheckedChanged(object sender, EventArgs e)
        {
            ContentControl.TracingInfo.ShowOnTop = cbShowOnTop.Checked;
            ContentControl.Regen();
            ContentControl.Redraw();
        }

        private void cbMonochrome_CheckedChanged(object sender, EventArgs e)
        {
            ContentControl.TracingInfo.Monochrome = cbMonochrome.Checked;
            UpdateMonochromeColor();
        }

        /// <summary>
        /// Sets every row's check box, layer visibility and ShowLayers entry to the box's state.
        /// Rows whose layer is not found keep their ShowLayers entry unchanged.
        /// </summary>
        private void cbShowAll_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < layerDataTable.Rows.Count; i++)
            {
                layerDataTable.Rows[i]["CheckBoxCol"] = cbShowAll.Checked;
                string name = TracingInfo.LayerPrefix + "_" + layerDataTable.Rows[i]["LayerName"]?.ToString();
                vdLayer tmp = document.Layers.FindName(name);
                if (tmp != null)
                {
                    tmp.On = cbShowAll.Checked;
                    if (cbShowAll.Checked)
                    {
                        ContentControl.TracingInfo.AddShowLayer(i);
                    }
                    else
                    {
                        ContentControl.TracingInfo.RemoveShowLayer(i);
                    }
                }
            }
            ContentControl.Redraw();
        }

        private void pnlMonochromeColor_Click(object sender, EventArgs e)
        {
            using (ColorDialog cd = new ColorDialog())
            {
                if (CustomColors != null)
                {
                    // ColorDialog custom colours are ints in 0x00BBGGRR order. For example,
                    // R=0x12, G=0x34, B=0x56 packs to 0x563412, and the reverse mapping below
                    // unpacks it.
                    cd.CustomColors = CustomColors.Select(p => (p.B << 16) | (p.G << 8) | (p.R)).ToArray();
                }

                cd.Color = pnlMonochromeColor.BackColor;
                cd.AllowFullOpen = true;

                if (DialogResult.OK == cd.ShowDialog(this))
                {
                    // The tracing is recoloured only when the colour really changed. Custom
                    // colours are copied back on every OK.
                    if (ContentControl.TracingInfo.Color != cd.Color)
                    {
                        ContentControl.TracingInfo.Color = cd.Color;

                        pnlMonochromeColor.BackColor = cd.Color;
                        UpdateMonochromeColor();
                    }

                    if (CustomColors != null)
                    {
                        CustomColors.Clear();
                        CustomColors.AddRange(
                            cd.CustomColors.Select(p => Color.FromArgb(p & 0xff, (p >> 8) & 0xff, (p >> 16) & 0xff))
                        );
                    }
                }
            }
        }

        private void btnSnap_Click(object sender, EventArgs e)
        {
            // The host is told about snap changes only when the dialog returns OK.
            if (OSnapDialog.Show(document, this) == DialogResult.OK)
            {
                ContentControl.ProcessSnapChange();
            }
        }

        private void btnOrigin_Click(object sender, EventArgs e)
        {
            ContentControl.ProcessOriginClick();
        }

        /// <summary>
        /// The handler is detached so that setting CheckState here does not switch layers. The box
        /// starts unchecked, turns indeterminate once any row is ticked and becomes checked only if
        /// no row is unticked. For 3 rows with 2 ticked it ends indeterminate. An empty table ends
        /// checked.
        /// </summary>
        private void UpdateShowAllCheckState()
        {
            cbShowAll.CheckedChanged -= cbShowAll_CheckedChanged;
            cbShowAll.CheckState = CheckState.Unchecked;
            bool isChecked = true;
            for (int i = 0; i < layerDataTable.Rows.Count; i++)
            {
                if (((bool)layerDataTable.Rows[i]["CheckBoxCol"]))
                {
                    cbShowAll.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    isChecked = false;
                }
            }

            if (isChecked)
            {
                cbShowAll.CheckState = CheckState.Checked;
            }

            cbShowAll.CheckedChanged += cbShowAll_CheckedChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and attaches all handlers at construction. EnableTracingControls later
        /// detaches and reattaches three of the check box handlers, and UpdateShowAllCheckState
        /// does the same for cbShowAll.
        /// </summary>
        private void InitializeComponent()
        {
            this.sfLayers = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbShowTracing = new System.Windows.Forms.CheckBox();
            this.btnOrigin = new System.Windows.Forms.Button();
            this.btnSnap = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.cbShowAll = new System.Windows.Forms.CheckBox();
            this.btnUnload = new System.Windows.Forms.Button();
            this.cbShowOnTop = new System.Windows.Forms.CheckBox();
            this.cbMonochrome = new System.Windows.Forms.CheckBox();
            this.pnlMonochromeColor = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.sfLayers)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sfLayers
            // 
            this.sfLayers.BackColor = System.Drawing.SystemColors.Control;
            this.sfLayers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sfLayers.Location = new System.Drawing.Point(0, 172);
            this.sfLayers.Name = "sfLayers";
            this.sfLayers.Size = new System.Drawing.Size(241, 245);
            this.sfLayers.TabIndex = 9;
            this.sfLayers.CellCheckBoxClick += new Syncfusion.WinForms.DataGrid.Events.CellCheckBoxClickEventHandler(this.SfLayers_CellCheckBoxClick);
            this.sfLayers.CellDoubleClick += new Syncfusion.WinForms.DataGrid.Events.CellClickEventHandler(this.SfLayers_CellDoubleClick);
            this.sfLayers.QueryCellStyle += new Syncfusion.WinForms.DataGrid.Events.QueryCellStyleEventHandler(this.SfLayers_QueryCellStyle);
            this.sfLayers.SelectionMode = Syncfusion.WinForms.DataGrid.Enums.GridSelectionMode.None;
            this.sfLayers.AutoSizeColumnsMode = Syncfusion.WinForms.DataGrid.Enums.AutoSizeColumnsMode.AllCells;
            this.sfLayers.RowHeight = 20;
            this.sfLayers.HeaderRowHeight = 20;
            this.sfLayers.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfLayers.Style.StackedHeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbShowTracing);
            this.groupBox1.Controls.Add(this.btnOrigin);
            this.groupBox1.Controls.Add(this.btnSnap);
            this.groupBox1.Controls.Add(this.btnLoad);
            this.groupBox1.Controls.Add(this.cbShowAll);
            this.groupBox1.Controls.Add(this.btnUnload);
            this.groupBox1.Controls.Add(this.cbShowOnTop);
            this.groupBox1.Controls.Add(this.cbMonochrome);
            this.groupBox1.Controls.Add(this.pnlMonochromeColor);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(241, 172);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Tracing";
            // 
            // cbShowTracing
            // 
            this.cbShowTracing.AutoSize = true;
            this.cbShowTracing.Location = new System.Drawing.Point(6, 48);
            this.cbShowTracing.Name = "cbShowTracing";
            this.cbShowTracing.Size = new System.Drawing.Size(92, 17);
            this.cbShowTracing.TabIndex = 11;
            this.cbShowTracing.Text = "Show Tracing";
            this.cbShowTracing.UseVisualStyleBackColor = true;
            this.cbShowTracing.CheckedChanged += new System.EventHandler(this.cbShowTracing_CheckedChanged);
            // 
            // btnOrigin
            // 
            this.btnOrigin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOrigin.Location = new System.Drawing.Point(70, 143);
            this.btnOrigin.Name = "btnOrigin";
            this.btnOrigin.Size = new System.Drawing.Size(58, 23);
            this.btnOrigin.TabIndex = 10;
            this.btnOrigin.Text = "Origin";
            this.btnOrigin.UseVisualStyleBackColor = true;
            this.btnOrigin.Click += new System.EventHandler(this.btnOrigin_Click);
            // 
            // btnSnap
            // 
            this.btnSnap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSnap.Location = new System.Drawing.Point(6, 143);
            this.btnSnap.Name = "btnSnap";
            this.btnSnap.Size = new System.Drawing.Size(58, 23);
            this.btnSnap.TabIndex = 8;
            this.btnSnap.Text = "Snap";
            this.btnSnap.UseVisualStyleBackColor = true;
            this.btnSnap.Click += new System.EventHandler(this.btnSnap_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(6, 19);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(58, 23);
            this.btnLoad.TabIndex = 0;
            this.btnLoad.Text = "Load";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // cbShowAll
            // 
            this.cbShowAll.AutoSize = true;
            this.cbShowAll.Location = new System.Drawing.Point(6, 118);
            this.cbShowAll.Name = "cbShowAll";
            this.cbShowAll.Size = new System.Drawing.Size(67, 17);
            this.cbShowAll.TabIndex = 7;
            this.cbShowAll.Text = "Show All";
            this.cbShowAll.UseVisualStyleBackColor = true;
            this.cbShowAll.CheckedChanged += new System.EventHandler(this.cbShowAll_CheckedChanged);
            // 
            // btnUnload
            // 
            this.btnUnload.Location = new System.Drawing.Point(71, 19);
            this.btnUnload.Name = "btnUnload";
            this.btnUnload.Size = new System.Drawing.Size(58, 23);
            this.btnUnload.TabIndex = 1;
            this.btnUnload.Text = "Unload";
            this.btnUnload.UseVisualStyleBackColor = true;
            this.btnUnload.Click += new System.EventHandler(this.btnUnload_Click);
            // 
            // cbShowOnTop
            // 
            this.cbShowOnTop.AutoSize = true;
            this.cbShowOnTop.Location = new System.Drawing.Point(6, 72);
            this.cbShowOnTop.Name = "cbShowOnTop";
            this.cbShowOnTop.Size = new System.Drawing.Size(92, 17);
            this.cbShowOnTop.TabIndex = 3;
            this.cbShowOnTop.Text = "Show On Top";
            this.cbShowOnTop.UseVisualStyleBackColor = true;
            this.cbShowOnTop.CheckedChanged += new System.EventHandler(this.cbShowOnTop_CheckedChanged);
            // 
            // cbMonochrome
            // 
            this.cbMonochrome.AutoSize = true;
            this.cbMonochrome.Location = new System.Drawing.Point(6, 95);
            this.cbMonochrome.Name = "cbMonochrome";
            this.cbMonochrome.Size = new System.Drawing.Size(88, 17);
            this.cbMonochrome.TabIndex = 4;
            this.cbMonochrome.Text = "Monochrome";
            this.cbMonochrome.UseVisualStyleBackColor = true;
            this.cbMonochrome.CheckedChanged += new System.EventHandler(this.cbMonochrome_CheckedChanged);
            // 
            // pnlMonochromeColor
            // 
            this.pnlMonochromeColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMonochromeColor.Location = new System.Drawing.Point(98, 92);
            this.pnlMonochromeColor.Name = "pnlMonochromeColor";
            this.pnlMonochromeColor.Size = new System.Drawing.Size(30, 20);
            this.pnlMonochromeColor.TabIndex = 5;
            this.pnlMonochromeColor.Click += new System.EventHandler(this.pnlMonochromeColor_Click);
            // 
            // TracingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sfLayers);
            this.Controls.Add(this.groupBox1);
            this.Name = "TracingControl";
            this.Size = new System.Drawing.Size(241, 417);
            ((System.ComponentModel.ISupportInitialize)(this.sfLayers)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
