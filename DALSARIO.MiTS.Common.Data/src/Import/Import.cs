/*
 * Selects polyline, line, text, multiline text and circle figures on chosen layers of a VectorDraw
 * document and turns them into 3D polygons through ImporterHelper. It then maps each vertex to a
 * 2D polygon point. The importer either opens a file or takes a loaded document and passes its
 * options to ObtainPolygonalSelection. Each vertex goes through TransformPoint and is then offset
 * by Origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.MiTS.Common.Data.Import;

public abstract class ShapeImportOptions
{
    protected ShapeImportOptions(IEnumerable<string> layerNames)
    {
        LayerNames = layerNames;
    }

    public double CircleRadiusTolerance { get; set; }

    public double Tolerance { get; set; }

    public IEnumerable<string> LayerNames { get; set; }

    public PointD Origin { get; set; }
    
    public PolylineImportEnum PolylineImportEnum { get; set; }
}

public class Polygon2DImportOptions(IEnumerable<string> layerNames)
    : ShapeImportOptions(layerNames)
{
    /// <summary>
    /// The identity default means points are only shifted by Origin unless a caller sets a
    /// transform.
    /// </summary>
    public Func<PointD, PointD> TransformPoint { get; set; } = p => p;
}

public static class SelectionHelper
{
    public static IEnumerable<string> ObtainVdLayerNames(vdDocument document, IEnumerable<string> vmNames) =>
        vmNames;

    public static (List<vdFigure> sVisibleFigures, IEnumerable<Polygon3D>) ObtainPolygonalSelection(
        object drawingDocument, ShapeImportOptions importOptions)
    {
        var enumerable = importOptions.LayerNames;
        // An object that is not a vdDocument, or an empty layer list, gives empty results instead
        // of an error.
        var vdDocument = drawingDocument as vdDocument;
        var layerNames = enumerable as string[] ?? enumerable.ToArray();
        if (vdDocument is null
            || !layerNames.Any())
            return ([], new List<Polygon3D>());
        var layers = ObtainVdLayerNames(vdDocument, layerNames).ToList();
        var filterObject = new vdFilterObject();
        filterObject.Types.AddItem(nameof(vdPolyline));
        filterObject.Types.AddItem(nameof(vdLine));
        filterObject.Types.AddItem(nameof(vdText));
        filterObject.Types.AddItem(nameof(vdMText));
        filterObject.Types.AddItem(nameof(vdCircle));
        foreach (var layerName in layers)
            filterObject.Layers.AddItem(layerName);

        var selectedFigures = vdDocument.Select(filterObject);
        var polygons = ImporterHelper.GetPolygon(
            selectedFigures, importOptions.Tolerance, importOptions.CircleRadiusTolerance, importOptions.PolylineImportEnum);
        return (selectedFigures, polygons);
    }
}

public class VdDrawing2DPolygonSourceImporter : IDrawingSource2DPolygonImporter
{
    public IEnumerable<PolygonD> Import(string filePath, Polygon2DImportOptions options)
    {
        // If Open fails, NotSupportedException is thrown.
        var doc = new VectorDraw.Professional.Components.vdDocumentComponent().detach();
        if (doc.Open(filePath))
            return Import(doc, options);

        throw new NotSupportedException("File cannot be opened");
    }

    public IEnumerable<PolygonD> Import(object drawingDocument, Polygon2DImportOptions options)
    {
        // This method is an iterator, so the selection runs only when the results are enumerated.
        var (_, polygons) = SelectionHelper.ObtainPolygonalSelection(drawingDocument, options);
        foreach (var p in polygons)
        {
            // The transform is applied before Origin is subtracted, so Origin is read in
            // transformed coordinates.
            yield return new PolygonD(p.Select(p => options.TransformPoint((PointD)p) - options.Origin).ToList());
        }
    }
}
