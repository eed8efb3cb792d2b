/*
 * Builds and maintains a VectorDraw drawing whose layers and text styles come from three
 * enum-keyed dictionaries of text, line and solid settings. The constructor switches off undo
 * recording and deletes layouts. It then creates one layer per dictionary entry, named by a prefix
 * plus the enum name, and one text style per text entry, named by its Name. The Create methods
 * build entities through VDraw and tie each one to the matching layer and settings. RefreshLayers
 * re-applies edited dictionary values to those same layers, styles and figures, while
 * ProperScaling and ConstructVdSelectionBox prepare scaled groups of geometry that
 * ArrangeSelections stacks downward with a gap.
 */
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;

namespace DALSARIO.OutputBase.Detailing
{
    /// <summary>
    /// T keys text settings, U line settings and V solid settings. Every enum value passed to a
    /// Create method must be a key of its dictionary, or the indexer throws KeyNotFoundException.
    /// The prefix-plus-enum-name layer naming must stay identical across SetVDrawLayer,
    /// RefreshLayers and the Create methods.
    /// </summary>
    public abstract class VDrawViewBase<T,U,V> : IDisposable where T : struct, Enum where U : struct, Enum where V : struct, Enum
    {
        public VDraw VDraw { get; }
        /// <summary>
        /// The dictionaries are held by reference, so edits to their values show only after
        /// RefreshLayers runs. A key added after construction has no layer, so FindName returns
        /// null for it and RefreshLayers throws.
        /// </summary>
        public Dictionary<U, DetailLineLayer> LineLayers { get; }
        public Dictionary<T, DetailTextLayer> TextLayers { get; }
        public Dictionary<V, DetailSolidLayer> SolidLayers { get; }

        protected VDrawViewBase(VDraw vDraw, Dictionary<U,DetailLineLayer> detailLineLayers, Dictionary<T,DetailTextLayer> textLayers, Dictionary<V,DetailSolidLayer> detailSolidLayers)
        {
            VDraw = vDraw;           
            VDraw.Doc.UndoHistory.PushEnable(false); //取消註册撤销操作
            SolidLayers = detailSolidLayers;
            LineLayers = detailLineLayers;
            TextLayers = textLayers;
            // Runs after all three properties are assigned because Initialization reads them, and
            // the layers must exist before any Create method assigns a layer name.
            Initialization();
        }

        protected double Offset => 40000;
        /// <summary>
        /// Creates a new document text style per text entry; it is called only from Initialization,
        /// while RefreshLayers looks the existing styles up instead.
        /// </summary>
        static void SetTextLayer(VDraw vDraw, Dictionary<T, DetailTextLayer> textLayers)
        {
            AddOrSetTextStyle(vDraw, textLayers, layer => vDraw.Doc.TextStyles.Add(layer.Name));
        }
        /// <summary>
        /// Copies font settings from each DetailTextLayer onto whatever style addOrSet returns, so
        /// creation and refresh share one mapping. Enum-valued settings are cast straight to
        /// VectorDraw flags, so their numeric values must line up. A null style from addOrSet
        /// throws NullReferenceException.
        /// </summary>
        static void AddOrSetTextStyle(VDraw vDraw, Dictionary<T, DetailTextLayer> textLayers, Func<DetailTextLayer, vdTextstyle> addOrSet)
        {
            foreach (var kv in textLayers)
            {
                var vdxTextStyle = addOrSet(kv.Value);
                vdxTextStyle.Bold = kv.Value.Bold;
                vdxTextStyle.FontFile = kv.Value.FontName;
                vdxTextStyle.IsItalic = kv.Value.Italic;
                vdxTextStyle.Extra.TextLine = (VectorDraw.Render.grTextStyleExtra.TextLineFlags)kv.Value.TextLineFlags;
                vdxTextStyle.Flag = (vdTextstyle.TextOrientationFlag)kv.Value.TextStyle;
                vdxTextStyle.WidthFactor = kv.Value.WidthFactor;
            }
        }

