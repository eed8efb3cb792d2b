/*
 * Static helpers for a VectorDraw-based drawing UI: they configure a framed control and its
 * document, flatten block inserts into plain entities, save or export drawings as DXF or DWG, move
 * all entities, query snap and mouse positions, and map line types to pen-style constants and
 * back. Each call works on the document or layout passed in, but DefaultStyle also sets one value
 * that belongs to the BaseAction type itself. The export paths meet in SilentExportToDWG, which
 * routes the document's error events through DocGenericError for the duration of a save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;
using VectorDraw.Actions;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using VectorDraw.Serialize;
using System.ComponentModel;
using vdControls;
using VectorDraw.Professional.Constants;

namespace DALSARIO.VectorDrawUtilities
{
    /// <summary>
    /// Stateless apart from the static snap setting in DefaultStyle, so callers can use these
    /// methods in any order on any document.
    /// </summary>
    public static class VDHelper
    {
        #region "DefaultFrame Style"
        /// <summary>
        /// Applies the layout flags of a freshly constructed VDFrameLayoutStyle, then the same
        /// document settings as the two-argument overload.
        /// </summary>
        public static void DefaultStyle(vdFramedControl framedControl)
        {
            DefaultStyle(framedControl, new VDFrameLayoutStyle());
        }
        /// <summary>
        /// Sets panel visibility first, then adjusts the document that the base control currently
        /// has active; a document opened or activated later does not get these settings.
        /// </summary>
        public static void DefaultStyle(vdFramedControl framedControl, VDFrameLayoutStyle style)
        {
            SetLayoutStyle(framedControl, style);
            // --- assum that vDraw refereed is framedControl.BaseControl.ActiveDocument
            var vDraw = framedControl.BaseControl.ActiveDocument;
            // Turns off automatic grips so selecting an entity does not show its grip points.
            vDraw.EnableAutoGripOn = false;
            vDraw.ShowUCSAxis = false;
            // Axis, cross and pick sizes are set to the same value, so the cursor marks and the
            // pick box have one size.
            vDraw.GlobalRenderProperties.AxisSize = 10;
            vDraw.GlobalRenderProperties.CrossSize = 10;
            vDraw.GlobalRenderProperties.PickSize = 10;
            // Transparent selection colors leave the selection window and crossing window
            // unfilled.
            vDraw.GlobalRenderProperties.SelectingCrossColor = System.Drawing.Color.Transparent;
            vDraw.GlobalRenderProperties.SelectingWindowColor = System.Drawing.Color.Transparent;
            vDraw.PenCapsSquare = false;
            vDraw.EnableActiveLayerFrozen = true;
            vDraw.EnableUrls = false;
            // Assigned through the type rather than through this document, so the intersection
            // snap mode applies to every action in the process, not just to this control.
            BaseAction.OsnapCrossPointsAddvalue = OsnapPoints.OsnapCrossPointsAddenum.intersection;
        }
        /// <summary>
        /// Each of the six framed-control panels is switched on or off by its own flag in the
        /// style; a panel whose flag is false is hidden, not left in its previous state.
        /// </summary>
        public static void SetLayoutStyle(vdFramedControl framedControl, VDFrameLayoutStyle style)
        {
            framedControl.SetLayoutStyle(vdFramedControl.LayoutStyle.CommandLine, style.ShowCommandLine);
            framedControl.SetLayoutStyle(vdFramedControl.LayoutStyle.LayoutTab, style.ShowLayoutTab);
            framedControl.SetLayoutStyle(vdFramedControl.LayoutStyle.PropertyGrid, style.ShowPropertyGrid);
            framedControl.SetLayoutStyle(vdFramedControl.LayoutStyle.StatusBar, style.ShowStatusBar);
            framedControl.SetLayoutStyle(vdFramedControl.LayoutStyle.HorizontalScroll, style.ShowHorizontalScroll);
            framedControl.SetLayoutStyle(vdFramedControl.LayoutStyle.VerticalScroll, style.ShowVerticalScroll);
        }
        #endregion

        /// <summary>
        /// Explode all primitives
        /// </summary>
        /// <param name="doc"></param>
        public static void ExplodeAll(vdDocument doc)
        {
            // Collects the flattened result first, so the layout is read completely before it is
            // cleared.
            vdEntities oedt = new vdEntities();
            for (int i = 0; i < doc.ActionLayout.Entities.Count; i++)
            {
                // Every top-level entity goes through Explode, which adds plain figures as they
                // are and replaces inserts with their contents, however deeply the blocks are
                // nested.
                Explode(doc.ActionLayout.Entities[i], oedt);
            }
            // Clearing only after the collection loop keeps the collected entities from being lost
            // along with the layout's list.
            doc.ActiveLayOut.Entities.RemoveAll();
            for (int i = 0; i < oedt.Count; i++)
            {
                doc.ActionLayout.Entities.AddItem(oedt[i]);
            }
        }

        /// <summary>
        /// Explode All to new layer, and everything will be frozen color
        /// </summary>
        /// <param name="doc"></param>
        public static void ExplodeAll(vdDocument doc, string newLayer, Color layerColor)
        {
            // Same flattening as the one-argument overload; after it, every entity is placed on a
            // single layer.
            vdEntities oedt = new vdEntities();
            for (int i = 0; i < doc.ActionLayout.Entities.Count; i++)
            {
                Explode(doc.ActionLayout.Entities[i], oedt);
            }

            // Removes every layer except the one at index 0, counting down so that each removal
            // does not shift layers that have not been visited yet; with three layers, indices 2
            // and 1 are removed and index 0 stays.
            for (int i = doc.Layers.Count - 1; i > 0; i--)
            {
                doc.Layers.RemoveAt(i);
            }
            // An empty newLayer keeps layer 0 as the target; any other name creates that layer
            // with the given pen color.
            var layer = doc.Layers[0];
            if (newLayer != string.Empty)
            {
                layer = doc.Layers.Add(newLayer);
                layer.PenColor = new vdColor(layerColor);
            }

            doc.ActiveLayOut.Entities.RemoveAll();
            for (int i = 0; i < oedt.Count; i++)
            {
                doc.ActionLayout.Entities.AddItem(oedt[i]);
                // Every re-added entity is moved onto the chosen layer and given a ByLayer pen
                // color, so all of them draw in that layer's color.
                oedt[i].Layer = layer;
                oedt[i].PenColor = new vdColor(vdColor.ColorType.ByLayer);
            }
        }

        #region private helper: explode
        /// <summary>
        /// Recursive: an insert is replaced by the figures its Explode call returns, each of which
        /// is exploded again; any other figure is appended to entities unchanged.
        /// </summary>
        private static void Explode(vdFigure item, vdEntities entities)
        {
            if (item is vdInsert)
            {
                // When Explode returns null the method falls through without adding anything, so
                // that insert is left out of entities.
                vdEntities testeds = (item as vdInsert).Explode();
                if (testeds != null)
                {
                    for (int i = 0; i < testeds.Count; i++)
                    {
                        Explode(testeds[i], entities);
                    }
                    // Returns so the insert itself is not added alongside its exploded contents.
                    return;
                }
            }
            else
            {
                entities.AddItem(item);
            }
        }
        #endregion

        #region "Save as"
        /// <summary>
        /// Save as DXF by default
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="fileName"></param>
        public static bool Saveas(vdDocument doc, string fileName, bool purge, VDOutputFileFormatEnum outputFormat)
        {
            // Purging is optional and runs before anything is written.
            if (purge)
            {
                doc.Purge();
            }

            //Fix font path
            for (int i = 0; i < doc.TextStyles.Count; i++)
            {
                // Keeps only the file name of each text style's font, for example
                // "C:\Fonts\simplex.shx" becomes "simplex.shx", so the saved drawing carries no
                // absolute font path.
                var path = System.IO.Path.GetFileName(doc.TextStyles[i].FontFile);
                doc.TextStyles[i].FontFile = path;
            }

            // The version string comes from the chosen format and is also stored on the document
            // before saving.
            doc.Version = outputFormat.GetVersionString();

            var result = false;
            // Any format for which IsDwg is false takes the DXF branch.
            if (outputFormat.IsDwg())
            {
                // ChangeExtension forces the extension to match the branch, so "plan.txt" is
                // written as "plan.dwg" here and as "plan.dxf" below.
                result = vdxFcnv.ConversionUtilities.SaveDwg(doc, System.IO.Path.ChangeExtension(fileName, "dwg"));
            }
            else
            {
                result = doc.SaveAs(System.IO.Path.ChangeExtension(fileName, "dxf"), null, outputFormat.GetVersionString());
            }
            // False means the converter or SaveAs reported failure; no exception is raised for
            // that case here.
            return result;
        }

        #endregion
   

        /// <summary>
        /// Moves every entity of the active layout by gPt; for example, (5, 0, 0) shifts each one 5
        /// units along x.
        /// </summary>
        public static void Transform(vdDocument document, gPoint gPt)
        {
            // A single translation matrix is built once and reused for every entity.
            Matrix moveMatrix = new Matrix();
            moveMatrix.TranslateMatrix(gPt);
            for (int i = 0; i < document.ActiveLayOut.Entities.Count; i++)
            {
                document.ActiveLayOut.Entities[i].Transformby(moveMatrix);
            }
        }

        /// <summary>
        /// Returns true when at least one object-snap point lies within the document's snap size
        /// around gpt, using the document's current snap modes.
        /// </summary>
        public static bool IsSnapPoint(vdDocument doc, gPoint gpt)
        {
            // Pixel2ViewMatrix maps pixels to view coordinates; the clone is what gets inverted,
            // so it maps gpt back to pixel coordinates.
            var mat = (Matrix)doc.ActiveLayOut.Pixel2ViewMatrix.Clone();
            mat.Invert();
            var pt = mat.Transform(gpt);
            // The pixel point is truncated to whole pixels, for example (10.7, 4.2) becomes (10,
            // 4), while the unrounded x and y are also passed as a gPoint.
            var pnts = doc.ActiveLayOut.GetOsnapPoints(new Point((int)pt.x, (int)pt.y), doc.GlobalRenderProperties.OsnapSize, new gPoint(pt.x, pt.y), null, doc.osnapMode, null, false);
            if (pnts != null && pnts.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Exact, case-sensitive name comparison; a null line type or any name not listed gives
        /// ByLayer.
        /// </summary>
        public static Constants.PenStyleConstant GetPenStyle(vdLineType vd)
        {
            if (vd == null)
            {
                return Constants.PenStyleConstant.ByLayer;
            }
            if (vd.Name == "CENTER")
            {
                return Constants.PenStyleConstant.CENTER;
            }
            if (vd.Name == "DASHDOT")
            {
                return Constants.PenStyleConstant.DASHDOT;
            }
            if (vd.Name == "DASHED")
            {
                return Constants.PenStyleConstant.DASHED;
            }
            if (vd.Name == "HIDDEN")
            {
                return Constants.PenStyleConstant.HIDDEN;
            }
            if (vd.Name == "HIDDEN2")
            {
                return Constants.PenStyleConstant.HIDDEN2;
            }
            if (vd.Name == "BORDER")
            {
                return Constants.PenStyleConstant.BORDER;
            }
            if (vd.Name == "BORDER2")
            {
                return Constants.PenStyleConstant.BORDER2;
            }
            if (vd.Name == "BORDERX2")
            {
                return Constants.PenStyleConstant.BORDERX2;
            }
            if (vd.Name == "CENTER2")
            {
                return Constants.PenStyleConstant.CENTER2;
            }
            if (vd.Name == "CENTERX2")
            {
                return Constants.PenStyleConstant.CENTERX2;
            }
            if (vd.Name == "DASHDOT2")
            {
                return Constants.PenStyleConstant.DASHDOT2;
            }
            if (vd.Name == "DASHDOTX2")
            {
                return Constants.PenStyleConstant.DASHDOTX2;
            }
            if (vd.Name == "DASHED2")
            {
                return Constants.PenStyleConstant.DASHED2;
            }
            if (vd.Name == "DASHEDX2")
            {
                return Constants.PenStyleConstant.DASHEDX2;
            }
            if (vd.Name == "DIVIDE")
            {
                return Constants.PenStyleConstant.DIVIDE;
            }
            if (vd.Name == "DIVIDE2")
            {
                return Constants.PenStyleConstant.DIVIDE2;
            }
            if (vd.Name == "DIVIDEX2")
            {
                return Constants.PenStyleConstant.DIVIDEX2;
            }
            if (vd.Name == "DOT")
            {
                return Constants.PenStyleConstant.DOT;
            }
            if (vd.Name == "DOT2")
            {
                return Constants.PenStyleConstant.DOT2;
            }
            if (vd.Name == "DOTX2")
            {
                return Constants.PenStyleConstant.DOTX2;
            }
            if (vd.Name == "HIDDENX2")
            {
                return Constants.PenStyleConstant.HIDDENX2;
            }
            if (vd.Name == "PHANTOM")
            {
                return Constants.PenStyleConstant.PHANTOM;
            }
            if (vd.Name == "PHANTOM2")
            {
                return Constants.PenStyleConstant.PHANTOM2;
            }
            if (vd.Name == "PHANTOMX2")
            {
                return Constants.PenStyleConstant.PHANTOMX2;
            }
            // Both "Continuous" and "SOLID" give Solid.
            if (vd.Name == "Continuous")
            {
                return Constants.PenStyleConstant.Solid;
            }

            if (vd.Name == "BYLAYER")
            {
                return Constants.PenStyleConstant.ByLayer;
            }
            if (vd.Name == "BYBLOCK")
            {
                return Constants.PenStyleConstant.ByBlock;
            }
            // Names ending in 0 map to constants that the names without the suffix share or sit
            // beside, for example "DASHED0" gives the same DASHED as "DASHED".
            if (vd.Name == "DASHED0")
            {
                return Constants.PenStyleConstant.DASHED;
            }
            if (vd.Name == "DOT0")
            {
                return Constants.PenStyleConstant.DOT;
            }
            if (vd.Name == "DASHDOT0")
            {
                return Constants.PenStyleConstant.DashDot;
            }
            if (vd.Name == "DASHDOTDOT0")
            {
                return Constants.PenStyleConstant.DashDotDot;
            }
            if (vd.Name == "INVISIBLE")
            {
                return Constants.PenStyleConstant.Invisible;
            }
            if (vd.Name == "SOLID")
            {
                return Constants.PenStyleConstant.Solid;
            }

            return Constants.PenStyleConstant.ByLayer;
        }
        /// <summary>
        /// Opposite direction to GetPenStyle; a constant that matches none of the checks gives
        /// "SOLID".
        /// </summary>
        public static string GetPenStyleName(Constants.PenStyleConstant p)
        {
            if (p == Constants.PenStyleConstant.CENTER)
            {
                return "CENTER";
            }
            if (p == Constants.PenStyleConstant.DASHDOT)
            {
                return "DASHDOT";
            }
            // Dash and DASHED both give the name "DASHED".
            if (p == Constants.PenStyleConstant.Dash)
            {
                return "DASHED";
            }
            if (p == Constants.PenStyleConstant.DASHED)
            {
                return "DASHED";
            }
            if (p == Constants.PenStyleConstant.HIDDEN)
            {
                return "HIDDEN";
            }
            if (p == Constants.PenStyleConstant.HIDDEN2)
            {
                return "HIDDEN2";
            }
            if (p == Constants.PenStyleConstant.BORDER)
            {
                return "BORDER";
            }
            if (p == Constants.PenStyleConstant.BORDER2)
            {
                return "BORDER2";
            }
            if (p == Constants.PenStyleConstant.BORDERX2)
            {
                return "BORDERX2";
            }
            if (p == Constants.PenStyleConstant.CENTER2)
            {
                return "CENTER2";
            }
            if (p == Constants.PenStyleConstant.CENTERX2)
            {
                return "CENTERX2";
            }
            if (p == Constants.PenStyleConstant.DASHDOT2)
            {
                return "DASHDOT2";
            }
            if (p == Constants.PenStyleConstant.DASHDOTX2)
            {
                return "DASHDOTX2";
            }
            if (p == Constants.PenStyleConstant.DASHED2)
            {
                return "DASHED2";
            }
            if (p == Constants.PenStyleConstant.DASHEDX2)
            {
                return "DASHEDX2";
            }
            if (p == Constants.PenStyleConstant.DIVIDE)
            {
                return "DIVIDE";
            }
            if (p == Constants.PenStyleConstant.DIVIDE2)
            {
                return "DIVIDE2";
            }
            if (p == Constants.PenStyleConstant.DIVIDEX2)
            {
                return "DIVIDEX2";
            }
            if (p == Constants.PenStyleConstant.DOT)
            {
                return "DOT";
            }
            if (p == Constants.PenStyleConstant.DOT2)
            {
                return "DOT2";
            }
            if (p == Constants.PenStyleConstant.DOTX2)
            {
                return "DOTX2";
            }
            if (p == Constants.PenStyleConstant.HIDDENX2)
            {
                return "HIDDENX2";
            }
            if (p == Constants.PenStyleConstant.PHANTOM)
            {
                return "PHANTOM";
            }
            if (p == Constants.PenStyleConstant.PHANTOM2)
            {
                return "PHANTOM2";
            }
            if (p == Constants.PenStyleConstant.PHANTOMX2)
            {
                return "PHANTOMX2";
            }
            // Solid gives "SOLID", so "Continuous" read by GetPenStyle comes back here as "SOLID".
            if (p == Constants.PenStyleConstant.Solid)
            {
                return "SOLID";
            }

            if (p == Constants.PenStyleConstant.ByLayer)
            {
                return "BYLAYER";
            }
            if (p == Constants.PenStyleConstant.ByBlock)
            {
                return "BYBLOCK";
            }
            if (p == Constants.PenStyleConstant.DASHED)
            {
                return "DASHED0";
            }
            if (p == Constants.PenStyleConstant.DOT)
            {
                return "DOT0";
            }
            if (p == Constants.PenStyleConstant.DashDot)
            {
                return "DASHDOT0";
            }
            if (p == Constants.PenStyleConstant.DashDotDot)
            {
                return "DASHDOTDOT0";
            }
            if (p == Constants.PenStyleConstant.Invisible)
            {
                return "INVISIBLE";
            }


            return "SOLID";
        }

        /// <summary>
        /// Get Mouse World Coordinate
        /// </summary>
        /// <returns>World Point, orthomode point, or null</returns>
        public static gPoint GetMousePosition(vdDocument document)
        {
            // Stays null when no action has a snap or ortho point, or when reading the actions
            // throws.
            gPoint result = null;
            try
            {
                // The layout's current action is checked first, then the overall active actions in
                // their collection order.
                IEnumerable<BaseAction> activeActions = new List<BaseAction>() { document.ActiveLayOut.ActiveAction };
                var actions = document.ActiveLayOut.OverAllActiveActions;
                // Concat and Cast are lazy, so the actions collection is only read inside the
                // foreach, which is still within the try.
                if (actions != null)
                    activeActions = activeActions.Concat(actions.Cast<BaseAction>());

                foreach (var act in activeActions)
                {
                    if (act != null)
                    {
                        // Within one action a current snap point wins over the ortho point; it is
                        // converted from view to world coordinates with the snap's own View2World
                        // matrix.
                        if (act.CurrentOsnap != null)
                        {
                            result = act.CurrentOsnap.View2World.Transform(act.CurrentOsnap);
                        }
                        else if (act.OrthoPoint != null)
                        {
                            result = act.OrthoPoint;
                        }
                        else
                            continue;

                        // Stops at the first action that produced a point, so later actions cannot
                        // override it.
                        if (result != null)
                            break;
                    }
                }
            }
            catch
            {
                //in case of ConcurrentModification in overall active actions
            }

            return result;
        }
        /// <summary>
        /// Despite the name, the file type is left to SaveAs with the given filename and version
        /// string.
        /// </summary>
        public static bool SilentExportToDWG(vdDocument vdDocument, string filename, string version)
        {
            // Throws before the document is changed, so a blank name leaves Version as it was.
            if (string.IsNullOrWhiteSpace(filename))
            {
                throw new ArgumentException("Filename is invalid", nameof(filename));
            }

            // The version is set on the document as well as passed to SaveAs.
            vdDocument.Version = version;
            try
            {
                // The handler is attached only for this save, so errors raised while saving reach
                // DocGenericError as a message box.
                vdDocument.GenericError += Doc_GenericError;
                return vdDocument.SaveAs(filename, null, version);
            }
            finally
            {
                // Detaching in finally runs even when SaveAs throws, so repeated exports do not
                // leave handlers attached and show each error more than once.
                vdDocument.GenericError -= Doc_GenericError;
            }
        }

        /// <summary>
        /// Each Description holds a display label and a wildcard pattern separated by "|", the form
        /// a Windows Forms file dialog filter uses. Members get their numeric values from
        /// declaration order, so inserting or reordering members changes any stored integer values.
        /// </summary>
        public enum VDOutputFileFormatEnum
        {
            [System.ComponentModel.Description("DXF 2007 (*.dxf)|*.dxf")]
            DXF2007,
            [System.ComponentModel.Description("DXF 2004 (*.dxf)|*.dxf")]
            DXF2004,
            [System.ComponentModel.Description("DXF 2000 (*.dxf)|*.dxf")]
            DXF2000,
            [System.ComponentModel.Description("DWG (*.dxf)|*.dwg")]
            [Obsolete("Use version-specific member")]
            DWG,
            [System.ComponentModel.Description("DXF 12 (*.dxf)|*.dxf")]
            DXF12,
            [System.ComponentModel.Description("DXF 14 (*.dxf)|*.dxf")]
            DXF14,
            [System.ComponentModel.Description("DXF 2013 (*.dxf)|*.dxf")]
            DXF2013,
            [System.ComponentModel.Description("DXF 2018 (*.dxf)|*.dxf")]
            DXF2018,
            [System.ComponentModel.Description("DXF 2010 (*.dxf)|*.dxf")]
            DXF2010,
            [System.ComponentModel.Description("DWG 2013 (*.dwg)|*.dwg")]
            DWG2013,
            [System.ComponentModel.Description("DWG 2018 (*.dwg)|*.dwg")]
            DWG2018,
            [System.ComponentModel.Description("DWG 2010 (*.dwg)|*.dwg")]
            DWG2010,
            [System.ComponentModel.Description("DWG 2007 (*.dwg)|*.dwg")]
            DWG2007,
            [System.ComponentModel.Description("DWG 2004 (*.dwg)|*.dwg")]
            DWG2004,
            [System.ComponentModel.Description("DWG 2000 (*.dwg)|*.dwg")]
            DWG2000,
            [System.ComponentModel.Description("DWG 12 (*.dwg)|*.dwg")]
            DWG12,
            [System.ComponentModel.Description("VDCL (*.vdcl)|*.vdcl")]
            VDCL,
            [System.ComponentModel.Description("VDML (*.vdml)|*.vdml")]
            VDML,
            [System.ComponentModel.Description("VDF (*.vdf)|*.vdf")]
            VDF,
            [System.ComponentModel.Description("VDI (*.vdi)|*.vdi")]
            VDI,
            [System.ComponentModel.Description("SketchUp (*.skp)|*.skp")]
            SketchUp,
            [System.ComponentModel.Description("Dgn8 (*.dgn)|*.dgn")]
            Dgn8,
            [System.ComponentModel.Description("WMF (*.wmf)|*.wmf")]
            WMF,
            [System.ComponentModel.Description("EMF (*.emf)|*.emf")]
            EMF,
            [System.ComponentModel.Description("BMP (*.bmp)|*.bmp")]
            BMP,
            [System.ComponentModel.Description("GIF (*.gif)|*.gif")]
            GIF,
            [System.ComponentModel.Description("JPG (*.jpg)|*.jpg")]
            JPG,
            [System.ComponentModel.Description("TIF (*.tif)|*.tif")]
            TIF,
            [System.ComponentModel.Description("PNG (*.png)|*.png")]
            PNG,
            [System.ComponentModel.Description("ICO (*.ico)|*.ico")]
            ICO,
            [System.ComponentModel.Description("DWF (*.dwf)|*.dwf")]
            DWF,
            [System.ComponentModel.Description("STL (*.stl)|*.stl")]
            STL_ASCII,
            [System.ComponentModel.Description("PDF (*.pdf)|*.pdf")]
            PDF,
            [System.ComponentModel.Description("SVG (*.svg)|*.svg")]
            SVG,
            [System.ComponentModel.Description("PostScript (*.eps)|*.eps")]
            PostScript
        }
        /// <summary>
        /// Converts the format to its version string and delegates; without an explicit format
        /// DWG2010 is used.
        /// </summary>
        public static bool SilentExportToDWG(vdDocument vdDocument, string filename, VDOutputFileFormatEnum outputFileFormat = VDOutputFileFormatEnum.DWG2010)
        {
            return SilentExportToDWG(vdDocument, filename, outputFileFormat.GetVersionString());
        }

        /// <summary>
        /// Adapts the document's GenericError event to DocGenericError, showing the resulting text
        /// in a Windows Forms message box.
        /// </summary>
        static void Doc_GenericError(object sender, string Membername, string errormessage)
        {
            DocGenericError(Membername, errormessage, (str) =>
            {
                System.Windows.Forms.MessageBox.Show(str);
            });
        }

        /// <summary>
        /// To address end-users's complain about obscure error messages
        /// </summary>
        /// <param name="errorMessage"></param>
        public static void DocGenericError(string memberName, string errorMessage, Action<string> messagebox)
        {
            // The original text is shown unchanged when none of the checks below match.
            var msg = errorMessage;
            // The three exact checks ignore case; each replaces msg, and a later match overrides
            // an earlier one.
            if (errorMessage.Equals("FileUnsupported File Format", StringComparison.OrdinalIgnoreCase))
            {
                msg = "Fail to convert to/from drawing file; (re)installing vdraw converter may help";
            }
            if (errorMessage.Equals("Generic IO Error", StringComparison.OrdinalIgnoreCase))
            {
                msg = "Unable to read/write from/to drawing file; make sure that the file path exists and/or you have the read/write access";
            }
            if (errorMessage.Equals("Missing Libraries", StringComparison.OrdinalIgnoreCase))
            {
                msg = "Installation corrupted; please reinstall the software";
            }
            // Contains is case-sensitive and runs last, so any message mentioning vdDocument.Open
            // ends with this text. errorMessage must not be null, since Equals and Contains are
            // called on it.
            if (errorMessage.Contains("vdDocument.Open"))
            {
                msg = "Unable to open the file. Please send this file to support@vendor.example for further diagnosis";
            }
            // The caller supplies how the text is displayed, which lets code outside Windows Forms
            // reuse the mapping.
            messagebox(msg);
        }

        /// <summary>
        /// Passes an empty name, which the three-argument overload replaces with "drawing.dwg".
        /// </summary>
        public static void ExportAutoCAD(vdDocument vDraw, string initialDir)
        {
            ExportAutoCAD(vDraw, initialDir, "");
        }

        public static void ExportAutoCAD(vdDocument vDraw, string initialDir, string fileName)
        {
            // A null or blank name falls back to "drawing.dwg" as the dialog's suggested name.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = "drawing.dwg";
            }

            var selectedFilterIndex = "";
            // The dialog returns the chosen path and, through the out argument, the selected
            // filter entry as a string.
            var outputFileName = vDraw.GetSaveFileNameDlg(fileName, out selectedFilterIndex);
            // A blank path, as when the dialog is cancelled, ends the export without saving.
            if (string.IsNullOrWhiteSpace(outputFileName))
            {
                return;
            }

            // The dialog's selection string is passed as the version argument, which
            // SilentExportToDWG stores on the document and passes to SaveAs.
            SilentExportToDWG(vDraw, outputFileName, selectedFilterIndex);

        }

        /// <summary>
        /// Converts true colors on every layer and on every entity of each paper layout and the
        /// model space to palette indexes where an exact palette match exists.
        /// </summary>
        private static void ReplaceIndexColors(vdDocument doc)
        {
            // A new vdPalette is used for matching, not the document's own palette.
            var pal = new vdPalette();
            foreach (var layer in doc.Layers)
            {
                ReplaceIndexColor(((vdLayer)layer).PenColor, pal);

            }
            // The model space is appended to the layouts so its entities are processed too.
            foreach (vdLayout lay in doc.LayOuts.Cast<vdLayout>().Concat(new List<vdLayout>() { doc.Model }))
            {
                foreach (vdFigure fig in lay.Entities)
                {
                    ReplaceIndexColor(fig.PenColor, pal);
                    // Hatched figures have three more colors — background, fill and second
                    // gradient color — that get the same conversion.
                    var hf = fig as VectorDraw.Professional.vdObjects.IvdHatchFigure;
                    if (hf != null && hf.HatchProperties != null)
                    {
                        ReplaceIndexColor(hf.HatchProperties.FillBkColor, pal);
                        ReplaceIndexColor(hf.HatchProperties.FillColor, pal);
                        ReplaceIndexColor(hf.HatchProperties.gradientColor2, pal);
                    }
                }
            }
        }
        /// <summary>
        /// Changes col in place and returns nothing; null colors are skipped.
        /// </summary>
        private static void ReplaceIndexColor(vdColor col, vdPalette palette)
        {
            if (col == null)
            {
                return;
            }
            //find the closest color
            if ((int)col.ColorFlag == (int)vdColor.ColorType.ByColor + (int)vdColor.ColorType.ByLayerOff)
            {
                // Only a color whose flag equals the sum of ByColor and ByLayerOff is converted;
                // every other color kind is left as it is.
                var sysColor = col.AsSystemColor();
                for (short j = 0; j < palette.Count; j++)
                {
                    // Needs exact equality of system colors; the first matching palette index
                    // wins, and a color with no exact match keeps its true-color value.
                    if (palette[j].AsSystemColor() == sysColor)
                    {
                        // ByColorIndex is set before ColorIndex, and the loop stops at the first
                        // match.
                        col.ByColorIndex = true;
                        col.ColorIndex = j;
                        break;
                    }
                }
            }
        }

    }
}
