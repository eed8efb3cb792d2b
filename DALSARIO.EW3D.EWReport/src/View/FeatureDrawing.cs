/*
 * Base class for one switchable layer of drawing in a VectorDraw document. It holds the document
 * and the shown state, and defines the draw, show, remove and layer-name operations that each
 * feature implements. IsShown changes only through subclasses, in their ShowFeature.
 */
using System;
using System.Collections.Generic;

using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public abstract class FeatureDrawing
    {
        protected FeatureDrawing(vdDocument document)
        {
            this.Document = document;
        }

        public abstract String Name { get; }

        public Boolean IsShown { get; protected set; }

        public vdDocument Document { get; private set; }

        /// <summary>
        /// A layer name not found in the document is ignored without error.
        /// </summary>
        public void SetLayerVisibility(String layerName, Boolean isVisible)
        {
            var layer = Document.Layers.FindName(layerName);
            if (layer == null)
            {
                return;
            }

            layer.On = isVisible;
        }

        public abstract void ShowFeature(Boolean show);

        public abstract void RemoveFeature();

        public abstract List<string> GetLayerNames();

        public abstract void Draw();
    }
}