        /// <summary>
        /// Stacks the selections downward in enumeration order. The first selection stays put, and
        /// each later one moves straight down so its top sits offset below the previous one's
        /// bottom. For example, if the first ends at bottom 100 and offset is 40, topmostBottom
        /// becomes 60, and a next selection with top 200 moves by -140. Only y changes.
        /// </summary>
        protected void ArrangeSelections<SE>(IEnumerable<SE> selections, double offset, Func<SE, vdSelection> getSelection, Action<SE> metaDataAction)
        {
            double topmostBottom = 0;
            foreach (var item in selections)
            {
                var selection = getSelection(item);
                Box b = selection.GetBoundingBox();
                // Zero marks the first pass, so nothing is moved.
                double translateOffset = (topmostBottom == 0) ? 0 : System.Math.Abs(topmostBottom - b.Top);
                // IDs of texts whose alignment point lies at the origin within Epsilon, collected
                // before the move so those points can be restored afterwards.
                HashSet<int> textVerJustifyToBottomIDList = new() { };
                selection.OfType<vdText>().Where(t => 
                System.Math.Abs(t.AlignmentPoint.x) < Epsilon.Value
                && System.Math.Abs(t.AlignmentPoint.y) < Epsilon.Value
                && System.Math.Abs(t.AlignmentPoint.z) < Epsilon.Value).ToList().ForEach(t => textVerJustifyToBottomIDList.Add(t.Id));
                Matrix translationMatrix = new Matrix();
                translationMatrix.TranslateMatrix(0, -translateOffset, 0);
                selection.Transformby(translationMatrix);
                // Puts the recorded texts' alignment points back to the origin, so the move cannot
                // leave them non-zero. Texts whose alignment point was already non-zero keep what
                // the transform gave them.
                selection.OfType<vdText>().ToList().ForEach(t => 
                {
                    if (textVerJustifyToBottomIDList.Contains(t.Id))
                    {
                        t.AlignmentPoint = new gPoint();
                    }
                });                
                // Bounds are taken again after the move but before metaDataAction, so changes made
                // by the callback do not affect where the next selection lands.
                b = selection.GetBoundingBox();

                metaDataAction(item);
                topmostBottom = b.Bottom - offset;
            }
        }

        /// <summary>
        /// Wraps every figure of scaledObj, plus an invisible rectangle covering their combined
        /// bounds, into one selection. The rectangle is added last and carries i under
        /// virtualBoxKey, so the group's index can be read back from the selection.
        /// </summary>
        protected vdSelection ConstructVdSelectionBox(vdEntities scaledObj, string virtualBoxKey, int i)
        {
            vdSelection vdSelection = new();
            Box b = scaledObj.GetBoundingBox(false, true);
            // Starts at the upper-left corner with a negative height, so the rectangle extends
            // downward. For example, an upper-left of y 50 and height 20 covers y 30 to 50.
            var virtualBox = new vdRect(VDraw.Doc, b.UpperLeft, b.Width, -b.Height, 0)
            {
                visibility = vdFigure.VisibilityEnum.Invisible
            };
            virtualBox.XProperties.Add(virtualBoxKey, i);

            foreach (vdFigure item in scaledObj)
            {
                vdSelection.AddItem(item);
            }
            vdSelection.AddItem(virtualBox);
            return vdSelection;
        }

        /// <summary>
        /// Scales each entity by scale.X horizontally and scale.Y vertically and returns them in a
        /// new collection. Untagged figures come first, then bringToFront-tagged ones, each group
        /// in input order. Text width factors are set to 1 during the transform and restored
        /// afterwards, so each text keeps its original width factor.
        /// </summary>
        protected vdEntities ProperScaling(List<VGeometry> geometries, PointD scale)
        {
            double horzScale = scale.X;
            double vertScale = scale.Y;
            Matrix scaleMatrix = new Matrix();
            scaleMatrix.ScaleMatrix(horzScale, vertScale, 1);

            // Keyed by entity, so the same vdText appearing twice in geometries makes Add throw
            // ArgumentException.
            var textWidthFactor = new Dictionary<vdText, double> { };
            foreach (var entity in geometries)
            {
                if(entity.Me is vdText text)
                {
                    textWidthFactor.Add(text, text.WidthFactor);                 
                    text.WidthFactor = 1;
                }
            }

            //sort primaries by bringToFront xproperty
            List<vdFigure> deferAdd = new();
            List<vdFigure> immediateAdd = new();
            foreach (var entity in geometries)
            {
                EntityTransformation(entity.Me, scaleMatrix, horzScale);
                AddToDifferentList(entity.Me, deferAdd, immediateAdd);
            }
            
            // Restores the saved factors only after every transform, including the dimension and
            // legend handling, has finished.
            foreach (var kv in textWidthFactor)
            {
                kv.Key.WidthFactor = kv.Value;
            }

            // Immediate figures are added first and deferred ones last, so tagged figures follow
            // all untagged ones.
            vdEntities entities = new vdEntities();
            foreach (var fig in immediateAdd)
            {
                entities.Add(fig);
            }
            foreach (var fig in deferAdd)
            {
                entities.Add(fig);
            }

            return entities;
        }
        /// <summary>
        /// Sorts a figure by whether it carries the bringToFront property and removes that
        /// property, so the tag is used up by this one pass.
        /// </summary>
        static void AddToDifferentList(vdFigure entity, List<vdFigure> deferAdd, List<vdFigure> immediateAdd)
        {
            var bringToFront = entity.XProperties.FindName(DrawingMetaXProperty.BringToFront);
            if (bringToFront != null)
            {
                deferAdd.Add(entity);
                entity.XProperties.RemoveItem(bringToFront);
            }
            else
            {
                immediateAdd.Add(entity);
            }
        }

