/*
 * Draws one table per group in the view model's entity list into a VectorDraw document. The tables
 * are stacked downward from the bottom edge of the renderer's bounding box. A regen removes the
 * figures made last time and runs the overridable PreComputation hook. It then builds every
 * table's lines and texts into one shared figure list, adds that list to the document and records
 * its extent for later zooming. Subclasses supply each cell's text through GetResult. Handlers on
 * the layer's text properties and on the view model exist only while a document is set, and they
 * trigger a regen that keeps the current view.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional;
using vdObjects = VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;


namespace DALSARIO.Networks.Renderers
{
    public abstract class KeyPlanTableRenderer<KeyPlanEnum, T, VM> : RendererBase<VM>
        where KeyPlanEnum : Enum
        where VM : RendererVMBase, IKeyPlanTableRendererVM<T, KeyPlanEnum>
    {
        /// <summary>
        /// Figures from the latest regen, kept so that the next regen or Detach can remove exactly
        /// these from the document.
        /// </summary>
        private List<vdFigure> _figures = new List<vdFigure>();

        protected KeyPlanTableRenderer(VM vm)
            : base(vm)
        {
        }

        public override vdObjects.vdDocument Document
        {
            set
            {
                // Handlers are removed while the previous document is still set, so replacing the
                // document does not subscribe twice and fire two regens per change.
                if (Document != null)
                {
                    // With an empty property name, the weak-event manager reports every property
                    // of the text properties, not only the height.
                    PropertyChangedEventManager.RemoveHandler(this.ViewModel.Layer.TextProperties, OnTextHeightChanged, string.Empty);
                    this.ViewModel.PropertyChanged -= OnVMPropertyChanged;
                }


                base.Document = value;

                if (Document != null)
                {
                    PropertyChangedEventManager.AddHandler(this.ViewModel.Layer.TextProperties, OnTextHeightChanged, string.Empty);
                    this.ViewModel.PropertyChanged += OnVMPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only the "OptionMonitor" property triggers a rebuild; other view-model changes are
        /// ignored here.
        /// </summary>
        private void OnVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OptionMonitor")
            {
                RegenWithoutZoom();
            }
        }

        private void OnTextHeightChanged(object sender, PropertyChangedEventArgs e)
        {
            RegenWithoutZoom();
        }

        /// <summary>
        /// RegenWithoutZoom stores the new figure extent in ZoomHelper, and the zoom then uses that
        /// extent.
        /// </summary>
        protected override void Regen()
        {
            RegenWithoutZoom();
            Document?.Zoom(ViewModel.ZoomHelper);
        }

        /// <summary>
        /// Hook that runs after the old figures are removed and before any table is built; it does
        /// nothing by default.
        /// </summary>
        protected virtual void PreComputation()
        {

        }

        private void RegenWithoutZoom()
        {
            var data = ViewModel.EntityList?.ToList();
            // A null entity list leaves the previously drawn tables in place.
            if (data is null)
            {
                return;
            }

            RemoveEntities(_figures);
            PreComputation();
            _figures = new List<vdFigure>();
            // Running offset of the next table below the box; each CreateTables call returns the
            // vertical space it used.
            var height = 0d;

            foreach (var entityListElement in data)
            {
                // Item1 labels the title and Item2 supplies the rows; every table shares the same
                // columns and bounding box.
                height += CreateTables(ViewModel.GetSummaryTableColumnEnum(), entityListElement.Item2, GetBoundingBox(true), ViewModel.TableTitle + ":" + entityListElement.Item1, height);
            }

            AddEntities(_figures);
            ViewModel.ZoomHelper.Set(this, new GeneralEntities(_figures).GetBoundingBox());
            Document.Redraw(true);
        }

        /// <summary>
        /// Example: with text height 2 and four columns, the nominal width is 320, so each column
        /// is 80 unless the header texts are wider. The header is 4 high and rows are 3. With 5
        /// rows, the method returns 5*3 + 4*3 = 27.
        /// </summary>
        private double CreateTables(Dictionary<KeyPlanEnum, string> allColumn, List<T> entityList, Box box, string tableTitle, double previousTableHeight)
        {
            var lineCount = entityList.Count();
            var columnCount = allColumn.Count();
            var nominalWidth = ViewModel.Layer.TextProperties.Height * 160;
            // All columns share one width, so the table width is that width times the column
            // count.
            var columnWidth = ComputeColumnWidth(allColumn, nominalWidth / columnCount);
            var width = columnWidth * columnCount;
            var headerHeight = ViewModel.Layer.TextProperties.Height * 2;
            var rowHeight = ViewModel.Layer.TextProperties.Height * 1.5;
            var boxWidth = box.Right - box.Left;
            var centerX = box.Left + boxWidth / 2;
            var leftX = centerX - width / 2;
            // The first table's top edge lies on the box bottom, and each later table starts below
            // the space used by the earlier ones.
            var topY = box.Bottom - previousTableHeight;

            AddLine(new PointD(leftX, topY), new PointD(leftX + width, topY));
            AddLine(new PointD(leftX, topY - headerHeight), new PointD(leftX + width, topY - headerHeight));


            // Draws lineCount + 1 horizontal lines, from the header's lower edge down to the
            // table's bottom border.
            for (var lineNb = 0; lineNb < lineCount + 1; lineNb++)
            {
                var rowY = topY - headerHeight - lineNb * rowHeight;
                AddLine(new PointD(leftX, rowY), new PointD(leftX + width, rowY));
            }


            var colNb = 0;
            foreach (var header in allColumn)
            {
                AddHeader(header.Value, new PointD(leftX + colNb * columnWidth + columnWidth / 2, topY - headerHeight / 2));
                colNb++;
            }

            // Draws columnCount + 1 vertical lines, each running through the header and all rows.
            for (var colNb2 = 0; colNb2 < columnCount + 1; colNb2++)
            {
                var columnX = leftX + colNb2 * columnWidth;
                AddLine(new PointD(columnX, topY), new PointD(columnX, topY - headerHeight - rowHeight * lineCount));
            }

            AddTexts(entityList, allColumn.Keys.ToArray(), leftX, columnWidth, topY, headerHeight, rowHeight);


            // The title sits centred under the table, one header height below the last row.
            var pt = new PointD(leftX + columnCount * columnWidth / 2, topY - headerHeight - rowHeight * lineCount - headerHeight);
            var tableTitleText = AddText(tableTitle, pt);
            tableTitleText.VerJustify = VdConstVerJust.VdTextVerBaseLine;
            tableTitleText.Bold = true;
            tableTitleText.TextLine |= grTextStyleExtra.TextLineFlags.TL_UNDERLINE;
            // Rows plus three header heights: the header row, the gap down to the title and the
            // space below it.
            return lineCount * rowHeight + headerHeight * 3;
        }

        /// <summary>
        /// Header texts are created only to measure them and are never added to the figure list;
        /// the wider of the nominal width and their joint bounding-box width wins.
        /// </summary>
        private double ComputeColumnWidth(Dictionary<KeyPlanEnum, string> allColumn, double nominalWidth)
        {
            var boudningBox = new vdEntities(allColumn.Select(col => CreateText(col.Value)).Cast<vdFigure>().ToArray()).GetBoundingBox(false, false);
            return Math.Max(nominalWidth, boudningBox.Width);
        }

        /// <summary>
        /// Cell centres are offset by half a column and half a row. Column order follows the
        /// dictionary's key order, which is the same order the headers use.
        /// </summary>
        private void AddTexts(List<T> entityList, KeyPlanEnum[] allColumn, double leftX, double columnWidth, double topY, double headerHeight,
            double rowHeight)
        {
            var line = 0;

            foreach (var element in entityList)
            {
                for (var col = 0; col < allColumn.Length; col++)
                {
                    AddText(GetResult(element, allColumn[col]),
                        new PointD(leftX + col * columnWidth + columnWidth / 2, topY - headerHeight - line * rowHeight - rowHeight / 2));
                }

                line++;
            }
        }

        protected abstract string GetResult(T entity, KeyPlanEnum keyPlanEnum);


        /// <summary>
        /// Each line goes on the view model's layer and into the figure list.
        /// </summary>
        private void AddLine(PointD pt1, PointD pt2)
        {
            var line = Create<vdLine>(ViewModel.Layer);
            line.StartPoint = GeometryConvert.ToGPoint(pt1);
            line.EndPoint = GeometryConvert.ToGPoint(pt2);
            _figures.Add(line);
        }

        private void AddHeader(string str, PointD pt)
        {
            var text = CreateText(str);
            text.InsertionPoint = GeometryConvert.ToGPoint(pt);
            _figures.Add(text);
        }

        /// <summary>
        /// Creates a bold text centred on its insertion point without adding it to the figure list;
        /// headers and width measuring both use it.
        /// </summary>
        private vdText CreateText(string str)
        {
            var text = Create<vdText>(ViewModel.Layer);
            text.TextString = str;
            text.Bold = true;
            text.HorJustify = VdConstHorJust.VdTextHorCenter;
            text.VerJustify = VdConstVerJust.VdTextVerCen;
            return text;
        }

        /// <summary>
        /// Unlike headers, cell and title texts are not bold; the title caller gets the text back
        /// so it can restyle it.
        /// </summary>
        private vdText AddText(string str, PointD pt)
        {
            var text = Create<vdText>(ViewModel.Layer);
            text.TextString = str;
            text.InsertionPoint = GeometryConvert.ToGPoint(pt);
            text.HorJustify = VdConstHorJust.VdTextHorCenter;
            text.VerJustify = VdConstVerJust.VdTextVerCen;
            _figures.Add(text);
            return text;
        }

        public override void Detach()
        {
            // Figures are removed before the base detach while the document is still reachable.
            RemoveEntities(_figures);
            base.Detach();
        }
    }
}
