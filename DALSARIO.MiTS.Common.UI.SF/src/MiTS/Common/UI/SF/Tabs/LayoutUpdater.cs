/*
 * Base for layout updaters bound to a view model of type T: Register stores the view and, when its
 * DataContext is a T, subscribes to the model's property changes and layout update requests. A
 * layout request reloads the title block from file, builds a TitleBlockDrawingContext from the
 * title block's paper type, margin and padding, deletes the document's layouts and calls the
 * derived CreateLayOuts to rebuild them. Derived classes use CreateViewPort to add clipped,
 * rotated viewports and UpdatePrinter to set up each layout for printing. Background color changes
 * are copied to the viewports and the model only when the title block has viewports follow the
 * model.
 */
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Plotter;
using DALSARIO.MiTS.Common.UI.SF.Plotters;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public abstract class LayoutUpdater<T> : DefaultLayoutUpdater where T : class, IModelLayoutVM
    {

        /// <summary>
        /// Rebuilt on each layout update request and null until the first one.
        /// </summary>
        protected TitleBlockDrawingContext _tbContext;
        protected T VM { get; set; }

        protected DALSARIO.MiTS.Common.Data.Parameters.TitleBlockInfo TitleBlockData
        {
            get => this.VM.TitleBlock;
        }

        public override void Register(OutputView view, System.Windows.DependencyPropertyChangedEventArgs e) 
        {
            base.Register(view, e);

            // When the DataContext is not a T, VM keeps its previous value and no handlers are
            // attached, so later use of VM or TitleBlockData relies on an earlier registration.
            if (!(view.DataContext is T dt))
                return;

            this.VM = dt;
            this.VM.PropertyChanged += OnPropertyChanged;
            this.VM.LayoutUpdateRequested += OnLayoutUpdateRequest;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(this.VM.BackgroundColor))
            {
                if(TitleBlockData.ViewportBlkColorFollowModel)
                {
                    foreach (vdLayout layout in this._view.Document.LayOuts)
                    {
                        foreach (vdViewport viewport in layout.Entities.OfType<vdViewport>())
                        {
                            viewport.BkColorEx = this.VM.BackgroundColor;
                            viewport.Refresh();
                        }
                    }

                    this._view.Document.Model.BkColorEx = this.VM.BackgroundColor;
                    this._view.Document.Model.Refresh();
                }
            }
        }

        /// <summary>
        /// Uses the stored path when that file exists, otherwise a file of the same name in the
        /// project folder. Example: a missing "x\tb.dwg" with project folder "p" gives "p\tb.dwg".
        /// </summary>
        private string EffectiveFilePath
        {
            get
            {
                if (File.Exists(TitleBlockData.FilePath))
                    return TitleBlockData.FilePath;
                else
                {
                    return Path.Combine(this.VM.ProjectDir, Path.GetFileName(TitleBlockData.FilePath));
                }
            }
        }
        private void OnLayoutUpdateRequest(object sender, EventArgs e)
        {
            if (this._view == null)
                return;

            var filePath = this.EffectiveFilePath;

            //重新讀取Block, 應該很慢
            vdBlock block = _view.Document.Blocks.AddFromFile(filePath, true);

            this._tbContext = new TitleBlockDrawingContext(this._view.Document,
                block, TitleBlockData.PaperType, TitleBlockData.Margin, TitleBlockData.Padding);

            // The old layouts are removed only once the block and context exist, and CreateLayOuts
            // then rebuilds them from _tbContext.
            VDrawExtension.DeleteLayouts(this._view.Document);

            this.CreateLayOuts();
        }

        protected abstract void CreateLayOuts();

        /// <summary>
        /// By default ViewSize is set to the viewport's height; derived classes can override this
        /// and use info to choose another zoom.
        /// </summary>
        protected virtual void SetViewportSize(vdViewport view,IViewportInformation info)
        {
            view.ViewSize = view.Height;
        }

        /// <summary>
        /// Iterator that yields the clip polyline first and the viewport second; the viewport's
        /// center, size, view center, rotation and zoom are set only when the caller asks for the
        /// second item, so callers must enumerate it fully.
        /// </summary>
        protected IEnumerable<vdFigure> CreateViewPort(vdLayout lay, RectangleD vpRectangle, IViewportInformation info)
        {
            vdViewport view = new vdViewport(this._view.Document);
            if(this.TitleBlockData.ViewportBlkColorFollowModel)
            {
                view.BkColorEx = this.VM.BackgroundColor;
            }

            view.ShowUCSAxis = false;

            var clipObj = this.CreateClipObj(lay, vpRectangle);
            // The rectangle is exploded and its first resulting entity is cloned into the document
            // to serve as the polyline clip boundary.
            var ents = clipObj.Explode();
            var pl = ents[0].Clone(this._view.Document) as vdPolyline;
            view.ClipObj = pl;
            pl.PenColor.SystemColor = System.Drawing.Color.Red;
            pl.Invalidate();
            yield return pl;

            view.PenColor.SystemColor = System.Drawing.Color.Red;

            view.Center = vpRectangle.Centroid().ToGPoint();

            //align zoom rect
            {
                view.Height = vpRectangle.Height;
                view.Width = vpRectangle.Width;
            }

            // Fit into the selected zoom area
            view.ViewCenter = info.DrawingCenter.ToGPoint();

            // Rotate the view about its center to the viewport direction
            Matrix rot = new Matrix();
            // Translating to the origin, rotating about Z by the negative viewport direction and
            // translating back makes the rotation pivot on the view center.
            rot.TranslateMatrix(-1.0 * view.ViewCenter);
            rot.RotateAboutAxis(new VectorDraw.Geometry.Vector(0, 0, 1), -info.RotateDir.AngleR);
            rot.TranslateMatrix(view.ViewCenter);

            // The rotation is applied on top of the existing world-to-view matrix, before the size
            // is set and Update runs.
            view.World2ViewMatrix = view.World2ViewMatrix * rot;                       

            SetViewportSize(view, info);
            view.Update();
            yield return view;
        }

        private vdRect CreateClipObj(vdLayout lay, RectangleD rectBound)
        {
            gPoint location = rectBound.Location.ToGPoint();
            return new vdRect(lay.Document, location, rectBound.Width, rectBound.Height, 0);
        }

        /// <summary>
        /// Picks an entry of the printer's paper list by fixed position: A0 takes index 1 and
        /// A0_Plus takes index 3, and any other paper type gives an empty name.
        /// </summary>
        private string GetPaperSize(vdPrint printer, TitleBlockDrawingContext TitleBlockContext)
        {
            StringArray papers = printer.GetPapers();
            switch (TitleBlockContext.PaperType)
            {
                case PaperType.A0:
                    {
                        return papers[1];
                    }

                case PaperType.A0_Plus:
                    {
                        return papers[3];
                    }
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets the layout up for landscape output at 1:1 scale with the context's margins,
        /// truncated to whole hundredths of an inch, then prints to extents and updates the
        /// printer. Example: a left margin of 39.9 becomes 39.
        /// </summary>
        protected void UpdatePrinter(vdLayout lay, TitleBlockDrawingContext TitleBlockContext)
        {
            lay.Printer.PrinterName = "*.pdf";

            var paperName = GetPaperSize(lay.Printer, TitleBlockContext);
            lay.Printer.SelectPaper(paperName);
            lay.Printer.LandScape = true;         
            lay.Printer.PrintScale.Denumerator = 1;
            lay.Printer.PrintScale.Numerator = 1;

            PlotDimSettings viewer = TitleBlockContext.Margin_In_Hundred_Inches;
            lay.Printer.margins = new MARGINS((int)viewer.Left, (int)viewer.Top, (int)viewer.Right, (int)viewer.Bottom);
            lay.Printer.PrintExtents();
            lay.Printer.Update();           
        }
    }
}