        /// <summary>
        /// Applies the scale matrix, then adjusts hatch patterns, dimension factors and legend
        /// rectangles for the scaled figure.
        /// </summary>
        private void EntityTransformation(vdFigure entity, Matrix scaleMatrix, double horzScale)
        {
            entity.Transformby(scaleMatrix);

            var hatchProp = (entity as IvdHatchFigure)?.HatchProperties;
            if (hatchProp?.HatchPattern != null)
            {
                // Swaps the figure's pattern for the document's pattern of the same name when one
                // exists, so the figure refers to the document's instance. A pattern name the
                // document lacks keeps the figure's own pattern.
                var existPattern = VDraw.Doc.HatchPatterns.FindName(hatchProp.HatchPattern.Name);
                if(existPattern != null)
                {
                    hatchProp.HatchPattern = existPattern;
                }
            }

            // Dimensions use only the horizontal scale: ScaleFactor becomes horzScale, and
            // LinearScaleFactor and Measurement are divided by it. For example, horzScale 2 turns
            // a LinearScaleFactor of 1 into 0.5. A horzScale of 0 gives infinite or NaN factors.
            if (entity is IvdDimension dimension)
            {
                dimension.ScaleFactor = horzScale;
                dimension.LinearScaleFactor *= 1d / horzScale;
                dimension.Measurement *= 1d / horzScale;
            }

            entity.Update(); // force refreence to parent object // if not handle properly it will get error when moving in VDraw
            // A legend-tagged rectangle is reshaped to a width of 1.5 times its height, and the
            // VText stored as the property value shifts by the width change. With width 10 and
            // height 4, the new width is 6 and the text moves 4 left. The value must be a VText,
            // or the cast throws.
            var legendX = entity.XProperties.FindName(DrawingMetaXProperty.Legend);
            if (legendX != null)
            {
                if (entity is vdRect rect)
                {
                    double width = rect.Width;
                    rect.Width = (rect.Height) * 1.5;
                    var vText = (VText)legendX.PropValue;
                    vText.Me.InsertionPoint = new gPoint(vText.Me.InsertionPoint.x + (rect.Width - width), vText.Me.InsertionPoint.y);
                    vText.Me.Update();
                    entity.Update();
                }
                // The tag is removed even when the figure is not a rectangle, so it never survives
                // scaling.
                entity.XProperties.RemoveItem(legendX);
            }
        }

