/*
 * Creates figures bound to a document, and finds or removes the figures on a named layer; each
 * layer lookup goes through document.Layers and then a layer filter on a vdSelection.
 */
using DALSARIO.Geometry;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public static class EntityHelper
    {
        /// <summary>
        /// Builds a new figure bound to the document without registering it, then applies the
        /// document's defaults; the caller still has to add it to a collection or block.
        /// </summary>
        public static T GetEntity<T>(vdDocument document) where T : vdFigure, new()
        {
            T entity = new T();
            entity.SetUnRegisterDocument(document);
            entity.setDocumentDefaults();
            return entity;
        }

        /// <summary>
        /// Returns how many figures the layer filter selected, or 0 when no layer has that name,
        /// and removes the selected figures from the model's entities.
        /// </summary>
        public static int RemoveEntitiesOnLayer(vdDocument document, string layerName)
        {
            var layer = document.Layers.FindName(layerName);
            int ret = 0;
            if (layer != null)
            {
                // Create a filter object
                var filter = new vdFilterObject();
                filter.Layers.AddItem(layer.Name);

                // Create a selectionby filter
                var sel = new vdSelection("entitySelection");
                sel.SetUnRegisterDocument(document);
                sel.FilterSelect(filter);
                ret = sel.Count;
                foreach (var tch in sel)
                {
                    document.Model.Entities.RemoveItem(tch);
                }
            }
            return ret;
        }

        /// <summary>
        /// Always returns a selection; when the layer is missing, the selection stays empty and is
        /// not bound to the document.
        /// </summary>
        public static vdSelection GetEntitiesOnLayer(vdDocument document, string layerName)
        {
            var layer = document.Layers.FindName(layerName);
            var sel = new vdSelection("entitySelection");
            if (layer != null)
            {
                // Create a filter object
                var filter = new vdFilterObject();
                filter.Layers.AddItem(layer.Name);

                // Create a selectionby filter
                sel.SetUnRegisterDocument(document);
                sel.FilterSelect(filter);
            }
            return sel;
        }
    }
}
