/*
 * Draws elevation-difference contours for a mesh onto three colored layers of a VectorDraw
 * document. Draw first makes sure each layer exists, then clears whatever those layers already
 * hold, and then hands the project, layers, control and mesh to ContourLineDisplayPresenter, which
 * produces the lines. ShowFeature and RemoveFeature both work through layer names, so a layer's
 * entities and its visibility are managed as one unit. Layers, Intervals, Project and Mesh must
 * all be set before Draw runs.
 */
using System.Collections.Generic;
using System.Linq;

using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;

using vdControls;

using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.View
{
    public class ContourFeatureDrawing : FeatureDrawing
    {
        #region Fields

        private readonly vdFramedControl _control;

        #endregion

        /// <summary>
        /// The framed control is kept because the contour presenter needs the control itself, not
        /// just the active document that the base class stores.
        /// </summary>
        public ContourFeatureDrawing(vdFramedControl control) : base(control.BaseControl.ActiveDocument)
        {
            this._control = control;
        }

        public ColorLayers Layers { get; set; }

        public Analysis Intervals { get; set; }

        public Project Project { get; set; }

        public ElementCoordinate3D Mesh { get; set; }

        public override string Name => FeatureDrawingNames.Contours;

        public override void ShowFeature(bool show)
        {
            // Visibility is switched per layer rather than per entity, so anything else placed on
            // these layers is hidden or shown along with the contours.
            foreach (var layer in this.GetLayerNames()
                                      .Select(p => this.Document.Layers.FindName(p)))
            {
                layer.On = show;
            }

            this.IsShown = show;
        }

        public override void RemoveFeature()
        {
            // Every entity that references one of the three contour layers is deleted, whatever
            // drew it.
            foreach (var layer in this.GetLayerNames()
                                      .Select(p => this.Document.Layers.FindName(p)))
            {
                foreach (var refObj in layer.GetReferenceObjects())
                    this.Document.Model.Entities.RemoveItem(refObj);
            }
        }

        /// <summary>
        /// Fixed order of the three contour layers; GetLayerNames, ShowFeature, RemoveFeature and
        /// the layer creation in Draw all enumerate this same sequence.
        /// </summary>
        private IEnumerable< ColorLayer> DrawingLayers
        {
            get
            {
                yield return this.Layers[SurveyColorLayerEnum.Difference20mmLayer];
                yield return this.Layers[SurveyColorLayerEnum.Difference5mmLayer];
                yield return this.Layers[SurveyColorLayerEnum.CompletedArea];
            }
        }

        public override List<string> GetLayerNames() => this.DrawingLayers.Select(l => l.Name).ToList();

        public override void Draw()
        {
            // Layers are created only when missing, so a layer that already exists keeps its
            // current pen color. Creating them first also means RemoveFeature, which looks each
            // layer up by name, finds all three.
            foreach (var layer in this.DrawingLayers)
            {
                if (this.Document.Layers.FindName(layer.Name) == null)
                {
                    var docLayer = this.Document.Layers.Add(layer.Name);
                    docLayer.PenColor.FromRGB(layer.Colour.R, layer.Colour.G, layer.Colour.B);
                }
            }

            // Clearing before drawing keeps repeated calls to Draw from stacking duplicate
            // contours.
            this.RemoveFeature();
            var service = new ContourLineDisplayPresenter(Project,
                                                           Layers[SurveyColorLayerEnum.Difference5mmLayer],
                                                           Layers[SurveyColorLayerEnum.Difference20mmLayer],
                                                           Layers[SurveyColorLayerEnum.CompletedArea],
                                                           this._control);
            var smallInterval = this.Intervals.ContourInterval;
            // The major interval is five times the configured one; for example, a ContourInterval
            // of 0.2 gives 1.0, so every fifth line falls on the large interval.
            var largeInterval = 5 * smallInterval;
            service.DrawContourLine(largeInterval,
                                                 smallInterval,
                                                 this.Layers[SurveyColorLayerEnum.Difference5mmLayer],
                                                 this.Layers[SurveyColorLayerEnum.Difference20mmLayer],
                                                 this.Layers[SurveyColorLayerEnum.CompletedArea],
                                                 this.Mesh);
        }
    }
}