        /// <summary>
        /// Re-applies the current dictionary values to the layers and text styles created at
        /// construction. It also resets justification on text figures and hatch settings on
        /// solid-layer figures, then updates and redraws the document. Lookups use the names
        /// Initialization gave, so a missing layer or style yields null and throws. Figures on line
        /// layers are not touched, so the LineTypeScale copied onto them at creation stays
        /// unchanged.
        /// </summary>
        public void RefreshLayers()
        {
            foreach (var layer in TextLayers)
            {
                VLayer vLayer = VDraw.Layers.FindName("Text_" + layer.Key);
                vLayer.On = layer.Value.IsVisible;
                vLayer.PenSystemColor = layer.Value.PenSystemColor; //不管layer.Value.vLayer有一样的值，因为image deserialization不能update图层颜色

                // Only IvdTextCommon figures get justification; height and rotation set at
                // creation are left alone.
                foreach (vdFigure figure in vLayer.Me.GetReferenceObjects())
                {
                    if (figure is IvdTextCommon vText)
                    {
                        vText.HorJustify = (VdConstHorJust)layer.Value.HorizontalJustified;
                        vText.VerJustify = (VdConstVerJust)layer.Value.VerticalJustified;
                    }
                }
            }

            // Looks styles up by DetailTextLayer.Name, not by the Text_ layer name, and must find
            // every one.
            AddOrSetTextStyle(VDraw, TextLayers, layer => VDraw.Doc.TextStyles.FindName( layer.Name));


            foreach (var layer in LineLayers)
            {
                VLayer vLayer = VDraw.Layers.FindName("Line_" + layer.Key);
                vLayer.On = layer.Value.IsVisible;
                vLayer.PenSystemColor = layer.Value.PenSystemColor; //不管layer.Value.vLayer有一样的值，因为image deserialization不能update图层颜色
                vLayer.LineWeight = (LineWeightConstant)layer.Value.LineWeight;
                vLayer.PenStyle = (PenStyleConstant)layer.Value.PenStyleType;
            }

            foreach (var layer in SolidLayers)
            {
                VLayer vLayer = VDraw.Layers.FindName("Solid_" + layer.Key);
                vLayer.On = layer.Value.IsVisible;
                vLayer.PenSystemColor = layer.Value.PenSystemColor;

                // Every hatch figure on a solid layer gets the layer's scale, colour and pattern.
                // This overrides per-figure values, including patterns swapped in by
                // EntityTransformation.
                foreach (vdFigure figure in vLayer.Me.GetReferenceObjects())
                {
                    if (figure is IvdHatchFigure inspectCkt)
                    {
                        inspectCkt.HatchProperties.HatchScale = layer.Value.HatchScale;
                        inspectCkt.HatchProperties.FillColor.SystemColor =  layer.Value.PenSystemColor;
                        inspectCkt.HatchProperties.HatchPattern = VDraw.GetHatchPattern(layer.Value.HatchPattern).Me;
                    }
                }
            }

            VDraw.Doc.Update();
            VDraw.Doc.Redraw(true);
        }

        /// <summary>
        /// Clears layouts, then creates the layers and then the text styles; the Create methods
        /// depend on both layers and styles existing.
        /// </summary>
        private void Initialization()
        {
            VDraw.Doc.DeleteLayouts();
            SetVDrawLayer(VDraw, LineLayers, TextLayers, SolidLayers);
            SetTextLayer(VDraw, TextLayers);
        }

        /// <summary>
        /// Adds one layer per dictionary entry, named Text_, Line_ or Solid_ followed by the enum
        /// name; for example, a V key Hatch gives Solid_Hatch. Text and solid layers get only
        /// visibility and colour, while line layers also get weight and pen style.
        /// </summary>
        static void SetVDrawLayer(VDraw vDraw, Dictionary<U,DetailLineLayer> detailLineLayers, Dictionary<T,DetailTextLayer> textLayers, Dictionary<V,DetailSolidLayer> solidLayers)
        {
            foreach (var layer in textLayers)
            {
                VLayer vLayer = vDraw.Layers.Add("Text_" + layer.Key);
                vLayer.On = layer.Value.IsVisible;
                vLayer.PenSystemColor = layer.Value.PenSystemColor;
            }

            foreach (var layer in detailLineLayers)
            {
                VLayer vLayer = vDraw.Layers.Add("Line_" + layer.Key);
                vLayer.On = layer.Value.IsVisible;
                vLayer.PenSystemColor = layer.Value.PenSystemColor;
                vLayer.LineWeight = (LineWeightConstant)layer.Value.LineWeight;
                vLayer.PenStyle = (PenStyleConstant)layer.Value.PenStyleType;
            }

            foreach (var layer in solidLayers)
            {
                VLayer vLayer = vDraw.Layers.Add("Solid_" + layer.Key);
                vLayer.On = layer.Value.IsVisible;
                vLayer.PenSystemColor = layer.Value.PenSystemColor;
            }
        }

