/*
 * Turns a 3D element mesh into contour polylines and elevation labels inside a VectorDraw
 * document. It also switches their layers on and off, toggles single labels by clicking, and
 * copies the result to another document. DrawContourLine keeps the generated segments in
 * ContourData2 together with the mesh, intervals and project settings that produced them, and
 * rebuilds only when one of these changes. Levels come from GetDisplayList and segments from
 * Contour. DrawContourLines groups the segments by rounded elevation and links them into a vertex
 * graph. Traverse then chains that graph into polylines that carry an "elevation" property and a
 * label every twenty vertices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.GraphAlgorithm;
using DALSARIO.NodeBranchCompute.Boost;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities.Logs;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.EW3D.EWEngine.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities.Entity;
using vdControls;
using Vertex = DALSARIO.GraphAlgorithm.Vertex;
using Edge = DALSARIO.GraphAlgorithm.Edge;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using SelectingMode = VectorDraw.Render.RenderSelect.SelectingMode;
    using InterpolationTechnique = DALSARIO.Parameters.EW3D.InterpolationTechnique;
  /// <summary>
  /// Holds the cache key for the contour data (mesh, intervals, interpolation, meshing method,
  /// surveyor point limit) and the visibility flag that every redraw applies to the contour layers.
  /// </summary>
  public class ContourLineDisplayPresenter
  {
    /// <summary>
    /// Minor and major intervals used for the current ContourData2; the single-layer overload sets
    /// the major one to 0.
    /// </summary>
    private double _minorContourInterval;
    private double _majorContourInterval;
    /// <summary>
    /// Set only by ShowContourLine; it starts false, so DrawContourLine leaves the contour layers
    /// off until ShowContourLine(true) has run.
    /// </summary>
    private bool visible;
    private MeshingMethod meshingMethod;
    /// <summary>
    /// Mesh the cached ContourData2 was built from, compared with Equals on each draw.
    /// </summary>
    private ElementCoordinate3D mesh;
    private int maximumSurveyorPoint;

    public Project Project { get; private set; }
    public vdFramedControl VdFrameControl { get; private set; }
    /// <summary>
    /// Always the active document of the framed control, read fresh on each access.
    /// </summary>
    public vdDocument Document { get { return VdFrameControl.BaseControl.ActiveDocument; } }

    /// <summary>
    /// Cached contour segments; null means they must be regenerated on the next draw.
    /// </summary>
    public List<ContourLines> ContourData2 { get; private set; }

    public InterpolationTechnique InterpolationTechnique { get; private set; }



    public ColorTextLayer MajorContour { get; set; }

    public ColorTextLayer MinorContour { get; set; }

    public ColorTextLayer ContourText { get; set; }

    public ContourLineDisplayPresenter(Project project, ColorTextLayer majorContour, ColorTextLayer minorContour, ColorTextLayer contourText,
      vdFramedControl documentControl)
    {
      Project = project;
      MajorContour = majorContour;
      MinorContour = minorContour;
      ContourText = contourText;
      VdFrameControl = documentControl;
    }

    /// <summary>
    /// True when the figure lies on the major, minor or text contour layer, matched by layer name.
    /// </summary>
    private static bool InContourLineLayer(vdFigure figure, Dictionary<SurveyColorLayerEnum, ColorTextLayer> parameter)
    {
      string layerName = figure.Layer.Name;
      return layerName == parameter[SurveyColorLayerEnum.ContourMajor].Name || layerName == parameter[SurveyColorLayerEnum.ContourMinor].Name || layerName == parameter[SurveyColorLayerEnum.ContourText].Name;
    }

    #region Public Method

    public void ToggleContourElevationAt(double x, double y)
    {
      ToggleContourElevationAt(x, y, Document);
    }

    /// <summary>
    /// Clicking a contour polyline adds a label with its stored elevation at the clicked point, and
    /// clicking a contour label removes it. Together these toggle labels.
    /// </summary>
    public void ToggleContourElevationAt(double x, double y, vdDocument document)
    {
      // Entity picking works in screen pixels, so the world point is mapped through
      // World2PixelMatrix before the pick.
      gPoint gPoint = document.World2PixelMatrix.Transform(new gPoint(x, y));
      gPoints gPoints = new gPoints(1);
      gPoints.Add(gPoint);

      vdSelection vdSelection = new vdSelection();
      vdSelection.Select(SelectingMode.CrossingWindow, gPoints);

      vdFigure figure = document.ActiveLayOut.GetEntityFromPoint(new Point((int)gPoint.x, (int)gPoint.y), document.ActiveLayOut.Render.GlobalProperties.PickSize, false);
      if (figure != null)
      {

        Dictionary<SurveyColorLayerEnum, ColorTextLayer> parameter = Project.Parameter.EW3DColorLayers.SurveyLayersDictionary;
        if (InContourLineLayer(figure, parameter))
        {
          if (figure is vdPolyline)
          {
            // Only polylines built by DrawContourLines carry the "elevation" property; the value
            // was stored as an int, so the cast unboxes it directly.
            vdXProperty elevation = ((vdPrimary)figure).XProperties.FindName("elevation");
            if (elevation != null)
            {
              vdText text = DrawContourElevation((int)elevation.PropValue, new PointD(x, y), parameter[SurveyColorLayerEnum.ContourText], document);
              document.Model.Entities.AddItem(text);
            }
          }
          else if (figure is vdText)
          {
            // The picked figure is looked up again by Id in the model entities, so the entity
            // removed is the one held in that collection.
            vdFigure vdFigure = document.Model.Entities.FindFromId(figure.Id);
            document.Model.Entities.RemoveItem(vdFigure);
          }
        }
      }
    }

    public void ShowContourLine(bool visible)
    {
      ShowContourLine(visible, Document);
    }

    /// <summary>
    /// Records the flag for later redraws and switches the three contour layers. A layer whose
    /// parameter has IsVisible false is left as it is, and a layer missing from the document is
    /// skipped.
    /// </summary>
    public void ShowContourLine(bool visible, vdDocument document)
    {
      vdLayers vdLayers = document.Layers;
      Dictionary<SurveyColorLayerEnum, ColorTextLayer> parameter = Project.Parameter.EW3DColorLayers.SurveyLayersDictionary;
      this.visible = visible;
      vdLayer layer = vdLayers.FindName(parameter[SurveyColorLayerEnum.ContourText].Name);
      if (layer != null && parameter[SurveyColorLayerEnum.ContourText].IsVisible)
      {
        layer.On = visible;
      }
      layer = vdLayers.FindName(parameter[SurveyColorLayerEnum.ContourMajor].Name);
      if (layer != null && parameter[SurveyColorLayerEnum.ContourMajor].IsVisible)
      {
        layer.On = visible;
      }
      layer = vdLayers.FindName(parameter[SurveyColorLayerEnum.ContourMinor].Name);
      if (layer != null && parameter[SurveyColorLayerEnum.ContourMinor].IsVisible)
      {
        layer.On = visible;
      }
    }

    public void DrawContourLine(double majorInterval, double minorInterval, ColorTextLayer contourMajor, ColorTextLayer contourMinor, ColorTextLayer contourText, ElementCoordinate3D mesh)
    {
      DrawContourLine(Document, majorInterval, minorInterval, contourMajor, contourMinor, contourText, mesh);
    }

    /// <summary>
    /// Draws contours with separate major and minor layers. Segments are regenerated when the mesh
    /// or intervals change or when the project's interpolation, meshing method or surveyor point
    /// limit differ from those cached. With two or fewer mesh coordinates nothing is regenerated.
    /// Any exception is logged and the draw stops.
    /// </summary>
    public void DrawContourLine(vdDocument document, double majorInterval, double minorInterval, ColorTextLayer contourMajor, ColorTextLayer contourMinor, ColorTextLayer contourText, ElementCoordinate3D mesh)
    {
      if (mesh == null)return;
      if (this.mesh == null || !this.mesh.Equals(mesh))
      {
        this.mesh = mesh;
        ContourData2 = null;
      }

      try
      {
        // Setting ContourData2 to null here forces the regeneration check below to rebuild.
        if (minorInterval != _minorContourInterval || majorInterval != _majorContourInterval)
        {
          _minorContourInterval = minorInterval;
          _majorContourInterval = majorInterval;
          ContourData2 = null;
        }

        if ((ContourData2 == null) || InterpolationTechnique != Project.Parameter.EW3DAnalysis.InterpolationTechnique ||
          meshingMethod != Project.Parameter.EW3DAnalysis.MeshMethod || maximumSurveyorPoint != Project.Parameter.EW3DAnalysis.MaxSurveyorPoints)
        {
          // The settings are stored only when regeneration actually happens, so a mesh that is too
          // small keeps the old key and retries on the next call.
          if (mesh.Coordinates.Count > 2)
          {
            InterpolationTechnique = Project.Parameter.EW3DAnalysis.InterpolationTechnique;
            meshingMethod = Project.Parameter.EW3DAnalysis.MeshMethod;
            maximumSurveyorPoint = Project.Parameter.EW3DAnalysis.MaxSurveyorPoints;
            ContourData2 = GenContourData2(majorInterval, minorInterval, Project.Parameter.EW3DAnalysis.MaxContourInterval);
          }
        }

        if (ContourData2 == null || ContourData2.Count == 0)
          return;

        Dictionary<int, List<LineD>> contourLines = new Dictionary<int, List<LineD>>();
        SortedDictionary<int, HashSet<PointD>> contourPoints = new SortedDictionary<int, HashSet<PointD>>();

        foreach (ContourLines contourLine in ContourData2)
        {
          // Levels are keyed by rounded elevation, so segments whose ZLevel rounds to the same
          // integer share one graph. For example, 99.6 and 100.4 both give 100. Math.Round rounds
          // halves to even, so 12.5 becomes 12.
          int zLevel = (int)Math.Floor(Math.Round(contourLine.ZLevel, 0));
          if (!contourPoints.ContainsKey(zLevel))
          {
            // The set and DrawContourLines' index map both use PointDEqualityComparer(4). This
            // lets segment endpoints resolve to the same deduplicated vertex.
            contourPoints[zLevel] = new HashSet<PointD>(new PointDEqualityComparer(4));
          }
          if (!contourLines.ContainsKey(zLevel))
          {
            contourLines[zLevel] = new List<LineD>();
          }
          contourLine.Points.ForEach(point =>
          {
            contourPoints[zLevel].Add(point);
          });
          contourLine.Lines.ForEach(point =>
          {
            contourLines[zLevel].Add(point);
          });
        }

        foreach (int z in contourPoints.Keys)
        {
          ColorTextLayer lineColor = contourMinor;
          // A level is major when it divides evenly by the major interval. With a major interval
          // of 10, level 120 goes to contourMajor and level 115 to contourMinor.
          if (z % majorInterval == 0)
          {
            lineColor = contourMajor;
          }
          DrawContourLines(document, z, contourLines[z], contourPoints[z], lineColor, contourText);
        }

        vdLayers layers = document.Layers;
        vdLayer txtLayer = layers.FindName(contourText.Name);
        vdLayer vdLayer = layers.FindName(contourMajor.Name);
        vdLayer vdLayer2 = layers.FindName(contourMinor.Name);
        // Layers end up on only when ShowContourLine last passed true and the layer parameter is
        // visible.
        txtLayer.On = visible && contourText.IsVisible;
        vdLayer.On = visible && contourMajor.IsVisible;
        vdLayer2.On = visible && contourMinor.IsVisible;
      }
      catch (Exception ex)
      {
        new ErrorLogger(ex);
      }
    }

    /// <summary>
    /// Single-layer variant. It takes the minor interval from the project ContourInterval, uses no
    /// major interval, draws lines and labels on colorTextLayer, and always targets Document. An
    /// exception here ends the draw with nothing logged.
    /// </summary>
    public void DrawContourLine(ColorTextLayer colorTextLayer, ElementCoordinate3D mesh)
    {
      if (mesh == null)return;
      if (this.mesh == null || !this.mesh.Equals(mesh))
      {
        this.mesh = mesh;
        ContourData2 = null;
      }
      try
      {
        int count = 0;
        count = mesh.Coordinates.Count;
        if (ContourData2 == null || _minorContourInterval != Project.Parameter.EW3DAnalysis.ContourInterval ||
          InterpolationTechnique != Project.Parameter.EW3DAnalysis.InterpolationTechnique || meshingMethod != Project.Parameter.EW3DAnalysis.MeshMethod ||
          maximumSurveyorPoint != Project.Parameter.EW3DAnalysis.MaxSurveyorPoints)
        {
          if (count > 2)
          {
            InterpolationTechnique = Project.Parameter.EW3DAnalysis.InterpolationTechnique;
            meshingMethod = Project.Parameter.EW3DAnalysis.MeshMethod;
            maximumSurveyorPoint = Project.Parameter.EW3DAnalysis.MaxSurveyorPoints;
            _minorContourInterval = Project.Parameter.EW3DAnalysis.ContourInterval;
            // Zeroing the major interval means a later call to the two-layer overload with a
            // nonzero major sees a change and rebuilds.
            _majorContourInterval = 0;
            ContourData2 = GenContourData2(_minorContourInterval, Project.Parameter.EW3DAnalysis.MaxContourInterval);
          }
        }

        if (ContourData2 == null)
          return;

        Dictionary<int, List<LineD>> contourLines = new Dictionary<int, List<LineD>>();
        SortedDictionary<int, HashSet<PointD>> contourPoints = new SortedDictionary<int, HashSet<PointD>>();

        foreach (ContourLines contourLine in ContourData2)
        {
          int zLevel = (int)Math.Round(contourLine.ZLevel, 0);
          if (!contourPoints.ContainsKey(zLevel))
          {
            contourPoints[zLevel] = new HashSet<PointD>(new PointDEqualityComparer(4));
          }
          if (!contourLines.ContainsKey(zLevel))
          {
            contourLines[zLevel] = new List<LineD>();
          }
          contourLine.Points.ForEach(point =>
          {
            contourPoints[zLevel].Add(point);
          });
          contourLine.Lines.ForEach(point =>
          {
            contourLines[zLevel].Add(point);
          });
        }

        foreach (int z in contourPoints.Keys)
        {
          DrawContourLines(Document, z, contourLines[z], contourPoints[z], colorTextLayer, colorTextLayer);
        }
      }
      catch (Exception)
      {
      }
    }

    #endregion Public Method

    #region Push Module to ContourData

    #region 等值线算法
    /// <summary>
    /// Builds the sorted list of elevations to contour. Both interval series start at the rounded
    /// minimum snapped down to a multiple of the interval and stop below the rounded maximum. For
    /// example, with min 103, max 121, minor 5 and major 10, the result is
    /// 100,100,105,110,110,115,120,120, keeping duplicates. Points with NaN Z are ignored, and if
    /// every Z is NaN, Max throws.
    /// </summary>
    private static List<double> GetDisplayList(List<Point3D> pointCloud, double minorInterval, double majorInterval)
    {
      double maxValue = Math.Round(pointCloud.Where(pt => !double.IsNaN(pt.Z)).Max(point => point.Z));
      double minValue = Math.Round(pointCloud.Where(pt => !double.IsNaN(pt.Z)).Min(point => point.Z));
      var displayList = new List<double>();
      for (var i = minValue - (minValue % minorInterval); i < maxValue; i += minorInterval)
      {
        displayList.Add(i);
      }
      // When majorInterval is 0, minValue % 0 is NaN, so the loop condition fails at once and only
      // the minor series is added.
      for (var i = minValue - (minValue % majorInterval); i < maxValue; i += majorInterval)
      {
        displayList.Add(i);
      }
      displayList.Sort();
      return displayList;
    }


    #region Main
    /// <summary>
    /// Returns an empty list when the level list has two or fewer entries or more than
    /// maxIntervals. This keeps flat meshes and overly dense contour requests from reaching the
    /// contour engine.
    /// </summary>
    private List<ContourLines> GenContourData2(double majorInterval, double minorInterval, double maxIntervals)
    {
      var displayList = GetDisplayList(mesh.Coordinates, minorInterval, majorInterval);
      if (displayList.Count <= 2 || displayList.Count > maxIntervals)
      {
        return new List<ContourLines>();
      }
      // The Z values of the mesh coordinates are passed as the field to contour over the mesh
      // elements.
      Contour contour = new Contour(mesh.Coordinates, mesh.Elements, mesh.Coordinates.Select(coord => coord.Z).ToList(), true);


      contour.GenerateContour(displayList);
      return ContourLineConvertor.Convert(contour.Data.Lines);
    }

    private List<ContourLines> GenContourData2(double interval, double maxIntervals)
    {
      // A major interval of 0 makes GetDisplayList produce only the minor series.
      return GenContourData2(0, interval, maxIntervals);
    }

    /// <summary>
    /// Turns one level's loose segments into polylines. Points become vertices indexed by their
    /// list position, and segments become edges. Connected groups are then walked into chains. A
    /// segment endpoint missing from the point set throws KeyNotFoundException through the
    /// dictionary indexer, which ends the caller's draw.
    /// </summary>
    private void DrawContourLines(vdDocument document, int zLevel, List<LineD> lines, HashSet<PointD> points, ColorTextLayer lineColor, ColorTextLayer labelColor)
    {
      List<Vertex> vertexes = new List<Vertex>();
      ISet<Edge> edges = new HashSet<Edge>();
      List<PointD> pointDs = points.ToList();
      Dictionary<PointD, int> pointDVertexIndexMap = new Dictionary<PointD, int>(new PointDEqualityComparer(4));
      for (int i = 0; i < pointDs.Count; i++)
      {
        Vertex vertex = new Vertex(i);
        vertexes.Add(vertex);
        pointDVertexIndexMap.Add(pointDs[i], vertex.Index);
      }

      for (int i = 0; i < lines.Count; i++)
      {
        int startVertexIndex = pointDVertexIndexMap[lines[i].StartPoint];
        int endVertexIndex = pointDVertexIndexMap[lines[i].EndPoint];
        Edge edge = new Edge(vertexes[startVertexIndex], vertexes[endVertexIndex]);
        edges.Add(edge);
      }

      // Each group returned here is handled independently, with its own adjacency and degree
      // tables.
      List<List<Edge>> lineSet = Adaptors<Vertex, Edge>.GroupEdges(edges.ToList());

      foreach (var edgeSet in lineSet)
      {
        Dictionary<Vertex, KeyValuePair<int, int>> degree = new Dictionary<Vertex, KeyValuePair<int, int>>();
        Dictionary<Vertex, List<Vertex>> path = new Dictionary<Vertex, List<Vertex>>();
        foreach (var edge in edgeSet)
        {
          // Edges that start and end at the same vertex are skipped, so a group made only of them
          // has an empty path and is passed over.
          if (edge.StartNode != edge.EndNode)
          {
            if (!path.ContainsKey(edge.StartNode))
            {
              path[edge.StartNode] = new List<Vertex>();
            }
            if (!degree.ContainsKey(edge.StartNode))
            {
              degree[edge.StartNode] = new KeyValuePair<int, int>(0, 0);
            }
            if (!path.ContainsKey(edge.EndNode))
            {
              path[edge.EndNode] = new List<Vertex>();
            }
            if (!degree.ContainsKey(edge.EndNode))
            {
              degree[edge.EndNode] = new KeyValuePair<int, int>(0, 0);
            }
            path[edge.StartNode].Add(edge.EndNode);
            path[edge.EndNode].Add(edge.StartNode);

            // Both halves of the pair count the same thing: the number of edges meeting at the
            // vertex.
            degree[edge.StartNode] = new KeyValuePair<int, int>(degree[edge.StartNode].Key + 1, degree[edge.StartNode].Value + 1);
            degree[edge.EndNode] = new KeyValuePair<int, int>(degree[edge.EndNode].Key + 1, degree[edge.EndNode].Value + 1);
          }
        }
        if (path.Count == 0)
          continue;

        // A vertex with exactly one edge is the end of an open line. Starting there lets the first
        // polyline run the whole line instead of stopping partway.
        List<KeyValuePair<Vertex, KeyValuePair<int, int>>> orderedStartNodes = degree.Where(p => p.Value.Key == 1).ToList();

        Vertex start;
        if (orderedStartNodes.Count() == 0)
        {
          // With no open end the group is made of loops, so any vertex will do as the start.
          start = path.Keys.First();
        }
        else
        {
          KeyValuePair<Vertex, KeyValuePair<int, int>> startVertext = orderedStartNodes[0];
          start = startVertext.Key;
        }

        // push first vdPolyline
        {
          vdXProperty xProperty = new vdXProperty();
          xProperty.Name = "elevation";
          xProperty.PropValue = zLevel;

          vdPolyline polyline = new vdPolyline();
          polyline.SetUnRegisterDocument(document);
          polyline.setDocumentDefaults();
          int skip = 0;
          foreach (var p in Traverse(path, start))
          {
            polyline.VertexList.Add(new gPoint(pointDs[p.Index].X, pointDs[p.Index].Y, zLevel));

            // Labels go on the 2nd, 22nd, 42nd and later vertices of each polyline. A one-vertex
            // polyline therefore gets none.
            if (skip % 20 == 1)
            {
              var text = DrawContourElevation(zLevel, new PointD(pointDs[p.Index].X, pointDs[p.Index].Y), labelColor, document);
              document.Model.Entities.AddItem(text);
            }
            skip++;
          }
          polyline.Layer = document.Layers.FindName(lineColor.Name);
          polyline.XProperties.AddItem(xProperty);
          document.Model.Entities.AddItem(polyline);
        }

        // Traverse removes every edge it walks from the adjacency lists. Once all lists are empty,
        // every edge of the group has been drawn. This loop handles the branches left after the
        // first walk, each starting from a vertex that still has an unused edge.
        while (path.Values.Sum(x => x.Count) != 0)
        {
          KeyValuePair<Vertex, List<Vertex>> kv = path.First(vertex => vertex.Value.Count != 0);

          vdXProperty xProperty = new vdXProperty();
          xProperty.Name = "elevation";
          xProperty.PropValue = zLevel;

          vdPolyline polyline = new vdPolyline();
          polyline.SetUnRegisterDocument(document);
          polyline.setDocumentDefaults();

          int skip = 0;
          foreach (var p in Traverse(path, kv.Value.First()))
          {
            polyline.VertexList.Add(new gPoint(pointDs[p.Index].X, pointDs[p.Index].Y, zLevel));

            if (skip % 20 == 1)
            {
              var text = DrawContourElevation(zLevel, new PointD(pointDs[p.Index].X, pointDs[p.Index].Y), labelColor, document);
              document.Model.Entities.AddItem(text);
            }
            skip++;
          }
          polyline.Layer = document.Layers.FindName(lineColor.Name);
          polyline.XProperties.AddItem(xProperty);
          document.Model.Entities.AddItem(polyline);
        }
      }
    }
    #endregion

    /// <summary>
    /// Walks the adjacency lists from start, yielding vertices until it reaches one with no unused
    /// edge. The queue never holds more than one vertex. Each step removes the edge in both
    /// directions: from the current vertex's list when leaving, and from the next vertex's list on
    /// arrival. A closed loop therefore ends by yielding the start vertex again, which closes the
    /// polyline.
    /// </summary>
    private IEnumerable<Vertex> Traverse(Dictionary<Vertex, List<Vertex>> path, Vertex start)
    {
      Queue<Vertex> linePath = new Queue<Vertex>();
      linePath.Enqueue(start);
      Vertex previous = start;
      while (true)
      {
        var current = linePath.Dequeue();
        var next = current;
        // Removing the edge just arrived by prevents stepping straight back along it. On the first
        // step previous is the start itself, so nothing is removed.
        if (path[current].Contains(previous))
        {
          path[current].Remove(previous);
        }
        previous = current;

        yield return current;
        if (path[current].Count == 0)
        {
          break;
        }
        next = path[current].First();
        path[current].Remove(next);
        linePath.Enqueue(next);
      }
    }

    /// <summary>
    /// The label shows elevation divided by 1000 with up to three decimals and an "m" suffix. For
    /// example, 1250 becomes "1.25m" and 2000 becomes "2m". The text is centred on the point and
    /// placed at the elevation's Z.
    /// </summary>
    private vdText DrawContourElevation(int elevation, PointD position, ColorTextLayer color, vdDocument document)
    {
      string str = (elevation / 1000.0).ToString("0.###") + "m";
      var vdText = CreateVText(color, str, new Point3D(position.X, position.Y, elevation), document);
      vdText.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorCenter;
      vdText.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerCen;
      return vdText;
    }

    /// <summary>
    /// Creates text tied to the document for defaults but not yet added to its entities, so the
    /// caller must add it. Colour, layer and height come from the ColorTextLayer.
    /// </summary>
    private vdText CreateVText(ColorTextLayer colorTextLayer, string zLevel, Point3D txtPosition, vdDocument document)
    {
      vdText vdText = new vdText();
      vdText.SetUnRegisterDocument(document);
      vdText.setDocumentDefaults();
      vdText.TextString = zLevel;
      vdText.PenColor = new vdColor(colorTextLayer.Colour);
      vdText.Layer = document.Layers.FindName(colorTextLayer.Name);
      vdText.InsertionPoint = GeometryConvert.ToGPoint(txtPosition);
      vdText.Height = colorTextLayer.TextHeight;
      return vdText;
    }
    #endregion
    #endregion

    #region Merge Mesh Contour Track
    /// <summary>
    /// The argument is the destination and Document is the source. The destination's contour
    /// entities are cleared first, then those of Document's contour layers are merged in. Passing
    /// Document itself therefore leaves it without contours.
    /// </summary>
    public void CopyContour(vdDocument document)
    {

      EntityHelper.RemoveEntitiesOnLayer(document, MajorContour.Name);
      EntityHelper.RemoveEntitiesOnLayer(document, MinorContour.Name);
      EntityHelper.RemoveEntitiesOnLayer(document, ContourText.Name);


      vdSelection majorContourSet = EntityHelper.GetEntitiesOnLayer(Document, MajorContour.Name);
      vdSelection minorContourSet = EntityHelper.GetEntitiesOnLayer(Document, MinorContour.Name);
      vdSelection contourTextSet = EntityHelper.GetEntitiesOnLayer(Document, ContourText.Name);
      document.MergeSelection(majorContourSet);
      document.MergeSelection(minorContourSet);
      document.MergeSelection(contourTextSet);
    }
    #endregion
  }
}
