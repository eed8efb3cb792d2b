/*
 * Shared base for cut/fill grid presenters. It holds the current grid with its interval, angle and
 * offset, regenerates the grid through a generator and options supplied by a subclass, and draws
 * it into a VectorDraw document. Generate calls the subclass hooks in a fixed order:
 * OnPreGenerate, then GetGenerationOption, then GetGridGenerator. Draw must run with Document set
 * before Show is called, because Draw is what creates the drawer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.Interface;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    public abstract class CutFillGridPresenter : ICutFillContourPresenter
    {
        /// <summary>
        /// Replaced by a new grid when generation starts from an empty grid; otherwise the
        /// generator fills it in place.
        /// </summary>
        private Grid grid;
        private readonly Dictionary<CutFillContourLayers, DetailCutFillContour> parameter;

        /// <summary>
        /// 绘制
        /// </summary>
        private GridFeatureDrawing drawer;
        /// <summary>
        ///     起始点偏移
        /// </summary>
        private PointD currOffset;

        /// <summary>
        ///     网格尺寸
        /// </summary>
        private int currentInterval;

        /// <summary>
        ///     角度
        /// </summary>
        private double currentAngle;

        protected CutFillGridPresenter(CutFillGridSystem gridSystem,Dictionary<CutFillContourLayers,DetailCutFillContour> parameter)
        {
            this.parameter = parameter;
            // An empty grid system starts with interval 0, so a parameterless Generate does
            // nothing until a non-zero interval is given. A saved system restores its grid,
            // interval and angle, while the offset stays at its default.
            if (gridSystem.IsEmpty)
            {
                this.grid = new Grid(new List<LineD>(),new List<LineD>(), new List<PointD>());
                this.currentInterval = 0;
                this.currentAngle = 0;
            }
            else
            {
                this.grid = Grid.FromCutFillGridSystem(gridSystem);
                this.currentInterval = gridSystem.Interval;
                this.currentAngle = gridSystem.Angle;
            }
        }

        #region Drawing features

        /// <summary>
        /// 当前文档
        /// </summary>
        public vdDocument Document { get; set; }

        #endregion

        #region ICutFillContourPresenter接口

        /// <summary>
        ///     垂直线
        /// </summary>
        public List<LineD> VerticalLines => this.grid.XLine;

        /// <summary>
        ///     水平线
        /// </summary>
        public List<LineD> HorizontalLines => this.grid.YLine;

        /// <summary>
        ///     方格点
        /// </summary>
        public List<PointD> MarkPoints => this.grid.Value.Keys.ToList();

        protected abstract GridGenerator GetGridGenerator();

        protected virtual void OnPreGenerate()
        {
        }

        public void Generate(double angle, int interval, PointD offset, CancellationToken token = default)
        {
            // A change of interval, of offset, or of angle by more than Epsilon.Value empties the
            // existing grid, so the generator below builds a new one. With unchanged settings the
            // existing points are kept and updated in place.
            if (interval != this.currentInterval ||
                Math.Abs(angle - this.currentAngle) > Epsilon.Value ||
                this.currOffset != offset)
            {
                this.grid.Value.Clear();
                this.grid.XLine.Clear();
                this.grid.YLine.Clear();
            }

            // A zero interval stops here, after any clearing above, without storing the settings,
            // so the previous interval, angle and offset remain current.
            if (interval == 0)
            {
                return;
            }

            this.currentInterval = interval;
            this.currentAngle = angle;
            this.currOffset = offset;
            // Must run before GetGridGenerator, because a subclass may create its generator lazily
            // in this hook.
            OnPreGenerate();
            GridOption option = GetGenerationOption(interval, angle, offset, token);
            GridGenerator generator = GetGridGenerator();
            if (this.grid.Value.Count != 0)
            {
                generator.Generate(option, this.grid);
            }
            else
            {
                this.grid = generator.Generate(option, token);
            }
        }

        /// <summary>
        /// Reuses the stored settings, so an existing grid is refreshed in place rather than
        /// rebuilt.
        /// </summary>
        public void Generate(CancellationToken token = default)
        {
            Generate(this.currentAngle, this.currentInterval, this.currOffset, token);
        }

        public void Show(IEnumerable<string> items)
        {
            // Visibility follows whether the item list contains the key "CFG"; drawer exists only
            // after Draw has run.
            bool show = items.Contains("CFG");
            this.drawer.ShowFeature(show);
        }

        public void Update(string item)
        {
        }

        protected abstract GridOption GetGenerationOption(int interval, double angle, PointD offset, CancellationToken token = default);

        public void Draw()
        {
            if (this.Document is null)
            {
                return;
            }

            // The drawer is bound to the first Document seen and is not rebuilt if Document
            // changes later.
            if (this.drawer == null)
            {
                this.drawer = new GridFeatureDrawing(this.Document);
            }

            this.drawer.Parameter = this.parameter;
            // Previously drawn features are removed before every draw, so a grid with no vertical
            // lines leaves nothing drawn.
            this.drawer.RemoveFeature();
            if (this.grid.XLine.Count == 0)
            {
                return;
            }

            this.drawer.Grid = this.grid;
            this.drawer.ShowFeature(true);
            this.drawer.Draw();
        }

        public void Remove()
        {
            // Does nothing if Draw never created a drawer.
            this.drawer?.RemoveFeature();
        }

        #endregion
    }
}