        /// <summary>
        /// Both overloads end in the four-argument CreateText with a rotation of 0.
        /// </summary>
        public VText CreateText(double x, double y, string txt, T textEnum)
        {
            return CreateText(new PointD(x, y), txt, textEnum);
        }
        public VText CreateText(PointD pt, string txt, T textEnum)
        {
            return CreateText(pt, txt, textEnum, 0);
        }
        public VMText CreateMText(double x, double y, string txt, T textEnum)
        {
            return CreateMText(new PointD(x, y), txt, textEnum);
        }
        /// <summary>
        /// MText gets its layer plus justification, height and style from the text settings. Bold,
        /// width factor, line flags and orientation are applied only to single-line text.
        /// </summary>
        public VMText CreateMText(PointD pt, string txt, T textEnum)
        {
            var vText = VDraw.CreateMText(txt, pt);
            vText.LayerName = "Text_" + textEnum;
            SetTextLayerInfo(vText, textEnum);
            return vText;
        }
        /// <summary>
        /// The layer's TextHeight sets the arrow size, the text height and the creation size.
        /// IsVisible is copied into the dimension's own visibility, which RefreshLayers does not
        /// update later.
        /// </summary>
        public VDimension CreateDimAligned(LineD l1, string dimText, T txtEnum)
        {
            var dim = VDraw.CreateDimAligned(l1, TextLayers[txtEnum].TextHeight);
            dim.DimText = dimText;
            dim.ArrowSize = TextLayers[txtEnum].TextHeight;
            dim.TextHeight = TextLayers[txtEnum].TextHeight;
            dim.Visible = TextLayers[txtEnum].IsVisible ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;

            var textStyleName = TextLayers[txtEnum].Name.ToString();
            dim.TextStyleName = textStyleName;
            dim.Me.TextStyle.Height = 0;
            dim.LayerName = "Text_" + txtEnum.ToString();
            return dim;
        }
        /// <summary>
        /// Halves diameter to get the radius VDraw expects.
        /// </summary>
        public VCircle CreateCircle(PointD pt, double diameter, U lineEnum)
        {
            var circle = VDraw.CreateCircle(pt, diameter / 2);
            circle.LayerName = "Line_" + lineEnum;
            circle.LineTypeScale = LineLayers[lineEnum].LineTypeScale;
            return circle;
        }
        /// <summary>
        /// Differs from CreatePolygon(ptList, U) only in which VDraw builder it calls.
        /// </summary>
        public VPolyline CreatePolygonWithoutHatch(List<PointD> ptList, U lineEnum)
        {
            var polyline = VDraw.CreatePolylineWithoutHatch(ptList);
            polyline.LayerName = "Line_" + lineEnum;
            return polyline;
        }        
        public VPolyline CreatePolygon(List<PointD> ptList, U lineEnum)
        {
            var polyline = VDraw.CreatePolyline(ptList);
            polyline.LayerName = "Line_" + lineEnum;
            return polyline;
        }

