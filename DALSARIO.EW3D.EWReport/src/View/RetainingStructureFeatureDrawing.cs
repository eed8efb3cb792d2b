/*
 * Draws each visible retaining wall footprint as a closed polyline on a layer for its structure,
 * adds up the footprint areas per structure, then places a legend table below the drawing's
 * extents, or a red notice if no wall was drawn. The layer names and table entity ids collected
 * during Draw are what ShowFeature and RemoveFeature later act on, so Draw has to run first for
 * those calls to reach anything. Entities the table puts on layer "0" cannot be switched with the
 * layers, so they are tracked by id instead.
 */
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public class RetainingStructureFeatureDrawing : FeatureDrawing
    {
        public RetainingStructureFeatureDrawing(vdDocument document) : base(document)
        {
        }

        public RetainingStructures Parameter { get; set; }
        /// <summary>
        /// Each tuple pairs a footprint polygon with its structure. Several polygons may share one
        /// structure, and Draw adds their areas under that single structure.
        /// </summary>
        public List<Tuple<Polygon3D, RetainingStructure>> Walls { get; set; }

        public override string Name => FeatureDrawingNames.RetainingStructures;

        public override void ShowFeature(bool show)
        {
            // Switching a layer off hides every wall polyline and table cell that sits on it.
            foreach (var layer in layerNames.Select(p => Document.Layers.FindName(p)))
            {
                layer.On = show;
            }

            // These ids are the table or notice entities on layer "0", which the layer switch
            // above does not reach, so their visibility is set one entity at a time.
            foreach (var tableId in tableEntities)
            {
                var ent = Document.Model.Entities.FindFromId(tableId);
                if (ent != null)
                {
                    ent.visibility = show ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;
                }
            }

            IsShown = show;
        }

        public override void RemoveFeature()
        {
            foreach (var layer in layerNames.Select(p => Document.Layers.FindName(p)))
            {
                if (layer != null)
                {
                    // Deletes the entities that use the layer. The layers stay in the document;
                    // only the name list is emptied further down.
                    foreach (var obj in layer.GetReferenceObjects())
                    {
                        Document.Model.Entities.RemoveItem(obj);
                    }
                }
            }

            foreach (var tableId in tableEntities)
            {
                var ent = Document.Model.Entities.FindFromId(tableId);
                if (ent != null)
                {
                    Document.Model.Entities.RemoveItem(ent);
                }
            }

            layerNames.Clear();
        }

        public override List<string> GetLayerNames()
        {
            return layerNames;
        }

        private readonly List<string> layerNames = new List<string>();
        /// <summary>
        /// Holds ids of the entities on layer "0" that DrawRetainingWallsInformation created. Each
        /// table insert replaces the list, while the notice branch adds to it.
        /// </summary>
        private List<int> tableEntities = new List<int>();

        public override void Draw()
        {
            if (Walls == null)
            {
                return;
            }

            // Resets the names so the list matches this run only. Entities drawn by an earlier run
            // are left in place.
            layerNames.Clear();
            var retainingWallArea = new Dictionary<RetainingStructure, double>();
            foreach (var wall in Walls)
            {
                var retainingWall = wall.Item2;
                // A hidden structure gets no polyline, no layer name and no area entry, so it is
                // also missing from the table.
                if (retainingWall.Visible)
                {
                    var layer = GetLayer(Document, retainingWall);
                    layerNames.Add(layer.Name);

                    var plyline = EntityHelper.GetEntity<vdPolyline>(Document);
                    // The closed flag joins the last vertex back to the first, which outlines the
                    // footprint.
                    plyline.Flag = VdConstPlineFlag.PlFlagCLOSE;
                    plyline.VertexList.AddRange(GeometryConvert.ToGPoint(wall.Item1.PtList));
                    plyline.Layer = layer;
                    // ByLayer colour and weight let the values GetLayer copies from the structure
                    // take effect.
                    plyline.PenColor = new vdColor(vdColor.ColorType.ByLayer);
                    plyline.LineWeight = VdConstLineWeight.LW_BYLAYER;
                    Document.Model.Entities.AddItem(plyline);

                    // Areas accumulate per structure. For example, polygons of 2 and 3 area units
                    // for one structure give one table row showing 5, before unit conversion.
                    if (!retainingWallArea.ContainsKey(retainingWall))
                    {
                        retainingWallArea.Add(retainingWall, 0);
                    }

                    retainingWallArea[retainingWall] += wall.Item1.Area();
                }
            }

            DrawRetainingWallsInformation(Parameter, retainingWallArea, Document);
        }

        public void DrawRetainingWallsInformation(DALSARIO.Parameters.EW3D.RetainingStructures retainingWalls, Dictionary<RetainingStructure, double> wallArea, vdDocument document)
        {
            // The box already includes the polylines added by Draw. The notice or table goes 20000
            // units below its bottom-left corner.
            var box = document.Model.Entities.GetBoundingBox(true, false);
            // The dictionary is empty when Walls has no visible structure.
            if (wallArea.Count == 0)
            {
                var text = DALSARIO.VectorDrawUtilities.Entity.EntityHelper.GetEntity<vdText>(document);
                text.TextString = "No suitable retaining walls can be proposed";
                text.InsertionPoint = new gPoint(box.Left, box.Bottom - 20000);
                text.PenColor = new vdColor(System.Drawing.Color.Red);
                text.Height = 10000;
                Document.Model.Entities.AddItem(text);

                // ShowFeature and RemoveFeature loop over the list, so the notice branch makes
                // sure it exists here.
                if (tableEntities == null)
                {
                    tableEntities = new List<int>();
                }
                tableEntities.Add(text.Id);
                return;
            }

            var table = new Table();
            table.CellPadding.Bottom = 5000;
            table.CellPadding.Right = 10000;
            table.AddColumn("Retaining Structure", typeof(vdText));
            table.AddColumn("Height (m)", typeof(vdText));
            table.AddColumn("Colour", typeof(vdRect));
            table.AddColumn("Area (m^2)", typeof(vdText));

            // Rows are sorted by the lower bound of each height range, from lowest to highest.
            var orderedItem = from p in wallArea orderby p.Key.Height.Item1 select p;

            foreach (var wall in orderedItem)
            {
                if (wall.Key.Visible)
                {
                    // This returns the layer Draw already created for the structure. The row
                    // therefore shares that layer and is hidden together with its walls.
                    var layer = GetLayer(document, wall.Key);

                    var name = VectorDrawUtilities.Entity.EntityHelper.GetEntity<vdText>(document);
                    name.TextString = wall.Key.Name;
                    name.Height = 10000;
                    name.Layer = layer;

                    var colour = VectorDrawUtilities.Entity.EntityHelper.GetEntity<vdRect>(document);
                    colour.Layer = layer;
                    colour.Width = 10000;
                    colour.Height = 10000;
                    colour.PenColor = new vdColor(System.Drawing.Color.White);
                    colour.PenWidth = 1000;
                    // A solid fill in the structure colour inside a white outline makes the colour
                    // swatch.
                    colour.HatchProperties = new vdHatchProperties() { FillMode = VdConstFill.VdFillModeSolid, FillColor = new vdColor(wall.Key.Color) };

                    var structure = wall.Key;
                    var height = VectorDrawUtilities.Entity.EntityHelper.GetEntity<vdText>(document);
                    // For example, a height of (1.5, 3) is shown as "1.5 < H ≤ 3".
                    height.TextString = $"{structure.Height.Item1} < H ≤ {structure.Height.Item2}";
                    height.Height = 10000;
                    height.Layer = layer;

                    var area = VectorDrawUtilities.Entity.EntityHelper.GetEntity<vdText>(document);
                    // The summed area is converted by MM2toM2 and rounded to three decimal places.
                    area.TextString = Math.Round(DALSARIO.EW3D.EWReport.Presenter.VDrawPresenterUtil.MM2toM2(wall.Value), 3).ToString();
                    area.Height = 10000;
                    area.Layer = layer;

                    table.AddRow(new vdFigure[] { name, height, colour, area });
                }
            }

            // The table layer's name is recorded so ShowFeature and RemoveFeature handle it along
            // with the wall layers.
            var tableLayer = document.Layers.Add("Retaining Wall Table");
            layerNames.Add(tableLayer.Name);
            // Only the inserted entities that landed on layer "0" are kept. Everything else the
            // table created is on tableLayer and is covered by the layer name.
            tableEntities = table.Insert(new gPoint(box.Left, box.Bottom - 20000), document, tableLayer).Where(p => p.Layer.Name == "0").Select(p => p.Id).ToList();
        }

        private vdLayer GetLayer(vdDocument document, RetainingStructure structure)
        {
            // For example, name "Gravity Wall" with height (0, 2) gives the layer
            // "Gravity_Wall_0-2". Structures that share a name and a range share a layer.
            var layerName = structure.Name.Replace(' ', '_');
            layerName = $"{layerName}_{structure.Height.Item1}-{structure.Height.Item2}";
            var layer = document.Layers.FindName(layerName);
            if (layer == null)
            {
                layer = document.Layers.Add(layerName);
            }

            // Colour and line weight are set again on every call, so an existing layer takes the
            // structure's current values.
            layer.PenColor = new vdColor(structure.Color);
            layer.LineWeight = (VdConstLineWeight)structure.LineWeight;

            return layer;
        }
    }
}
