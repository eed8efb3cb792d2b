/*
 * Loads an external tracing file into the document as a block, places it as an insert at Origin,
 * and manages its layers, color and draw order. Load builds the block and moves each of its
 * entities onto a prefixed layer. Draw inserts the block and remembers the insert's id in
 * tracingHandle, which SetTracingPosition and Unload rely on. ShowFeature toggles the prefixed
 * layers, and RemoveFeature unloads everything. So the expected order is Load, then Draw, with
 * ShowOnTop, SetMonoColor and ShowFeature used after that.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using DALSARIO.EW3D.Data;
using DALSARIO.Framework.Controls;
using DALSARIO.Geometry;

using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public class TracingFeatureDrawing : FeatureDrawing
    {
        #region Fields

        private Boolean tracingOnTop;

        /// <summary>
        /// Id of the insert that Draw added. Unload sets it to -1 to show that no insert is
        /// tracked.
        /// </summary>
        private Int32 tracingHandle;

        private vdBlock tracingBlock;

        #endregion

        public TracingFeatureDrawing(vdDocument document) : base(document)
        {
            this.TracingLayers = new List<string>();
        }

        public PointD Origin { get; set; }

        public Boolean TracingLoaded { get; private set; }

        public String TracingFilePath { get; private set; }

        public List<String> TracingLayers { get; private set; }

        public Boolean ShowOnTop
        {
            get => this.tracingOnTop;
            set
            {
                this.tracingOnTop = value;
                // Setting the flag immediately reorders an insert that already exists. Without an
                // insert, only the flag is stored.
                this.SetTracingPosition(value);
            }
        }

        public override string Name => FeatureDrawingNames.Tracing;

        public void Load(String tracingFilePath)
        {
            this.tracingBlock = TracingControl.CreateTracingBlock(this.Document, tracingFilePath, TracingInfo.BlockName);
            var layers = new SortedSet<String>();
            foreach (var entity in this.tracingBlock.Entities)
            {
                // Each tracing entity is moved onto a layer named with the tracing prefix, an
                // underscore and its original layer name. This keeps tracing layers apart from the
                // report's own layers and lets ShowFeature switch them as a group.
                entity.Layer = this.Document.Layers.Add(TracingInfo.LayerPrefix + "_" + entity.Layer.Name);
                entity.Layer.On = true;
                // The sorted set removes duplicates, so the layer list holds each name once, in
                // order.
                layers.Add(entity.Layer.Name);
            }

            this.TracingLoaded = true;
            this.TracingFilePath = tracingFilePath;
            // Names are appended to the existing list rather than replacing it; Unload is what
            // clears the list.
            this.TracingLayers.AddRange(layers);
        }

        public void Unload()
        {
            // Removal goes by the stored insert id and the fixed block name. Whichever of the two
            // is already gone is simply skipped.
            var oInsert = Document.Model.Entities.FindFromId(this.tracingHandle);
            if (oInsert != null)
            {
                Document.Model.Entities.RemoveItem(oInsert);
            }

            var oBlock = Document.Blocks.FindName(TracingInfo.BlockName);
            if (oBlock != null)
            {
                Document.Blocks.RemoveItem(oBlock);
            }

            this.tracingHandle = -1;
            this.TracingLoaded = false;
            this.TracingFilePath = String.Empty;
            this.TracingLayers.Clear();
        }

        public void SetMonoColor(Color color)
        {
            var oBlock = Document.Blocks.FindName(TracingInfo.BlockName);
            if (oBlock == null)
            {
                return;
            }

            for (var i = 0; i < oBlock.Entities.Count; i++)
            {
                var figu = oBlock.Entities[i];
                // Color.Empty returns every entity to its layer color. Any other color overrides
                // them all with one fixed pen color.
                figu.PenColor.ByLayer = color == Color.Empty;
                if (color != Color.Empty)
                {
                    figu.PenColor.FromSystemColor(color);
                }

                figu.Update();
            }
        }

        public override void ShowFeature(Boolean show)
        {
            foreach (var layer in this.TracingLayers.Select(p => Document.Layers.FindName(p)))
            {
                layer.On = show;
            }

            this.IsShown = show;
        }

        public override void RemoveFeature()
        {
            this.Unload();
        }

        /// <summary>
        /// Returns the live TracingLayers list rather than a copy, so changes the caller makes
        /// affect this drawing.
        /// </summary>
        public override List<string> GetLayerNames() => this.TracingLayers;

        public override void Draw()
        {
            var oBlock = Document.Blocks.FindName(TracingInfo.BlockName);
            if (oBlock == null && this.tracingBlock != null)
            {
                oBlock = Document.Blocks.FindName(TracingInfo.BlockName);
                this.tracingBlock = null;
            }

            // Without a tracing block in the document there is nothing to insert.
            if (oBlock == null)
            {
                return;
            }

            var insert = new vdInsert();
            // The insert is bound to the document and given its defaults before the block and
            // position are assigned, and only then added to the model.
            insert.SetUnRegisterDocument(Document);
            insert.setDocumentDefaults();
            insert.Block = oBlock;
            insert.InsertionPoint = new VectorDraw.Geometry.gPoint(this.Origin.X,
                                                                   this.Origin.Y);

            Document.Model.Entities.AddItem(insert);
            // The id is stored so that ShowOnTop and Unload can find this insert later.
            this.tracingHandle = insert.Id;
        }

        private void SetTracingPosition(Boolean onTop)
        {
            var entities = Document.Model.Entities;
            var oInsert = entities.FindFromId(this.tracingHandle);
            if (oInsert != null)
            {
                // The negated flag is passed to ChangeOrder, so the insert's draw order in the
                // model follows onTop.
                entities.ChangeOrder(oInsert, !onTop);
            }
        }
    }
}