        /// <summary>
        /// Pattern-filled polyhatch on a line layer that takes no pattern, scale or colour from the
        /// settings. RefreshLayers does not revisit it, because only figures on Solid_ layers get
        /// hatch updates.
        /// </summary>
        public VPolyhatch CreatePolygon2(List<PointD> ptList, U lineEnum)
        {
            var vPolyHatch = VDraw.CreatePolyHatch(new PolygonD(ptList));
            vPolyHatch.FillMode = FillModeConstant.SingleHatch;
            vPolyHatch.HatchProperties.DrawBoundary = false;
            vPolyHatch.HatchProperties.FillMode = VdConstFill.VdFillModePattern;
            vPolyHatch.LayerName = "Line_" + lineEnum;
            return vPolyHatch;
        }
        /// <summary>
        /// Takes pattern, scale and fill colour from SolidLayers, the same values RefreshLayers
        /// later applies to hatch figures on that Solid_ layer.
        /// </summary>
        public VPolyline CreatePolygon(List<PointD> ptList, V solidEnum)
        {
            var polyline = VDraw.CreatePolygon(ptList);
            polyline.FillMode = FillModeConstant.SingleHatch;
            polyline.HatchProperties.DrawBoundary = false;
            polyline.HatchProperties.FillMode = VdConstFill.VdFillModePattern;
            polyline.HatchProperties.HatchPattern = VDraw.GetHatchPattern(SolidLayers[solidEnum].HatchPattern);
            polyline.HatchProperties.HatchScale = SolidLayers[solidEnum].HatchScale;
            polyline.HatchProperties.FillColor = SolidLayers[solidEnum].PenSystemColor;       
            polyline.LayerName = "Solid_" + solidEnum;
            return polyline;
        }        
        /// <summary>
        /// Same solid settings as CreatePolygon(ptList, V), but built as a polyhatch.
        /// </summary>
        public VPolyhatch CreatePolygon2(List<PointD> ptList, V solidEnum)
        {
            var vPolyHatch = VDraw.CreatePolyHatch(new PolygonD(ptList));
            vPolyHatch.FillMode = FillModeConstant.SingleHatch;

            vPolyHatch.HatchProperties.DrawBoundary = false;
            vPolyHatch.HatchProperties.FillMode = VdConstFill.VdFillModePattern;
            vPolyHatch.HatchProperties.HatchPattern = VDraw.GetHatchPattern(SolidLayers[solidEnum].HatchPattern);
            vPolyHatch.HatchProperties.HatchScale = SolidLayers[solidEnum].HatchScale;
            vPolyHatch.HatchProperties.FillColor = SolidLayers[solidEnum].PenSystemColor;
            vPolyHatch.LayerName = "Solid_" + solidEnum.ToString();
            return vPolyHatch;
        }
        /// <summary>
        /// Sets the pen colour on the rectangle itself and takes pattern and scale from the solid
        /// settings; fill colour and boundary drawing are not set here.
        /// </summary>
        public VRectangle CreateRect(PointD pt, double width, double height,double rot,V solidEnum)
        {
            var rect = VDraw.CreateRect( pt, width,height,rot);
            rect.PenSystemColor = SolidLayers[solidEnum].PenSystemColor;

            rect.HatchProperties.FillMode = VdConstFill.VdFillModePattern;
            rect.HatchProperties.HatchPattern = VDraw.GetHatchPattern(SolidLayers[solidEnum].HatchPattern);
            rect.HatchProperties.HatchScale = SolidLayers[solidEnum].HatchScale;
            rect.LayerName = "Solid_" + solidEnum;
            return rect;
        }
        /// <summary>
        /// Assigns the layer first, then applies the text settings, and passes rotRadian straight
        /// to Rotation last.
        /// </summary>
        public VText CreateText(PointD pt, string txt, T textEnum, double rotRadian)
        {
            var vText = VDraw.CreateText(txt, pt);
            vText.LayerName = "Text_" + textEnum.ToString();
            SetTextLayerInfo(vText, textEnum);            
            vText.Rotation = rotRadian;
            return vText;
        }
        /// <summary>
        /// Applies the style found by DetailTextLayer.Name, plus justification, height, line flags,
        /// width factor, bold and orientation. A Name with no created style leaves Style set to
        /// FindName's null.
        /// </summary>
        protected void SetTextLayerInfo(VText vText, T textEnum)
        {
            var textLayer = TextLayers[textEnum];
            vText.Me.Style = VDraw.Doc.TextStyles.FindName(TextLayers[textEnum].Name);
            vText.Me.VerJustify = (VdConstVerJust)textLayer.VerticalJustified;
            vText.Me.HorJustify = (VdConstHorJust)textLayer.HorizontalJustified;
            vText.Me.Height = textLayer.TextHeight;
            vText.Me.TextLine = (VectorDraw.Render.grTextStyleExtra.TextLineFlags)textLayer.TextLineFlags;
            vText.WidthFactor = textLayer.WidthFactor;
            vText.Me.Bold = textLayer.Bold;
            vText.Me.Flag = (vdText.TextOrientationFlag)textLayer.TextStyle;
        }
        void SetTextLayerInfo(VMText vText, T textEnum)
        {
            vText.VerticalJustify = (TextVerticalJustificationFlag)TextLayers[textEnum].VerticalJustified;
            vText.HorizontalJustify = (TextHorizontalJustificationFlag)TextLayers[textEnum].HorizontalJustified;
            vText.Height = TextLayers[textEnum].TextHeight;
            vText.Me.Style = VDraw.Doc.TextStyles.FindName(TextLayers[textEnum].Name);
        }
        /// <summary>
        /// All line overloads end in the two-point CreateLine, which copies the layer's
        /// LineTypeScale onto the new line.
        /// </summary>
        public VLine CreateLine(LineD l1, U lineEnum)
        {
            return CreateLine(l1.StartPoint, l1.EndPoint, lineEnum);
        }
        public VLine CreateLine(PointD startPt, PointD endPt, U lineENum)
        {
            var line = VDraw.CreateLine(startPt, endPt);
            line.LayerName = "Line_" + lineENum;
            line.LineTypeScale = LineLayers[lineENum].LineTypeScale;
            return line;
        }

        public VLine CreateLine(double startX, double startY, double endX, double endY, U lineEnum)
        {
            return CreateLine(new LineD(startX, startY, endX, endY), lineEnum);
        }
        /// <summary>
        /// Empty virtual hooks for derived classes; nothing in this class attaches them to VDraw
        /// events.
        /// </summary>
        protected virtual void VDraw_DrawAfter(object sender, DrawAfterEventArgs e)
        {

        }
        protected virtual void VDraw_MouseUp(object sender, DALSARIO.VectorDrawUtilities.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Empty virtual, so derived classes can supply their own cleanup.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }

}
