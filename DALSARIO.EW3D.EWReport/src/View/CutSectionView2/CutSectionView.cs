/*
 * Builds the cut-section view by choosing which drawers draw a section, on top of the generic
 * CutSectionViewBase. GetDrawers yields a fixed sequence: terrain and platform drawers picked by
 * the drawing mode, then the shared drawers, and a warning drawer only when drawing the model
 * alone. The Drawers override passes that sequence through unchanged except for the platform label
 * drawer, which it swaps for the slope-inclusive variant.
 */
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Parameters.EW3D;
using System.Collections.Generic;
using DALSARIO.VectorDrawUtilities.WinForm;
using DALSARIO.Geometry;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    /// <summary>
    /// Inputs handed to the view; CutSectionLabelOrder has no storage of its own and is read
    /// through DetailingLayers.
    /// </summary>
    public class CutSectionParams
    {
        public Detail DetailingLayers { get; set; }
        public RetainingStructures RetainingStructures { get; set; }
        /// <summary>
        /// Throws NullReferenceException when DetailingLayers has not been set.
        /// </summary>
        public List<CutSectionLabel> CutSectionLabelOrder => DetailingLayers.CutSectionLabelOrder;
        public OglArea OglArea { get; set; }
        public double ZInterval { get; set; }
    }

    public class CutSectionView : CutSectionViewBase<DrawingContext>
    {
        /// <summary>
        /// Passed to GetDrawers; it decides whether the warning drawer is added and is forwarded to
        /// the section-information and cut/fill-area drawers.
        /// </summary>
        private readonly bool _onlyModel;

        public CutSectionView(VDraw vDraw, CutSectionParams param, bool onlyModel = true) : base(vDraw, param)
        {
            _onlyModel = onlyModel;
        }

        /// <summary>
        /// Lazy iterator, so every enumeration creates fresh drawer instances and uses the DrawMode
        /// current at that moment.
        /// </summary>
        protected override IEnumerable<ICutSectionDrawer<DrawingContext>> Drawers
        {
            get
            {
                foreach (var drawer in GetDrawers(DrawMode, _onlyModel))
                {
                    // Swapping inside the loop keeps the replacement in the same position as the
                    // default label drawer.
                    if (drawer is DefaultPlatformLabelDrawer)
                        yield return new SlopeInclusivePlaformLabelDrawer();
                    else
                        yield return drawer;
                }
            }
        }

        /// <summary>
        /// Drawers are yielded in exactly this sequence, and only the first two differ between
        /// Normal and every other mode.
        /// </summary>
        public static IEnumerable<ICutSectionDrawer<DrawingContext>> GetDrawers(DrawingMode mode, bool onlyModel)
        {
            if (mode == DrawingMode.Normal)
            {
                yield return new CutSectionView2.Drawers.Normal.TerrainDrawer();
                yield return new CutSectionView2.Drawers.Normal.PlatformDrawer();
            }
            else
            {
                yield return new CutSectionView2.Drawers.SurfaceComparison.TerrainDrawer();
                yield return new CutSectionView2.Drawers.SurfaceComparison.PlatformDrawer();
            }

            yield return new DefaultGroundLevelDrawer();
            yield return new DefaultEarthworksDrawer();
            yield return new DefaultRetainingWallDrawer();
            yield return new DefaultDotBoundaryDrawer();
            yield return new DefaultHeightIndicatorDrawer();
            yield return new DefaultPlatformLabelDrawer();
            yield return new DefaultBoundaryDrawer();
            yield return new CutSectionView2.Drawers.TableDefinition();
            yield return new CutSectionView2.Drawers.Labeler();
            yield return new DefaultTableDrawer();
            yield return new DefaultSectionInformationDrawer(onlyModel);
            yield return new DefaultCutFillAreaDrawer(onlyModel);
            yield return new DefaultCenterlineDrawer();

            // When onlyModel is false the sequence ends with the centerline drawer.
            if (onlyModel)
            {
                yield return new DefaultWarningMessageDrawer();
            }
        }

        /// <summary>
        /// No extra state is needed, so the base context is returned as is.
        /// </summary>
        protected override DrawingContext GetDrawingContext(DrawingContext basicContext)
        {
            return basicContext;
        }
    }
}
