// Stand-in additions for VectorDraw that the earthworks report (cut/fill contour views, gradient
// maps, cut sections) calls: gradient colours by elevation on a polyface, cleaning of vertex and
// triangle lists, a few constructors and named line types, copying a selection into a document,
// and the list of figures being drawn. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Geometry
{
    public partial class gPoints
    {
        public gPoints(int capacity) { items.Capacity = capacity; }
    }

    public partial class Vertexes
    {
        public bool RemoveItem(Vertex vertex) => items.Remove(vertex);

        /// <summary>Drops each vertex equal to the one before it.</summary>
        public void RemoveEqualPoints()
        {
            for (int i = items.Count - 1; i >= 1; i--)
                if (items[i].AreEqual(items[i - 1])) items.RemoveAt(i);
        }

        /// <summary>Drops each vertex that lies on the straight line between its neighbours.</summary>
        public void RemoveInLinePoints()
        {
            var kept = new gPoints(items);
            kept.RemoveInLinePoints();
            items.RemoveAll(v => !kept.Any(p => ReferenceEquals(p, v)));
        }
    }

    public partial class gTriangles
    {
        /// <summary>Drops the triangles whose corners lie on one line.</summary>
        public void RemoveZeroAreaTriangles()
            => items.RemoveAll(t => new Vector(t.P1, t.P2).Cross(new Vector(t.P1, t.P3)).Length <= Globals.DefaultLengthEquality);
    }
}

namespace VectorDraw.Render
{
    public partial class vdRender
    {
        public void PushDrawFigureList(object figure) => DrawFigureList.Push(figure);
        public void PopDrawFigureList() { if (DrawFigureList.Count > 0) DrawFigureList.Pop(); }
    }

    public partial class vdRenderGlobalProperties
    {
        public bool StrechText { get; set; } = true;
    }

    public partial class ClipLineObj
    {
        /// <summary>The visible area; with no screen there is none, so the box is empty.</summary>
        public Box ToBox() => new Box();
    }
}

namespace VectorDraw.Professional.vdCollections
{
    public partial class vdEntities
    {
        public void Add(vdPrimary figure) => AddItem((vdFigure)figure);
    }

    public partial class vdLayers
    {
        public void Add(vdPrimary layer) => AddItem((vdLayer)layer);
    }

    public partial class vdLineTypes
    {
        public vdLineType Solid => Add("SOLID");
        public vdLineType ByLayer => Add("BYLAYER");
    }

    public partial class vdCurves
    {
        public IEnumerable<vdCurve> Items => items;
    }
}

namespace VectorDraw.Professional.vdObjects
{
    public partial class vdDocument
    {
        /// <summary>Adds a copy of each figure of the selection to the active layout, with its layer copied by name.</summary>
        public void MergeSelection(vdCollections.vdSelection selection)
        {
            foreach (var figure in selection)
            {
                var copy = (vdFigure)figure.Clone(this);
                copy.Layer = figure.Layer == null ? null : Layers.InsertCopyOf(figure.Layer);
                ActiveLayOut.Entities.AddItem(copy);
            }
        }
    }
}

namespace VectorDraw.Professional.vdFigures
{
    /// <summary>Colours at elevations, kept in order of elevation.</summary>
    public class ElevatedGradientColors : ICloneable
    {
        private readonly SortedList<double, Color> colors = new SortedList<double, Color>();

        public IList<double> Elevations => colors.Keys;
        public Color this[double elevation] => colors[elevation];
        public void SetAt(double elevation, Color color) => colors[elevation] = color;

        public object Clone()
        {
            var copy = new ElevatedGradientColors();
            foreach (var kv in colors) copy.SetAt(kv.Key, kv.Value);
            return copy;
        }
    }

    public partial class vdPolyface
    {
        public vdPolyface(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
        public ElevatedGradientColors GradientColors { get; set; }
    }

    public partial class vdText
    {
        public vdText(vdDocument document, string text, gPoint insertionPoint, double height) : this(document)
        {
            TextString = text;
            InsertionPoint = insertionPoint;
            Height = height;
        }
    }

    public partial class vdRect
    {
        public vdRect(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
    }
}
