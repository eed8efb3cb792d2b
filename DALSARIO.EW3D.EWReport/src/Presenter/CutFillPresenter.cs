/*
 * Builds and drives the cut/fill contour display for a project in a VectorDraw view, and fills
 * report header cells. The static factory picks a surface-comparison presenter for as-built
 * analysis, or a platform presenter with retaining structures for the default analysis, and
 * attaches a grid presenter in both cases. The abstract base owns the contour view, a lazily built
 * cut-line drawer and the Generate, Show and Draw cycle, and hands subclass work to OnGenerate,
 * OnShow and OnDraw. Generate runs its work once. Draw then renders the subclass content, then the
 * cut lines, then the grid into the view's current document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.WinForm;
using DALSARIO.Parameters;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.Interface;
using DALSARIO.EW3D.EWReport.RetainingWall;
using DALSARIO.EW3D.EWEngine.Calc;
using System.Data;
using DALSARIO.OutputBase;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.CGAPINet;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public abstract class CutFillPresenter : IViewPresenter, ICutFillContourPresenter
    {
        /// <summary>
        /// Returns null when AnalysisOperation is neither AsBuilt nor Default, so callers must
        /// handle a missing presenter.
        /// </summary>
        public static CutFillPresenter GetPresenter(Project project, VDraw vDraw)
        {
            CutFillPresenter presenter = null;
            if (project.AnalysisOperation == AnalysisOperation.AsBuilt)
            {
                // The as-built path passes an empty boundary list and the total as-built volume as
                // the single unbounded result, so no boundary polygons are drawn.
                presenter = new SurfaceCutFillPresenter(vDraw, project.CutSections.List, new List<PolygonD>(),
                                                        project.AsBuilt.Volume.Total, project.Parameter)
                {
                    CutFillGridPresenter = new AsBuiltCutFillGridPresenter(project.CutFillGridSystem, 
                                                                           project.AsBuilt.Volume.Total, 
                                                                           project.BaseSurface.Mesh, 
                                                                           project.ComparisonSurface.Mesh,
                                                                           project.Parameter.EW3DDetail.DetailCutFillContourLayers)
                };
            }
            else if (project.AnalysisOperation == AnalysisOperation.Default)
            {
                // The default path builds its grid presenter from the zone's scattered points,
                // cast to PointD, and from the platform and sub-platform results.
                var zoneCutFill = project.ZoneCutFill;
                var gridPresenter = new TerrainPlatformCutFillGridPresenter(project.CutFillGridSystem,
                                                                           zoneCutFill.Zone.ScatteredPoints.Select(p => (PointD)p).ToList(),
                                                                           zoneCutFill.CutFillRes.PlatformResult,
                                                                           zoneCutFill.CutFillRes.SubPlatformResReal,
                                                                           project.Parameter.EW3DDetail.DetailCutFillContourLayers);
                // The retaining-structure presenter is tied to the view's document at
                // construction, so its walls go into that document even if the view later changes
                // document.
                var retainingStructures = new RetainingStructuresPresenter(zoneCutFill.TerrainMesh,
                                                                           project.DesignPlatforms,
                                                                           zoneCutFill.CutFillRes.PlatformWithSubPlatforms, 
                                                                           zoneCutFill.Zone.Boundaries, 
                                                                           project.Parameter.EW3DAnalysis,
                                                                           vDraw.Doc);
                presenter = new PlatformCutFillPresenter(vDraw, zoneCutFill.CutFillRes.PlatformResult, zoneCutFill.CutFillRes.SubPlatformResReal, zoneCutFill.Zone.Boundaries, project.CutSections.List, project.Parameter)
                {
                    RetainingStructuresPresenter = retainingStructures,
                    CutFillGridPresenter = gridPresenter
                };
            }
            return presenter;
        }

        /// <summary>
        /// SurfaceCutFillPresenter reads this option to choose between its two render paths.
        /// </summary>
        public CutFillColorEnum CutFillChromeOption { get; set; } = CutFillColorEnum.MonoChromeOnly;

        /// <summary>
        /// Null until the first Draw or Update("CL"), so a Show before that leaves cut-line
        /// visibility untouched.
        /// </summary>
        private CutLineFeatureDrawing cutLineDrawer;
        private readonly Parameter parameter;
        protected CutFillPresenter(VDraw vDraw, List<PolygonD> boundaries, Parameter parameter)
        {
            // Contour layers, background colour and cut-line colour and text height all come from
            // the parameter passed here.
            this.View = new PlatformCutFillContourView(vDraw, parameter.EW3DDetail.DetailCutFillContourLayers)
            {
                BackColor = parameter.EW3DColorLayers.BackColour,
                TextHeight = parameter.EW3DColorLayers[ColorLayerEnum.CutLine].TextHeight,
                CutLineColor = parameter.EW3DColorLayers[ColorLayerEnum.CutLine].Colour,
            };
            this.Boundaries = boundaries;
            this.parameter = parameter;
        }
        public List<PolygonD> Boundaries { get; }

        public int ContourLevel
        {
            // The view's level is truncated to an int when read.
            get => (int)View.ContourLevel;
            set => View.ContourLevel = value;
        }

        public PlatformCutFillContourView View { get; protected set; }
        public List<Data.CutSection> CutLines { get; set; }
        public CutFillGridPresenter CutFillGridPresenter { get; set; }
        public abstract void Remove();
        public void Generate(System.Threading.CancellationToken token)
        {
            if (!this.IsGenerated)
            {
                OnGenerate(token);
                CutFillGridPresenter?.Generate(token);
            }
            this.IsGenerated = true;
        }

        public bool IsGenerated { get; private set; }
        /// <summary>
        /// Recognised codes are "CL" for cut lines, "M" for the mesh and "ShowMultiChrome". A code
        /// that is absent hides its feature, and the full list still goes to OnShow for
        /// subclass-specific codes.
        /// </summary>
        public void Show(IEnumerable<string> items)
        {
            bool isCL = false;
            bool isM = false;
            bool isShowMultiChrome = false;
            foreach (var item in items)
            {
                switch (item)
                {
                    case "CL":
                        isCL = true;
                        break;
                    case "M":
                        isM = true;
                        break;
                    case "ShowMultiChrome":
                        isShowMultiChrome = true;
                        break;
                }
            }
            View.ShowMesh(isM);
            View.ShowCutFillChrome(isShowMultiChrome);
            
            cutLineDrawer?.ShowFeature(isCL);
            OnShow(items);
        }

        /// <summary>
        /// Only "CL" triggers work here, and it redraws the cut lines from the current CutLines.
        /// Any other item is ignored.
        /// </summary>
        public void Update(string item)
        {
            switch (item)
            {
                case "CL":
                    DrawCutLine();
                    break;
            }
        }

        protected abstract void OnShow(IEnumerable<string> items);
        protected abstract void OnGenerate(System.Threading.CancellationToken token);
        protected abstract void OnDraw();

        private void DrawCutLine()
        {

            // The drawer is rebuilt when the view now holds a different document; the old drawer's
            // features are removed from its own document first.
            if (cutLineDrawer == null || (View.VDraw.Doc != cutLineDrawer.Document))
            {
                cutLineDrawer?.RemoveFeature();
                this.cutLineDrawer = new CutLineFeatureDrawing(View.VDraw.Doc);
            }

            // Clearing the previous features before drawing stops repeated calls from stacking
            // duplicate cut lines.
            cutLineDrawer.RemoveFeature();
            cutLineDrawer.CutLines = this.CutLines;
            cutLineDrawer.Color = parameter.EW3DColorLayers[ColorLayerEnum.CutLine].Colour;
            cutLineDrawer.TextHeight = parameter.EW3DColorLayers[ColorLayerEnum.CutLine].TextHeight;
            cutLineDrawer.Draw();
            // Reapplies the drawer's existing visibility state to the newly drawn features, so a
            // redraw keeps a hidden layer hidden.
            cutLineDrawer.ShowFeature(cutLineDrawer.IsShown);
        }

        public void Draw()
        {
            OnDraw();
            DrawCutLine();

            if (CutFillGridPresenter != null)
            {
                // The document is reassigned on each draw so the grid follows whatever document
                // the view currently holds.
                CutFillGridPresenter.Document = View.VDraw.Doc;
                CutFillGridPresenter.Draw();
            }
        }

        public void ZoomAll()
        {
            this.View.ZoomAll();
        }

        public void ZoomExtent()
        {
            this.View.ZoomExtent();
        }

        public void Orthographic()
        {
        }

        public void Perspective()
        {
        }

        public virtual void TopoRender()
        {
        }

        public void ContourRender()
        {
        }

        public void Export(string fileName)
        {
            this.View.Export(fileName);
        }
    }

    public static class PresenterBase
    {
        /// <summary>
        /// The four header tags are first reset to empty, so a disabled option leaves a blank cell
        /// rather than an earlier value. The swell and shrink tags are written only when bankFactor
        /// is non-null and otherwise keep whatever the sheet held.
        /// </summary>
        public static void HeaderSf(DataTable currSheet, ParaReport paraReport, IParaGeneral paraGeneral, BankFactor bankFactor)
        {
            currSheet.SetCellValue("Value", "CompanyName_Tag", "");
            currSheet.SetCellValue("Value", "JobDescription_Tag", "");
            currSheet.SetCellValue("Value", "Designer_Tag", "");
            currSheet.SetCellValue("Value", "Date_Tag", "");

            if (paraReport.ShowCompanyName)
            {
                currSheet.SetCellValue("Value", "CompanyName_Tag", paraGeneral.CompanyName);
            }
            if (paraReport.ShowJobDescription)
            {
                currSheet.SetCellValue("Value", "JobDescription_Tag", paraGeneral.ProjectName);
            }
            if (paraReport.ShowDesignBy)
            {
                currSheet.SetCellValue("Value", "Designer_Tag", paraGeneral.DesignerName);
            }
            if (paraReport.ShowDateTime)
            {
                // Uses local time formatted with the current culture.
                currSheet.SetCellValue("Value", "Date_Tag", DateTime.Now.ToString());
            }
            if (bankFactor != null)
            {
                currSheet.SetCellValue("Value", "SwellFactor_Tag", bankFactor.SoilSwellFactor);
                currSheet.SetCellValue("Value", "ShrinkFactor_Tag", bankFactor.SoilShrinkFactor);
            }
        }

    }
}
