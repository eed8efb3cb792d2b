/*
 * Runs the full clash analysis from the collections and parameters set on this object. The
 * horizontal EntityCollisionAlgorithm runs first and its three groups fill the ClashResult;
 * VerticalClashAnalysis then receives sewers, pipes and drains with both clearances and the same
 * identifier generator.
 */
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection;
using DALSARIO.MiTS.Data.Parameters;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data
{
    public class ClashAnalysis
    {
        readonly ClashAnalysisParams _param;
        /// <summary>
        /// Yields sewers, pipes and drains in that order, skipping any collection that is null.
        /// </summary>
        public IEnumerable<IEnumerable<IPipeClash>> VerticalInputs
        {

            get
            {
                if (Sewers != null) yield return Sewers;
                if (Pipes != null) yield return Pipes;
                if (Drains != null) yield return Drains;
            }
        }

        public IEnumerable<IPipeClash> Pipes { get; set; }
        public IEnumerable<IPipeClash> Drains { get; set; }
        public IEnumerable<IPipeClash> Sewers { get; set; }
        public IEnumerable<IManhole> Manholes { get; set; }
        public IEnumerable<ISump> Sumps { get; set; }

        public ClashAnalysis(ClashAnalysisParams param)
        {
            _param = param;
        }
        public ClashResult Run()
        {
            ClashResult cr = new ClashResult();
            // One generator serves both analyses; horizontal identifiers are drawn from it before
            // the vertical analysis receives it.
            NumericalIDGenerator idGenerator = new NumericalIDGenerator();
            EntityCollisionAlgorithm hCalc = new EntityCollisionAlgorithm(this.Pipes, this.Drains, this.Sewers, this.Manholes,
                this.Sumps,
                _param.HorzClearance, idGenerator);

            var horzClashInfo = hCalc.Compute();
            cr.ManholeSump= horzClashInfo.Item1;
            cr.ManholePipe= horzClashInfo.Item2;
            cr.SumpPipe =horzClashInfo.Item3;

            VerticalClashAnalysis vclashAnalysis = new VerticalClashAnalysis(Sewers, Pipes, Drains,
                _param.HorzClearance, _param.VerticalClearance, idGenerator);
            cr.VerticalClashes = vclashAnalysis.Analyse().ToArray();

            return cr;
        }

    }
}
