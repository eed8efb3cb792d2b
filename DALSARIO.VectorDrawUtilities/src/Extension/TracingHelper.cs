/*
 * Controls tracing blocks found by name. It shows or hides a block's insert in the active layout,
 * switches the block's entities between one fixed colour and layer colours, and removes the
 * inserts, the matching layers and the block itself. The first two methods redraw the document
 * after a change.
 */
using System;
using System.Drawing;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Extension
{
    public static class TracingHelper
    {
        /// <summary>
        /// Only the first insert of the block in the active layout changes, and the redraw happens
        /// only when such an insert is found.
        /// </summary>
        public static void ShowTracingBlock(
            vdDocument doc, string blockName, bool visible)
        {
            var blk = doc.Blocks.FindName(blockName);
            var visibilityOpt = visible ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;
            for (int i = 0; i < doc.ActiveLayOut.Entities.Count; ++i)
            {
                var obj = doc.ActiveLayOut.Entities[i];
                if (obj is vdInsert)
                {
                    var insert = obj as vdInsert;
                    if (insert.Block == blk)
                    {
                        insert.visibility = visibilityOpt;
                        doc.Redraw(true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Monochrome turns off ByLayer and sets each entity's pen to color; turning it off only
        /// restores ByLayer and leaves the stored colour as it was. A missing block returns before
        /// any redraw.
        /// </summary>
        public static void UpdateMonochromeColor(vdDocument doc, string blockName, bool monochrome, Color color)
        {
            var blk = doc.Blocks.FindName(blockName);
            if (blk == null) return;

            if (monochrome)
            {
                for (int j = blk.Entities.Count - 1; j >= 0; --j)
                {
                    var ent = blk.Entities[j];
                    ent.PenColor.ByLayer = false;
                    ent.PenColor.FromSystemColor(color);
                }
            }
            else
            {
                for (int j = blk.Entities.Count - 1; j >= 0; --j)
                {
                    blk.Entities[j].PenColor.ByLayer = true;
                }
            }
            doc.Redraw(true);
        }


        public static void ClearTracingData(vdDocument doc, string blockName, string layerPrefix)
        {
            var blk = doc.Blocks.FindName(blockName);

            // Nothing, layers included, is removed when the block is missing.
            if (blk != null)
            {
                // Walks backwards so that RemoveAt does not shift entities not yet checked.
                for (int i = doc.ActiveLayOut.Entities.Count - 1; i >= 0; --i)
                {
                    var obj = doc.ActiveLayOut.Entities[i];
                    if (obj is vdInsert)
                    {
                        var insert = obj as vdInsert;
                        if (insert.Block == blk)
                        {
                            doc.ActiveLayOut.Entities.RemoveAt(i);
                        }
                    }
                }

                for (int i = doc.Layers.Count - 1; i >= 0; --i)
                {
                    var lyr = doc.Layers[i];
                    // The prefix match ignores case and uses the current culture, so the prefix
                    // "trace" also removes a layer named "TRACE_1".
                    if (lyr.Name.StartsWith(layerPrefix, StringComparison.CurrentCultureIgnoreCase))
                    {
                        doc.Layers.RemoveAt(i);
                    }
                }

                // The block is removed last, after its inserts are gone from the active layout.
                doc.Blocks.RemoveItem(blk);
            }
        }
    }
}
